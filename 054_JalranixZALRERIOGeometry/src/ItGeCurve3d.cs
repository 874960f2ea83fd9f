/*
 * Shared base of the 3d curves: it carries the names of the model edge and end points a curve came
 * from and defines the parameter interface that concrete curves override. Length and sampling are
 * built on evalPoint between paramStart and paramEnd, so a subclass that does not override
 * evalPoint throws NotSupportedException from len and getSamplePoints. hasStartPoint, hasEndPoint
 * and isOn answer false by default, and asRevitCurve gives null.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;

namespace Jalranix.ZALRERIO.Geometry
{
    /// <summary>
    /// Base of the 3d curves. The ref* strings name the model objects (edge and end points) the
    /// curve was built from.
    /// </summary>
    [DataContract(IsReference = true)]
    public abstract class ItGeCurve3d : ItGeEntity3d
    {
        [DataMember]
        public string refEdge { get; set; }
        [DataMember]
        public string refStartPoint { get; set; }
        [DataMember]
        public string refEndPoint { get; set; }

        public override EntityId type()
        {
            return EntityId.kCurve3d;
        }

        public virtual bool hasStartPoint(out ItGePoint3d startPnt)
        {
            startPnt = null;
            return false;
        }

        public virtual bool hasEndPoint(out ItGePoint3d endPnt)
        {
            endPnt = null;
            return false;
        }

        /// <summary>
        /// Parameters of the start and end point.
        /// </summary>
        protected virtual double paramStart
        {
            get { return 0.0; }
        }

        /// <summary>
        /// Together with paramStart the default range is [0, 1]; subclasses with another parameter
        /// range override both.
        /// </summary>
        protected virtual double paramEnd
        {
            get { return 1.0; }
        }

        [IgnoreDataMember]
        public virtual double len
        {
            get { return length(paramStart, paramEnd); }
        }

        public virtual double length(double fromParam, double toParam)
        {
            // The default is the straight distance between the two evaluated points, which equals
            // the curve length only for straight curves.
            return evalPoint(fromParam).distanceTo(evalPoint(toParam));
        }

        public virtual ItGePoint3d evalPoint(double param)
        {
            throw new NotSupportedException(GetType().Name + " cannot be evaluated");
        }

        public virtual double paramOf(ItGePoint3d pnt)
        {
            throw new NotSupportedException(GetType().Name + " has no parameter");
        }

        public virtual bool isOn(ItGePoint3d pnt, ItGeTol tol = null)
        {
            return false;
        }

        public virtual ItGeCurve3d reverseParam()
        {
            throw new NotSupportedException(GetType().Name + " cannot be reversed");
        }

        public virtual List<ItGePoint3d> getSamplePoints(int numSample)
        {
            List<ItGePoint3d> pts = new List<ItGePoint3d>();
            // One sample gives the start point and zero gives an empty list; three samples over
            // [0, 1] evaluate at 0, 0.5 and 1.
            for (int i = 0; i < numSample; i++)
                pts.Add(evalPoint(numSample == 1 ? paramStart : paramStart + (paramEnd - paramStart) * i / (numSample - 1)));
            return pts;
        }

        /// <summary>
        /// numSample points evenly spread from start to end, both included.
        /// </summary>
        protected static List<ItGePoint3d> GetSamplePointsImpl(int numSample, ItGePoint3d startPnt, ItGePoint3d endPnt)
        {
            List<ItGePoint3d> pts = new List<ItGePoint3d>();
            // The chord is cut into numSample - 1 equal steps, so the first point is startPnt and
            // the last is endPnt.
            ItGeVector3d step = (endPnt - startPnt) / (numSample - 1);
            for (int i = 0; i < numSample; i++)
                pts.Add(startPnt + step * i);
            return pts;
        }

        /// <summary>
        /// The host curve of the same shape; null where the host would reject it.
        /// </summary>
        public virtual Curve asRevitCurve(Application app)
        {
            return null;
        }
    }
}
