/*
 * Turns Revit structural section shapes into SectionShape objects, each pairing a display label
 * with the enum member's identifier. GetShapes converts every StructuralSectionShape value, while
 * GetWebFlangeShapes returns a fixed set of eleven shapes. Both go through
 * GetAbstractSectionShape, so the naming rule is kept in one place.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure.StructuralSections;

using AdvanceSteel.ConnectionAutomation.Nodes;

using System;
using System.Collections.Generic;

namespace Dynamo.Applications.AdvanceSteel
{
  public class RevitSectionShapeUtils : ISectionShapeUtils
  {
    public IList<SectionShape> GetShapes()
    {
      var listShapes = new List<SectionShape>();

      // Enum.GetValues lists each defined value in order of its underlying number, so the result
      // follows that order, one entry per value.
      foreach (StructuralSectionShape nShape in Enum.GetValues(typeof(StructuralSectionShape)))
      {
        listShapes.Add(GetAbstractSectionShape(nShape));
      }
      return listShapes;
    }

    public IList<SectionShape> GetWebFlangeShapes()
    {
      // This is a hand-picked list of eleven shapes in the order written; new enum values are not
      // added here automatically.
      return new List<SectionShape>
             {
                 GetAbstractSectionShape( StructuralSectionShape.CircularTubeWithContinuousWebs ), 
                 GetAbstractSectionShape( StructuralSectionShape.Cross ),
                 GetAbstractSectionShape( StructuralSectionShape.Cruciform ),
                 GetAbstractSectionShape( StructuralSectionShape.TaperedCruciform ),
                 GetAbstractSectionShape( StructuralSectionShape.TaperedCross ),
                 GetAbstractSectionShape( StructuralSectionShape.ffChannel ), 
                 GetAbstractSectionShape( StructuralSectionShape.ffDoubleChannel ), 
                 GetAbstractSectionShape( StructuralSectionShape.NonRectangularTubeWithContinuousWebs ),
                 GetAbstractSectionShape( StructuralSectionShape.ffIBeam ), 
                 GetAbstractSectionShape( StructuralSectionShape.IBeamWithContinuousWebs ),
                 GetAbstractSectionShape( StructuralSectionShape.RectangularTubeWithContinuousWebs ),
             };
    }

    private SectionShape GetAbstractSectionShape( StructuralSectionShape xShape )
    {
      var sShapeName = LabelUtils.GetStructuralSectionShapeName(xShape);
      // InternalName is the enum identifier, such as "Cross" for StructuralSectionShape.Cross.
      // Name holds Revit's label text for the shape.
      return new SectionShape { Name = sShapeName, InternalName = xShape.ToString() };
    }
  }
}
