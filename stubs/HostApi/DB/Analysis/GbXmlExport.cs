// Stand-in for the host API's gbXML export (Autodesk.Revit.DB.GBXMLExportOptions, Document.Export
// to gbXML): writes the document's energy analysis model as a gbXML file (lengthUnit Feet): the
// spaces with their zone, area and volume (no schedules), the surfaces with their type, adjacent spaces,
// rectangular and planar geometry, openings and construction, the constructions with their layer
// of materials, the window types, and the zones. Element ids go in as CADObjectId; gbXML's own units
// are used where gbXML fixes them (thickness in metres, conductivity W/(m·K), specific heat
// J/(kg·K), density kg/m³, angles in degrees).
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using Autodesk.Revit.DB.Analysis;

namespace Autodesk.Revit.DB
{
    public enum ExportEnergyModelType { SpatialElement = 0, EnergyAnalysisModel = 1 }

    public class GBXMLExportOptions
    {
        public ExportEnergyModelType ExportEnergyModelType { get; set; } = ExportEnergyModelType.SpatialElement;
        /// <summary>
        /// No code here reads this flag, so no analytical systems are written, unlike Revit, which
        /// adds them when it is set.
        /// </summary>
        public bool ExportAnalyticalSystems { get; set; }
    }

    public partial class Document
    {
        /// <summary>Writes folder/name.xml; false when the document has no energy analysis model.</summary>
        public bool Export(string folder, string name, GBXMLExportOptions options)
        {
            if (options == null)
                throw new Autodesk.Revit.Exceptions.ArgumentNullException("options");
            EnergyAnalysisDetailModel model = EnergyAnalysisDetailModel.GetMainEnergyAnalysisDetailModel(this);
            // A SpatialElement export gives false and writes nothing in this stub, unlike Revit,
            // which exports the rooms or spaces.
            if (model == null || options.ExportEnergyModelType != ExportEnergyModelType.EnergyAnalysisModel)
                return false;
            new GbXmlWriter(this, model).Write(Path.Combine(folder, name + ".xml"));
            return true;
        }
    }

    internal class GbXmlWriter
    {
        private const string Ns = "http://www.gbxml.org/schema";
        private readonly Document m_document;
        private readonly EnergyAnalysisDetailModel m_model;
        private readonly XmlDocument m_xml = new XmlDocument();

        internal GbXmlWriter(Document document, EnergyAnalysisDetailModel model) { m_document = document; m_model = model; }

        private static string Num(double value) => value.ToString("R", CultureInfo.InvariantCulture);

        private XmlElement Add(XmlNode parent, string name, string text = null)
        {
            XmlElement e = m_xml.CreateElement(name, Ns);
            if (text != null)
                e.InnerText = text;
            parent.AppendChild(e);
            return e;
        }

        private static XmlElement Attr(XmlElement e, string name, string value) { e.SetAttribute(name, value); return e; }

        internal void Write(string path)
        {
            XmlElement gb = Add(m_xml, "gbXML");
            Attr(gb, "lengthUnit", "Feet"); Attr(gb, "areaUnit", "SquareFeet"); Attr(gb, "volumeUnit", "CubicFeet");
            Attr(gb, "temperatureUnit", "F"); Attr(gb, "version", "0.37");
            XmlElement campus = Attr(Add(gb, "Campus"), "id", "aim0001");
            XmlElement building = Attr(Add(campus, "Building"), "id", "aim0002");
            foreach (EnergyAnalysisSpace space in m_model.GetAnalyticalSpaces())
                WriteSpace(building, space);
            foreach (EnergyAnalysisSurface surface in m_model.GetAnalyticalSurfaces())
                WriteSurface(campus, surface);
            foreach (EnergyAnalysisConstruction construction in m_document.Elements.OfType<EnergyAnalysisConstruction>())
                WriteConstruction(gb, construction);
            foreach (EnergyAnalysisMaterial material in m_document.Elements.OfType<EnergyAnalysisMaterial>())
                WriteMaterial(gb, material);
            foreach (var windowType in m_model.GetAnalyticalOpenings().Select(o => o.GetWindowType()).Where(w => w != null).GroupBy(w => w.WindowTypeName).Select(g => g.First()))
            {
                XmlElement w = Attr(Add(gb, "WindowType"), "id", WindowTypeId(windowType.WindowTypeName));
                Add(w, "Name", windowType.WindowTypeName);
                if (!double.IsNaN(windowType.Transmittance))
                    Add(w, "Transmittance", Num(windowType.Transmittance));
            }
            foreach (EnergyAnalysisZone zone in m_model.GetAnalyticalZones())
            {
                XmlElement z = Attr(Add(gb, "Zone"), "id", "aim" + zone.Id.Value);
                Add(z, "Name", zone.Name);
                Add(z, "CADObjectId", zone.Id.Value.ToString(CultureInfo.InvariantCulture));
            }
            m_xml.Save(path);
        }

        private static string WindowTypeId(string name) => "wt-" + new string(name.Select(c => char.IsLetterOrDigit(c) ? c : '-').ToArray());

        private void WriteSpace(XmlElement building, EnergyAnalysisSpace space)
        {
            XmlElement s = Attr(Add(building, "Space"), "id", "aim" + space.Id.Value);
            ElementId zoneId = space.get_Parameter(BuiltInParameter.ANALYTICAL_SPACE_REFERENCE_ZONE)?.AsElementId();
            if (zoneId != null && m_document.GetElement(zoneId) is EnergyAnalysisZone)
                Attr(s, "zoneIdRef", "aim" + zoneId.Value);
            Add(s, "Name", space.ComposedName);
            Add(s, "Area", Num(space.Area));
            Add(s, "Volume", Num(space.Volume));
            Add(s, "CADObjectId", space.Id.Value.ToString(CultureInfo.InvariantCulture));
        }

        private void WriteSurface(XmlElement campus, EnergyAnalysisSurface surface)
        {
            XmlElement s = Attr(Add(campus, "Surface"), "id", "aim" + surface.Id.Value);
            Attr(s, "surfaceType", surface.Type.ToString());
            if (surface.GetConstruction() != null)
                Attr(s, "constructionIdRef", "aim" + surface.GetConstruction().Id.Value);
            Add(s, "Name", surface.SurfaceName);
            foreach (EnergyAnalysisSpace space in new[] { surface.GetAnalyticalSpace(), surface.GetAdjacentAnalyticalSpace() }.Where(x => x != null))
                Attr(Add(s, "AdjacentSpaceId"), "spaceIdRef", "aim" + space.Id.Value);
            XmlElement rect = Add(s, "RectangularGeometry");
            Add(rect, "Azimuth", Num(surface.Azimuth * 180 / Math.PI));
            Add(rect, "Tilt", Num(surface.Tilt * 180 / Math.PI));
            Add(rect, "Width", Num(surface.Width));
            Add(rect, "Height", Num(surface.Height));
            XmlElement loop = Add(Add(s, "PlanarGeometry"), "PolyLoop");
            Transform toShared = m_document.ActiveProjectLocation.GetTransform().Inverse;
            foreach (Polyloop polyloop in surface.GetPolyloops())
                foreach (XYZ point in polyloop.GetPoints())
                {
                    XYZ p = toShared.OfPoint(point);
                    XmlElement cp = Add(loop, "CartesianPoint");
                    foreach (double c in new[] { p.X, p.Y, p.Z })
                        Add(cp, "Coordinate", Num(c));
                }
            foreach (EnergyAnalysisOpening opening in surface.GetAnalyticalOpenings())
            {
                XmlElement o = Attr(Add(s, "Opening"), "id", "aim" + opening.Id.Value);
                Attr(o, "openingType", opening.Type.ToString());
                if (opening.GetConstruction() != null)
                    Attr(o, "constructionIdRef", "aim" + opening.GetConstruction().Id.Value);
                if (opening.GetWindowType() != null)
                    Attr(o, "windowTypeIdRef", WindowTypeId(opening.GetWindowType().WindowTypeName));
                Add(o, "Name", opening.OpeningName);
                XmlElement orect = Add(o, "RectangularGeometry");
                Add(orect, "Width", Num(opening.Width));
                Add(orect, "Height", Num(opening.Height));
                Add(o, "CADObjectId", opening.Id.Value.ToString(CultureInfo.InvariantCulture));
            }
            Add(s, "CADObjectId", surface.Id.Value.ToString(CultureInfo.InvariantCulture));
        }

        private void WriteConstruction(XmlElement gb, EnergyAnalysisConstruction construction)
        {
            XmlElement c = Attr(Add(gb, "Construction"), "id", "aim" + construction.Id.Value);
            Attr(c, "constructionIsSchematic", construction.IsSchematic ? "true" : "false");
            if (!double.IsNaN(construction.HeatTransferCoefficient))
                Attr(Add(c, "U-value", Num(construction.HeatTransferCoefficient)), "unit", "WPerSquareMeterK");
            if (!double.IsNaN(construction.Absorptance))
                Add(c, "Absorptance", Num(construction.Absorptance));
            Attr(Add(c, "LayerId"), "layerIdRef", "layer-aim" + construction.Id.Value);
            Add(c, "Name", construction.Name);
            XmlElement layer = Attr(Add(gb, "Layer"), "id", "layer-aim" + construction.Id.Value);
            foreach (ElementId material in construction.GetMaterialIds())
                Attr(Add(layer, "MaterialId"), "materialIdRef", "aim" + material.Value);
        }

        private void WriteMaterial(XmlElement gb, EnergyAnalysisMaterial material)
        {
            XmlElement m = Attr(Add(gb, "Material"), "id", "aim" + material.Id.Value);
            Add(m, "Name", material.MaterialName);
            if (!double.IsNaN(material.ThermalResistance))
                Add(m, "R-value", Num(material.ThermalResistance));
            if (!double.IsNaN(material.Thickness))
                Add(m, "Thickness", Num(material.Thickness * 0.3048));
            if (!double.IsNaN(material.ThermalConductivity))
                Add(m, "Conductivity", Num(material.ThermalConductivity * 0.3048));
            if (!double.IsNaN(material.SpecificHeatCapacity))
                Add(m, "SpecificHeat", Num(material.SpecificHeatCapacity * 0.09290304));
            if (!double.IsNaN(material.Density))
                Add(m, "Density", Num(material.Density * 35.3146667));
        }
    }
}
