using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Jalranix.ZALRERIO.Geometry;

namespace Jalranix.ZALRERIO.MachineData
{
    /// <summary>
    /// A fabric sheet placed in the palette: its wires in palette coordinates.
    /// </summary>
    public abstract class SteelGroupElementMesh : SteelGroupElement
    {
        public RevitElement<FabricSheet> FabricSheet { get; protected set; }

        internal override ElementId ElementId => FabricSheet?.Id;

        /// <summary>
        /// After Initialize these hold the wires in palette coordinates.
        /// </summary>
        protected List<ItGeLineSeg3d> WiresMajor { get; private set; } = new List<ItGeLineSeg3d>();

        protected List<ItGeLineSeg3d> WiresMinor { get; private set; } = new List<ItGeLineSeg3d>();

        protected SteelGroupElementMesh()
        {
        }

        protected SteelGroupElementMesh(CamGeomData camGeomData, ItGeMatrix3d matWcsToPalette)
            : base(camGeomData, matWcsToPalette)
        {
        }

        /// <summary>
        /// ToPalette reads MatWcsToPalette, so call this only on an instance made with the matrix
        /// constructor.
        /// </summary>
        protected void Initialize(RevitElement<FabricSheet> sheet)
        {
            FabricSheet = sheet;
            Host = sheet.Element.getHostingPart();
            // Without stored reinforcement data, empty default data is used.
            Data = sheet.load<ItReinforcement>() ?? GetEmptyData(this);
            WiresMajor = ToPalette(sheet.Element.GetWireCenterlines(WireDistributionDirection.Major));
            WiresMinor = ToPalette(sheet.Element.GetWireCenterlines(WireDistributionDirection.Minor));
        }

        private List<ItGeLineSeg3d> ToPalette(IEnumerable<Curve> curves)
        {
            return curves.Select(curve =>
            {
                // Only the curve's two end points are kept, as a straight segment.
                var line = new ItGeLineSeg3d(curve.GetEndPoint(0).asPoint(), curve.GetEndPoint(1).asPoint());
                line.transformBy(MatWcsToPalette);
                return line;
            }).ToList();
        }

        protected void DeepCloneMesh(SteelGroupElementMesh element)
        {
            DeepCloneBase(element);
            element.FabricSheet = FabricSheet;
            element.WiresMajor = WiresMajor;
            element.WiresMinor = WiresMinor;
        }

        internal override IEnumerable<ItGePoint3d> GetPoints(bool onlySchematic)
        {
            // Two points per wire, major wires before minor ones.
            return WiresMajor.Concat(WiresMinor).SelectMany(line => new[] { line.startPoint, line.endPoint });
        }

        internal override void TransformBy(ItGeMatrix3d mat)
        {
            // The segments are transformed in place.
            foreach (var line in WiresMajor.Concat(WiresMinor))
            {
                line.transformBy(mat);
            }
        }

        public override double GetSteelVolumeInPart(RevitElement<Part> part, ItSolid partSolid)
        {
            // NaN when the part or its solid is missing. The whole sheet counts toward its host
            // part only, and every other part gets 0.
            if (part == null || partSolid == null) return double.NaN;
            if (part.Id != Host?.Id) return 0;

            var sheetType = FabricSheet.Document.GetElement(FabricSheet.Element.GetTypeId()) as FabricSheetType;
            var majorWire = FabricSheet.Document.GetElement(sheetType?.MajorDirectionWireType ?? ElementId.InvalidElementId) as FabricWireType;
            var minorWire = FabricSheet.Document.GetElement(sheetType?.MinorDirectionWireType ?? ElementId.InvalidElementId) as FabricWireType;
            // Volume is total wire length times pi r squared. For example, 10 wires of length 2.0
            // with diameter 0.02 give 20 * pi * 0.01^2, about 0.00628. A missing wire type gives
            // 0.
            double Volume(IEnumerable<ItGeLineSeg3d> wires, FabricWireType wire)
            {
                var radius = (wire?.WireDiameter ?? 0.0) / 2;
                return wires.Sum(line => line.length()) * Math.PI * radius * radius;
            }
            return Volume(WiresMajor, majorWire) + Volume(WiresMinor, minorWire);
        }

        /// <summary>
        /// 0 when the sheet has no wire points.
        /// </summary>
        protected double MinZ => GetPoints(true).Select(p => p.z).DefaultIfEmpty(0.0).Min();
    }

    /// <summary>
    /// A cut fabric sheet made on the machine: written wire by wire.
    /// </summary>
    public class SteelGroupElementMeshCFS : SteelGroupElementMesh
    {
        public string CfsName => FabricSheet?.Element?.Name;

        /// <summary>Lowest corner of the sheet on the palette.</summary>
        public ItGePoint3d PosPalette
        {
            get
            {
                var points = GetPoints(true).ToList();
                // The minimum x, y and z are taken separately, giving the low corner of the
                // bounding box, which need not be a wire end. With no wires the origin is
                // returned.
                return points.none() ? ItGePoint3d.kOrigin : new ItGePoint3d(points.Min(p => p.x), points.Min(p => p.y), points.Min(p => p.z));
            }
        }

        /// <summary>
        /// Extent is max minus min of the wire points along palette x (length) or y (width), and 0
        /// with no wires.
        /// </summary>
        public double MaxLength => Extent(p => p.x);

        public double MaxWidth => Extent(p => p.y);

        /// <summary>Sheets on the upper side are turned by the machine.</summary>
        public int ToTurn => FabricSheet?.Element?.FabricLocation == FabricLocation.TopOrExterior ? 1 : 0;

        /// <summary>
        /// Always equal to ToTurn.
        /// </summary>
        public int StopOnTurn => ToTurn;

        /// <summary>
        /// The sheet type is looked up again on each call. Without a type the pitch is 0 and no
        /// wire type id is passed.
        /// </summary>
        public List<WireItem> WireItemsMajor => ToWireItems(WiresMajor, FabricSheetType()?.MajorDirectionWireType, FabricSheetType()?.MajorSpacing ?? 0.0);

        public List<WireItem> WireItemsMinor => ToWireItems(WiresMinor, FabricSheetType()?.MinorDirectionWireType, FabricSheetType()?.MinorSpacing ?? 0.0);

        private SteelGroupElementMeshCFS()
        {
        }

        public SteelGroupElementMeshCFS(CamGeomData camGeomData, ItGeMatrix3d matWcsToPalette)
            : base(camGeomData, matWcsToPalette)
        {
        }

        internal static SteelGroupElementMeshCFS GetInstance(RevitElement<FabricSheet> sheet, CamGeomData camGeomData, ItGeMatrix3d matWcsToPalette)
        {
            if (sheet == null || camGeomData == null || matWcsToPalette == null || sheet.IsInvalid())
            {
                return null;
            }
            var it = new SteelGroupElementMeshCFS(camGeomData, matWcsToPalette);
            it.Initialize(sheet);
            // A sheet with no hosting part is dropped, so the sorter skips it.
            return it.Host == null ? null : it;
        }

        private FabricSheetType FabricSheetType()
        {
            return FabricSheet?.Document?.GetElement(FabricSheet.Element.GetTypeId()) as FabricSheetType;
        }

        private double Extent(Func<ItGePoint3d, double> coordinate)
        {
            var values = GetPoints(true).Select(coordinate).ToList();
            return values.none() ? 0.0 : values.Max() - values.Min();
        }

        private List<WireItem> ToWireItems(List<ItGeLineSeg3d> wires, ElementId wireTypeId, double pitch)
        {
            // A null or unresolved wire type gives diameter 0 and an empty steel quality.
            var wireType = FabricSheet?.Document?.GetElement(wireTypeId ?? ElementId.InvalidElementId) as FabricWireType;
            return wires.Select(line => new WireItem
            {
                WireDiameter = wireType?.WireDiameter ?? 0.0,
                Length = line.length(),
                StartPoint = new ItGePoint3d(line.startPoint),
                Angle = (int)Math.Round(Math.Atan2(line.endPoint.y - line.startPoint.y, line.endPoint.x - line.startPoint.x) * 180 / Math.PI),
                Pitch = pitch,
                ReinforcementType = CNCReinfType,
                SteelQuality = wireType?.Name ?? string.Empty,
            }).ToList();
        }

        public override SteelGroupElement DeepClone()
        {
            var clone = new SteelGroupElementMeshCFS();
            DeepCloneMesh(clone);
            return clone;
        }

        internal override void WriteToUnitechnik(ICollection<ExportReinfData>? exportedElements)
        {
            foreach (var wire in WireItemsMajor.Concat(WireItemsMinor))
            {
                var start = CamDataBase.toPointArray(wire.StartPoint);
                // One rodstock record per wire, each with count 1.
                ItUniWrapperImpl.AddRodstock(new ItUniWrapperImpl.RodstockData
                {
                    reinfType = (int)wire.ReinforcementType,
                    steelQuality = wire.SteelQuality,
                    number = 1,
                    diameter = (ushort)CamDataBase.convertToMM(wire.WireDiameter),
                    length = CamDataBase.convertToMM(wire.Length),
                    xcoord = start[0],
                    ycoord = start[1],
                    installationHeight = start[2],
                    startAngle = (short)wire.Angle,
                    artNr = wire.ArticleNumber,
                });
            }
            // The sheet is recorded as exported as a cut sheet only after all its wires are added.
            exportedElements?.Add(new ExportReinfData { Id = FabricSheet.Id, ExportedAs = ExportReinfData.ExportType.AsCFS });
        }
    }

    /// <summary>
    /// A standard fabric sheet from stock: written as an external iron (count, type, weight).
    /// </summary>
    public class SteelGroupElementMeshSFS : SteelGroupElementMesh
    {
        public string Name => FabricSheet?.Element?.Name;

        /// <summary>
        /// A standard sheet is always written as a single piece.
        /// </summary>
        public int Count => 1;

        /// <summary>External iron type: 1 for a sheet.</summary>
        public int Type => 1;

        /// <summary>Mass of the cut sheet in kg.</summary>
        public double Weight => FabricSheet?.Element?.CutSheetMass ?? 0.0;

        private SteelGroupElementMeshSFS()
        {
        }

        public SteelGroupElementMeshSFS(CamGeomData camGeomData, ItGeMatrix3d matWcsToPalette)
            : base(camGeomData, matWcsToPalette)
        {
        }

        internal static SteelGroupElementMeshSFS GetInstance(RevitElement<FabricSheet> sheet, CamGeomData camGeomData, ItGeMatrix3d matWcsToPalette)
        {
            if (sheet == null || camGeomData == null || matWcsToPalette == null || sheet.IsInvalid())
            {
                return null;
            }
            var it = new SteelGroupElementMeshSFS(camGeomData, matWcsToPalette);
            it.Initialize(sheet);
            return it.Host == null ? null : it;
        }

        public override SteelGroupElement DeepClone()
        {
            var clone = new SteelGroupElementMeshSFS();
            DeepCloneMesh(clone);
            return clone;
        }

        internal override void WriteToUnitechnik(ICollection<ExportReinfData>? exportedElements)
        {
            // No rodstock is written; the sheet is only recorded as an external iron.
            exportedElements?.Add(new ExportReinfData { Id = FabricSheet.Id, ExportedAs = ExportReinfData.ExportType.AsExtIron });
        }
    }

    /// <summary>
    /// A braced girder family placed in the palette.
    /// </summary>
    public class SteelGroupElementGirder : SteelGroupElement
    {
        public RevitElement<FamilyInstance> Girder { get; private set; }

        internal override ElementId ElementId => Girder?.Id;

        private SteelGroupElementGirder()
        {
        }

        public SteelGroupElementGirder(CamGeomData camGeomData, ItGeMatrix3d matWcsToPalette)
            : base(camGeomData, matWcsToPalette)
        {
        }

        internal static SteelGroupElementGirder GetInstance(RevitElement<FamilyInstance> girder, CamGeomData camGeomData, ItGeMatrix3d matWcsToPalette)
        {
            if (girder == null || camGeomData == null || matWcsToPalette == null || girder.IsInvalid())
            {
                return null;
            }
            var it = new SteelGroupElementGirder(camGeomData, matWcsToPalette);
            it.Girder = girder;
            // Unlike the sheets, a girder is kept even when it has no hosting part.
            it.Host = girder.Element.getHostingPart();
            // Girders always start with empty data, never loaded data.
            it.Data = GetEmptyData(it);
            return it;
        }

        public override SteelGroupElement DeepClone()
        {
            var clone = new SteelGroupElementGirder();
            DeepCloneBase(clone);
            clone.Girder = Girder;
            return clone;
        }

        /// <summary>Girders are written by the girder records; they are added to the geometry here.</summary>
        internal override void WriteToUnitechnik(ICollection<ExportReinfData>? exportedElements)
        {
            exportedElements?.Add(new ExportReinfData { Id = Girder.Id, ExportedAs = ExportReinfData.ExportType.AsGirder });
        }

        public override double GetSteelVolumeInPart(RevitElement<Part> part, ItSolid partSolid)
        {
            // Girders add nothing to the steel volume of any part.
            return 0;
        }

        internal override IEnumerable<ItGePoint3d> GetPoints(bool onlySchematic)
        {
            // The midline is rebuilt from the girder and the current matrix on each call.
            // Transforms therefore show up only through MatWcsToPalette.
            var midline = new GirderData(Girder, MatWcsToPalette, 0).midline;
            return midline == null ? Enumerable.Empty<ItGePoint3d>() : midline.Points;
        }

        internal override void TransformBy(ItGeMatrix3d mat)
        {
            // No girder points are stored. The transform is composed into the matrix and applied
            // after the existing one.
            MatWcsToPalette = mat * MatWcsToPalette;
        }
    }
}
