/*
 * Builds an immutable copy of a public dimension-line name option for the internal dimensioning
 * code. The same object also serves as a family instance filter. The only way to create one is
 * through Copy, which checks the source and its IDs before the private constructor copies the four
 * values.
 */
using System;
using Jalranix.ZALRERIO;
using Autodesk.RevitPrecast.ShopDrawing;

namespace Autodesk.RevitPrecast.Implementations
{
  internal sealed class DimLineNameOptionImpl : Jalranix.ZALRERIO.Dimensioning.IDimLineNameOption, Jalranix.ZALRERIO.Dimensioning.IFamilyInstanceFilter
  {
    #region Constructors

    /// <summary>
    /// Private, so every instance comes from Copy and has passed its checks first.
    /// </summary>
    private DimLineNameOptionImpl(IDimensionLineNameOption source)
    {
      Category = source.Category;
      FamilyId = source.FamilyId;
      FamilySymbolId = source.FamilySymbolId;
      Annotation = source.Annotation;
    }
    #endregion
    #region Properties

    public Autodesk.Revit.DB.BuiltInCategory Category { get; }
    public Autodesk.Revit.DB.ElementId FamilyId { get; }
    public Autodesk.Revit.DB.ElementId FamilySymbolId { get; }
    public string Annotation { get; }
    #endregion
    #region Methods

    #region Static
    public static Jalranix.ZALRERIO.Dimensioning.IDimLineNameOption Copy(IDimensionLineNameOption source)
    {
      if (source.isNull())
      {
        throw new ArgumentNullException("source");
      }
      // The checks run in a fixed order: the source, the family ID, the family symbol ID, then the
      // category. The first failure throws, so a source with both IDs null reports familyId.
      ValidateFamilyId(source.FamilyId);
      ValidateFamilySymbolId(source.FamilySymbolId);
      ValidateCategory(source.Category);
      ValidateAnnotation(source.Annotation);

      return new DimLineNameOptionImpl(source);
    }

    private static void ValidateFamilyId(Autodesk.Revit.DB.ElementId familyId)
    {
      if (familyId.isNull())
      {
        throw new ArgumentNullException("familyId");
      }
    }

    private static void ValidateFamilySymbolId(Autodesk.Revit.DB.ElementId familySymbolId)
    {
      if (familySymbolId.isNull())
      {
        throw new ArgumentNullException("familySymbolId");
      }
    }


    private static void ValidateCategory(Autodesk.Revit.DB.BuiltInCategory category)
    {
      // Only named BuiltInCategory members are accepted. An int cast to the enum with no member
      // behind it raises InvalidEnumArgumentException carrying that raw value.
      if (!Enum.IsDefined(typeof (Autodesk.Revit.DB.BuiltInCategory), category))
      {
        throw new System.ComponentModel.InvalidEnumArgumentException("category", (int) category,
                                                              typeof (Autodesk.Revit.DB.BuiltInCategory));
      }
    }

    private static void ValidateAnnotation(string annotation)
    {
      annotation.unused();
    }
    #endregion
    #endregion
  }
}
