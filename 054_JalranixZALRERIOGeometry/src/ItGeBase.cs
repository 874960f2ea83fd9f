using System;
using System.Runtime.Serialization;

namespace Jalranix.ZALRERIO.Geometry
{
    /// <summary>
    /// Root of the kernel's classes. Wrapper classes keep the handle of their native object in
    /// This and hand it to the native calls through the implicit conversion; purely managed
    /// classes leave it unset.
    /// </summary>
    [Serializable]
    [DataContract(IsReference = true)]
    public abstract class ItGeBase : IDisposable
    {
        [NonSerialized]
        private IntPtr m_this;

        [IgnoreDataMember]
        public IntPtr This
        {
            get { return m_this; }
            protected internal set { m_this = value; }
        }

        /// <summary>
        /// True when the object holds valid data; managed values always do.
        /// </summary>
        [IgnoreDataMember]
        public virtual bool Ok
        {
            get { return true; }
        }

        public virtual void Dispose()
        {
        }

        /// <summary>
        /// Whether the object is of the kind named, its own class or a base (EntityLine counts
        /// line segments, EntityCircle circular arcs).
        /// </summary>
        internal static bool isKind(ItGeBase obj, EntityId entType)
        {
            switch (entType)
            {
                case EntityId.kEntity2d: return obj is ItGeEntity2d;
                case EntityId.kEntity3d: return obj is ItGeEntity3d;
                case EntityId.kCurve2d: return obj is ItGeCurve2d;
                case EntityId.kCurve3d: return obj is ItGeCurve3d;
                case EntityId.kLinearEnt2d: return obj is ItGeLinearEnt2d;
                case EntityId.kLinearEnt3d: return obj is ItGeLinearEnt3d;
                case EntityId.kLine2d: return obj is ItGeLine2d;
                case EntityId.kLine3d: return obj is ItGeLine3d;
                case EntityId.kLineSeg2d: return obj is ItGeLineSeg2d;
                case EntityId.kLineSeg3d: return obj is ItGeLineSeg3d;
                case EntityId.kRay2d: return obj is ItGeRay2d;
                case EntityId.kRay3d: return obj is ItGeRay3d;
                case EntityId.kCircArc2d: return obj is ItGeCircArc2d;
                case EntityId.kCircArc3d: return obj is ItGeCircArc3d;
                case EntityId.kPlane: return obj is ItGePlane;
                case EntityId.EntityLine: return obj is ItGeLineSeg2d || obj is ItGeLineSeg3d;
                case EntityId.EntityCircle: return obj is ItGeCircArc2d || obj is ItGeCircArc3d;
                default: return false;
            }
        }

        public static implicit operator IntPtr(ItGeBase obj)
        {
            return ReferenceEquals(obj, null) ? IntPtr.Zero : obj.This;
        }
    }

    /// <summary>
    /// Kinds of entities, as asked by isKindOf and type(). type() gives EntityLine for a line
    /// segment and EntityCircle for a circular arc.
    /// </summary>
    public enum EntityId
    {
        kEntity2d,
        kEntity3d,
        kCurve2d,
        kCurve3d,
        kLinearEnt2d,
        kLinearEnt3d,
        kLine2d,
        kLine3d,
        kLineSeg2d,
        kLineSeg3d,
        kRay2d,
        kRay3d,
        kCircArc2d,
        kCircArc3d,
        kPlane,
        EntityLine,
        EntityCircle
    }

    /// <summary>
    /// Boolean operations on closed polylines.
    /// </summary>
    public enum BoolOperType
    {
        kBoolUnite,
        kBoolSubtract,
        kBoolIntersect
    }

    /// <summary>
    /// A contour vertex marked by ItGePolyline2d.MarkContourPoints: true where the contour turns
    /// inwards (a reflex, concave corner), false where it is convex.
    /// </summary>
    public class PointData
    {
        public PointData(ItGePoint2d point, bool isConcave)
        {
            this.point = point;
            this.isConcave = isConcave;
        }

        public ItGePoint2d point { get; set; }
        public bool isConcave { get; set; }
    }
}
