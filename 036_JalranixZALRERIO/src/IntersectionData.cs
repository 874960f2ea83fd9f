/*
 * Holds one ray hit on an element: the hit point, the ray direction, the element and a face
 * wrapped as ItFace against the element's solid. The constructor picks that face in one of two
 * ways, depending on placeInParent, and records the main element as parent when the element is a
 * Part. Instances are equal by element id and a tolerant point match, and they sort by X, then Y,
 * then Z.
 */
using System;
using System.Linq;
using Autodesk.Revit.DB;
using Jalranix.ZALRERIO.Geometry;

namespace Jalranix.ZALRERIO
{
    public class IntersectionData : IEquatable<IntersectionData>, IComparable<IntersectionData>
    {
        public XYZ point { get; private set; }

        public XYZ direction { get; private set; }

        public ItFace face { get; private set; }

        public Element element { get; private set; }

        public Element parent { get; private set; }

        public bool placeInParent { get; private set; }

        /// <summary>
        /// Sets placeInParent to true exactly when the element is a Part.
        /// </summary>
        public IntersectionData(XYZ point, Face face, XYZ direction, Element element)
          : this(point, face, direction, element, element is Part)
        {
        }

        public IntersectionData(XYZ point, Face face, XYZ direction, Element element, bool placeOnParent)
        {
            this.element = element;
            this.point = point;
            this.direction = direction;

            placeInParent = placeOnParent;

            parent = null;
            RevitElement<Part> part = element as Part;
            if (part != null)
            {
                parent = part.getMainElement();
            }

            // Without placement in the parent, the given face is kept and only wrapped with the
            // element's first solid whose volume passes the Ne(0.0) test.
            if (!placeInParent)
            {
                var solids = ItSolid.getSolids(element, ItGeMatrix3d.kIdentity);
                var iSolid = solids.FirstOrDefault(s => (s.Solid.Volume.Ne(0.0)));
                ItDebug.assert(iSolid != null, "iSolid != null");
                this.face = new ItFace(face, iSolid);
            }
            else
            {
                // The face's normal is sampled at the first tessellation point of its first edge,
                // so a face without edges is rejected.
                var edge = face.getEdges().FirstOrDefault();
                if (edge == null)
                {
                    throw new ItException("Invalid face");
                }
                var pt = edge.Tessellate().FirstOrDefault();
                var intersectionResult = face.Project(pt);
                ItDebug.assert(intersectionResult != null && intersectionResult.isUVPointSet(), "Failure in: ");
                var normal = face.ComputeNormal(intersectionResult.UVPoint).asVector();
                var solids = ItSolid.getSolids(element, ItGeMatrix3d.kIdentity);
                var iSolid = solids.FirstOrDefault(s => (s.Solid.Volume.Ne(0.0)));

                ItDebug.assert(iSolid != null, "iSolid != null");
                // Only faces of the element's own solid that point the same way as the given face
                // and hold the sampled point at zero distance qualify, which maps the given face
                // onto a face of that solid.
                var matchingFaces = iSolid.Faces.Where((ItFace itFace) =>
                  itFace.WorldNormal.isCodirectionalTo(normal));

                var solidFaces = matchingFaces.Select(itFace => new { itFace, project = itFace.Face.Project(pt) })
                  .Where(a => a.project != null && a.project.isDistanceSet() && a.project.Distance.Eq(0.0))
                  .Select(a => a.itFace);

                // Null when no solid face qualifies.
                this.face = solidFaces.FirstOrDefault();
            }
        }

        #region IEquatable

        public bool Equals(IntersectionData other)
        {
            // Points match within tolerance, so two hits on the same element a hair apart count as
            // one.
            return element.Id.Equals(other.element.Id) &&
              point.IsAlmostEqualTo(other.point);
        }

        public override bool Equals(Object obj)
        {
            var dataObj = obj as IntersectionData;
            if (dataObj == null)
            {
                return false;
            }
            return Equals(dataObj);
        }

        public override int GetHashCode()
        {
            // A constant hash stays consistent with the tolerant Equals, since nearby points that
            // compare equal could otherwise hash differently.
            return 1;
        }

        #endregion

        #region IComparable
        public int CompareTo(IntersectionData other)
        {
            // Orders exactly, without tolerance, by X, then Y, then Z; for (1,5,0) against (1,2,9)
            // the X values tie and Y gives a positive result.
            var thisX = point.X;
            var thisY = point.Y;
            var thisZ = point.Z;

            var otherX = other.point.X;
            var otherY = other.point.Y;
            var otherZ = other.point.Z;

            int ret = thisX.CompareTo(otherX);
            if (ret == 0)
            {
                ret = thisY.CompareTo(otherY);
            }
            if (ret == 0)
            {
                ret = thisZ.CompareTo(otherZ);
            }
            return ret;

        }
        #endregion
    }
}
