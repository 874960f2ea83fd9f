/*
 * Wraps a Revit face belonging to an ItSolid and derives its edge loops, normal and center on
 * demand, in both the solid's local frame and the world frame. Each derived value is computed on
 * the first read through its property, behind a loaded flag, and is then served from the cached
 * field. The center is built from the cached edge loops. Planar faces get full support, while
 * non-planar faces yield null normals and centers and an empty contour list. The stored element
 * id, normal and center let FaceForRevitFunctions find the matching face again in the element's
 * reference-bearing geometry.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Jalranix.ZALRERIO.Geometry
{


    // abstraction of ItSolidFaces in ITKernel

    public class ItFace
    {
      /// <summary>
      /// The loaded flags start false and are set at the start of each fill method, so a face whose
      /// normal or center comes out null is not recomputed on later reads.
      /// </summary>
      internal bool m_bEdgeArraysLoaded;
      internal bool m_bNormalLoaded;
      internal bool m_bCenterLoaded;
      private ItGePoint3d m_localCenter;
      private ItGePoint3d m_worldCenter;
      private ItGeVector3d m_localNormal;
      private ItGeVector3d m_worldNormal;


      /// <summary>
      /// Snapshot of the planar face's center and normal and of the owning element, taken in the
      /// constructor. The center and normal stay null for non-planar faces, which makes
      /// FaceForRevitFunctions fall back to Face.
      /// </summary>
      private ItGePoint3d identCenter;
      private ItGeVector3d identNormal;
      private Autodesk.Revit.DB.ElementId identElement;

      public ItSolid ItSolid { get; private set; }
      public Autodesk.Revit.DB.Face Face { get; private set; }
      public string Reference { get; private set; }

      /// <summary>
      /// Returns a face from the element's freshly fetched geometry, taken with ComputeReferences
      /// on, that matches this face by center and normal direction. If the element, a solid with
      /// faces or a matching planar face cannot be found, Face itself is returned.
      /// </summary>
      public Autodesk.Revit.DB.Face FaceForRevitFunctions
      {
        get
        {
          var doc = ItSolid.Document;
          var element = doc.GetElement(this.identElement);

          if (element == null)
          {
            return this.Face;
          }

          Autodesk.Revit.DB.Options geomOptions = doc.Application.Create.NewGeometryOptions();
          geomOptions.ComputeReferences = true;
          var geomElem = element.get_Geometry(geomOptions);
          Solid foundSolid = null;

          // For each geometry item, the symbol geometry of an instance is searched first and then
          // the item itself; the first solid with at least one face ends the search.
          foreach (var item in geomElem)
          {
            var insts = item as GeometryInstance;
            if (insts != null)
            {
              var geomSymbol = insts.GetSymbolGeometry();

              if (geomSymbol != null)
              {
                foreach (var mdlItem in geomSymbol)
                {
                  Solid solid = mdlItem as Solid;
                  if (solid != null && solid.Faces.Size > 0)
                  {
                    foundSolid = solid;
                  }

                  if (foundSolid != null)
                  {
                    break;
                  }
                }
              }
            }

            if (foundSolid != null)
            {
              break;
            }

            Solid solidItem = item as Solid;
            if (solidItem != null && solidItem.Faces.Size > 0)
            {
              foundSolid = solidItem;
            }

            if (foundSolid != null)
            {
              break;
            }
          }
          if (foundSolid == null)
          {
            return this.Face;
          }

          foreach (Face solidFace in foundSolid.Faces)
          {
            var pFace = solidFace as PlanarFace;
            // A face matches when its center equals the stored center and its normal points the
            // same way as the stored normal.
            if (!pFace.isNull() && !identNormal.isNull() && identCenter.isEqualTo(ItFaceExtensions.center(pFace)) && identNormal.isCodirectionalTo(ItFaceExtensions.normal(pFace).asVector()))
            {
              return solidFace;
            }
          }

          return this.Face;
        }
      }

      private bool isOnEdge(Face face, XYZ point)
      {
        IntersectionResult ir = face.Project(point);
        if (ir == null || !ir.isEdgeSet() || ir.EdgeObject == null)
        {
          return false;
        }
        return true;
      }

      private List<ItEdgeArray> m_EdgeArrays = new List<ItEdgeArray>();

      public List<ItEdgeArray> EdgeArrays
      {
        get
        {
          if (!m_bEdgeArraysLoaded)
            fillEdgeArrays();

          return m_EdgeArrays;
        }
      }

      public ItGeVector3d LocalNormal
      {
        get
        {
          if (!m_bNormalLoaded)
            fillNormal();
          return m_localNormal;
        }
      }

      public ItGeVector3d WorldNormal
      {
        get
        {
          if (!m_bNormalLoaded)
            fillNormal();
          return m_worldNormal;
        }
      }
      public ItGePoint3d LocalCenter
      {
        get
        {
          if (!m_bCenterLoaded)
            fillCenter();
          return m_localCenter;
        }
      }

      public ItGePoint3d WorldCenter
      {
        get
        {
          if (!m_bCenterLoaded)
            fillCenter();
          return m_worldCenter;
        }
      }

      public bool IsPlanar
      {
        get
        {
          return (this.Face is PlanarFace);
        }
      }

      // constructor, INTERNAL USE ONLY

      public ItFace(Autodesk.Revit.DB.Face face, ItSolid solid)
      {
        ItSolid = solid;
        Face = face;
        // Reference stays null when the face has no reference.
        if (face.Reference != null)
        {
          Reference = face.Reference.ConvertToStableRepresentation(ItSolid.Document);
        }
        m_bEdgeArraysLoaded = false;
        m_bCenterLoaded = false;
        m_bNormalLoaded = false;
        identElement = ItSolid.ElementId;
        var pf = face as PlanarFace;
        if (pf != null)
        {
          identNormal = pf.normal().asVector();
          identCenter = pf.center();
        }
      }


      // compute normal (when it is not loaded yet)

      private void fillNormal()
      {
        m_bNormalLoaded = true;
        if (Face is PlanarFace)
        {
          // Face normal is defined in local coordinate system of the solid (!), 
          // so getting its absolute values, using solid transforms

          Autodesk.Revit.DB.Transform solidInternToWorld = ItSolid.m_internToEcs;
          Autodesk.Revit.DB.Transform solidWorldToInt = ItSolid.m_internToWcs;

          // The normal is read at UV (0,0), which suffices because a planar face has a single
          // normal; the same local vector is then mapped through the solid's two transforms to
          // give the local and world normals.
          Autodesk.Revit.DB.XYZ localNorm = ((Autodesk.Revit.DB.PlanarFace)Face).ComputeNormal(
            Autodesk.Revit.DB.UV.Zero);
          // normal im Element Koordinaten

          m_localNormal = solidInternToWorld.OfVector(localNorm).asVector();
          m_worldNormal = solidWorldToInt.OfVector(localNorm).asVector();
        }
        else
        {
          m_localNormal = null;
          m_worldNormal = null;

        }
      }

      // compute center (when it is not loaded yet)

      private void fillCenter()
      {
        m_bCenterLoaded = true;
        if (Face is PlanarFace)
        {
          Autodesk.Revit.DB.Transform solidInternToWorld = ItSolid.m_internToEcs;
          Autodesk.Revit.DB.Transform solidWorldToInt = ItSolid.m_internToWcs;

          // Both centers come from the edge-loop endpoints in the matching frame, rather than from
          // transforming one point.
          m_localCenter = calculateCenter(true);
          m_worldCenter = calculateCenter(false);
        }
        else
        {
          m_localCenter = null;
          m_worldCenter = null;

        }
      }

      // compute edge loops (when they are not loaded yet)

      private void fillEdgeArrays()
      {
        // The flag is set and the list cleared first, so a null Face caches an empty list.
        m_bEdgeArraysLoaded = true;
        m_EdgeArrays.Clear();
        if (Face == null)
        {
          return;
        }

        EdgeArrayArray gg = Face.EdgeLoops;
        foreach (EdgeArray edgeArray in gg)
        {
          m_EdgeArrays.Add(new ItEdgeArray(edgeArray, ItSolid));
        }
      }


      /// <summary>
      /// Takes the center of the axis-aligned box around the first two points of every edge in
      /// every loop, not an area centroid. Example: edges spanning x 0..10 and y 0..4 at z 2 give
      /// (5, 2, 2). With no edges, min stays at MaxValue and max at MinValue, and their sum gives
      /// the origin.
      /// </summary>
      private ItGePoint3d calculateCenter(bool local)
      {
        ItGePoint3d min = new ItGePoint3d(double.MaxValue, double.MaxValue, double.MaxValue);
        ItGePoint3d max = new ItGePoint3d(double.MinValue, double.MinValue, double.MinValue);
        foreach (ItEdgeArray eArr in this.EdgeArrays)
        {
          foreach (ItEdge edge in eArr.Edges)
          {
            var p1 = (local ? edge.LocalPoints[0] : edge.WorldPoints[0]);
            var p2 = (local ? edge.LocalPoints[1] : edge.WorldPoints[1]);

            min = this.min(min, p1, p2);
            max = this.max(max, p1, p2);
          }
        }

        var center = (min + max.asVector())/2;

        return center;
      }

      /// <summary>
      /// Component-wise max (and min below) of three points, used to grow the running bounds by
      /// both endpoints of an edge in one call.
      /// </summary>
      private ItGePoint3d max(ItGePoint3d p1, ItGePoint3d p2, ItGePoint3d p3)
      {
        var x = Math.Max(p1.x, Math.Max(p2.x, p3.x));
        var y = Math.Max(p1.y, Math.Max(p2.y, p3.y));
        var z = Math.Max(p1.z, Math.Max(p2.z, p3.z));

        ItGePoint3d result = new ItGePoint3d(x, y, z);
        return result;
      }
      private ItGePoint3d min(ItGePoint3d p1, ItGePoint3d p2, ItGePoint3d p3)
      {
        var x = Math.Min(p1.x, Math.Min(p2.x, p3.x));
        var y = Math.Min(p1.y, Math.Min(p2.y, p3.y));
        var z = Math.Min(p1.z, Math.Min(p2.z, p3.z));

        ItGePoint3d result = new ItGePoint3d(x, y, z);
        return result;
      }

      // set face parameters as used

      public void prepareForReferenceUsage()
      {
      }


      // measure distance between 2 parallel faces (in world coordinates, this too)
      public double getDistanceTo(ItFace face)
      {
        // Throws ItException unless the two world normals are parallel.
        if (!WorldNormal.isParallelTo(face.WorldNormal))
        {
          throw new Jalranix.ZALRERIO.ItException("ItFace.getDistanceTo(face): Faces are not parallel");
        }
        // Normal of the face
        ItGeVector3d normal = WorldNormal.normal();
        // Vector between center points of both faces
        ItGeVector3d v = face.WorldCenter - WorldCenter;
        // projection of this vector on this face normal
        double d1 = v.dotProduct(normal);
        // Example: centers that differ by (3, 0, 4) with unit normal (0, 0, 1) give d1 = 4 and a
        // distance of 4. Since only the length is kept, the result is never negative, whichever
        // face is passed.
        ItGeVector3d vp = d1 * normal;

        // to get distance, take only length of this projection (and that's all)
        double d = vp.length();
        return d;
      }

      /// <summary>
      /// Maps a 3D point to face coordinates, using the face evaluated at UV (0,0), (1,0) and (0,1)
      /// as the origin and axis points. plane1 has the V direction as its normal and plane2 the U
      /// direction. Projecting onto plane1 drops the V part, and the distance to plane2 then gives
      /// x; y is found the same way with the planes swapped.
      /// </summary>
      public ItGePoint2d to2D(ItGePoint3d point)
      {

        Autodesk.Revit.DB.UV pt = new Autodesk.Revit.DB.UV();

        ItGePoint3d pOrigin = this.Face.Evaluate(pt).asPoint();

        ItGePoint3d point1 = this.Face.Evaluate(Autodesk.Revit.DB.UV.BasisU).asPoint();
        ItGePoint3d point2 = this.Face.Evaluate(Autodesk.Revit.DB.UV.BasisV).asPoint();

        // define xAxis and yAxis planes as plane containing two vector and the origin.
        ItGePlane plane1 = new ItGePlane(pOrigin, (point2 - pOrigin));
        ItGePlane plane2 = new ItGePlane(pOrigin, (point1 - pOrigin));
        // project the point to the plane where y = 0, using the yplane orthoproject.
        ItGePoint3d pPointA = point.orthoProject(plane1);
        ItGePoint3d pPointB = point.orthoProject(plane2);

        // use origin to find the x and y distance respectively and return that as a UV
        var x = pPointA.distanceTo(plane2);
        var y = pPointB.distanceTo(plane1);
        ItGePoint2d location = new ItGePoint2d(x, y);

        return location; // return output
      }


      /// <summary>
      /// A vector is mapped as the difference between its mapped tip and the mapped world origin,
      /// so the offset of the face origin cancels out.
      /// </summary>
      public ItGeVector2d to2DVector(ItGeVector3d vector)
      {
        return (to2D(vector.asPoint()) - to2D(ItGePoint3d.kOrigin));
      }

      // get all face contours, in a form of array of ItGePolyline2d's (2D polylines with some extra parameters)
      public List<ItGePolyline2d> asPolyList(Autodesk.Revit.DB.Document doc = null, ItGeTol tol = null)
      {
        // Non-planar faces give an empty list. Otherwise each edge loop becomes a 3D polyline with
        // corrected curve directions and is flattened along the world normal. A loop is kept only
        // if it has curves, and it is stamped with the face's stable reference string.
        tol = tol ?? new ItGeTol();
        if (!(this.Face is PlanarFace))
        {
          return new List<ItGePolyline2d>();
        }

        List<ItGePolyline2d> result = new List<ItGePolyline2d>(EdgeArrays.Count);

        foreach (ItEdgeArray eArr in EdgeArrays)
        {
          ItGePolyline3d pl = eArr.getPolylineFromEdgeArray(doc, this, tol);
          pl.correctCurveDirections();

          ItGePolyline2d p1 = new ItGePolyline2d(pl, this.WorldNormal);
          if (p1 != null && p1.numCurves > 0)
          {
            p1.reference = Reference;
            result.Add(p1);
          }
        }

        return result;
      }

      // Fast function: checks is face moved along it normal, or not
      public bool pointInPlane(ItGePoint3d pt, bool local = false)
      {
        if (!IsPlanar)
        {
          return false;
        }
        // get face normal
        ItGeVector3d normal = local ? LocalNormal : WorldNormal;
        normal.normalize();

        // get face position on normal
        ItGePoint3d pos = local ? LocalCenter : WorldCenter;
        // The face and the point are compared by their projections on the normal. For example,
        // with normal (0,0,1), a center at z 3 and a point at z 3 give equal values whatever their
        // x and y. Non-planar faces always return false.
        double d1 = pos.asVector().dotProduct(normal);
        // get position of point to check on normal
        double d2 = pt.asVector().dotProduct(normal);
        // if d1 == d2 - point is on the face plain
        return ItBaseExtensions.Eq(d1, d2);
      }
    }
}
