// Stand-in for the host API's analysis visualisation framework (Autodesk.Revit.DB.Analysis):
// SpatialFieldManager, the element of a view that holds analysis results drawn over geometry
// primitives, with its result schemas, domains (parameters, UVs or points) and values, and
// AnalysisDisplayStyle with its settings. No renderer stands behind it: it stores what it is given
// and hands it back.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB.Analysis
{
    public class AnalysisResultSchema
    {
        private List<string> m_unitNames = new List<string>();
        private List<double> m_multipliers = new List<double>();

        public AnalysisResultSchema(string name, string description) { Name = name; Description = description; }

        public string Name { get; set; }
        public string Description { get; set; }
        public ElementId AnalysisDisplayStyleId { get; set; } = ElementId.InvalidElementId;
        public int CurrentUnits { get; set; }
        public double Scale { get; set; } = 1.0;
        public bool IsVisible { get; set; } = true;

        public void SetUnits(IList<string> names, IList<double> multipliers)
        {
            if (names.Count != multipliers.Count)
                throw new Autodesk.Revit.Exceptions.ArgumentException("Names and multipliers differ in number.", "multipliers");
            m_unitNames = names.ToList(); m_multipliers = multipliers.ToList();
        }

        public IList<string> GetUnitNames() => m_unitNames.ToList();
        public IList<double> GetUnitMultipliers() => m_multipliers.ToList();
    }

    public abstract class FieldDomainPoints
    {
        internal abstract int Count { get; }
    }

    public class FieldDomainPointsByParameter : FieldDomainPoints
    {
        public FieldDomainPointsByParameter(IList<double> parameters) { Parameters = parameters.ToList(); }
        public IList<double> Parameters { get; }
        internal override int Count => Parameters.Count;
    }

    public class FieldDomainPointsByUV : FieldDomainPoints
    {
        public FieldDomainPointsByUV(IList<UV> points) { Points = points.ToList(); }
        public IList<UV> Points { get; }
        internal override int Count => Points.Count;
    }

    public class FieldDomainPointsByXYZ : FieldDomainPoints
    {
        public FieldDomainPointsByXYZ(IList<XYZ> points) { Points = points.ToList(); }
        public IList<XYZ> Points { get; }
        internal override int Count => Points.Count;
    }

    public class ValueAtPoint
    {
        public ValueAtPoint(IList<double> values) { Values = values.ToList(); }
        public IList<double> Values { get; }
    }

    public class VectorAtPoint
    {
        public VectorAtPoint(IList<XYZ> vectors) { Vectors = vectors.ToList(); }
        public IList<XYZ> Vectors { get; }
    }

    public class FieldValues
    {
        public FieldValues(IList<ValueAtPoint> values) { Values = values.ToList(); }
        public FieldValues(IList<VectorAtPoint> vectors) { Vectors = vectors.ToList(); }
        public IList<ValueAtPoint> Values { get; }
        public IList<VectorAtPoint> Vectors { get; }
        internal int Count => Values?.Count ?? Vectors.Count;
    }

    /// <summary>A geometry primitive of the manager with the results given for it, by result index.</summary>
    public class SpatialFieldPrimitive
    {
        internal SpatialFieldPrimitive(int index, GeometryObject geometry, Reference reference, Transform transform)
        {
            Index = index; Geometry = geometry; Reference = reference; Transform = transform;
        }

        public int Index { get; }
        public GeometryObject Geometry { get; }
        public Reference Reference { get; }
        public Transform Transform { get; }
        public Dictionary<int, KeyValuePair<FieldDomainPoints, FieldValues>> Results { get; } = new Dictionary<int, KeyValuePair<FieldDomainPoints, FieldValues>>();
    }

    public class SpatialFieldManager : Element
    {
        private readonly List<AnalysisResultSchema> m_schemas = new List<AnalysisResultSchema>();
        private readonly Dictionary<int, SpatialFieldPrimitive> m_primitives = new Dictionary<int, SpatialFieldPrimitive>();
        private int m_nextPrimitive;

        public int NumberOfMeasurements { get; private set; }
        public ElementId ViewId { get; private set; } = ElementId.InvalidElementId;
        public XYZ LegendPosition { get; set; } = XYZ.Zero;
        public int CurrentMeasurement { get; set; }
        public bool UseRangeForAllMeasurements { get; set; }
        public IList<string> MeasurementNames { get; private set; } = new List<string>();

        public static SpatialFieldManager GetSpatialFieldManager(View view) =>
            new FilteredElementCollector(view.Document).OfClass(typeof(SpatialFieldManager)).Cast<SpatialFieldManager>().FirstOrDefault(m => m.ViewId == view.Id);

        public static SpatialFieldManager CreateSpatialFieldManager(View view, int numberOfMeasurements)
        {
            if (GetSpatialFieldManager(view) != null)
                throw new Autodesk.Revit.Exceptions.ArgumentException("The view has a spatial field manager already.", "view");
            if (numberOfMeasurements < 1)
                throw new Autodesk.Revit.Exceptions.ArgumentOutOfRangeException("numberOfMeasurements");
            view.Document.CheckModifiable();
            var manager = new SpatialFieldManager { NumberOfMeasurements = numberOfMeasurements, ViewId = view.Id, Name = "Analysis Results" };
            manager.MeasurementNames = Enumerable.Range(0, numberOfMeasurements).Select(i => "Measurement " + (i + 1)).ToList();
            manager.AddParameter("ANALYSIS_RESULT_SCALE_HEIGHT", StorageType.Double).Init(0.5);
            manager.AddParameter("ANALYSIS_RESULT_SCALE_WIDTH", StorageType.Double).Init(0.1);
            return view.Document.AddElement(manager);
        }

        public void SetMeasurementNames(IList<string> names)
        {
            if (names.Count != NumberOfMeasurements)
                throw new Autodesk.Revit.Exceptions.ArgumentException("One name a measurement is needed.", "names");
            MeasurementNames = names.ToList();
        }

        public int RegisterResult(AnalysisResultSchema resultSchema)
        {
            if (m_schemas.Any(s => s.Name == resultSchema.Name))
                throw new Autodesk.Revit.Exceptions.ArgumentException("A result with this name is registered already.", "resultSchema");
            m_schemas.Add(resultSchema);
            return m_schemas.Count - 1;
        }

        public IList<int> GetRegisteredResults() => Enumerable.Range(0, m_schemas.Count).ToList();
        public AnalysisResultSchema GetResultSchema(int resultIndex) => m_schemas[resultIndex];
        public void SetResultSchema(int resultIndex, AnalysisResultSchema resultSchema) => m_schemas[resultIndex] = resultSchema;

        public int AddSpatialFieldPrimitive() => Add(null, null, Transform.Identity);
        public int AddSpatialFieldPrimitive(Reference reference) => Add(null, reference, Transform.Identity);
        public int AddSpatialFieldPrimitive(Curve curve, Transform transform) => Add(curve, null, transform);
        public int AddSpatialFieldPrimitive(Face face, Transform transform) => Add(face, null, transform);

        private int Add(GeometryObject geometry, Reference reference, Transform transform)
        {
            int index = m_nextPrimitive++;
            m_primitives[index] = new SpatialFieldPrimitive(index, geometry, reference, transform);
            Document?.NoteModified(Id);
            return index;
        }

        public void UpdateSpatialFieldPrimitive(int idx, FieldDomainPoints fieldDomainPoints, FieldValues fieldValues, int resultIndex)
        {
            if (!m_primitives.TryGetValue(idx, out SpatialFieldPrimitive primitive))
                throw new Autodesk.Revit.Exceptions.ArgumentException("No primitive has this index.", "idx");
            if (resultIndex < 0 || resultIndex >= m_schemas.Count)
                throw new Autodesk.Revit.Exceptions.ArgumentException("No result is registered with this index.", "resultIndex");
            if (fieldDomainPoints.Count != fieldValues.Count)
                throw new Autodesk.Revit.Exceptions.ArgumentException("The domain and the values differ in number of points.", "fieldValues");
            if (fieldValues.Values != null && fieldValues.Values.Any(v => v.Values.Count != NumberOfMeasurements))
                throw new Autodesk.Revit.Exceptions.ArgumentException("Each point needs one value a measurement.", "fieldValues");
            primitive.Results[resultIndex] = new KeyValuePair<FieldDomainPoints, FieldValues>(fieldDomainPoints, fieldValues);
            Document?.NoteModified(Id);
        }

        public void RemoveSpatialFieldPrimitive(int idx) { m_primitives.Remove(idx); Document?.NoteModified(Id); }

        public void Clear() { m_primitives.Clear(); Document?.NoteModified(Id); }

        /// <summary>The legend of the results (the manager draws it itself).</summary>
        public Element GetLegend() => this;

        /// <summary>The primitives with their results (what the stand-in would draw).</summary>
        public IList<SpatialFieldPrimitive> Primitives => m_primitives.Values.ToList();
    }

    public class AnalysisDisplayStyle : Element
    {
        public bool HasColoredSurfaceSettings() => ColoredSurfaceSettings != null;
        public bool HasDiagramSettings() => DiagramSettings != null;
        public bool HasVectorSettings() => VectorSettings != null;
        public bool HasMarkersAndTextSettings() => MarkersAndTextSettings != null;

        internal AnalysisDisplayColoredSurfaceSettings ColoredSurfaceSettings { get; set; }
        internal AnalysisDisplayDiagramSettings DiagramSettings { get; set; }
        internal AnalysisDisplayVectorSettings VectorSettings { get; set; }
        internal AnalysisDisplayMarkersAndTextSettings MarkersAndTextSettings { get; set; }
        public AnalysisDisplayColorSettings ColorSettings { get; private set; }
        public AnalysisDisplayLegendSettings LegendSettings { get; private set; }

        public AnalysisDisplayDiagramSettings GetDiagramSettings() => DiagramSettings;
        public AnalysisDisplayColoredSurfaceSettings GetColoredSurfaceSettings() => ColoredSurfaceSettings;
        public AnalysisDisplayVectorSettings GetVectorSettings() => VectorSettings;
        public AnalysisDisplayColorSettings GetColorSettings() => ColorSettings;
        public AnalysisDisplayLegendSettings GetLegendSettings() => LegendSettings;

        public static bool IsNameUnique(Document document, string name, AnalysisDisplayStyle excludedElement) =>
            !new FilteredElementCollector(document).OfClass(typeof(AnalysisDisplayStyle)).Any(e => e.Name == name && e != excludedElement);

        private static AnalysisDisplayStyle Create(Document document, string name, AnalysisDisplayColorSettings color, AnalysisDisplayLegendSettings legend)
        {
            document.CheckModifiable();
            if (!IsNameUnique(document, name, null))
                throw new Autodesk.Revit.Exceptions.ArgumentException("A display style with this name exists already.", "name");
            return document.AddElement(new AnalysisDisplayStyle { Name = name, ColorSettings = color, LegendSettings = legend });
        }

        public static AnalysisDisplayStyle CreateAnalysisDisplayStyle(Document document, string name, AnalysisDisplayDiagramSettings diagramSettings, AnalysisDisplayColorSettings colorSettings, AnalysisDisplayLegendSettings legendSettings)
        {
            AnalysisDisplayStyle style = Create(document, name, colorSettings, legendSettings);
            style.DiagramSettings = diagramSettings;
            return style;
        }

        public static AnalysisDisplayStyle CreateAnalysisDisplayStyle(Document document, string name, AnalysisDisplayColoredSurfaceSettings coloredSurfaceSettings, AnalysisDisplayColorSettings colorSettings, AnalysisDisplayLegendSettings legendSettings)
        {
            AnalysisDisplayStyle style = Create(document, name, colorSettings, legendSettings);
            style.ColoredSurfaceSettings = coloredSurfaceSettings;
            return style;
        }

        public static AnalysisDisplayStyle CreateAnalysisDisplayStyle(Document document, string name, AnalysisDisplayVectorSettings vectorSettings, AnalysisDisplayColorSettings colorSettings, AnalysisDisplayLegendSettings legendSettings)
        {
            AnalysisDisplayStyle style = Create(document, name, colorSettings, legendSettings);
            style.VectorSettings = vectorSettings;
            return style;
        }

        public static AnalysisDisplayStyle CreateAnalysisDisplayStyle(Document document, string name, AnalysisDisplayMarkersAndTextSettings markersAndTextSettings, AnalysisDisplayColorSettings colorSettings, AnalysisDisplayLegendSettings legendSettings)
        {
            AnalysisDisplayStyle style = Create(document, name, colorSettings, legendSettings);
            style.MarkersAndTextSettings = markersAndTextSettings;
            return style;
        }
    }

    public class AnalysisDisplayColorSettings
    {
        public Color MaxColor { get; set; } = new Color(255, 0, 0);
        public Color MinColor { get; set; } = new Color(0, 0, 255);
    }

    public class AnalysisDisplayLegendSettings
    {
        public bool ShowLegend { get; set; } = true;
        public bool ShowUnits { get; set; } = true;
        public bool ShowDataDescription { get; set; } = true;
        public int NumberOfSteps { get; set; } = 10;
    }

    public class AnalysisDisplayDiagramSettings
    {
        public bool OutlineOnly { get; set; }
        public ElementId TextTypeId { get; set; } = ElementId.InvalidElementId;
    }

    public class AnalysisDisplayColoredSurfaceSettings
    {
        public bool ShowGridLines { get; set; }
    }

    public class AnalysisDisplayVectorSettings
    {
        public ElementId TextTypeId { get; set; } = ElementId.InvalidElementId;
    }

    public class AnalysisDisplayMarkersAndTextSettings
    {
        public ElementId TextTypeId { get; set; } = ElementId.InvalidElementId;
    }
}
