/*
 * Static helpers for a Revit-based CNC export. They cover tolerance-based comparison of doubles
 * and points, direction and face tests, unit conversion between Revit internal feet and
 * millimetres or metres, polygon areas with bulged edges, product-type codes and sheet revision
 * data. The largest routine builds an axis-aligned bounding box for an element in the frame of a
 * given transform. It picks a point source by element kind: fabric wire centerlines, bar
 * centerlines for each bar position, coupler box corners, or tessellated solid edges. Each model
 * point is mapped through the inverse transform, duplicates are dropped, the points are reduced to
 * min/max, and any flat extent is padded by a bar or wire radius. The list overload merges these
 * per-element boxes, and most comparisons share the one tolerance _eps.
 */
using Jalranix.ZALRERIO;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using CNCExport.Entity;
using CNCExport.UniCAMEntity700;
using CNCExport.UniCAMEntity700.Countour;
using CNCExport.Utils.ElementUtils;
using CNCExport.Utils.GeometryUtils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace CNCExport.Utils
{
    /// <summary>
    /// Various utilities.
    /// </summary>
    public static class Util
    {
        /// <summary>
        /// Shared absolute tolerance for IsZero, IsEqual, Compare, DoubleEqual and the three
        /// properties below. For geometry the values are in Revit internal feet, so 0.001 ft is
        /// about 0.3 mm.
        /// </summary>
        public const double _eps = 0.001;
        /// <summary>
        /// Compared directly against dot- and cross-product magnitudes in IsPerpendicular and
        /// IsParallel. It acts as an angle tolerance only when both vectors have unit length.
        /// </summary>
        public const double parallelPerpendicularTol = 0.01;

        #region ExtentionMethods

        /// <summary>
        /// Pre-sizes the builder to the final length and inserts count copies at position 0. For
        /// example, "ab".Repeat(3) gives "ababab", and a count of 0 gives an empty string.
        /// </summary>
        public static string Repeat(this string s, int count)
                => new StringBuilder(s.Length * count).Insert(0, s, count).ToString();

        #endregion // ExtentionMethods

        /// <summary>
        /// A few constants for unit conversion.
        /// All literal coefficients and lengths
        /// are specified in mm, inches and meters.
        /// </summary>
        private const double _minimumSlope = 0.3;
        /// <summary>
        /// Conversion factors. FootToMm multiplies by the feet factor, MmToFoot divides by it, and
        /// the metre and cubic-metre factors are only ever multiplied.
        /// </summary>
        private const double _inchToMm = 25.4;
        private const double _footToMm = 304.79999999999995;
        private const double _footToMeter = 0.30479999999999996;
        private const double _cubicFootToCubicMeter = 0.02831684659199999;

        /// <summary>
        /// Eps, MinLineLength and TolPointOnPlane all return the same _eps, so changing _eps moves
        /// all three together.
        /// </summary>
        public static double Eps
        {
            get { return _eps; }
        }

        public static double MinLineLength
        {
            get { return _eps; }
        }

        public static double TolPointOnPlane
        {
            get { return _eps; }
        }

        public static Object ElementExtension { get; private set; }
        #region Display Unit Definitions


        /// <summary>
        /// Members are numbered from 0, so NumBaseUnits equals the count of real base units before
        /// it, which is 8.
        /// </summary>
        enum BaseUnit
        {
            BU_Length = 0,
            BU_Angle,
            BU_Mass,
            BU_Time,
            BU_Electric_Current,
            BU_Temperature,
            BU_Luminous_Intensity,
            BU_Solid_Angle,
            NumBaseUnits
        };


        // Abbreviations defining the standard display for
        // UT_Length, UT_Angle, UT_Mass, UT_Time, UT_Electrical_Current,
        // UT_Temperature, UT_Luminous_Intensity and UT_Solid_Angle
        // known display unit types.

        static public string[] DisplayUnitTypeAbbreviation =
        new[] { "m", "cm", "mm", "ft", "N/A", "N/A", "in", "ac", "ha", "N/A", "y^3","ft^2", "m^2", "ft^3", "m^3", "deg", "N/A", "N/A", "N/A", "%", "in^2", "cm^2", "mm^2", "in^3", "cm^3", "mm^3", "l" };
        #endregion
        /// <summary>
        /// Test of two real values for equality.
        /// </summary>
        public static bool IsZero(double a, double tolerance)
        {
            // The test is strict: a value exactly equal to the tolerance is not zero. For example,
            // IsZero(0.001) is false while IsZero(0.00099) is true.
            return tolerance > Math.Abs(a);
        }

        public static bool IsZero(double a)
        {
            return IsZero(a, _eps);
        }

        /// <summary>
        /// Equal within _eps. This is not transitive: 0 equals 0.0009 and 0.0009 equals 0.0018, but
        /// 0 does not equal 0.0018.
        /// </summary>
        public static bool IsEqual(this double a, double b)
        {
            return IsZero(b - a);
        }

        /// <summary>
        /// Return an integer comparison for two doubles.
        /// </summary>
        public static int Compare(double a, double b)
        {
            // Values within _eps compare as 0. Only values further apart get -1 or +1 from the
            // plain less-than test.
            if (Util.IsEqual(a, b))
            {
                return 0;
            }
            else // a != b
            {
                return a < b ? -1 : +1;
            }
        }

        /// <summary>
        /// Return an integer comparison for two XYZ points.
        /// </summary>
        public static int Compare(XYZ p,
                                  XYZ q)
        {
            // Compares lexicographically by X, then Y, then Z, using the tolerant per-coordinate
            // compare. For example, (1,2,3) against (1.0005,5,0) has equal X within tolerance, so
            // Y decides and 2 < 5 gives -1.
            int d = Compare(p.X, q.X);
            if (0 == d)
            {
                d = Compare(p.Y, q.Y);
                if (0 == d)
                {
                    d = Compare(p.Z, q.Z);
                }
            }
            return d;
        }


        /// <summary>
        /// Round a real number to other than a small 
        /// tolerance to zero.
        /// </summary>
        public static double RoundOrZero(
          double number,
          int digits = 4)
        {
            // Values within _eps become exactly 0, so tiny residues or negative zero never reach
            // the output. Anything else goes through Math.Round with its default to-even midpoint
            // rule, so 1.234567 becomes 1.2346 and 0.0004 becomes 0.
            return IsZero(number)
              ? 0D
              : Math.Round(number, digits);
        }

        /// <summary>
        /// Points are equal only when every coordinate is within _eps of the other point's
        /// coordinate.
        /// </summary>
        public static bool IsEqual(XYZ p, XYZ q)
        {
            return 0 == Compare(p, q);
        }
        /// <summary>
        /// Get the bounding box around all points of all element elements transformed
        /// in their id and references for an instance.
        /// </summary>
        /// <param name="transform"></param>
        /// <param name="elements"></param>
        /// <returns></returns>
        public static BoundingBoxXYZ getTransformedBoundingBox(Transform transform,
            List<Element> elements)
        {
            // Stays null for an empty list, so callers get null rather than an empty box. All
            // per-element boxes use the same transform, so they share one frame and can be merged
            // component-wise.
            BoundingBoxXYZ bb = null;
            foreach (var ele in elements)
            {
                if (bb == null)
                {
                    // The first element's box becomes the accumulator. The single-element overload
                    // creates a new box each call, so widening it in place touches nothing else.
                    bb = getTransformedBoundingBox(transform, ele);
                }
                else
                {
                    BoundingBoxXYZ bb1 = getTransformedBoundingBox(transform, ele);
                    // Widens the accumulated box component-wise to enclose bb1, the same min/max
                    // rule AdjustBBox uses.
                    double xmin = bb1.Min.X < bb.Min.X ? bb1.Min.X : bb.Min.X;
                    double ymin = bb1.Min.Y < bb.Min.Y ? bb1.Min.Y : bb.Min.Y;
                    double zmin = bb1.Min.Z < bb.Min.Z ? bb1.Min.Z : bb.Min.Z;

                    double xmax = bb1.Max.X > bb.Max.X ? bb1.Max.X : bb.Max.X;
                    double ymax = bb1.Max.Y > bb.Max.Y ? bb1.Max.Y : bb.Max.Y;
                    double zmax = bb1.Max.Z > bb.Max.Z ? bb1.Max.Z : bb.Max.Z;

                    bb.Min = new XYZ(xmin, ymin, zmin);
                    bb.Max = new XYZ(xmax, ymax, zmax);
                }
            }
            return bb;
        }
        /// <summary>
        /// Get the axis aligned bounding box around all points of an element
        /// transformed.
        /// </summary>
        /// <param name="transform">Element rotation and transposition</param>
        /// <param name="element">Rebar, fabric sheet, area or path reinforcement element</param>
        /// <returns>Bounding box.</returns>
        public static BoundingBoxXYZ getTransformedBoundingBox(
          Transform transform, Element element)
        {
            // The document is needed to resolve the fabric sheet type, its wire types and the
            // RebarInSystem members of area and path reinforcement.
            Document doc = element.Document;

            BoundingBoxXYZ bb = new BoundingBoxXYZ();
            // ptsList gathers points for every non-fabric kind. Fabric sheets split their points
            // into major and minor lists so each direction keeps its own wire diameter.
            List<XYZ> ptsList = new List<XYZ>();
            List<XYZ> ptsMajList = new List<XYZ>();
            List<XYZ> ptsMiList = new List<XYZ>();
            // d is the bar diameter used for padding. It stays 0 for couplers and plain solids, so
            // their flat extents get no padding.
            double d = 0;
            double wirediameterMaj = 0;
            double wirediameterMin = 0;

            //RISs -> AreaReinforcement -> Rebar -> FabricSheet 
            //                          -> RIS   -> Unlisted Figure For Fabrication
            //                          -> Rebar -> FabricSheet
            //RebarInSystem
            //  Path Reinforcement    -> Path 
            //  Foundation SubElement -> Rebar

            Element _element = element;
            //if Element is Rebar in system, get Rebar Host System(Area/PathReinforcement)
            if (element is RebarInSystem)
            {
                // A RebarInSystem is swapped for its owning area or path reinforcement, so the box
                // covers all bars of that system and not one member.
                _element = ConvertRebarInSystemToSystem(element as RebarInSystem);
            }

            if (_element is FabricSheet || _element is AreaReinforcement || _element is PathReinforcement ||_element is Rebar || _element is RebarInSystem)
            {
                // Wire diameters are read only when both the major and minor wire types resolve.
                // Otherwise both stay 0 and a flat fabric box is not padded.
                if (_element is FabricSheet fs)//Fabric Sheet
                {
                    //Get Wire Diameter
                    FabricSheetType wireSysAreaRFType = doc.GetElement(fs.GetTypeId()) as FabricSheetType;
                    FabricWireType majW = null;
                    FabricWireType minW = null;

                    if (wireSysAreaRFType != null)
                    {
                        majW = doc.GetElement(wireSysAreaRFType.MajorDirectionWireType) as FabricWireType;
                        minW = doc.GetElement(wireSysAreaRFType.MinorDirectionWireType) as FabricWireType;
                    }
                    if(majW != null && minW != null)
                    {
                        wirediameterMaj = majW.WireDiameter;
                        wirediameterMin = minW.WireDiameter;
                    }

                    // Centerlines are fetched per distribution direction so the major and minor
                    // points stay in separate lists.
                    IList<Curve> majCur = fs.GetWireCenterlines(WireDistributionDirection.Major);
                    IList<Curve> minCur = fs.GetWireCenterlines(WireDistributionDirection.Minor);

                    foreach (Curve c in majCur)
                    {
                        // Each tessellated point is expressed in the transform's frame through
                        // transform.Inverse. It is added only if Equals matches no stored point,
                        // and this linear scan makes collection quadratic in the number of points.
                        IList<XYZ> pts = c.Tessellate();
                        foreach (var pt in pts)
                        {
                            bool PresentPoint = false;
                            XYZ newpt = transform.Inverse.OfPoint(pt);
                            foreach (XYZ p in ptsMajList)
                            {
                                if (newpt.Equals(p))
                                {
                                    PresentPoint = true;
                                    break;
                                }
                            }
                            if (!PresentPoint)
                                ptsMajList.Add(newpt);
                        }
                    }

                    foreach (Curve c in minCur)
                    {
                        IList<XYZ> pts = c.Tessellate();
                        foreach (var pt in pts)
                        {
                            bool folsep = false;
                            XYZ trans = transform.Inverse.OfPoint(pt);
                            foreach (XYZ p in ptsMiList)
                            {
                                if (trans.Equals(p))
                                {
                                    folsep = true;
                                    break;
                                }
                            }
                            if (!folsep)
                                ptsMiList.Add(trans);
                        }
                    }
                }
                else if (_element is AreaReinforcement || _element is PathReinforcement)//Slab Rebar
                {
                    // Both reinforcement kinds expose their bars as RebarInSystem ids, so a single
                    // loop handles area and path systems alike.
                    IList<ElementId> risIds = new List<ElementId>();

                    if (_element is AreaReinforcement) risIds = (_element as AreaReinforcement).GetRebarInSystemIds();
                    else risIds = (_element as PathReinforcement).GetRebarInSystemIds();

                    foreach (var ri in risIds)
                    {
                        RebarInSystem eachRis = doc.GetElement(ri) as RebarInSystem;
                        // One set of centerlines is fetched per RebarInSystem. It is then copied
                        // to every bar position through GetBarPositionTransform, because these
                        // curves are not yet placed at a position.
                        IList<Curve> crvs = eachRis.GetCenterlineCurves(false, false, true);
                        int noBarPos = eachRis.Quantity;
                        // d is overwritten for each RebarInSystem, so the padding radius comes
                        // from the last member processed.
                        d = eachRis.GetBendData().BarModelDiameter;

                        // Positions run from 0 to Quantity-1. Each position gets its own
                        // transformed copy of every centerline before tessellation.
                        for (int k = 0; k < noBarPos; k++)
                        {
                            CNCBar bar = new CNCBar();
                            Transform barPosTrans = eachRis.GetBarPositionTransform(k);
                            foreach (Curve c in crvs)
                            {
                                Curve cur2 = c.CreateTransformed(barPosTrans);
                                IList<XYZ> pts = cur2.Tessellate();
                                foreach (var pt in pts)
                                {
                                    bool folsep = false;
                                    XYZ trans = transform.Inverse.OfPoint(pt);
                                    foreach (XYZ p in ptsList)
                                    {
                                        if (trans.Equals(p))
                                        {
                                            folsep = true;
                                            break;
                                        }
                                    }
                                    if (!folsep)
                                        ptsList.Add(trans);
                                }
                            }
                        }
                    }
                }
                else if (_element is Rebar rebar)//Beam Rebar
                {
                    // A single diameter applies to the whole rebar set. Positions for which
                    // DoesBarExistAtPosition is false are skipped, and the curves for position i
                    // come back already placed there.
                    d = rebar.GetBendData().BarModelDiameter;
                    CNCBar bar = new CNCBar();

                    for (int i = 0; i < rebar.NumberOfBarPositions; i++)
                    {
                        if (rebar.DoesBarExistAtPosition(i))
                        {
                            IList<Curve> crvs = rebar.GetTransformedCenterlineCurves(true, false, true, MultiplanarOption.IncludeOnlyPlanarCurves, i);

                            foreach (Curve c in crvs)
                            {
                                IList<XYZ> pts = c.Tessellate();
                                foreach (var pt in pts)
                                {
                                    bool folsep = false;
                                    XYZ trans = transform.Inverse.OfPoint(pt);
                                    foreach (XYZ p in ptsList)
                                    {
                                        if (trans.Equals(p))
                                        {
                                            folsep = true;
                                            break;
                                        }
                                    }
                                    if (!folsep)
                                        ptsList.Add(trans);
                                }
                            }

                        }
                    }

                }
            }
            else if (_element is RebarCoupler rc)//Rebar Coupler
            {
                // bbCoupler_InternalUnit created in Steelgeometry meets all transformation conditons.
                BoundingBoxXYZ bbCoupler = GetSteelGeometry.CreateCouplerGeom(_element, transform).couplerBBox_ft;

                // The coupler box is already in the target frame, so its eight corners are added
                // without transform.Inverse, unlike the other branches. d stays 0, so no padding
                // is applied.
                ptsList.Add(bbCoupler.Min);
                ptsList.Add(new XYZ(bbCoupler.Min.X, bbCoupler.Max.Y, bbCoupler.Min.Z));
                ptsList.Add(new XYZ(bbCoupler.Max.X, bbCoupler.Max.Y, bbCoupler.Min.Z));
                ptsList.Add(new XYZ(bbCoupler.Max.X, bbCoupler.Min.Y, bbCoupler.Min.Z));

                ptsList.Add(bbCoupler.Max);
                ptsList.Add(new XYZ(bbCoupler.Min.X, bbCoupler.Max.Y, bbCoupler.Max.Z));
                ptsList.Add(new XYZ(bbCoupler.Min.X, bbCoupler.Min.Y, bbCoupler.Max.Z));
                ptsList.Add(new XYZ(bbCoupler.Max.X, bbCoupler.Min.Y, bbCoupler.Max.Z));
            }
            else
            {
                #region All other Element Types
                // Any other element falls back to its instance solids. Every edge of every face
                // loop is tessellated, and solids without faces add nothing.
                IList<Solid> solids = _element.GetInstanceSolids();//To handle Instance Elements
                foreach (Solid solid in solids)
                {
                    if (solid.Faces.Size > 0)
                    {
                        foreach (Face face in solid.Faces)
                        {
                            foreach (EdgeArray edges in face.EdgeLoops)
                            {
                                foreach (Edge edge in edges)
                                {
                                    IList<XYZ> pts = edge.Tessellate();
                                    foreach (var pt in pts)
                                    {
                                        bool folsep = false;
                                        XYZ trans = transform.Inverse.OfPoint(pt);
                                        foreach (XYZ p in ptsList)
                                        {
                                            if (trans.Equals(p))
                                            {
                                                folsep = true;
                                                break;
                                            }
                                        }
                                        if (!folsep)
                                            ptsList.Add(trans);
                                    }
                                }
                            }
                        }
                    }
                }
                #endregion
            }

            // Radii pad only an axis whose extent collapses to within _eps. For example, with a
            // bar diameter of 0.05 ft, r is 0.025, and a straight bar along X at y=1 gets a Y
            // range of 0.975 to 1.025.
            double r = d / 2;
            double majr = wirediameterMaj / 2;
            double minr = wirediameterMin / 2;
            bool bFirstPoint = true;

            // When no points were collected, all bounds stay 0, so the box sits at the origin and
            // is widened only by the radius.
            double xMax = 0;
            double yMax = 0;
            double zMax = 0;
            double xMin = 0;
            double yMin = 0;
            double zMin = 0;

            // Major and minor points feed one shared set of bounds. bFirstPoint carries over
            // between the two loops, so whichever list has points first seeds the bounds.
            if (element is FabricSheet)//Fabric Sheet
            {
                foreach (XYZ p in ptsMajList)
                {
                    if (bFirstPoint)
                    {
                        xMax = p.X;
                        yMax = p.Y;
                        zMax = p.Z;
                        xMin = p.X;
                        yMin = p.Y;
                        zMin = p.Z;

                        bFirstPoint = false;
                    }
                    else
                    {
                        xMax = p.X > xMax ? p.X : xMax;
                        yMax = p.Y > yMax ? p.Y : yMax;
                        zMax = p.Z > zMax ? p.Z : zMax;
                        xMin = p.X < xMin ? p.X : xMin;
                        yMin = p.Y < yMin ? p.Y : yMin;
                        zMin = p.Z < zMin ? p.Z : zMin;
                    }
                }
                foreach (XYZ p in ptsMiList)
                {
                    // If the major list was empty, the first minor point seeds the bounds and the
                    // padding radius becomes the minor wire radius.
                    if (bFirstPoint)
                    {
                        xMax = p.X;
                        majr = minr;
                        yMax = p.Y;
                        majr = minr;
                        zMax = p.Z;
                        majr = minr;
                        xMin = p.X;
                        majr = minr;
                        yMin = p.Y;
                        majr = minr;
                        zMin = p.Z;
                        majr = minr;
                        bFirstPoint = false;
                    }
                    else
                    {
                        xMax = p.X > xMax ? p.X : xMax;
                        yMax = p.Y > yMax ? p.Y : yMax;
                        zMax = p.Z > zMax ? p.Z : zMax;

                        majr = p.X > xMax ? minr : majr;
                        majr = p.Y > yMax ? minr : majr;
                        majr = p.Z > zMax ? minr : majr;

                        xMin = p.X < xMin ? p.X : xMin;
                        yMin = p.Y < yMin ? p.Y : yMin;
                        zMin = p.Z < zMin ? p.Z : zMin;

                        majr = p.X < xMin ? minr : majr;
                        majr = p.Y < yMin ? minr : majr;
                        majr = p.Z < zMin ? minr : majr;
                    }
                }

                // A flat fabric sheet, for example one lying in a single plane, is thickened by
                // majr on each side of the flat axis.
                if (Util.IsZero(xMax - xMin)) { xMax = xMax + majr; xMin = xMin - majr; }
                if (Util.IsZero(yMax - yMin)) { yMax = yMax + majr; yMin = yMin - majr; }
                if (Util.IsZero(zMax - zMin)) { zMax = zMax + majr; zMin = zMin - majr; }

                bb.Max = new XYZ(xMax, yMax, zMax);
                bb.Min = new XYZ(xMin, yMin, zMin);

                return bb;
            }
            else
            {
                // Reduces all collected points to per-axis minimum and maximum, with the first
                // point seeding every bound.
                foreach (XYZ p in ptsList)
                {
                    if (bFirstPoint)
                    {
                        xMax = p.X;
                        yMax = p.Y;
                        zMax = p.Z;
                        xMin = p.X;
                        yMin = p.Y;
                        zMin = p.Z;

                        bFirstPoint = false;
                    }
                    else
                    {
                        xMax = p.X > xMax ? p.X : xMax;
                        yMax = p.Y > yMax ? p.Y : yMax;
                        zMax = p.Z > zMax ? p.Z : zMax;
                        xMin = p.X < xMin ? p.X : xMin;
                        yMin = p.Y < yMin ? p.Y : yMin;
                        zMin = p.Z < zMin ? p.Z : zMin;
                    }
                }
                // A flat axis is padded by the bar radius. A single straight bar therefore gets a
                // box as thick as the bar in both directions across it.
                if (Util.IsZero(xMax - xMin)) { xMax = xMax + r; xMin = xMin - r; }
                if (Util.IsZero(yMax - yMin)) { yMax = yMax + r; yMin = yMin - r; }
                if (Util.IsZero(zMax - zMin)) { zMax = zMax + r; zMin = zMin - r; }

                bb.Max = new XYZ(xMax, yMax, zMax);
                bb.Min = new XYZ(xMin, yMin, zMin);

                return bb;
            }
        }
        /// <summary>
        /// Adjusts the different bounding box so that it contains both,
        /// irrespective of the orientation.
        /// </summary>
        public static BoundingBoxXYZ AdjustBBox(BoundingBoxXYZ bb1, BoundingBoxXYZ bb2)
        {
            XYZ min;
            XYZ max;
            BoundingBoxXYZ bb = new BoundingBoxXYZ();
            // Only Min and Max are read, and neither box's Transform is applied, so both must
            // share one frame. A null bb1 yields a copy of bb2, and bb2 itself must not be null.
            if (bb1 == null)
            {
                min = bb2.Min;
                max = bb2.Max;
                bb.Min = min;
                bb.Max = max;
                return bb;
            }


            min = bb1.Min;
            max = bb1.Max;


            // The result is always a new box holding the component-wise minimum and maximum, and
            // both inputs are left unchanged.
            double xmin = bb2.Min.X < min.X ? bb2.Min.X : min.X;
            double ymin = bb2.Min.Y < min.Y ? bb2.Min.Y : min.Y;
            double zmin = bb2.Min.Z < min.Z ? bb2.Min.Z : min.Z;


            double xmax = bb2.Max.X > max.X ? bb2.Max.X : max.X;
            double ymax = bb2.Max.Y > max.Y ? bb2.Max.Y : max.Y;
            double zmax = bb2.Max.Z > max.Z ? bb2.Max.Z : max.Z;

            min = new XYZ(xmin, ymin, zmin);
            max = new XYZ(xmax, ymax, zmax);

            bb.Min = min;
            bb.Max = max;

            return bb;
        }

        /// <summary>
        /// Return true if the point p lies inside or on the 
        /// boundary of the given bounding box.
        /// </summary>
        public static bool BoundingBoxXyzContains(BoundingBoxXYZ bb, XYZ p)
        {
            // The test is inclusive with tolerance: a point up to _eps outside still counts as
            // inside. For example, with Max.X = 1, a point with p.X = 1.0009 compares equal and is
            // contained.
            return 0 >= Compare(bb.Min.X, p.X) && 0 >= Compare(p.X, bb.Max.X)
              && 0 >= Compare(bb.Min.Y, p.Y) && 0 >= Compare(p.Y, bb.Max.Y)
              && 0 >= Compare(bb.Min.Z, p.Z) && 0 >= Compare(p.Z, bb.Max.Z);
        }

        /// <summary>
        /// Check whether two vectors are perpendicular.
        /// </summary>
        public static bool IsPerpendicular(this XYZ v, XYZ w)
        {
            // Both vectors must be longer than 0.01, and the unnormalised dot product must be
            // below 0.01. For unit vectors this allows roughly 0.57 degrees off 90; longer vectors
            // get a tighter angle.
            double lv = v.GetLength();

            double lw = w.GetLength();

            double dp = Math.Abs(v.DotProduct(w));

            return (Util.parallelPerpendicularTol < lv)
              && (Util.parallelPerpendicularTol < lw)
              && (Util.parallelPerpendicularTol > dp);
        }

        /// <summary>
        /// Check whether two vectors are parallel.
        /// </summary>
        public static bool IsParallel(this XYZ p, XYZ q)
        {
            // A cross-product length is never negative, so only the upper bound has an effect. For
            // unit vectors this accepts about 0.57 degrees off parallel or antiparallel, and a
            // zero vector counts as parallel to anything.
            double l = p.CrossProduct(q).GetLength();
            return -0.01 < l && l < Util.parallelPerpendicularTol;
        }

        /// <summary>
        /// Is a vector horizontal or vertical?
        /// </summary>
        public static bool IsHorizontal(XYZ v)
        {
            // Only the Z component is tested, whatever the vector's length. A zero vector is
            // therefore both horizontal and vertical.
            return Util.IsZero(v.Z);
        }
        /// <summary>
        /// Is a vector horizontal or vertical?
        /// </summary>
        public static bool IsVertical(XYZ v)
        {
            // Vertical means X and Y are both within _eps of zero. The overload below lets the
            // caller choose that tolerance.
            return Util.IsZero(v.X) && Util.IsZero(v.Y);
        }
        public static bool IsVertical(XYZ v, double tolerance)
        {
            return Util.IsZero(v.X, tolerance) && Util.IsZero(v.Y, tolerance);
        }
        /// <summary>
        /// Is an edge horizontal or vertical?
        /// </summary>
        public static bool IsHorizontal(Edge e)
        {
            // Evaluate on an edge takes a normalised parameter, so this is the chord from start to
            // end. A curved edge whose ends share a height counts as horizontal.
            XYZ p = e.Evaluate(0.0);
            XYZ v = e.Evaluate(1.0) - p;
            return Util.IsHorizontal(v);
        }

        /// <summary>
        /// Is a planar face horizontal?
        /// </summary>
        public static bool IsHorizontal(PlanarFace f)
        {
            // A planar face is horizontal when its normal is vertical, and vertical when its
            // normal is horizontal, as in the next method.
            return Util.IsVertical(f.FaceNormal);
        }

        /// <summary>
        /// Is a planar face vertical?
        /// </summary>
        public static bool IsVertical(PlanarFace f)
        {
            return Util.IsHorizontal(f.FaceNormal);
        }

        /// <summary>
        /// Is a cylindrical face vertical?
        /// </summary>
        public static bool IsVertical(CylindricalFace f)
        {
            // A cylindrical face is vertical when its axis direction is vertical within _eps.
            return Util.IsVertical(f.Axis);
        }

        /// <summary>
        /// Check whether a vector has an upward "slope"
        /// (exceeding some reasonable upward slope).
        /// </summary>
        public static bool PointsUpwards(XYZ v)
        {
            // The ratio compares squared rise to squared run, so it must exceed 0.3, meaning a
            // rise/run above about 0.548 (about 28.7 degrees). (1,0,1) gives 1 and passes,
            // (1,0,0.5) gives 0.25 and fails, and a straight-up vector divides by zero to infinity
            // and passes.
            double h_squared = v.X * v.X + v.Y * v.Y;
            double v_squared = v.Z * v.Z;
            return 0.0 < v.Z && Util._minimumSlope < v_squared / h_squared;
        }

        /// <summary>
        /// Return the maximum value in an array of doubles.
        /// </summary>
        public static double Max(double[] a)
        {
            // Seeds the result with a[0], so an empty array throws IndexOutOfRangeException.
            // GetUpperBound(0) is Length-1, so every later element is checked.
            double max = a[0];
            for (int i = 1; i <= a.GetUpperBound(0); ++i)
            {
                if (max < a[i])
                {
                    max = a[i];
                }
            }
            return max;
        }

        /// <summary>
        /// Return the midpoint between two points.
        /// </summary>
        public static XYZ Midpoint(XYZ p,
                                    XYZ q)
        {
            // Midpoint of two points: each coordinate is averaged.
            return 0.5 * (p + q);
        }

        /// <summary>
        /// Return the midpoint of a line.
        /// </summary>
        public static XYZ Midpoint(Line line)
        {
            return Util.Midpoint(line.GetEndPoint(0), line.GetEndPoint(1));
        }

        /// <summary>
        /// Return the normal vector of a line.
        /// </summary>
        public static XYZ Normal(Line line)
        {
            // Crossing the line direction with Z gives a horizontal unit normal to its right in
            // plan view. For example, direction (1,0,0) gives (0,-1,0).
            XYZ p = line.GetEndPoint(0);
            XYZ v = line.GetEndPoint(1) - p;
            return v.CrossProduct(
              XYZ.BasisZ).Normalize();
        }

        /// <summary>
        /// Return the four corners of the given bounding box.
        /// </summary>
        public static XYZ[] GetBottomCorners(BoundingBoxXYZ b)
        {
            // Corners lie at Min.Z and run counterclockwise seen from above, starting at Min. The
            // box's Transform is not applied.
            double z = b.Min.Z;

            return new XYZ[] {
        new XYZ( b.Min.X, b.Min.Y, z ),
        new XYZ( b.Max.X, b.Min.Y, z ),
        new XYZ( b.Max.X, b.Max.Y, z ),
        new XYZ( b.Min.X, b.Max.Y, z )
      };
        }

        /// <summary>
        /// Convert given length in internal units, i.e. feet 
        /// decimal, to millimetres.
        /// </summary>
        public static double FootToMm(
          double length)
        {
            // For example, 2 ft becomes 609.6 mm.
            return length * _footToMm; // 304.8;
        }

        /// <summary>
        /// Convert given length in internal units, i.e. feet 
        /// decimal, to metres.
        /// </summary>
        public static double FootToMetre(
          double length)
        {
            // For example, 10 ft becomes 3.048 m.
            return length * _footToMeter; // 0.3048;
        }
        /// <summary>
        /// Convert Millimetre to feet
        /// </summary>
        /// <param name="length">in Millimetre</param>
        /// <returns>Lenght in feet</returns>
        public static double MmToFoot(double length)
        {
            // Inverse of FootToMm: for example, 304.8 mm gives 1 ft.
            return length / _footToMm;
        }
        /// <summary>
        /// Convert Millimetre to feet
        /// </summary>
        /// <param name="v">Vector in Millimetre</param>
        /// <returns>Xyz in feet</returns>
        public static XYZ MmToFoot(XYZ v)
        {
            // Each component is divided by the same factor, so direction is kept and only scale
            // changes.
            return v.Divide(_footToMm);
        }

        /// <summary>
        /// Convert given from cubic feet to cubic metres.
        /// </summary>
        /// <param name="volume">Volume in cubic feet</param>
        /// <returns> volume in cubic meters</returns>
        public static double CubicFootToCubicMeter(double volume)
        {
            // For example, 100 cubic feet becomes about 2.83 cubic metres.
            return volume * _cubicFootToCubicMeter; // 0.028316846592;
        }

        public static bool DoubleEqual(double a,
                                    double b)
        {
            // Same strict tolerance test as IsEqual, in non-extension form.
            return Math.Abs(a - b) < _eps;
        }

        /// <summary>
        /// Determine wether two vector are parallel.
        /// </summary>
        /// <param name="a">Vector A</param>
        /// <param name="b">Vector B</param>
        /// <returns></returns>
        public static bool XyzParallel(XYZ a,
                               XYZ b)
        {
            // AngleTo returns 0 to pi, so vectors count as parallel within 0.001 radians of 0
            // (same direction) or pi (opposite).
            double angle = a.AngleTo(b);
            return _eps > angle || Util.DoubleEqual(
              angle, Math.PI);
        }
        /// <summary>
        /// Convert given point to millimetres.
        /// </summary>
        /// <param name="point">XYZ point</param>
        /// <returns> Return XYZ point in millimtres(ft)</returns>
        public static XYZ ConvertPointToMM(XYZ point)
        {
            // Each coordinate is converted from internal feet to millimetres through Revit's
            // UnitUtils.
            double dx
              = UnitUtils.ConvertFromInternalUnits(
            point.X,
            UnitTypeId.Millimeters);

            double dy
              = UnitUtils.ConvertFromInternalUnits(
            point.Y,
            UnitTypeId.Millimeters);

            double dz
              = UnitUtils.ConvertFromInternalUnits(
            point.Z,
            UnitTypeId.Millimeters);

            return new XYZ(dx, dy, dz);
        }
        /// <summary>
        /// Convert list of CNCSVertex to mm
        /// </summary>
        /// <param name="vlist"></param>
        /// <returns></returns>
        public static List<List<CNCSVertex>> convertCNCSVertexInMM(List<List<CNCSVertex>> vlist)
        {
            // Each inner list becomes a new list: X and Y are converted, Z is set to 0 and Bulge
            // is copied unscaled. The input lists are left unchanged.
            List<List<CNCSVertex>> lstmmvertex = new List<List<CNCSVertex>>();
            foreach (List<CNCSVertex> vertexlist in vlist)
            {
                List<CNCSVertex> mmvertex = new List<CNCSVertex>();
                foreach (CNCSVertex v in vertexlist)
                {
                    double dx = UnitUtils.ConvertFromInternalUnits(v.X, UnitTypeId.Millimeters);
                    double dy = UnitUtils.ConvertFromInternalUnits(v.Y, UnitTypeId.Millimeters);
                    mmvertex.Add(new CNCSVertex(new XYZ(dx, dy, 0), v.Bulge));
                }
                lstmmvertex.Add(mmvertex);
            }
            return lstmmvertex;
        }
        /// <summary>
        /// Converts one list of CNCSVertex in mm.
        /// </summary>
        /// <param name="vlist"></param>
        /// <returns></returns>
        public static List<CNCSVertex> convertCNCSVertexInMM(List<CNCSVertex> vlist)
        {
            // Single-list form of the conversion above, with Z dropped and Bulge kept as it was.
            List<CNCSVertex> mmvertex = new List<CNCSVertex>();
            foreach (CNCSVertex v in vlist)
            {
                double dx = UnitUtils.ConvertFromInternalUnits(v.X, UnitTypeId.Millimeters);
                double dy = UnitUtils.ConvertFromInternalUnits(v.Y, UnitTypeId.Millimeters);
                mmvertex.Add(new CNCSVertex(new XYZ(dx, dy, 0), v.Bulge));
            }
            return mmvertex;
        }
        /// <summary>
        /// Same as the millimetre version but to metres, with Bulge still copied unscaled.
        /// </summary>
        public static List<CNCSVertex> convertCNCSVertexInMeter(List<CNCSVertex> vlist)
        {
            List<CNCSVertex> metervertex = new List<CNCSVertex>();
            foreach (CNCSVertex v in vlist)
            {
                double dx = UnitUtils.ConvertFromInternalUnits(v.X, UnitTypeId.Meters);
                double dy = UnitUtils.ConvertFromInternalUnits(v.Y, UnitTypeId.Meters);
                metervertex.Add(new CNCSVertex(new XYZ(dx, dy, 0), v.Bulge));
            }
            return metervertex;
        }
        /// <summary>
        /// Input must already be in millimetres, not internal feet. For example, X = 1500 becomes
        /// 1.5.
        /// </summary>
        public static List<CNCSVertex> convertCNCSVertexInMeterfromMM(List<CNCSVertex> vlist)
        {
            List<CNCSVertex> metervertex = new List<CNCSVertex>();
            foreach (CNCSVertex v in vlist)
            {
                double dx = UnitUtils.Convert(v.X, UnitTypeId.Millimeters, UnitTypeId.Meters);
                double dy = UnitUtils.Convert(v.Y, UnitTypeId.Millimeters, UnitTypeId.Meters);
                metervertex.Add(new CNCSVertex(new XYZ(dx, dy, 0), v.Bulge));
            }
            return metervertex;
        }

        /// <summary>
        /// Overwrites coordinates in place, rounding to whole millimetres, so for example 1.0 ft
        /// becomes 305. Calling it twice on the same outlines would convert them twice.
        /// </summary>
        public static void convertContourInMM(List<ItContourOutline> contourOutlinelist)
        {
            foreach (ItContourOutline contour in contourOutlinelist)
            {
                List<ItArc> arclist = contour.ArcList;
                List<ItLine> linelist = contour.LineList;
                foreach (ItArc arc in arclist)
                {
                    arc.COORDS.X = (int)( Math.Round(UnitUtils.ConvertFromInternalUnits(arc.COORDS.X, UnitTypeId.Millimeters)));
                    arc.COORDS.Y = (int)(Math.Round(UnitUtils.ConvertFromInternalUnits(arc.COORDS.Y, UnitTypeId.Millimeters)));
                }
                foreach (ItLine line in linelist)
                {
                    line.START.X = (int)(Math.Round(UnitUtils.ConvertFromInternalUnits(line.START.X, UnitTypeId.Millimeters)));
                    line.START.Y = (int)(Math.Round(UnitUtils.ConvertFromInternalUnits(line.START.Y, UnitTypeId.Millimeters)));
                    line.END.X = (int)(Math.Round(UnitUtils.ConvertFromInternalUnits(line.END.X, UnitTypeId.Millimeters)));
                    line.END.Y = (int)(Math.Round(UnitUtils.ConvertFromInternalUnits(line.END.Y, UnitTypeId.Millimeters)));
                }
            }

        }
        public static double getPolygonArea(List<CNCSVertex> polygon)
        {
            double area = 0;
            // One vertex, or two vertices with equal bulge, is treated as a circle of radius
            // Bulge/1000. For example, a bulge of 500 gives a radius of 0.5 and an area of about
            // 0.785, while an empty list skips this branch and returns 0.
            if (polygon.Count == 1 || (polygon.Count == 2 && Util.DoubleEqual(polygon[0].Bulge, polygon[1].Bulge)))
            {
                double r = polygon.FirstOrDefault().Bulge / 1000.0;
                area = Math.PI * r * r;
                return Math.Abs(area);
            }

            List<UV> uvpoint = new List<UV>();
            foreach (CNCSVertex cNCSVertex in polygon)
            {
                // Every vertex is added. When its bulge is nonzero, the arc to the next vertex
                // (wrapping to the first) is tessellated and inserted after it.
                uvpoint.Add(new UV(cNCSVertex.X, cNCSVertex.Y));
                if (Math.Abs(cNCSVertex.Bulge) > 0)
                {
                    XYZ currentpoint;
                    if (polygon.IndexOf(cNCSVertex) < polygon.Count - 1)
                        currentpoint = new XYZ(polygon[polygon.IndexOf(cNCSVertex) + 1].X, polygon[polygon.IndexOf(cNCSVertex) + 1].Y, polygon[polygon.IndexOf(cNCSVertex) + 1].Z);
                    else
                        currentpoint = new XYZ(polygon[0].X, polygon[0].Y, polygon[0].Z);



                    XYZ point = new XYZ(cNCSVertex.X, cNCSVertex.Y, cNCSVertex.Z);
                    // The arc runs from the next vertex back to this one through the chord
                    // midpoint, offset by Bulge/1000 to the side the bulge's sign selects. For
                    // direction (1,0,0) the offset direction is (0,1,0).
                    XYZ direction = (point - currentpoint).Normalize();
                    double distance = point.DistanceTo(currentpoint);
                    XYZ perpendicularDirection = -direction.CrossProduct(XYZ.BasisZ).Normalize();
                    XYZ middlePoint = currentpoint + direction * (distance / 2.0);
                    var arc = Arc.Create(currentpoint, point, middlePoint + perpendicularDirection * (cNCSVertex.Bulge / 1000.0));
                    // Reversing the tessellation keeps the points running from this vertex toward
                    // the next. The repeated endpoints are consecutive duplicates and add nothing
                    // to the shoelace sum.
                    foreach (XYZ item in arc.Tessellate().Reverse())
                    {
                        uvpoint.Add(new UV(item.X, item.Y));
                    }
                }
            }
            // Fewer than three points give area 0. The signed area is rounded to 3 digits and made
            // positive, so the winding direction does not matter.
            if (uvpoint.Count > 2)
            {
                area = Math.Abs(RoundOrZero(GetPolygonAreaFromUV(uvpoint), 3));
            }
            return area;
        }


        public static double GetPolygonAreaFromUV(List<UV> p)
        {
            // Shoelace formula written as the sum of U_i*(V_{i+1}-V_{i-1}) with wrap-around, then
            // halved; it needs at least two points. For the square (0,0),(1,0),(1,1),(0,1) the
            // terms are 0+1+1+0=2, giving 1, positive for counterclockwise order.
            int pointCount = p.Count;
            double sum = 0.0;

            // Receiving tessellated uvs
            sum += p[0].U * (p[1].V - p[pointCount - 1].V);
            for (int i = 1; i < pointCount - 1; i++)
            {
                sum += p[i].U * (p[i + 1].V - p[i - 1].V);
            }
            sum += p[pointCount - 1].U * (p[0].V - p[pointCount - 2].V);

            return 0.5 * sum;
        }

        /// <summary>
        /// Returns the product type (Wall or Slab). Possibly the Category names may need
        /// changing according to customer's standard.
        /// Currently supported product types are :
        /// Precast Wall : 09
        /// Precast Slab : 06
        /// </summary>
        public static string GetProductType(Element element)
        {
            // A Part's "Original Category" replaces the CONSTRUCTION_PRODUCT value. Wall-like
            // matches are tested first and include structural columns, so an element matching both
            // wall and floor gets "09", and anything unmatched gets "50".
            Document doc = element.Document;
            string productType = Parameters.GetParameterAsString(element, "CONSTRUCTION_PRODUCT");
            if (element is Part)
            {
                productType = Parameters.GetParameterAsString(element, "Original Category");
            }
            //Now check
            if (productType.ToUpper().Contains("WALL") || element is Wall || element.Category.Name.Contains("Structural Columns") || element.Category.Name.Contains("Wall"))
            {
                return "09";
            }
            else if (element is Floor || productType.ToUpper().Contains("SLAB") || element.Category.Name.Contains("Floor"))
            {
                return "06";
            }
            return "50";
        }

        /// <summary>
        /// Function to get first rebarInSystem corresponding to a rebarInSystem host (Area/PathReinforcement)
        /// </summary>
        /// <param name="ris"></param>
        /// <returns></returns>
        public static Element ConvertRebarInSystemToSystem(RebarInSystem ris)
        {
            // Returns the element named by SystemId, which is the area or path reinforcement
            // hosting this bar set. Callers must cast it.
            return ris.Document.GetElement(ris.SystemId);
        }

        /// <summary>
        /// Gets current revision number, date and description from sheet for CNC Data with revision
        /// </summary>
        /// <param name="viewSheet"></param>
        /// <returns></returns>
        internal static (string sheetId, string sheetNumber, string revisionDate, string revisionNumber) GetRevisionData(this ViewSheet viewSheet)
        {
            // A null sheet yields four empty strings, so callers always receive a complete tuple.
            if (viewSheet == null) return ("", "", "", "");
            string sheetId = viewSheet.Id.ToString();

            string sheetNumber = "";
            Parameter sheetNoPara = viewSheet.get_Parameter(BuiltInParameter.SHEET_NUMBER);
            if (sheetNoPara != null)
                sheetNumber = sheetNoPara.AsString();

            string revisionDate = "";
            Parameter rdPara = viewSheet.get_Parameter(BuiltInParameter.SHEET_ISSUE_DATE);
            // The sheet issue date is parsed with the current culture and re-emitted as
            // day.month.year, with day and month padded to two digits. If it cannot be parsed, the
            // date stays empty.
            if (rdPara != null && DateTime.TryParse(rdPara.AsString(), out DateTime sd))
            {
                revisionDate = sd.Day.ToString().PadLeft(2, '0') + "." + sd.Month.ToString().PadLeft(2, '0') + "." + sd.Year.ToString();
            }

            //Get Revision
            var currentRevisionId = viewSheet.GetCurrentRevision();//Currently seted revision
            // With no current revision the revision number is empty, and the date comes only from
            // the sheet issue date.
            if (currentRevisionId.isInvalid()) return (sheetId, sheetNumber, revisionDate, "");
            Revision currentRevision = viewSheet.Document.GetElement(currentRevisionId) as Revision;
            if (currentRevision == null) return (sheetId, sheetNumber, revisionDate, "");

            // When the revision's own date parses, it replaces the sheet issue date in the same
            // format.
            if (DateTime.TryParse(currentRevision.RevisionDate, out DateTime revDate))
            {
                revisionDate = revDate.Day.ToString().PadLeft(2, '0') + "." + revDate.Month.ToString().PadLeft(2, '0') + "." + revDate.Year.ToString();
            }

            // The number shown on this sheet is preferred. When that is null, the revision's own
            // RevisionNumber is returned instead.
            string revNumber = viewSheet.GetRevisionNumberOnSheet(currentRevisionId);
            return revNumber == null ? (sheetId, sheetNumber, revisionDate, currentRevision.RevisionNumber) : (sheetId, sheetNumber, revisionDate, revNumber);
        }
    }
}
