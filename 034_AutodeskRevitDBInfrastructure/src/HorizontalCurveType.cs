using Autodesk.Revit.DB;

namespace Autodesk.Revit.DB.Infrastructure
{
  /// <summary>
  /// Horizontal curve type values.
  /// </summary>
  public enum HorizontalCurveType
  {
    /// <summary>
    /// Zero is the default for an uninitialized value.
    /// </summary>
    Unknown = 0,
    Line = 1,
    Arc = 2,
    Spiral = 3
  };
}
