using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Jalranix.ZALRERIO.Geometry
{
    /// <summary>
    /// Base of the 2d curves. The ref* strings name the model objects (edge and end points) the
    /// curve was built from.
    /// </summary>
    [DataContract(IsReference = true)]
    public abstract class ItGeCurve2d : ItGeEntity2d
    {
        [DataMember]
        public string refEdge { get; set; }
        [DataMember]
        public string refStartPoint { get; set; }
        [DataMember]
        public string refEndPoint { get; set; }

        public override EntityId type()
        {
            return EntityId.kCurve2d;
        }

        public virtual bool hasStartPoint(out ItGePoint2d startPnt)
        {
            startPnt = null;
            return false;
        }

        public virtual bool hasEndPoint(out ItGePoint2d endPnt)
        {
            endPnt = null;
            return false;
        }

        [IgnoreDataMember]
        public virtual ItGePoint2d startPoint
        {
            get
            {
                ItGePoint2d pnt;
                hasStartPoint(out pnt);
                return pnt;
            }
            set { throw new NotSupportedException(GetType().Name + " has no settable start point"); }
        }

        [IgnoreDataMember]
        public virtual ItGePoint2d endPoint
        {
            get
            {
                ItGePoint2d pnt;
                hasEndPoint(out pnt);
                return pnt;
            }
            set { throw new NotSupportedException(GetType().Name + " has no settable end point"); }
        }

        [IgnoreDataMember]
        public virtual ItGePoint2d midPoint
        {
            get { return evalPoint((paramStart + paramEnd) / 2); }
        }

        /// <summary>
        /// Unit direction: of the line for linear curves, of the chord for arcs.
        /// </summary>
        [IgnoreDataMember]
        public virtual ItGeVector2d direction
        {
            get { return (endPoint - startPoint).normalize(); }
        }

        [IgnoreDataMember]
        public virtual double len
        {
            get { return length(paramStart, paramEnd); }
        }

        public virtual double length()
        {
            return len;
        }

        /// <summary>
        /// Parameters of the start and end point.
        /// </summary>
        protected virtual double paramStart
        {
            get { return 0.0; }
        }

        protected virtual double paramEnd
        {
            get { return 1.0; }
        }

        public virtual double length(double fromParam, double toParam)
        {
            return evalPoint(fromParam).distanceTo(evalPoint(toParam));
        }

        public abstract ItGePoint2d evalPoint(double param);

        public abstract double paramOf(ItGePoint2d pnt);

        public virtual ItGeVector2d directionAtParam(double param)
        {
            return direction;
        }

        /// <summary>
        /// The shortest distance from the point to the curve.
        /// </summary>
        public virtual double distanceTo(ItGePoint2d pnt, ItGeTol tol = null)
        {
            throw new NotSupportedException(GetType().Name + " has no distance");
        }

        public virtual bool isOn(ItGePoint2d pnt, ItGeTol tol = null)
        {
            return false;
        }

        public virtual bool isEqualTo(ItGeCurve2d curve)
        {
            return isEqualTo(curve, null);
        }

        /// <summary>
        /// Same class and same end points in the same order.
        /// </summary>
        public virtual bool isEqualTo(ItGeCurve2d curve, ItGeTol tol)
        {
            if (curve == null || curve.GetType() != GetType())
                return false;
            return startPoint.isEqualTo(curve.startPoint, tol) && endPoint.isEqualTo(curve.endPoint, tol)
                && midPoint.isEqualTo(curve.midPoint, tol);
        }

        public virtual bool isLinear(out ItGeLine2d line)
        {
            line = null;
            return false;
        }

        public virtual ItGeCurve2d reverseParam()
        {
            throw new NotSupportedException(GetType().Name + " cannot be reversed");
        }

        public virtual ItGeBoundBlock2d boundBlock()
        {
            ItGeBoundBlock2d box = new ItGeBoundBlock2d(startPoint, endPoint);
            box.extend(midPoint);
            return box;
        }

        /// <summary>
        /// Moves the curve sideways by offset: to the right of its direction on a
        /// counterclockwise contour, to the left on a clockwise one (outwards for positive offset).
        /// </summary>
        public virtual ItGeCurve2d movePerpendicular(double offset, bool isClockWise)
        {
            throw new NotSupportedException(GetType().Name + " cannot be offset");
        }

        public ItGeCurve2d translate(ItGeVector2d vec)
        {
            return (ItGeCurve2d)translateBy(vec);
        }

        public ItGeCurve2d rotate(double angle, ItGePoint2d wrtPoint = null)
        {
            return (ItGeCurve2d)rotateBy(angle, wrtPoint);
        }

        /// <summary>
        /// Points shared by both curves.
        /// </summary>
        public virtual bool intersectWith(ItGeCurve2d curve, out List<ItGePoint2d> pts, ItGeTol tol = null)
        {
            pts = new List<ItGePoint2d>();
            ItGeLinearEnt2d line1 = this as ItGeLinearEnt2d, line2 = curve as ItGeLinearEnt2d;
            ItGeCircArc2d arc1 = this as ItGeCircArc2d, arc2 = curve as ItGeCircArc2d;
            int numInt = 0;
            ItGePoint2d p1 = null, p2 = null;
            if (line1 != null && line2 != null)
            {
                ItGePoint2d pnt;
                if (line1.intersectWith(line2, out pnt, tol))
                    pts.Add(pnt);
            }
            else if (arc1 != null && line2 != null)
                arc1.intersectWith(line2, out numInt, out p1, out p2, tol);
            else if (line1 != null && arc2 != null)
                arc2.intersectWith(line1, out numInt, out p1, out p2, tol);
            else if (arc1 != null && arc2 != null)
                arc1.intersectWith(arc2, out numInt, out p1, out p2, tol);
            if (numInt > 0)
                pts.Add(p1);
            if (numInt > 1)
                pts.Add(p2);
            return pts.Count > 0;
        }

        public virtual List<ItGePoint2d> getSamplePoints(int numSample)
        {
            List<ItGePoint2d> pts = new List<ItGePoint2d>();
            for (int i = 0; i < numSample; i++)
                pts.Add(evalPoint(numSample == 1 ? paramStart : paramStart + (paramEnd - paramStart) * i / (numSample - 1)));
            return pts;
        }

        /// <summary>
        /// Unit normal on the outer side used by movePerpendicular (see there).
        /// </summary>
        protected static ItGeVector2d offsetNormal(ItGeVector2d dir, bool isClockWise)
        {
            ItGeVector2d left = new ItGeVector2d(-dir.y, dir.x).normalize();
            return isClockWise ? left : -left;
        }
    }
}
