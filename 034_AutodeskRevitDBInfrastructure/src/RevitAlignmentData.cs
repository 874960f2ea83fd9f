using System;
using System.Collections.Generic;
using Aec.AlignmentCLR;
using Newtonsoft.Json.Linq;

namespace Autodesk.Revit.DB.Infrastructure
{
  /// <summary>
  /// An alignment as the host shows it: read from the engine's JSON (which also carries "guid",
  /// "name", "description" and the length "units", "m" or "ft"), scaled to the host's internal
  /// units, with its plan curves (2D) and model curves (3D, following the vertical profile), the
  /// points at the curve ends, and the transform that places the shared-coordinate geometry in the
  /// document.
  /// </summary>
  internal class RevitAlignmentData
  {
    private const int SegmentsPerCurve = 16;

    internal RevitAlignmentData(Document document, AlignmentData data)
    {
      JSON = data.JSON;
      DisplayedStartDistance = data.DisplayedStartDistance;
      DisplayedEndDistance = data.DisplayedEndDistance;
      JObject json = JObject.Parse(JSON);
      GUID = (string)json["guid"] ?? string.Empty;
      Name = (string)json["name"] ?? string.Empty;
      Description = (string)json["description"] ?? string.Empty;
      InstanceTrf = document.ActiveProjectLocation.GetTotalTransform();

      using (Alignment3d alignment = GetScaledAlignment(JSON))
      {
        if (alignment == null)
          throw new Autodesk.Revit.Exceptions.ArgumentException("The alignment data holds no horizontal curves.", "data");
        for (int i = 0; i < alignment.HorizontalCurveCount; i++)
        {
          double start = alignment.GetHorizontalCurveStartDistance(i);
          double length = alignment.GetHorizontalCurveLength(i);
          XYZ p0 = PointAt(alignment, start), p1 = PointAt(alignment, start + length);
          XYZ flat0 = new XYZ(p0.X, p0.Y, 0), flat1 = new XYZ(p1.X, p1.Y, 0);
          if (alignment.GetHorizontalCurveType(i) == HCurveType.empArc)
          {
            XYZ mid = PointAt(alignment, start + length / 2);
            TypeCurves2d.Add(Arc.Create(flat0, flat1, new XYZ(mid.X, mid.Y, 0)));
          }
          else
            TypeCurves2d.Add(Line.CreateBound(flat0, flat1));

          // The model curves follow the elevations, so every curve is drawn as short lines.
          XYZ previous = p0;
          for (int k = 1; k <= SegmentsPerCurve; k++)
          {
            XYZ next = PointAt(alignment, start + length * k / SegmentsPerCurve);
            TypeCurves3d.Add(Line.CreateBound(previous, next));
            previous = next;
          }

          if (i == 0)
          {
            Points2d.Add(Point.Create(flat0));
            Points3d.Add(Point.Create(p0));
          }
          Points2d.Add(Point.Create(flat1));
          Points3d.Add(Point.Create(p1));
        }
      }
    }

    internal string GUID { get; }
    internal string Name { get; }
    internal string Description { get; }
    internal string JSON { get; }
    internal double DisplayedStartDistance { get; }
    internal double DisplayedEndDistance { get; }
    internal Transform InstanceTrf { get; }
    internal IList<GeometryObject> TypeCurves2d { get; } = new List<GeometryObject>();
    internal IList<GeometryObject> TypeCurves3d { get; } = new List<GeometryObject>();
    internal IList<GeometryObject> Points2d { get; } = new List<GeometryObject>();
    internal IList<GeometryObject> Points3d { get; } = new List<GeometryObject>();

    private static XYZ PointAt(Alignment3d alignment, double distance)
    {
      var p = new Vec3d();
      if (!Utilities.Succeeded(alignment.GetPointAtDistance(distance, p), nameof(RevitAlignmentData)))
        throw new Autodesk.Revit.Exceptions.InvalidOperationException("Internal error getting alignment data.");
      return new XYZ(p.X, p.Y, p.Z);
    }

    /// <summary>The alignment of the JSON in the host's internal units (feet); null when there is none.</summary>
    internal static Alignment3d GetScaledAlignment(string json)
    {
      Alignment3d alignment = Alignment3d.FromJSON(json);
      if (alignment == null)
        return null;
      string units = (string)JObject.Parse(json)["units"] ?? "ft";
      alignment.Scale(units == "m" ? UnitUtils.ConvertToInternalUnits(1.0, UnitTypeId.Meters) : 1.0);
      return alignment;
    }

    /// <summary>
    /// The ends of the horizontal curves between two distances: station, point, and the kinds of
    /// the curves before and after (none before the first end and after the last).
    /// </summary>
    internal static IList<Tuple<double, Vec3d, HCurveType, HCurveType>> GetDisplayedHorizontalCurveEndsData(Alignment3d alignment, double startDistance, double endDistance)
    {
      var ends = new List<Tuple<double, Vec3d, HCurveType, HCurveType>>();
      int count = alignment.HorizontalCurveCount;
      for (int i = 0; i <= count; i++)
      {
        double distance = i < count ? alignment.GetHorizontalCurveStartDistance(i) : alignment.Length;
        if (MathComparisonUtils.IsLessThan(distance, startDistance) || MathComparisonUtils.IsGreaterThan(distance, endDistance))
          continue;
        var point = new Vec3d();
        alignment.GetPointAtDistance(distance, point);
        HCurveType previous = i > 0 ? alignment.GetHorizontalCurveType(i - 1) : HCurveType.empNone;
        HCurveType next = i < count ? alignment.GetHorizontalCurveType(i) : HCurveType.empNone;
        ends.Add(Tuple.Create(alignment.GetStationAtDistance(distance), point, previous, next));
      }
      return ends;
    }
  }
}
