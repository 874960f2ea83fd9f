using System;
using System.Runtime.Serialization;

namespace Jalranix.ZALRERIO.Geometry
{
    /// <summary>
    /// A closed interval [lowerBound, upperBound] of real numbers.
    /// </summary>
    [Serializable]
    [DataContract(IsReference = true)]
    public class ItGeInterval : ItGeBase
    {
        public ItGeInterval()
        {
        }

        public ItGeInterval(double lower, double upper)
        {
            set(lower, upper);
        }

        [DataMember]
        public double lowerBound { get; set; }
        [DataMember]
        public double upperBound { get; set; }

        public double length
        {
            get { return upperBound - lowerBound; }
        }

        public ItGeInterval set(double lower, double upper)
        {
            lowerBound = Math.Min(lower, upper);
            upperBound = Math.Max(lower, upper);
            return this;
        }

        public bool isInside(double value, double tol = -1d)
        {
            return value.Ge(lowerBound, tol) && value.Le(upperBound, tol);
        }

        /// <summary>
        /// The common part of two intervals; false when they do not meet.
        /// </summary>
        public bool intersectWith(ItGeInterval range, out ItGeInterval result)
        {
            double lower = Math.Max(lowerBound, range.lowerBound), upper = Math.Min(upperBound, range.upperBound);
            result = null;
            if (lower.Gt(upper))
                return false;
            result = new ItGeInterval(lower, Math.Max(lower, upper));
            return true;
        }

        public override string ToString()
        {
            return "[" + lowerBound + ", " + upperBound + "]";
        }
    }

    /// <summary>
    /// A rectangle parallel to the axes, from (startX, startY) to (endX, endY). Two rectangles are
    /// equal (==, Equals) when their corners agree within the tolerance of Eq.
    /// </summary>
    [Serializable]
    [DataContract(IsReference = true)]
    public class ItGeRectangle : ItGeBase
    {
        public enum InterferenceType
        {
            nInterfere,
            nTouch,
            nNotInterfere
        }

        public ItGeRectangle()
        {
        }

        public ItGeRectangle(double x1, double x2, double y1, double y2)
        {
            set(x1, x2, y1, y2);
        }

        public ItGeRectangle(ItGePoint2d point1, ItGePoint2d point2)
        {
            set(point1.x, point2.x, point1.y, point2.y);
        }

        public ItGeRectangle(ItGeRectangle rect)
        {
            set(rect.startX, rect.endX, rect.startY, rect.endY);
        }

        [DataMember]
        public double startX { get; set; }
        [DataMember]
        public double startY { get; set; }
        [DataMember]
        public double endX { get; set; }
        [DataMember]
        public double endY { get; set; }

        public ItGePoint2d bottomLeft
        {
            get { return new ItGePoint2d(startX, startY); }
        }

        public ItGePoint2d upperRight
        {
            get { return new ItGePoint2d(endX, endY); }
        }

        public double area
        {
            get { return (endX - startX) * (endY - startY); }
        }

        public ItGeRectangle set(double x1, double x2, double y1, double y2)
        {
            startX = Math.Min(x1, x2);
            endX = Math.Max(x1, x2);
            startY = Math.Min(y1, y2);
            endY = Math.Max(y1, y2);
            return this;
        }

        /// <summary>
        /// Same corners within the tolerance (ItConstants.Epsilon when not given).
        /// </summary>
        public bool Eq(ItGeRectangle rect, double dEps = -1d)
        {
            return !ReferenceEquals(rect, null) && startX.Eq(rect.startX, dEps) && startY.Eq(rect.startY, dEps) && endX.Eq(rect.endX, dEps) && endY.Eq(rect.endY, dEps);
        }

        public override bool Equals(object obj)
        {
            return Eq(obj as ItGeRectangle);
        }

        public override int GetHashCode()
        {
            // Equality is tolerance-based, so no coordinate-based hash is consistent with it.
            return 0;
        }

        /// <summary>
        /// Same corners within the tolerance of Eq; two nulls are equal.
        /// </summary>
        public static bool operator ==(ItGeRectangle rect1, ItGeRectangle rect2)
        {
            if (ReferenceEquals(rect1, null) || ReferenceEquals(rect2, null))
                return ReferenceEquals(rect1, rect2);
            return rect1.Eq(rect2);
        }

        public static bool operator !=(ItGeRectangle rect1, ItGeRectangle rect2)
        {
            return !(rect1 == rect2);
        }

        public ItGeRectangle extend(ItGePoint2d point)
        {
            return set(Math.Min(startX, point.x), Math.Max(endX, point.x), Math.Min(startY, point.y), Math.Max(endY, point.y));
        }

        public ItGeRectangle extend(ItGeRectangle rect)
        {
            return set(Math.Min(startX, rect.startX), Math.Max(endX, rect.endX), Math.Min(startY, rect.startY), Math.Max(endY, rect.endY));
        }

        public bool contains(ItGePoint2d point)
        {
            return point.x.Ge(startX) && point.x.Le(endX) && point.y.Ge(startY) && point.y.Le(endY);
        }

        /// <summary>
        /// nInterfere when the rectangles share an area, nTouch when they meet only along an edge
        /// or at a corner, nNotInterfere when they are apart.
        /// </summary>
        public InterferenceType interfere(ItGeRectangle rect)
        {
            double overlapX = Math.Min(endX, rect.endX) - Math.Max(startX, rect.startX);
            double overlapY = Math.Min(endY, rect.endY) - Math.Max(startY, rect.startY);
            if (overlapX.Lt(0) || overlapY.Lt(0))
                return InterferenceType.nNotInterfere;
            if (overlapX.Eq(0) || overlapY.Eq(0))
                return InterferenceType.nTouch;
            return InterferenceType.nInterfere;
        }

        public override string ToString()
        {
            return "Rect(" + startX + "/" + startY + " - " + endX + "/" + endY + ")";
        }
    }
}
