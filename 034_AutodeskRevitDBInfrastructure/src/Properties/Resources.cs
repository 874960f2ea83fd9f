namespace Autodesk.Revit.DB.Infrastructure.Properties
{
  /// <summary>The alignment texts: the name of the alignment element type and the ids it is created under.</summary>
  internal static class Resources
  {
    internal static string AlignmentTypeName => "Alignment";
    internal static string DefaultAlignmentApplicationId => "Infrastructure Alignments";
    internal static string DefaultAlignmentApplicationDataId => "Alignment";
  }
}
