using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace Jalranix.ZALRERIO.MachineData
{
    /// <summary>
    /// Writer of the fixed-width CAM text format (versions 5.2 = 502 and 6.0 = 600). Records are
    /// collected between StartDocument and EndDocument; each record is one line of an 8-character
    /// keyword followed by fixed-width fields. A document holds one slab per StartDocument; a
    /// reset starts a new file's content.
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

        private static readonly List<string> Lines = new List<string>();
        private static short _version = 502;

        private static string Field(string value, int width)
        {
            value ??= string.Empty;
            return value.Length > width ? value.Substring(0, width) : value.PadRight(width);
        }

        private static string Field(long value, int width)
        {
            var text = value.ToString(CultureInfo.InvariantCulture);
            return text.Length > width ? new string('9', width) : text.PadLeft(width);
        }

        private static string Field(double value, int width, int digits)
        {
            var text = Math.Round(value, digits).ToString("F" + digits, CultureInfo.InvariantCulture);
            return text.Length > width ? new string('9', width) : text.PadLeft(width);
        }

        private static void Add(string keyword, params string[] fields)
        {
            Lines.Add(Field(keyword, 8) + string.Concat(fields));
        }

        public static int RecordCount => Lines.Count;

        /// <summary>
        /// The records added since the given count, one per line; they are taken out of the
        /// document being collected.
        /// </summary>
        public static string TakeRecordsFrom(int start)
        {
            var text = new StringBuilder();
            foreach (var line in Lines.Skip(start))
            {
                text.Append(line).Append("\r\n");
            }
            Lines.RemoveRange(start, Lines.Count - start);
            return text.ToString();
        }

        public static void StartDocument(int productType, int productionNumber, ProjectCoordinates coordinates, short version, string name, double totalAreaM2, bool reset)
        {
            if (reset)
            {
                Lines.Clear();
            }
            _version = version;

            Add("HEADER__", Field(version, 4));
            Add("SLABDATE", Field(productType, 3), Field(productionNumber, 9), Field(name, 40), Field(totalAreaM2, 10, 3));
            if (coordinates != null)
            {
                foreach (var point in new[] { coordinates.Origin, coordinates.XPoint, coordinates.YPoint })
                {
                    Add("PROJCOOR",
                        Field((long)Math.Round(point?.x ?? 0), 10),
                        Field((long)Math.Round(point?.y ?? 0), 10),
                        Field((long)Math.Round(point?.z ?? 0), 10));
                }
            }
        }

        public static void SetProjectData(CamProjectData data)
        {
            if (data == null)
            {
                return;
            }

            Add("ORDER___", Field(data.General.OrderNumber, 20), Field(data.General.Component, 20), Field(data.General.Storey, 10), Field(data.General.DrawingNumber, 20));
            Add("DRAWING_", Field(data.DrawingData.Date, 10), Field(data.DrawingData.Revision, 10), Field(data.DrawingData.Author, 20));
            foreach (var line in new[] { data.ProjectDescription.Line1, data.ProjectDescription.Line2, data.ProjectDescription.Line3, data.ProjectDescription.Line4 })
            {
                Add("PROJECT_", Field(line, 40));
            }
            foreach (var address in new[] { data.BuildingSite, data.BuildingOwner })
            {
                Add("ADDRESS_", Field(address.Name, 40), Field(address.Street, 40), Field(address.ZipCode, 10), Field(address.Place, 30));
            }
            var info = data.GenericOrderInfo;
            foreach (var line in new[] { info.Line13, info.Line14, info.Line15, info.Line16, info.Line17, info.Line18, info.Line19, info.Line20 })
            {
                Add("ORDINFO_", Field(line, 40));
            }
        }

        public static void AddLayer(int partType, double thicknessM, double unitWeight, double volumeDm3, string materialName)
        {
            Add("LAYER___", Field(partType, 2), Field(thicknessM, 8, 3), Field(unitWeight, 8, 1), Field(volumeDm3, 10, 1), Field(materialName, 20));
        }

        public static void WriteThicknesses(int productionThicknessMM, int totalThicknessMM)
        {
            Add("THICKNES", Field(productionThicknessMM, 5), Field(totalThicknessMM, 5));
        }

        public static void AddContour(List<Point2D> points)
        {
            AddPolygon("CONTOUR_", points);
        }

        private static void AddPolygon(string keyword, List<Point2D> points)
        {
            if (points == null)
            {
                return;
            }
            for (var i = 0; i + 1 < points.Count; ++i)
            {
                Add(keyword, Field(points[i].x, 7), Field(points[i].y, 7), Field(points[i + 1].x, 7), Field(points[i + 1].y, 7));
            }
        }

        public static void AddCutout(CutoutData cutout, List<Point2D> points)
        {
            Add("CUTOUT__", Field(cutout.name, 20), Field(cutout.area, 8, 3));
            AddPolygon("CUTCONT_", points);
        }

        /// <summary>
        /// coords: height, elevation, then per contour segment x1, y1, x2, y2 (mm). Returns the
        /// number of segments written.
        /// </summary>
        public static int AddMountPart(string name, int[] coords)
        {
            if (coords == null || coords.Length < 6)
            {
                return 0;
            }
            Add("MOUNPART", Field(name, 20), Field(coords[0], 3), Field(coords[1], 3));
            var segments = (coords.Length - 2) / 4;
            for (var i = 0; i < segments; ++i)
            {
                Add("MOUNCONT", Field(coords[4 * i + 2], 7), Field(coords[4 * i + 3], 7), Field(coords[4 * i + 4], 7), Field(coords[4 * i + 5], 7));
            }
            return segments;
        }

        /// <summary>Writes one girder record; returns 1 when written.</summary>
        public static int AddGirder(string name, int[] values)
        {
            if (values == null)
            {
                return 0;
            }
            Add("BRGIRDER", Field(name, 20), string.Concat(values.Select(v => Field(v, 7))));
            return 1;
        }

        public static int AddRodstock(RodstockData data, List<FreeFormSegment> segments = null)
        {
            Add("RODSTOCK",
                Field(data.reinfType, 2), Field(data.steelQuality, 10), Field(data.number, 3), Field(data.diameter, 2),
                Field(data.length, 5), Field(data.xcoord, 6), Field(data.ycoord, 6), Field(data.installationHeight, 3),
                Field(data.pitch, 5), Field(data.startAngle, 4), Field(data.artNr, 15),
                Field(data.spacerType, 2), Field(data.startingPointSpacer, 5), Field(data.pitchSpacer, 5));
            if (segments != null)
            {
                foreach (var segment in segments)
                {
                    Add("BENDING_", Field(segment.length, 5), Field(segment.angle, 4));
                }
            }
            return 1;
        }

        public static void SetSlabInfoFields(string field1, string field2, string field3, string field4)
        {
            Add("SLABINFO", Field(field1, 20), Field(field2, 20), Field(field3, 20), Field(field4, 20));
        }

        public static void SetDoubleWallGap(int gapMM)
        {
            Add("DWGAP___", Field(gapMM, 5));
        }

        /// <summary>
        /// Writes the collected records to the file. Returns 0 when nothing was started or the file
        /// can not be written, else the number of lines.
        /// </summary>
        public static int EndDocument(string path)
        {
            if (Lines.Count == 0 || string.IsNullOrEmpty(path))
            {
                return 0;
            }
            try
            {
                var text = new StringBuilder();
                foreach (var line in Lines)
                {
                    text.Append(line).Append("\r\n");
                }
                Add("END_____");
                text.Append(Lines[Lines.Count - 1]).Append("\r\n");
                File.WriteAllText(path, text.ToString(), Encoding.ASCII);
                var count = Lines.Count;
                Lines.Clear();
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
    }
}
