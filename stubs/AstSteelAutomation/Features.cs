// Stand-in for the steel engine's automation COM library (AstSTEELAUTOMATIONLib): a beam's
// features (shortening at an end) and an object's role in its joint, holding their data.
using System.Collections.Generic;

namespace AstSTEELAUTOMATIONLib
{
    public class Role : IRole
    {
        public object Name { get; set; } = "";
    }

    public class BeamShortening : IBeamShortening
    {
        public eFeatureType Type => eFeatureType.kBeamShortening;
        public eBeamEnd BeamEnd { get; set; }
        public ICS3d cs { get; set; } = new DSCGEOMCOMLib.CS3d();
        public IVector3d Normal => cs.ZAxis;
        /// <summary>The length cut off the end.</summary>
        public double Length { get; set; }
    }

    /// <summary>A segment: its start, unit direction and length; Origin and Direction hand out copies, as the engine's geometry does.</summary>
    public class LineSeg3d : ILineSeg3d
    {
        private IPoint3d m_origin;
        private IVector3d m_direction;
        public IPoint3d Origin { get => new DSCGEOMCOMLib.Point3d(m_origin.x, m_origin.y, m_origin.z); set => m_origin = value; }
        public IVector3d Direction { get => new DSCGEOMCOMLib.Vector3d(m_direction.x, m_direction.y, m_direction.z); set => m_direction = value; }
        public double Length { get; set; }
        public IPoint3d StartPoint => new DSCGEOMCOMLib.Point3d(Origin.x, Origin.y, Origin.z);
        public IPoint3d EndPoint => new DSCGEOMCOMLib.Point3d(Origin.x + Direction.x * Length, Origin.y + Direction.y * Length, Origin.z + Direction.z * Length);
    }

    public class LineSeg3dArray : ILineSeg3dArray
    {
        public readonly List<ILineSeg3d> Items = new List<ILineSeg3d>();
        public int Count => Items.Count;
        public ILineSeg3d this[int index] => Items[index];
    }

    /// <summary>A plate's body: the box of its length (X), width (Y) and thickness (Z) centred on its definition system.</summary>
    public class PlateBody : IPlateModeler
    {
        private readonly Plate m_plate;
        public PlateBody(Plate plate) { m_plate = plate; }

        private double[] Local(IPoint3d p)
        {
            ICS3d cs = m_plate.DefinitionPlaneCS;
            IVector3d d = p.Subtract(cs.Origin);
            return new[] { d.DotProduct(cs.XAxis), d.DotProduct(cs.YAxis), d.DotProduct(cs.ZAxis) };
        }

        private IPoint3d World(double x, double y, double z)
        {
            ICS3d cs = m_plate.DefinitionPlaneCS;
            return new DSCGEOMCOMLib.Point3d(cs.Origin.x + cs.XAxis.x * x + cs.YAxis.x * y + cs.ZAxis.x * z,
                cs.Origin.y + cs.XAxis.y * x + cs.YAxis.y * y + cs.ZAxis.y * z,
                cs.Origin.z + cs.XAxis.z * x + cs.YAxis.z * y + cs.ZAxis.z * z);
        }

        private double[] Half => new[] { m_plate.Length / 2, m_plate.Width / 2, m_plate.Thickness / 2 };

        /// <summary>Where the line enters and leaves the box.</summary>
        public IPoint3dArray intersectWithLine(ILine3d line)
        {
            double[] o = Local(line.Origin);
            var tip = new DSCGEOMCOMLib.Point3d(line.Origin.x + line.Direction.x, line.Origin.y + line.Direction.y, line.Origin.z + line.Direction.z);
            double[] t = Local(tip);
            double[] h = Half;
            double tmin = double.NegativeInfinity, tmax = double.PositiveInfinity;
            var hits = new DSCGEOMCOMLib.Point3dArray();
            for (int i = 0; i < 3; i++)
            {
                double d = t[i] - o[i];
                if (System.Math.Abs(d) < 1e-12) { if (o[i] < -h[i] || o[i] > h[i]) return hits; continue; }
                double t1 = (-h[i] - o[i]) / d, t2 = (h[i] - o[i]) / d;
                tmin = System.Math.Max(tmin, System.Math.Min(t1, t2));
                tmax = System.Math.Min(tmax, System.Math.Max(t1, t2));
            }
            if (tmin > tmax)
                return hits;
            foreach (double s in new[] { tmin, tmax })
                hits.Add(new DSCGEOMCOMLib.Point3d(line.Origin.x + line.Direction.x * s, line.Origin.y + line.Direction.y * s, line.Origin.z + line.Direction.z * s));
            return hits;
        }

        /// <summary>The outline where the plane cuts the box: the segments between the crossings of its edges, in turn.</summary>
        public ILineSeg3dArray intersectWithPlane(IPlane plane)
        {
            double[] h = Half;
            var corners = new List<IPoint3d>();
            for (int i = 0; i < 8; i++)
                corners.Add(World((i & 1) == 0 ? -h[0] : h[0], (i & 2) == 0 ? -h[1] : h[1], (i & 4) == 0 ? -h[2] : h[2]));
            var points = new List<IPoint3d>();
            for (int i = 0; i < 8; i++)
                for (int bit = 1; bit < 8; bit <<= 1)
                {
                    int j = i | bit;
                    if (j == i) continue;
                    double di = plane.get_DistanceTo(corners[i]), dj = plane.get_DistanceTo(corners[j]);
                    if (System.Math.Abs(di) < 1e-9 && System.Math.Abs(dj) < 1e-9) { points.Add(corners[i]); points.Add(corners[j]); }
                    else if (di * dj < 0)
                    {
                        double s = di / (di - dj);
                        IVector3d e = corners[j].Subtract(corners[i]);
                        points.Add(new DSCGEOMCOMLib.Point3d(corners[i].x + e.x * s, corners[i].y + e.y * s, corners[i].z + e.z * s));
                    }
                }
            // distinct points, ordered around their centre in the plane
            var distinct = new List<IPoint3d>();
            foreach (IPoint3d p in points)
                if (!distinct.Exists(q => q.DistanceTo(p) < 1e-9))
                    distinct.Add(p);
            var result = new LineSeg3dArray();
            if (distinct.Count < 2)
                return result;
            double cx = 0, cy = 0, cz = 0;
            foreach (IPoint3d p in distinct) { cx += p.x; cy += p.y; cz += p.z; }
            var centre = new DSCGEOMCOMLib.Point3d(cx / distinct.Count, cy / distinct.Count, cz / distinct.Count);
            IVector3d u = distinct[0].Subtract(centre).Normalize();
            IVector3d v = plane.Normal.CrossProduct(u);
            distinct.Sort((p, q) => System.Math.Atan2(p.Subtract(centre).DotProduct(v), p.Subtract(centre).DotProduct(u))
                .CompareTo(System.Math.Atan2(q.Subtract(centre).DotProduct(v), q.Subtract(centre).DotProduct(u))));
            for (int i = 0; i < distinct.Count; i++)
            {
                IPoint3d a = distinct[i], b = distinct[(i + 1) % distinct.Count];
                IVector3d d = b.Subtract(a);
                double length = d.Length;
                result.Items.Add(new LineSeg3d { Origin = a, Direction = length > 0 ? d.Normalize() : d, Length = length });
            }
            return result;
        }
    }

    /// <summary>A plate: its definition system (Z its normal, origin on its mid plane), size, thickness and material.</summary>
    public class Plate : IPlate, IEqualPartObject
    {
        public object Material { get; set; } = "";
        public double Length { get; set; }
        public double Width { get; set; }
        public IPlateModeler getAstModeler(eBodyContext context) => new PlateBody(this);
        private static int s_nextId = 100000;
        public object Id { get; } = s_nextId++;
        public IRole RoleObject { get; set; }
        public double Thickness { get; set; }
        public ICS3d DefinitionPlaneCS { get; set; } = new DSCGEOMCOMLib.CS3d();
        public bool IsKindOf(eClassType classType) => classType == eClassType.kPlateClass;
        public ICS3d getDefinitionPlaneCS() => DefinitionPlaneCS;

        public void getUpperAndLowerPlane(out IPlane upper, out IPlane lower)
        {
            ICS3d cs = DefinitionPlaneCS;
            var up = new DSCGEOMCOMLib.plane();
            var down = new DSCGEOMCOMLib.plane();
            up.CreateFromPointAndNormal(new DSCGEOMCOMLib.Point3d(cs.Origin.x + cs.ZAxis.x * Thickness / 2, cs.Origin.y + cs.ZAxis.y * Thickness / 2, cs.Origin.z + cs.ZAxis.z * Thickness / 2), cs.ZAxis);
            down.CreateFromPointAndNormal(new DSCGEOMCOMLib.Point3d(cs.Origin.x - cs.ZAxis.x * Thickness / 2, cs.Origin.y - cs.ZAxis.y * Thickness / 2, cs.Origin.z - cs.ZAxis.z * Thickness / 2), cs.ZAxis);
            upper = up;
            lower = down;
        }
    }

    public class Weld : IWeld
    {
        private static int s_nextId = 200000;
        public object Id { get; } = s_nextId++;
        public IRole RoleObject { get; set; }
        public int CombiWelding { get; set; } = -1;
        public bool IsKindOf(eClassType classType) => classType == eClassType.kWeldClass;
        public int IsCombiWelding() => CombiWelding;
    }

    public class Features : IFeatures
    {
        private readonly List<IFeature> m_items = new List<IFeature>();
        public int Count => m_items.Count;
        public IFeature this[int index] => m_items[index];
        public void Add(IFeature feature) => m_items.Add(feature);
    }
}
