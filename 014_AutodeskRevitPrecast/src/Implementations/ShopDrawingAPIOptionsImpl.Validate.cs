using System;
using Autodesk.Revit.DB;

namespace Autodesk.RevitPrecast.Implementations
{
  /// <summary>
  /// The type checks of the shop drawing options: a defined type id other than InvalidElementId
  /// must name a type of the right kind in the document.
  /// </summary>
  internal sealed partial class ShopDrawingAPIOptionsImpl
  {
    private static void ValidateDimensionTypeId(bool isDefined, ElementId dimensionTypeId, Document document)
    {
      if (!isDefined)
        return;

      // InvalidElementId is accepted as a defined value, as for the center of gravity symbol.
      if (dimensionTypeId == ElementId.InvalidElementId)
        return;

      if (dimensionTypeId == null)
        throw new ArgumentNullException(nameof(dimensionTypeId));

      if (!(document.GetElement(dimensionTypeId) is DimensionType))
        throw new ArgumentException("DimensionTypeId must be ElementId of a valid DimensionType", nameof(dimensionTypeId));
    }

    private static void ValidateTextNoteTypeId(bool isDefined, ElementId textNoteTypeId, Document document)
    {
      if (!isDefined)
        return;

      // InvalidElementId is accepted as a defined value, as for the center of gravity symbol.
      if (textNoteTypeId == ElementId.InvalidElementId)
        return;

      if (textNoteTypeId == null)
        throw new ArgumentNullException(nameof(textNoteTypeId));

      if (!(document.GetElement(textNoteTypeId) is TextNoteType))
        throw new ArgumentException("TextNoteTypeId must be ElementId of a valid TextNoteType", nameof(textNoteTypeId));
    }
  }
}
