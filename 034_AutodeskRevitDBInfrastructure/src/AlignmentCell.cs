namespace Autodesk.Revit.DB.Infrastructure
{
  /// <summary>
  /// The alignment's own parameters on its element: name, description and the displayed start and
  /// end stations. AttachCell gives a new alignment element these parameters; the setters write them.
  /// </summary>
  internal static class AlignmentCell
  {
    internal static void AttachCell(Element element)
    {
      element.AddParameter(BuiltInParameter.IFC_ALIGNMENT_NAME.ToString(), StorageType.String);
      element.AddParameter(BuiltInParameter.IFC_ALIGNMENT_DESCRIPTION.ToString(), StorageType.String);
      element.AddParameter(BuiltInParameter.IFC_DISPLAYED_ALIGNMENT_START_STATION.ToString(), StorageType.Double);
      element.AddParameter(BuiltInParameter.IFC_DISPLAYED_ALIGNMENT_END_STATION.ToString(), StorageType.Double);
    }

    internal static void SetName(Element element, string name) => element.get_Parameter(BuiltInParameter.IFC_ALIGNMENT_NAME).Set(name ?? string.Empty);
    internal static void SetDescription(Element element, string description) => element.get_Parameter(BuiltInParameter.IFC_ALIGNMENT_DESCRIPTION).Set(description ?? string.Empty);
    internal static void SetDisplayedStartStation(Element element, double station) => element.get_Parameter(BuiltInParameter.IFC_DISPLAYED_ALIGNMENT_START_STATION).Set(station);
    internal static void SetDisplayedEndStation(Element element, double station) => element.get_Parameter(BuiltInParameter.IFC_DISPLAYED_ALIGNMENT_END_STATION).Set(station);
  }
}
