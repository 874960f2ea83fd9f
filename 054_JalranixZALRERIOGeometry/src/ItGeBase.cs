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

        public static implicit operator IntPtr(ItGeBase obj)
        {
            return ReferenceEquals(obj, null) ? IntPtr.Zero : obj.This;
        }
    }

    /// <summary>
    /// Kinds of entities, as asked by isKindOf and type().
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
        kPlane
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
