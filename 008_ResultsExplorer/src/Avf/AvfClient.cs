using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Analysis;
using ResultsExplorer.Sdx;

namespace ResultsExplorer.Avf
{
    /// <summary>
    /// The results an element shows: its geometry, and for each measure the values at points
    /// along (or over) it, with the style, unit and scale they are drawn with.
    /// </summary>
    public interface IAvfClientData
    {
        ElementId ElementId();

        int PhysicalMeasureCount();

        string PhysicalMeasureId(int index);

        string PhysicalMeasureName(int index);

        string PhysicalMeasureStyleName(int index);

        string PhysicalMeasureUnitName(int index);

        double PhysicalMeasureScaleFactor(int index);

        List<KeyValuePair<string, double>> PhysicalMeasureUnits(int index);

        SdxData.EDisplaType PhysicalMeasureDisplay(int index);

        int NumIndenticalElems(int index);

        XYZ[] MojeNowePunkty(int index, int id);

        double[][] PhysicalMeasureValues(int index, int id);

        GeometryObject ElementGeometry();

        Reference ElementReference();
    }

    /// <summary>
    /// Draws results in the host's analysis visualisation: one spatial field manager a view, the
    /// display styles a kind of visualisation is drawn with, and the results of an element as
    /// values over its geometry.
    /// </summary>
    public abstract partial class AvfClient
    {
        /// <summary>
        /// The name the default style of each kind of visualisation is created under.
        /// </summary>
        private static readonly Dictionary<SdxData.EDisplaType, string> defaultStyleNames = new Dictionary<SdxData.EDisplaType, string>
        {
            { SdxData.EDisplaType.DIAGRAM, "Results Explorer - Diagram" },
            { SdxData.EDisplaType.MAP, "Results Explorer - Map" },
            { SdxData.EDisplaType.VECTOR, "Results Explorer - Vector" },
            { SdxData.EDisplaType.DEFORMATION, "Results Explorer - Deformation" },
        };

        private Dictionary<SdxData.EDisplaType, List<string>> definedStyles = new Dictionary<SdxData.EDisplaType, List<string>>();

        protected AvfClient()
        {
            Reset();
        }

        /// <summary>
        /// The longest a diagram is drawn across its element, in feet.
        /// </summary>
        public double MaxDiagramLength { get; protected set; }

        public bool IsLegendPositionSet { get; protected set; }

        public bool IsEmpty { get; protected set; }

        public virtual void Reset()
        {
            definedStyles = new Dictionary<SdxData.EDisplaType, List<string>>();
            MaxDiagramLength = 0.0;
            IsLegendPositionSet = false;
            IsEmpty = true;
        }

        public virtual void OnFinalize()
        {
            Reset();
        }

        /// <summary>
        /// A readable name for a quantity, measure or group name: its words without the code
        /// prefix, e.g. I_EVT_FORCE_BAR_FX gives "Force Bar FX".
        /// </summary>
        public static string GetFriendlyName(string name)
        {
            if (string.IsNullOrEmpty(name))
                return string.Empty;
            string[] words = name.Split(new[] { '_' }, StringSplitOptions.RemoveEmptyEntries);
            int skip = words.Length > 2 && words[0].Length == 1 ? 2 : 0;
            if (words.Length - skip < 1)
                return name;
            TextInfo text = CultureInfo.InvariantCulture.TextInfo;
            return string.Join(" ", words.Skip(skip).Select(w => w.Length <= 3 ? w : text.ToTitleCase(w.ToLowerInvariant())));
        }

        /// <summary>
        /// How a physical quantity is drawn: displacements as a deformation, surface results as a
        /// map, reactions and loads as vectors, the rest as diagrams.
        /// </summary>
        public static SdxData.EDisplaType GetVisualization(int idPhysical)
        {
            SdxData.EPhysical physical = SdxData.GetResultFromIdEnvelope(idPhysical);
            string name = Enum.GetName(typeof(SdxData.EPhysical), physical) ?? string.Empty;
            if (physical == SdxData.EPhysical.I_RES_DEFORMATION || physical == SdxData.EPhysical.I_RES_STRUCT_DEFO)
                return SdxData.EDisplaType.DEFORMATION;
            if (name.StartsWith("I_FRT_", StringComparison.Ordinal) || name.StartsWith("I_AREA_", StringComparison.Ordinal) || physical == SdxData.EPhysical.I_RES_OTHER_SURF)
                return SdxData.EDisplaType.MAP;
            if (name.StartsWith("I_EVT_REACTION", StringComparison.Ordinal) || name.StartsWith("I_LTD_REACTIONS", StringComparison.Ordinal) || name.StartsWith("I_LTD_POINT", StringComparison.Ordinal))
                return SdxData.EDisplaType.VECTOR;
            return SdxData.EDisplaType.DIAGRAM;
        }

        /// <summary>
        /// The style a visualisation is drawn with: the first style defined for its kind.
        /// </summary>
        public string GetStyle(int idVisualization, int idMeasure, bool complementary = false)
        {
            SdxData.EDisplaType visualization = Enum.IsDefined(typeof(SdxData.EDisplaType), idVisualization)
                ? (SdxData.EDisplaType)idVisualization
                : SdxData.EDisplaType.VECTOR;
            if (definedStyles.TryGetValue(visualization, out List<string> styles) && styles.Count > 0)
                return styles[0];
            return defaultStyleNames[visualization];
        }

        /// <summary>
        /// Reads the display styles of the document: the default ones, by kind of visualisation.
        /// </summary>
        public void GetDefinedStyles(Document document)
        {
            definedStyles = new Dictionary<SdxData.EDisplaType, List<string>>();
            foreach (AnalysisDisplayStyle style in new FilteredElementCollector(document).OfClass(typeof(AnalysisDisplayStyle)).Cast<AnalysisDisplayStyle>())
            {
                foreach (KeyValuePair<SdxData.EDisplaType, string> pair in defaultStyleNames.Where(p => p.Value == style.Name))
                {
                    if (!definedStyles.ContainsKey(pair.Key))
                        definedStyles.Add(pair.Key, new List<string>());
                    definedStyles[pair.Key].Add(style.Name);
                }
            }
        }

        public Dictionary<SdxData.EDisplaType, List<string>> GetDefinedStylesByVisualization(Document document)
        {
            GetDefinedStyles(document);
            foreach (KeyValuePair<SdxData.EDisplaType, string> pair in defaultStyleNames)
            {
                if (!definedStyles.ContainsKey(pair.Key))
                    definedStyles.Add(pair.Key, new List<string> { pair.Value });
            }
            return definedStyles;
        }

        /// <summary>
        /// Creates the default display styles the document lacks (in the open transaction, or in
        /// one of its own).
        /// </summary>
        public void SetDefaultStyles(Document document)
        {
            List<SdxData.EDisplaType> missing = defaultStyleNames.Keys
                .Where(k => AnalysisDisplayStyle.IsNameUnique(document, defaultStyleNames[k], null)).ToList();
            if (missing.Count == 0)
                return;
            Transaction transaction = document.IsModifiable ? null : new Transaction(document, "Results Explorer styles");
            transaction?.Start();
            foreach (SdxData.EDisplaType visualization in missing)
            {
                string name = defaultStyleNames[visualization];
                var color = new AnalysisDisplayColorSettings();
                var legend = new AnalysisDisplayLegendSettings();
                switch (visualization)
                {
                    case SdxData.EDisplaType.MAP:
                        AnalysisDisplayStyle.CreateAnalysisDisplayStyle(document, name, new AnalysisDisplayColoredSurfaceSettings(), color, legend);
                        break;
                    case SdxData.EDisplaType.VECTOR:
                        AnalysisDisplayStyle.CreateAnalysisDisplayStyle(document, name, new AnalysisDisplayVectorSettings(), color, legend);
                        break;
                    case SdxData.EDisplaType.DEFORMATION:
                        AnalysisDisplayStyle.CreateAnalysisDisplayStyle(document, name, new AnalysisDisplayMarkersAndTextSettings(), color, legend);
                        break;
                    default:
                        AnalysisDisplayStyle.CreateAnalysisDisplayStyle(document, name, new AnalysisDisplayDiagramSettings(), color, legend);
                        break;
                }
            }
            transaction?.Commit();
            GetDefinedStyles(document);
        }

        public void SetStyles(Document document)
        {
            SetDefaultStyles(document);
        }

        /// <summary>
        /// Diagrams are drawn at most a tenth of the model's size across their element.
        /// </summary>
        public void SetMaxDiagramLength(Document document)
        {
            double size = 0.0;
            foreach (Element element in new FilteredElementCollector(document).OfClass(typeof(Autodesk.Revit.DB.Structure.AnalyticalElement)))
            {
                if (element is Autodesk.Revit.DB.Structure.AnalyticalElement analytical)
                    size = Math.Max(size, analytical.GetTransform().Origin.GetLength());
            }
            MaxDiagramLength = size > 0.0 ? 0.1 * size : 1.0;
        }

        public void SetTextNoteTypes(Document document)
        {
        }

        /// <summary>
        /// The view's spatial field manager, created with one measurement when the view has none;
        /// the legend tells what is shown.
        /// </summary>
        public SpatialFieldManager GetSpatialFieldManager(Document document, View view, string[] info, string[] units)
        {
            SpatialFieldManager manager = SpatialFieldManager.GetSpatialFieldManager(view);
            if (manager == null)
                manager = SpatialFieldManager.CreateSpatialFieldManager(view, 1);
            if (info != null && info.Length == manager.NumberOfMeasurements)
                manager.SetMeasurementNames(info);
            return manager;
        }

        protected static Transform GetLocalPlane(Curve curve, Element element, double gamma)
        {
            return SdxHeader.GetLocalPlane(curve, element, gamma);
        }

        /// <summary>
        /// Removes what the view shows of the results.
        /// </summary>
        public bool Visualization_Clear(Document document, View view, bool docClosed, bool showMessage)
        {
            if (docClosed || document == null || view == null)
                return false;
            SpatialFieldManager manager = SpatialFieldManager.GetSpatialFieldManager(view);
            if (manager == null)
                return false;
            manager.Clear();
            IsEmpty = true;
            return true;
        }

        public bool Visualization_Clear(Document document, View view, bool localSystem, bool spanDirection, bool showMessage)
        {
            return Visualization_Clear(document, view, false, showMessage);
        }

        /// <summary>
        /// Draws the results of one element: a primitive on its geometry for each of its segments,
        /// with the values of each measure at the points along it (a curve's points as normalized
        /// parameters, other geometry's as points).
        /// </summary>
        public bool Visualization_Create(SpatialFieldManager sfm, IAvfClientData data)
        {
            if (sfm == null || data == null)
                return false;
            bool created = false;
            GeometryObject geometry = data.ElementGeometry();
            for (int measure = 0; measure < data.PhysicalMeasureCount(); measure++)
            {
                int resultIndex = RegisterResult(sfm, data, measure);
                for (int segment = 0; segment < data.NumIndenticalElems(measure); segment++)
                {
                    XYZ[] points = data.MojeNowePunkty(measure, segment);
                    double[][] values = data.PhysicalMeasureValues(measure, segment);
                    if (points == null || values == null || points.Length != values.Length)
                        continue;
                    int primitive;
                    FieldDomainPoints domain;
                    if (geometry is Curve curve)
                    {
                        primitive = sfm.AddSpatialFieldPrimitive(curve, Transform.Identity);
                        double length = curve.Length * SdxData.feet_to_meter;
                        domain = new FieldDomainPointsByParameter(points.Select(p => length > 0.0 ? Math.Max(0.0, Math.Min(1.0, p.X / length)) : 0.0).ToList());
                    }
                    else
                    {
                        Reference reference = data.ElementReference();
                        primitive = reference != null ? sfm.AddSpatialFieldPrimitive(reference) : sfm.AddSpatialFieldPrimitive();
                        domain = new FieldDomainPointsByXYZ(points.Select(p => p.Divide(SdxData.feet_to_meter)).ToList());
                    }
                    double scale = data.PhysicalMeasureScaleFactor(measure);
                    var fieldValues = new FieldValues(values.Select(v => new ValueAtPoint(Enumerable.Repeat((v != null && v.Length > 0 ? v[0] : 0.0) * scale, sfm.NumberOfMeasurements).ToList())).ToList());
                    sfm.UpdateSpatialFieldPrimitive(primitive, domain, fieldValues, resultIndex);
                    created = true;
                }
            }
            if (created)
                IsEmpty = false;
            return created;
        }

        /// <summary>
        /// Registers (once) the result a measure is drawn as: its name, units and style.
        /// </summary>
        private static int RegisterResult(SpatialFieldManager sfm, IAvfClientData data, int measure)
        {
            string name = data.PhysicalMeasureName(measure) + " [" + data.PhysicalMeasureId(measure) + "]";
            foreach (int index in sfm.GetRegisteredResults())
            {
                if (sfm.GetResultSchema(index).Name == name)
                    return index;
            }
            var schema = new AnalysisResultSchema(name, data.PhysicalMeasureName(measure));
            List<KeyValuePair<string, double>> units = data.PhysicalMeasureUnits(measure);
            if (units != null && units.Count > 0)
                schema.SetUnits(units.Select(u => u.Key).ToList(), units.Select(u => u.Value).ToList());
            Document document = sfm.Document;
            string style = data.PhysicalMeasureStyleName(measure);
            Element styleElement = document == null ? null : new FilteredElementCollector(document).OfClass(typeof(AnalysisDisplayStyle)).FirstOrDefault(e => e.Name == style);
            if (styleElement != null)
                schema.AnalysisDisplayStyleId = styleElement.Id;
            return sfm.RegisterResult(schema);
        }

        /// <summary>
        /// Draws a direction (of a local or the global system) as a vector at a point.
        /// </summary>
        public bool Visualization_CreateFalseResultVisualization(SpatialFieldManager sfm, SdxData.EFalsePhysical falsePhysical, XYZ direction, string styleName)
        {
            return CreateDirection(sfm, falsePhysical, null, XYZ.Zero, direction, styleName);
        }

        /// <summary>
        /// Draws a direction of an element's local system as a vector at the middle of its curve.
        /// </summary>
        public bool Visualization_CreateFalseResultVisualization(SpatialFieldManager sfm, SdxData.EFalsePhysical falsePhysical, Curve curve, Reference reference, XYZ direction, string styleName)
        {
            XYZ origin = curve != null ? curve.Evaluate(0.5, true) : XYZ.Zero;
            return CreateDirection(sfm, falsePhysical, reference, origin, direction, styleName);
        }

        /// <summary>
        /// Draws a direction of a face (its span) as a vector at the face.
        /// </summary>
        public bool Visualization_CreateFalseResultVisualization(SpatialFieldManager sfm, SdxData.EFalsePhysical falsePhysical, Face face, Reference reference, XYZ direction, string styleName)
        {
            return CreateDirection(sfm, falsePhysical, reference, XYZ.Zero, direction, styleName);
        }

        private static bool CreateDirection(SpatialFieldManager sfm, SdxData.EFalsePhysical falsePhysical, Reference reference, XYZ origin, XYZ direction, string styleName)
        {
            if (sfm == null || direction == null)
                return false;
            string name = falsePhysical.ToString();
            int resultIndex = sfm.GetRegisteredResults().FirstOrDefault(i => sfm.GetResultSchema(i).Name == name);
            if (sfm.GetRegisteredResults().All(i => sfm.GetResultSchema(i).Name != name))
                resultIndex = sfm.RegisterResult(new AnalysisResultSchema(name, styleName));
            int primitive = reference != null ? sfm.AddSpatialFieldPrimitive(reference) : sfm.AddSpatialFieldPrimitive();
            sfm.UpdateSpatialFieldPrimitive(primitive, new FieldDomainPointsByXYZ(new List<XYZ> { origin }),
                new FieldValues(new List<VectorAtPoint> { new VectorAtPoint(Enumerable.Repeat(direction, sfm.NumberOfMeasurements).ToList()) }), resultIndex);
            return true;
        }
    }
}
