// Stand-in for the host API's element locations: Location (moved and rotated), LocationPoint (a
// point and a rotation about Z: family instances, assemblies, viewports) and LocationCurve (the
// location line of walls and curve-driven instances). They read and write the element's fields.
using System;

namespace Autodesk.Revit.DB
{
    public class Location : APIObject
    {
        internal Location(Element element) { Element = element; }
        internal Element Element { get; }

        public virtual bool Move(XYZ translation) => false;
        public virtual bool Rotate(Line axis, double angle) => false;

        protected void Changed() { if (Element?.Document != null) { Element.Document.CheckModifiable(); Element.Document.NoteModified(Element.Id); } }
    }

    public class LocationPoint : Location
    {
        private readonly Func<XYZ> m_get;
        private readonly Action<XYZ> m_set;
        private readonly Func<double> m_getRotation;
        private readonly Action<double> m_setRotation;

        internal LocationPoint(Element element, Func<XYZ> get, Action<XYZ> set, Func<double> getRotation = null, Action<double> setRotation = null) : base(element)
        {
            m_get = get; m_set = set; m_getRotation = getRotation ?? (() => 0.0); m_setRotation = setRotation ?? (a => { });
        }

        public XYZ Point { get => m_get(); set { Changed(); m_set(value); } }
        public double Rotation => m_getRotation();

        public override bool Move(XYZ translation) { Point = Point.Add(translation); return true; }

        public override bool Rotate(Line axis, double angle)
        {
            Transform r = Transform.CreateRotationAtPoint(axis.Direction, angle, axis.Origin);
            Point = r.OfPoint(Point);
            m_setRotation(m_getRotation() + angle);
            return true;
        }
    }

    public class LocationCurve : Location
    {
        private readonly Func<Curve> m_get;
        private readonly Action<Curve> m_set;

        internal LocationCurve(Element element, Func<Curve> get, Action<Curve> set) : base(element) { m_get = get; m_set = set; }

        public Curve Curve { get => m_get(); set { Changed(); m_set(value); } }

        public override bool Move(XYZ translation) { Curve = Curve.CreateTransformed(Transform.CreateTranslation(translation)); return true; }
        public override bool Rotate(Line axis, double angle) { Curve = Curve.CreateTransformed(Transform.CreateRotationAtPoint(axis.Direction, angle, axis.Origin)); return true; }
    }

    public partial class Element
    {
        /// <summary>The location of an element without a point or line of its own (plain elements: moving is refused).</summary>
        private Location m_location;

        public Location Location => m_location ?? (m_location = CreateLocation());

        private Location CreateLocation()
        {
            switch (this)
            {
                case Wall wall:
                    return new LocationCurve(this, () => Line.CreateBound(wall.Start, wall.End), c => { wall.Start = c.GetEndPoint(0); wall.End = c.GetEndPoint(1); });
                case FamilyInstance fi when fi.LocationLine != null:
                    return new LocationCurve(this, () => fi.LocationLine, c => fi.LocationLine = c);
                case FamilyInstance fi:
                    return new LocationPoint(this, () => fi.Point, p => fi.Point = p,
                        () => Math.Atan2(fi.HandOrientation.Y, fi.HandOrientation.X),
                        a => { Transform r = Transform.CreateRotation(XYZ.BasisZ, a - Math.Atan2(fi.HandOrientation.Y, fi.HandOrientation.X)); fi.HandOrientation = r.OfVector(fi.HandOrientation); fi.FacingOrientation = r.OfVector(fi.FacingOrientation); });
                case AssemblyInstance ai:
                    return new LocationPoint(this, () => ai.Origin, p => ai.Origin = p);
                case Viewport vp:
                    return new LocationPoint(this, () => vp.Center, p => vp.Center = p);
                default:
                    return new Location(this);
            }
        }
    }
}
