using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using CNCExport;
using CNCExport.UniCAMEntity700;
using CNCExport.UniCAMEntity700.Information;

namespace Jalranix.ZALRERIO.MachineData
{
    /// <summary>
    /// Writer of the fixed-width CAM text format (versions 5.2 = 502 and 6.0 = 600) in the layout
    /// of the CNC export's writer (<see cref="ROOT"/>): each StartDocument begins one slab (an
    /// ORDER with its SLABDATE and SLABDATE_PART), the calls after it fill that slab, and
    /// EndDocument writes the slabs of the file through ROOT's save method of the version. A
    /// reset drops the slabs collected before.
    /// </summary>
    public static class ItUniWrapperImpl
    {
        public struct Point2D
        {
            public int x;
            public int y;

            public Point2D(int x, int y)
            {
                this.x = x;
                this.y = y;
            }
        }

        public struct CutoutData
        {
            public string name;
            public double area;

            public CutoutData(string name, double area)
            {
                this.name = name;
                this.area = area;
            }
        }

        public struct FreeFormSegment
        {
            /// <summary>Segment length in mm.</summary>
            public int length;

            /// <summary>Bending angle to the next segment in degrees.</summary>
            public short angle;
        }

        public struct RodstockData
        {
            public int reinfType;
            public string steelQuality;
            public ushort number;
            public ushort diameter;
            public int length;
            public int xcoord;
            public int ycoord;
            public int installationHeight;
            public int pitch;
            public short startAngle;
            public string artNr;
            public uint spacerType;
            public uint startingPointSpacer;
            public uint pitchSpacer;
        }

        private static readonly List<ROOT> Slabs = new List<ROOT>();
        private static short _version = 502;

        /// <summary>The bars written outside of a slab (a reinforcement snippet).</summary>
        private static readonly ItRodstocks LooseRodstocks = new ItRodstocks();

        private static ItSlabDate SlabDate => Slabs.LastOrDefault()?.ORDER.SLABDATE;

        private static ItSlabdatePart SlabPart => SlabDate?.SLABDATE_PART;

        private static ItRodstocks Rodstocks => SlabPart?.RODSTOCKS ?? LooseRodstocks;

        private static List<ItLine> Lines(List<Point2D> points)
        {
            var lines = new List<ItLine>();
            for (var i = 0; points != null && i + 1 < points.Count; ++i)
            {
                lines.Add(new ItLine(new ItPoint { X = points[i].x, Y = points[i].y }, new ItPoint { X = points[i + 1].x, Y = points[i + 1].y }));
            }
            return lines;
        }

        public static int RodstockCount => Rodstocks.RODSTOCK.Count;

        /// <summary>
        /// The bars added since the given count as the RODSTOCK block of the version; they are
        /// taken out of the slab being collected.
        /// </summary>
        public static string TakeRodstocksFrom(int start, short version)
        {
            var taken = new ItRodstocks { RODSTOCK = Rodstocks.RODSTOCK.Skip(start).ToList() };
            Rodstocks.RODSTOCK.RemoveRange(start, taken.RODSTOCK.Count);
            var text = new StringBuilder();
            if (version == 502)
            {
                new ROOT().HandleUXML52cRodstocks(version.ToString(), text, taken);
            }
            else
            {
                new ROOT().HandleUXML600Rodstocks(version.ToString(), text, taken);
            }
            return text.ToString();
        }

        public static void StartDocument(int productType, int productionNumber, ProjectCoordinates coordinates, short version, string name, double totalAreaM2, bool reset)
        {
            if (reset)
            {
                Slabs.Clear();
            }
            _version = version;

            // As the CNC export fills ELEMENT: the production number, else the element's name.
            var slabDate = new ItSlabDate
            {
                ELEMENT = productionNumber > 0 ? productionNumber.ToString() : name,
                PROJECT_COORDS_1 = new ItProjectCoord(),
                PROJECT_COORDS_2 = new ItProjectCoord(),
                PROJECT_COORDS_3 = new ItProjectCoord(),
                SLABDATE_PART = new ItSlabdatePart
                {
                    PRODUCT = productType.ToString("D2"),
                    ELEMENT_AREA = totalAreaM2,
                    IRON_PROJECTION = new ItIronProjection(),
                    ZERO_OFFSET = new ItPoint(),
                    CONTOURS = new ItContours(),
                    CUTOUTS = new ItCutouts(),
                    MOUNTPARTS = new ItMountparts(),
                    RODSTOCKS = new ItRodstocks(),
                },
            };
            if (coordinates != null)
            {
                // The UXML export's order: the origin, then the Y point, then the X point.
                slabDate.PROJECT_COORDS_1 = ProjectCoord(coordinates.Origin);
                slabDate.PROJECT_COORDS_2 = ProjectCoord(coordinates.YPoint);
                slabDate.PROJECT_COORDS_3 = ProjectCoord(coordinates.XPoint);
            }
            Slabs.Add(new ROOT { DOCUMENT = new ItDocument(version.ToString()), ORDER = new ItOrder { SLABDATE = slabDate } });
        }

        private static ItProjectCoord ProjectCoord(Jalranix.ZALRERIO.Geometry.ItGePoint3d point) => new ItProjectCoord
        {
            X = (int)Math.Round(point?.x ?? 0),
            Y = (int)Math.Round(point?.y ?? 0),
            Z = (int)Math.Round(point?.z ?? 0),
        };

        public static void SetProjectData(CamProjectData data)
        {
            var order = Slabs.LastOrDefault()?.ORDER;
            if (data == null || order == null)
            {
                return;
            }

            order.ORDER_NO = data.General.OrderNumber;
            order.SLABDATE.COMPONENT = data.General.Component;
            order.SLABDATE.STOREY = data.General.Storey;
            order.SLABDATE.DRAWING_NUMBER = data.General.DrawingNumber;
            order.SLABDATE.REVISION_NUMBER = data.DrawingData.Revision;
            order.SLABDATE.SCETCH_DATE = data.DrawingData.Date;
            order.SLABDATE.CREATOR = data.DrawingData.Author;
            order.PROJECT = new ItProject
            {
                TEXTLINE = data.ProjectDescription.Line1,
                TEXTLINE2 = data.ProjectDescription.Line2,
                TEXTLINE3 = data.ProjectDescription.Line3,
                TEXTLINE4 = data.ProjectDescription.Line4,
            };
            order.BUILDING_SITE = new ItBuildingSite { NAME = data.BuildingSite.Name, STREET = data.BuildingSite.Street, POST_CODE = data.BuildingSite.ZipCode, PLACE = data.BuildingSite.Place };
            order.BUILDING_OWNER = new ItBuildingOwner { NAME = data.BuildingOwner.Name, STREET = data.BuildingOwner.Street, POST_CODE = data.BuildingOwner.ZipCode, PLACE = data.BuildingOwner.Place };
        }

        /// <summary>One layer: type, thickness (m, written in mm), density, volume (dm³) and material.</summary>
        public static void AddLayer(int partType, double thicknessM, double unitWeight, double volumeDm3, string materialName)
        {
            SlabPart?.LAYER.Add(new ItLayer
            {
                TYPE = partType.ToString("D2"),
                THICKNESS = (int)Math.Round(thicknessM * 1000),
                QUALITY = materialName ?? string.Empty,
                DENSITY = unitWeight,
                VOLUME = volumeDm3,
                INFO = materialName,
            });
        }

        public static void WriteThicknesses(int productionThicknessMM, int totalThicknessMM)
        {
            if (SlabPart == null)
            {
                return;
            }
            SlabPart.PRODUCTION_THICKNESS = productionThicknessMM;
            SlabDate.THICKNESS = totalThicknessMM;
        }

        /// <summary>The closed outline (mm); its extents give the slab's length and width.</summary>
        public static void AddContour(List<Point2D> points)
        {
            if (SlabPart == null || points == null || points.Count == 0)
            {
                return;
            }
            var contour = new ItContour();
            contour.LINE.AddRange(Lines(points));
            SlabPart.CONTOURS.CONTOUR.Add(contour);
            SlabPart.MAX_LENGTH = Math.Max(SlabPart.MAX_LENGTH, points.Max(p => p.x) - points.Min(p => p.x));
            SlabPart.MAX_WIDTH = Math.Max(SlabPart.MAX_WIDTH, points.Max(p => p.y) - points.Min(p => p.y));
        }

        public static void AddCutout(CutoutData cutout, List<Point2D> points)
        {
            var item = new ItCutout { AREA = cutout.area };
            item.LINE.AddRange(Lines(points));
            SlabPart?.CUTOUTS.CUTOUT.Add(item);
        }

        /// <summary>
        /// coords: height, elevation, then per contour segment x1, y1, x2, y2 (mm). The mounting
        /// part is written as the CNC export writes one: its bounding rectangle, the height as its
        /// thickness and the elevation as its Z. Returns the number of segments written.
        /// </summary>
        public static int AddMountPart(string name, int[] coords)
        {
            if (SlabPart == null || coords == null || coords.Length < 6)
            {
                return 0;
            }
            var xs = new List<int>();
            var ys = new List<int>();
            for (var i = 2; i + 3 < coords.Length; i += 4)
            {
                xs.Add(coords[i]);
                ys.Add(coords[i + 1]);
            }
            int minX = xs.Min(), maxX = xs.Max(), minY = ys.Min(), maxY = ys.Max();
            var mountPart = new ItMountpart
            {
                TYPE = "00",
                REFERENCE_NUMBER = "0",
                DESIGNATION = name,
                INFO = new ItInfo(name),
                LENGTH = maxX - minX,
                WIDTH = maxY - minY,
                THICKNESS = coords[0],
                AREA = (maxX - minX) * (double)(maxY - minY) / 1e6,
            };
            mountPart.InitGeometry(new Autodesk.Revit.DB.XYZ(minX, minY, coords[1]), new Autodesk.Revit.DB.XYZ(minX, maxY, coords[1]),
                                   new Autodesk.Revit.DB.XYZ(maxX, maxY, coords[1]), new Autodesk.Revit.DB.XYZ(maxX, minY, coords[1]));
            SlabPart.MOUNTPARTS.MOUNTPART.Add(mountPart);
            return mountPart.CONTOUR.LINE.Count;
        }

        /// <summary>
        /// The fixed-width layout has no lattice-girder record, so no girder is written; returns
        /// the number of records written (0).
        /// </summary>
        public static int AddGirder(string name, int[] values)
        {
            return 0;
        }

        public static int AddRodstock(RodstockData data)
        {
            Rodstocks.RODSTOCK.Add(new ItRodstock
            {
                COORDS = new ItCoord(data.xcoord, data.ycoord, data.installationHeight),
                QUALITY = data.steelQuality ?? string.Empty,
                ANGLE = data.startAngle,
                LENGTH = data.length,
                DIAMETER = data.diameter,
                TYPE = data.reinfType.ToString(),
                NUMBER = data.number,
                PITCH = data.pitch,
            });
            return 1;
        }

        /// <summary>The fixed-width layout writes its four slab text lines blank: nothing is kept.</summary>
        public static void SetSlabInfoFields(string field1, string field2, string field3, string field4)
        {
        }

        /// <summary>The fixed-width layout has no gap field: nothing is kept.</summary>
        public static void SetDoubleWallGap(int gapMM)
        {
        }

        /// <summary>
        /// Writes the collected slabs to the file through ROOT's writer of the version; the
        /// SLABDATE blocks of further slabs (the second shell) follow the first one's. Returns 0
        /// when nothing was started or the writer did not succeed, else the number of slabs.
        /// </summary>
        public static int EndDocument(string path)
        {
            if (Slabs.Count == 0 || string.IsNullOrEmpty(path))
            {
                return 0;
            }
            try
            {
                var file = new FileInfo(path);
                if (Save(Slabs[0], file) != ROOT.saveOutcome.Succeeded)
                {
                    return 0;
                }
                if (Slabs.Count > 1)
                {
                    var lines = File.ReadAllLines(file.FullName).ToList();
                    var end = lines.LastIndexOf("END HEADER__");
                    foreach (var slab in Slabs.Skip(1))
                    {
                        var part = new FileInfo(Path.GetTempFileName());
                        var outcome = Save(slab, part);
                        var partLines = File.ReadAllLines(part.FullName).ToList();
                        part.Delete();
                        if (outcome != ROOT.saveOutcome.Succeeded)
                        {
                            return 0;
                        }
                        var from = partLines.IndexOf("SLABDATE");
                        var to = partLines.LastIndexOf("END SLABDATE");
                        lines.InsertRange(end, partLines.GetRange(from, to - from + 1));
                        end += to - from + 1;
                    }
                    File.WriteAllLines(file.FullName, lines);
                }
                var count = Slabs.Count;
                Slabs.Clear();
                return count;
            }
            catch (IOException)
            {
                return 0;
            }
            catch (UnauthorizedAccessException)
            {
                return 0;
            }
        }

        private static ROOT.saveOutcome Save(ROOT slab, FileInfo file) =>
            _version == 502 ? slab.SaveUXML52cSettings(file, false) : slab.SaveUXML600Settings(file, false);
    }
}
