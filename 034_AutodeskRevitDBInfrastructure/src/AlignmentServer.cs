using Aec.AlignmentCLR;

namespace Autodesk.Revit.DB.Infrastructure
{
  internal enum AlignmentServiceStatus
  {
    kSuccess = 0,
    kFailure = 1,
  }

  /// <summary>
  /// Station and point queries on a scaled alignment, in the document's coordinates: the alignment
  /// geometry is in shared (survey) coordinates, so points are carried through the active project
  /// location's transform both ways.
  /// </summary>
  internal static class AlignmentServer
  {
    /// <summary>The nearest point of the alignment to a point: its offset (right positive), the point, and its station.</summary>
    internal static AlignmentServiceStatus ValuesByPoint(Alignment3d alignment, Document document, XYZ point, out double offset, out XYZ closestPoint, out double station)
    {
      offset = 0;
      closestPoint = null;
      station = 0;
      if (alignment == null || document == null || point == null)
        return AlignmentServiceStatus.kFailure;

      XYZ shared = Utilities.PointTransformedIntoIWXCoordinates(document, point);
      double distance = 0;
      Vec3d closest = new Vec3d();
      StatusCode sc = alignment.GetClosestPoint(new Vec3d(shared.X, shared.Y, shared.Z), ref distance, closest, ref offset);
      if (!Utilities.Succeeded(sc, nameof(ValuesByPoint)))
        return AlignmentServiceStatus.kFailure;

      closestPoint = Utilities.PointTransformedIntoRevitCoordinates(document, closest);
      station = alignment.GetStationAtDistance(distance);
      return AlignmentServiceStatus.kSuccess;
    }

    /// <summary>The point of the alignment at a station, and the distance along it.</summary>
    internal static AlignmentServiceStatus ValuesByStation(Alignment3d alignment, Document document, double station, out XYZ point, out double distance)
    {
      point = null;
      distance = 0;
      if (alignment == null || document == null)
        return AlignmentServiceStatus.kFailure;

      distance = alignment.GetDistanceAtStation(station);
      Vec3d p = new Vec3d();
      StatusCode sc = alignment.GetPointAtDistance(distance, p);
      if (!Utilities.Succeeded(sc, nameof(ValuesByStation)))
        return AlignmentServiceStatus.kFailure;

      point = Utilities.PointTransformedIntoRevitCoordinates(document, p);
      return AlignmentServiceStatus.kSuccess;
    }
  }
}
