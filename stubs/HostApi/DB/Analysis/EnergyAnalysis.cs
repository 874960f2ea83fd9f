// Stand-in for the host API's energy analysis model (Autodesk.Revit.DB.Analysis): the energy
// settings of a document, the energy analysis detail model with its spaces, surfaces, openings,
// zones, constructions, materials and window types, and the building operating schedules. The model
// file holds them as elements (the detail model an element of class Analysis.EnergyAnalysisDetailModel,
// which gathers the document's spaces, surfaces and openings); what refers to another element is an id.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB.Analysis
{
    public enum AnalysisMode { ConceptualMasses = 0, BuildingElements = 1, ConceptualMassesAndBuildingElements = 2 }

    public enum gbXMLBuildingType { AutomotiveFacility, ConventionCenter, Courthouse, DiningBarLoungeOrLeisure, Office = 19, NoOfBuildingTypes = 33 }

    public enum gbXMLBuildingOperatingSchedule { DefaultOperatingSchedule, KNoOfOperatingSchedules, TwentyFourHourHighUsage, TwentyFourHourLowUsage }

    public enum gbXMLSurfaceType { Roof, InteriorWall, ExteriorWall, Shade, UndergroundWall, UndergroundSlab, Ceiling, Air, UndergroundCeiling, RaisedFloor, SlabOnGrade, FreestandingColumn, EmbeddedColumn, InteriorFloor, ExposedFloor, ClosedPartition }

    public enum gbXMLOpeningType { FixedWindow, OperableWindow, FixedSkylight, OperableSkylight, SlidingDoor, NonSlidingDoor, Air }

    public class EnergyDataSettings : Element
    {
        public AnalysisMode AnalysisType { get; set; } = AnalysisMode.BuildingElements;
        public gbXMLBuildingType BuildingType { get; set; } = gbXMLBuildingType.Office;
        public gbXMLBuildingOperatingSchedule BuildingOperatingSchedule { get; set; }

        /// <summary>The document's settings element; one is made when the model has none.</summary>
        public static EnergyDataSettings GetFromDocument(Document document)
        {
            EnergyDataSettings settings = document.Elements.OfType<EnergyDataSettings>().FirstOrDefault();
            if (settings == null)
            {
                settings = new EnergyDataSettings { Name = "Energy Settings" };
                document.AddElement(settings);
            }
            return settings;
        }
    }

    public class Polyloop
    {
        private readonly List<XYZ> m_points;
        internal Polyloop(IEnumerable<XYZ> points) { m_points = points.ToList(); }
        public IList<XYZ> GetPoints() => m_points.ToList();
    }

    public class EnergyAnalysisDetailModel : Element
    {
        public static EnergyAnalysisDetailModel GetMainEnergyAnalysisDetailModel(Document document) =>
            document.Elements.OfType<EnergyAnalysisDetailModel>().FirstOrDefault();

        public IList<EnergyAnalysisSpace> GetAnalyticalSpaces() => Document.Elements.OfType<EnergyAnalysisSpace>().ToList();
        public IList<EnergyAnalysisSurface> GetAnalyticalSurfaces() => Document.Elements.OfType<EnergyAnalysisSurface>().ToList();
        public IList<EnergyAnalysisOpening> GetAnalyticalOpenings() => Document.Elements.OfType<EnergyAnalysisOpening>().ToList();
        public IList<EnergyAnalysisZone> GetAnalyticalZones() => Document.Elements.OfType<EnergyAnalysisZone>().ToList();
    }

    public class EnergyAnalysisZone : Element
    {
    }

    public class EnergyAnalysisSpace : Element
    {
        public string ComposedName { get; set; } = string.Empty;
        public double Area { get; set; }
        public double Volume { get; set; }
        /// <summary>The space's HVAC load type (model file: "hvacLoadType").</summary>
        internal ElementId HVACLoadType { get; set; } = ElementId.InvalidElementId;
        /// <summary>The zone equipment connected to the space (model file: "zoneEquipment": [ids]).</summary>
        internal long[] ZoneEquipment { get; set; } = new long[0];

        public ElementId GetHVACLoadType() => HVACLoadType;
        public IList<ElementId> GetConnectedZoneEquipment() => ZoneEquipment.Select(id => new ElementId(id)).ToList();
        public IList<EnergyAnalysisSurface> GetAnalyticalSurfaces() =>
            Document.Elements.OfType<EnergyAnalysisSurface>().Where(s => s.AnalyticalSpace == Id || s.AdjacentAnalyticalSpace == Id).ToList();
    }

    public class EnergyAnalysisSurface : Element
    {
        public string SurfaceName { get; set; } = string.Empty;
        public gbXMLSurfaceType Type { get; set; }
        /// <summary>The type as the model file gives it ("surfaceType").</summary>
        internal gbXMLSurfaceType SurfaceType { get => Type; set => Type = value; }
        public double Azimuth { get; set; }
        public double Tilt { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }
        internal ElementId AnalyticalSpace { get; set; } = ElementId.InvalidElementId;
        internal ElementId AdjacentAnalyticalSpace { get; set; } = ElementId.InvalidElementId;
        internal ElementId Construction { get; set; } = ElementId.InvalidElementId;
        /// <summary>The surface's loop, [[x, y, z], ...] in the model file.</summary>
        internal double[][] Loop { get; set; } = new double[0][];

        public EnergyAnalysisSpace GetAnalyticalSpace() => Document.GetElement(AnalyticalSpace) as EnergyAnalysisSpace;
        public EnergyAnalysisSpace GetAdjacentAnalyticalSpace() => Document.GetElement(AdjacentAnalyticalSpace) as EnergyAnalysisSpace;
        public EnergyAnalysisConstruction GetConstruction() => Document.GetElement(Construction) as EnergyAnalysisConstruction;
        public IList<EnergyAnalysisOpening> GetAnalyticalOpenings() => Document.Elements.OfType<EnergyAnalysisOpening>().Where(o => o.Surface == Id).ToList();
        public IList<Polyloop> GetPolyloops() => new List<Polyloop> { new Polyloop(Loop.Select(p => new XYZ(p[0], p[1], p[2]))) };
    }

    public class EnergyAnalysisOpening : Element
    {
        public string OpeningName { get; set; } = string.Empty;
        public gbXMLOpeningType Type { get; set; }
        /// <summary>The type as the model file gives it ("openingType").</summary>
        internal gbXMLOpeningType OpeningType { get => Type; set => Type = value; }
        public double Width { get; set; }
        public double Height { get; set; }
        internal ElementId Surface { get; set; } = ElementId.InvalidElementId;
        internal ElementId Construction { get; set; } = ElementId.InvalidElementId;
        internal string WindowTypeName { get; set; }
        internal double Transmittance { get; set; } = double.NaN;

        public EnergyAnalysisConstruction GetConstruction() => Document.GetElement(Construction) as EnergyAnalysisConstruction;
        public EnergyAnalysisWindowType GetWindowType() => WindowTypeName == null ? null : new EnergyAnalysisWindowType(WindowTypeName, Transmittance);
    }

    public class EnergyAnalysisWindowType
    {
        internal EnergyAnalysisWindowType(string name, double transmittance) { WindowTypeName = name; Transmittance = transmittance; }
        public string WindowTypeName { get; }
        public double Transmittance { get; }
    }

    public class EnergyAnalysisConstruction : Element
    {
        public string ConstructionName => Name;
        /// <summary>U-value, in the host's internal units.</summary>
        public double HeatTransferCoefficient { get; set; } = double.NaN;
        public double Absorptance { get; set; } = double.NaN;
        public bool IsSchematic { get; set; }
        /// <summary>The layers' materials, outside first (model file: "materials": [ids]).</summary>
        internal long[] Materials { get; set; } = new long[0];

        public IList<ElementId> GetMaterialIds() => Materials.Select(id => new ElementId(id)).ToList();
    }

    public class EnergyAnalysisMaterial : Element
    {
        public string MaterialName => Name;
        public double ThermalResistance { get; set; } = double.NaN;
        /// <summary>In feet.</summary>
        public double Thickness { get; set; } = double.NaN;
        public double ThermalConductivity { get; set; } = double.NaN;
        public double SpecificHeatCapacity { get; set; } = double.NaN;
        public double Density { get; set; } = double.NaN;
    }

    public class BuildingOperatingDaySchedule : Element
    {
        public string ScheduleName => Name;
    }

    /// <summary>A year of day schedules: each date range names the day schedule of its days.</summary>
    public class BuildingOperatingYearSchedule : Element
    {
        public string ScheduleName => Name;
        /// <summary>[{ "from": "2023-01-01", "to": "2023-12-31", "day": id }, ...] in the model file.</summary>
        internal DayRange[] Ranges { get; set; } = new DayRange[0];

        internal class DayRange
        {
            public DateTime From { get; set; }
            public DateTime To { get; set; }
            public long Day { get; set; }
        }

        public BuildingOperatingDaySchedule GetScheduleForDay(DateTime day)
        {
            DayRange range = Ranges.LastOrDefault(r => r.From.Date <= day.Date && day.Date <= r.To.Date);
            return range == null ? null : Document.GetElement(new ElementId(range.Day)) as BuildingOperatingDaySchedule;
        }
    }
}

namespace Autodesk.Revit.DB.Mechanical
{
    public class HVACLoadType : ElementType
    {
    }

    public class MEPAnalyticalSystem : Element
    {
    }

    public class ZoneEquipmentData
    {
        public ElementId AirSystemId { get; set; } = ElementId.InvalidElementId;
        public ElementId ChilledWaterLoopId { get; set; } = ElementId.InvalidElementId;
        public ElementId CondenserWaterLoopId { get; set; } = ElementId.InvalidElementId;
        public ElementId HotWaterLoopId { get; set; } = ElementId.InvalidElementId;
    }

    public class ZoneEquipment : Element
    {
        internal ZoneEquipmentData Data { get; set; } = new ZoneEquipmentData();
        public ZoneEquipmentData GetZoneEquipmentData() => Data;
    }
}
