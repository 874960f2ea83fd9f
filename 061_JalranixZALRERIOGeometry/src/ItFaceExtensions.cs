/*
 * Extension helpers that give a Revit face's point and normal at the middle of its UV bounding
 * box; for example, a UV box from (0,0) to (4,2) is evaluated at (2,1). Planar faces return their
 * constant face normal directly.
 */
using Autodesk.Revit.DB;

namespace Jalranix.ZALRERIO.Geometry
{
  public static class ItFaceExtensions
  {
    public static ItGePoint3d center(this Autodesk.Revit.DB.Face face)
    {
      var boundingBox = face.GetBoundingBox();
      Autodesk.Revit.DB.UV uvCenter = new Autodesk.Revit.DB.UV(
        (boundingBox.Min.U + boundingBox.Max.U) / 2,
        (boundingBox.Min.V + boundingBox.Max.V) / 2);

      var result = face.Evaluate(uvCenter).asPoint();

      return result;
    }

    public static Autodesk.Revit.DB.XYZ normal(this Autodesk.Revit.DB.Face face)
    {
      var boundingBox = face.GetBoundingBox();
      Autodesk.Revit.DB.UV uvCenter = new Autodesk.Revit.DB.UV(
        (boundingBox.Min.U + boundingBox.Max.U) / 2,
        (boundingBox.Min.V + boundingBox.Max.V) / 2);
      return face.ComputeNormal(uvCenter);
    }

    public static Autodesk.Revit.DB.XYZ normal(this Autodesk.Revit.DB.PlanarFace face)
    {
      return face.FaceNormal;
    }
  }
}
