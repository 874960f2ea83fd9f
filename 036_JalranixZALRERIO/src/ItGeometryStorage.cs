/*
 * Turns a part's solid into serializable data: its volume, surface area, a bounding box taken from
 * edge endpoints, and one storage object per edge curve, sorted into lists by curve type. The part
 * constructor first builds empty lists through the default constructor. It then records whether
 * the host wall is flipped and fetches the solid under the inverse of the part's coordinate system
 * before reading its edges. valid turns true only when every edge has been read. Equality compares
 * these stored values, allowing a tolerance for volume and area.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.Serialization;

using Autodesk.Revit.DB;
using Jalranix.ZALRERIO.Geometry;

// ReSharper disable once CheckNamespace
namespace Jalranix.ZALRERIO
{
   /// <summary>
   ///   Define solid in generic way for storing in projects.
   /// </summary>
   [DataContract]
   public class ItGeometryStorage : ItBase, IEquatable<ItGeometryStorage>
   {
      /// <summary>
      /// valid stays false until initGeometry reaches its end.
      /// </summary>
      public ItGeometryStorage()
      {
         valid = false;

         initClass();
      }

      public ItGeometryStorage(RevitElement<Part> partElement) : this()
      {
         ItDebug.assert(partElement != null, "Part can't be null in ItGeometryStorage");
         // A wrapper with no element leaves empty lists and valid false.
         if (partElement.isNull()) { return; }

         var wall = partElement.getWall();
         // flippedWall is set only when a wall is found; otherwise it keeps false from initClass.
         if (ItBaseExtensions.isNotNull(wall)) { flippedWall = wall.Flipped; }

         // Add preTransformation to take into account that geometry was created along the global coordinate system but will be used by native components in the standard one.
         var solid = Jalranix.ZALRERIO.PartExtensions.getSolidForStorage(partElement, Jalranix.ZALRERIO.PartExtensions.ecsInverse(partElement, false));

         initGeometry(solid);
      }

      private void initGeometry(Solid solid)
      {
         ItDebug.assert(solid != null, "Solid can't be null in ItGeometryStorage");
         if (solid == null) { return; }

         volume = solid.Volume;
         area = solid.SurfaceArea;

         // These sentinel values are replaced by the first edge's endpoints.
         var minX = double.MaxValue;
         var minY = double.MaxValue;
         var minZ = double.MaxValue;
         var maxX = double.MinValue;
         var maxY = double.MinValue;
         var maxZ = double.MinValue;

         foreach (Edge edge in solid.Edges)
         {
            // A null edge or curve ends the method at once. valid stays false and extents stay
            // unset, but the volume, area and curves already gathered are kept.
            if (edge == null) { return; }

            var curve = edge.AsCurve();
            if (curve == null) { return; }

            // Bounds use only curve endpoints. A half circle from (0,0,0) to (2,0,0) that peaks at
            // y=1 leaves maxY at 0.
            fillMinMax(curve, ref minX, ref minY, ref minZ, ref maxX, ref maxY, ref maxZ);

            // A curve of any type not listed here adds to the bounds only.
            if (curve is Line line)
            {
               fillLine(line);
            }
            else if (curve is Arc arc)
            {
               fillArc(arc);
            }
            else if (curve is NurbSpline nurbSpline)
            {
               fillNurb(nurbSpline);
            }
            else if (curve is Ellipse ellipse)
            {
               fillEllipse(ellipse);
            }
            else if (curve is CylindricalHelix helix)
            {
               fillHelix(helix);
            }
            else if (curve is HermiteSpline hermiteSpline)
            {
               fillHermite(hermiteSpline);
            }
         }

         var a = new ItGePoint3d(minX, minY, minZ);
         var b = new ItGePoint3d(maxX, maxY, maxZ);
         // A solid with no edges gives min values of double.MaxValue above max values of
         // double.MinValue, and valid is still set true.
         m_extents  = new ItGeBoundBlock3d(a, b);
         valid      = true;
      }

      private void fillMinMax(Curve curve, ref double minX, ref double minY, ref double minZ, ref double maxX,
         ref double maxY, ref double maxZ)
      {
         var start = curve.GetEndPoint(0);
         var end   = curve.GetEndPoint(1);

         minX = Math.Min(minX, start.X);
         minY = Math.Min(minY, start.Y);
         minZ = Math.Min(minZ, start.Z);
         maxX = Math.Max(maxX, start.X);
         maxY = Math.Max(maxY, start.Y);
         maxZ = Math.Max(maxZ, start.Z);

         minX = Math.Min(minX, end.X);
         minY = Math.Min(minY, end.Y);
         minZ = Math.Min(minZ, end.Z);
         maxX = Math.Max(maxX, end.X);
         maxY = Math.Max(maxY, end.Y);
         maxZ = Math.Max(maxZ, end.Z);
      }

      private void fillLine(Line geom)
      {
         Debug.Assert(geom != null);
         if (geom is null)
         {
            return;
         }

         // Each fill helper wraps the curve in its storage type and appends it to the list for
         // that type.
         var newLine = new ItLineStorage(geom);
         allLines.Add(newLine);
      }

      private void fillHermite(HermiteSpline geom)
      {
         Debug.Assert(geom != null);
         if (geom is null)
         {
            return;
         }

         var newHermite = new ItHermiteStorage(geom);
         allHermites.Add(newHermite);
      }

      private void fillHelix(CylindricalHelix geom)
      {
         Debug.Assert(geom != null);
         if (geom is null)
         {
            return;
         }

         var newHelix = new ItHelixStorage(geom);
         allHelixes.Add(newHelix);
      }

      private void fillEllipse(Ellipse geom)
      {
         Debug.Assert(geom != null);
         if (geom is null)
         {
            return;
         }

         var newEllipse = new ItEllipseStorage(geom);
         allEllipses.Add(newEllipse);
      }

      private void fillNurb(NurbSpline geom)
      {
         Debug.Assert(geom != null);
         if (geom is null)
         {
            return;
         }

         var newNurb = new ItNurbStorage(geom);
         allNurbs.Add(newNurb);
      }

      private void fillArc(Arc geom)
      {
         Debug.Assert(geom != null);
         if (geom is null)
         {
            return;
         }

         var newArc = new ItArcStorage(geom);
         allArcs.Add(newArc);
      }

      /// <summary>
      /// Shared by the constructor and deserialization, so the lists are never null.
      /// </summary>
      private void initClass()
      {
         allLines    = new List<ItLineStorage>();
         allArcs     = new List<ItArcStorage>();
         allNurbs    = new List<ItNurbStorage>();
         allHermites = new List<ItHermiteStorage>();
         allHelixes  = new List<ItHelixStorage>();
         allEllipses = new List<ItEllipseStorage>();

         flippedWall = false;
      }

      /// <summary>
      /// DataContractSerializer does not run constructors. This creates empty lists and resets
      /// flippedWall before the stored members are applied.
      /// </summary>
      [OnDeserializing]
      void OnDeserializing(StreamingContext context)
      {
         initClass();
      }

      /// <summary>
      /// Scalar values are checked first and the lists only when those match. Each list must have
      /// the same count and no element missing from the other. Except works on sets, so lists
      /// [a,a,b] and [a,b,b] count as equal.
      /// </summary>
      public bool Equals(ItGeometryStorage other)
      {
         if (other == null) { return false; }
         if (ReferenceEquals(this, other)) { return true; }

         var equal = valid == other.valid;
         equal = equal && volume.Eq(other.volume, ItConstants.Epsilon);
         equal = equal && area.Eq(other.area, ItConstants.Epsilon);

         // Extents corners are compared with ==, without the epsilon used for volume and area.
         equal = equal && m_extents.minPoint == other.m_extents.minPoint &&
                 m_extents.maxPoint == other.m_extents.maxPoint;

         if (!equal) { return false; }

         equal = equal && allLines.Count == other.allLines.Count &&
                 allLines.Except(other.allLines).none();

         equal = equal && allArcs.Count == other.allArcs.Count &&
                 allArcs.Except(other.allArcs).none();

         equal = equal && allNurbs.Count == other.allNurbs.Count &&
                 allNurbs.Except(other.allNurbs).none();

         equal = equal && allEllipses.Count == other.allEllipses.Count &&
                 allEllipses.Except(other.allEllipses).none();

         equal = equal && allHermites.Count == other.allHermites.Count &&
                 allHermites.Except(other.allHermites).none();

         equal = equal && allHelixes.Count == other.allHelixes.Count &&
                 allHelixes.Except(other.allHelixes).none();

         equal = equal && flippedWall == other.flippedWall;

         return equal;
      }

      public override bool Equals(object obj)
      {
         if (obj == null) { return false; }
         if (ReferenceEquals(this, obj)) { return true; }
         if (obj.GetType() != this.GetType()) { return false; }

         return Equals((ItGeometryStorage) obj);
      }

      /// <summary>
      /// Every instance gives the same hash, so hashed collections rely on Equals. This keeps the
      /// hash consistent with the tolerance-based comparison.
      /// </summary>
      public override int GetHashCode()
      {
         return 10;
      }

      #region Public members

      /// <summary>
      /// A separate storage key from ItBase.guid; inside this class, guid means this field.
      /// </summary>
      [IgnoreDataMember]
      public static readonly Guid guid = new Guid("{F39FA420-C7CB-4813-A73D-AD131AE8A594}");

      [DataMember]
      public bool valid { get; private set; }

      #endregion

      #region Public properties

      /// <summary>
      /// Returns a new block built from m_extents, not the field itself.
      /// </summary>
      public ItGeBoundBlock3d extents
      {
         get { return new ItGeBoundBlock3d(m_extents); }
      }

      #endregion

      #region Private members

      [DataMember] private ItGeBoundBlock3d m_extents;

      [DataMember] private List<ItLineStorage> allLines;

      [DataMember] private List<ItArcStorage> allArcs;

      [DataMember] private List<ItNurbStorage> allNurbs;

      [DataMember] private List<ItHermiteStorage> allHermites;

      [DataMember] private List<ItHelixStorage> allHelixes;

      [DataMember] private List<ItEllipseStorage> allEllipses;

      [DataMember] public double volume;

      [DataMember] public double area;

      [DataMember] private bool flippedWall;

      #endregion
   }
}
