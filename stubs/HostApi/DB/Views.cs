// Stand-in for the host API's view settings and view elements the precast add-in uses: category
// visibility, parts visibility and detail level of a view; viewports on sheets; schedules with
// their definition, fields and filters; and AssemblyViewUtils, which makes the views of an assembly.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public enum PartsVisibility { ShowPartsOnly, ShowOriginalOnly, ShowPartsAndOriginal }

    public partial class View
    {
        private readonly HashSet<ElementId> m_hiddenCategories = new HashSet<ElementId>();

        /// <summary>The assembly an assembly view (or sheet, or schedule) belongs to, else invalid.</summary>
        public ElementId AssociatedAssemblyInstanceId { get; internal set; } = ElementId.InvalidElementId;

        public ViewDetailLevel DetailLevel { get => m_detailLevel; set { Changed(); m_detailLevel = value; } }
        private ViewDetailLevel m_detailLevel = ViewDetailLevel.Coarse;
        public DisplayStyle DisplayStyle { get => m_displayStyle; set { Changed(); m_displayStyle = value; } }
        private DisplayStyle m_displayStyle = DisplayStyle.Wireframe;
        public PartsVisibility PartsVisibility { get => m_partsVisibility; set { Changed(); m_partsVisibility = value; } }
        private PartsVisibility m_partsVisibility = PartsVisibility.ShowPartsAndOriginal;

        /// <summary>The view template applied to the view (invalid when none).</summary>
        public ElementId ViewTemplateId
        {
            get => m_templateId;
            set
            {
                if (value != ElementId.InvalidElementId && !(Document?.GetElement(value) is View template && template.IsTemplate))
                    throw new Autodesk.Revit.Exceptions.ArgumentException("The id is not a view template.", nameof(value));
                Changed(); m_templateId = value;
            }
        }
        private ElementId m_templateId = ElementId.InvalidElementId;
        private HashSet<ElementId> m_nonControlled = new HashSet<ElementId>();
        private readonly HashSet<ElementId> m_hiddenFilters = new HashSet<ElementId>();

        public bool CanModifyDisplayStyle() => ViewType != ViewType.Schedule && ViewType != ViewType.DrawingSheet;
        /// <summary>The parameters a template controls: the view's own parameters.</summary>
        public ICollection<ElementId> GetTemplateParameterIds() => Parameters.Select(p => p.Id).ToList();
        public ICollection<ElementId> GetNonControlledTemplateParameterIds() => m_nonControlled.ToList();
        public void SetNonControlledTemplateParameterIds(ICollection<ElementId> newSet) { Changed(); m_nonControlled = new HashSet<ElementId>(newSet); }
        private readonly List<ElementId> m_filters = new List<ElementId>();
        /// <summary>Applies the filter to the view (its graphics are set by SetFilterVisibility).</summary>
        public void AddFilter(ElementId filterElementId)
        {
            if (!(Document?.GetElement(filterElementId) is ParameterFilterElement) || m_filters.Contains(filterElementId))
                throw new Autodesk.Revit.Exceptions.ArgumentException("The id is no filter or is applied already.", nameof(filterElementId));
            Changed(); m_filters.Add(filterElementId);
        }
        public ICollection<ElementId> GetFilters() => m_filters.ToList();
        public bool GetFilterVisibility(ElementId filterElementId) => !m_hiddenFilters.Contains(filterElementId);
        public void SetFilterVisibility(ElementId filterElementId, bool visibility)
        {
            if (!(Document?.GetElement(filterElementId) is ParameterFilterElement))
                throw new Autodesk.Revit.Exceptions.ArgumentException("The id is not a filter.", nameof(filterElementId));
            Changed();
            if (visibility) m_hiddenFilters.Remove(filterElementId); else m_hiddenFilters.Add(filterElementId);
        }

        /// <summary>
        /// Any valid id counts as hideable here, whatever the view or category, unlike Revit, which
        /// answers per view and category.
        /// </summary>
        public bool CanCategoryBeHidden(ElementId categoryId) => categoryId != null && categoryId != ElementId.InvalidElementId;
        public bool GetCategoryHidden(ElementId categoryId) => m_hiddenCategories.Contains(categoryId);

        public void SetCategoryHidden(ElementId categoryId, bool hide)
        {
            if (!CanCategoryBeHidden(categoryId))
                throw new Autodesk.Revit.Exceptions.ArgumentException("The category cannot be hidden in this view.", nameof(categoryId));
            Changed();
            if (hide) m_hiddenCategories.Add(categoryId); else m_hiddenCategories.Remove(categoryId);
        }

        private void Changed()
        {
            if (Document == null) return;
            Document.CheckModifiable();
            Document.NoteModified(Id);
        }
    }

    public class Viewport : Element
    {
        internal ElementId SheetId { get; set; } = ElementId.InvalidElementId;
        public ElementId ViewId { get; internal set; } = ElementId.InvalidElementId;
        /// <summary>The centre of the viewport on its sheet.</summary>
        internal XYZ Center { get; set; } = XYZ.Zero;

        /// <summary>
        /// The viewport's box on its sheet: around its centre, the box of the elements its view shows
        /// (the members of the view's assembly) as seen along the view, at the view's scale.
        /// </summary>
        internal BoundingBoxXYZ GetBoxOnSheet()
        {
            var view = Document.GetElement(ViewId) as View;
            var assembly = view == null ? null : Document.GetElement(view.AssociatedAssemblyInstanceId) as AssemblyInstance;
            List<BoundingBoxXYZ> boxes = assembly?.GetMemberIds().Select(id => Document.GetElement(id)?.get_BoundingBox(null)).Where(b => b != null).ToList() ?? new List<BoundingBoxXYZ>();
            double dx = boxes.Count == 0 ? 0 : boxes.Max(b => b.Max.X) - boxes.Min(b => b.Min.X);
            double dy = boxes.Count == 0 ? 0 : boxes.Max(b => b.Max.Y) - boxes.Min(b => b.Min.Y);
            double dz = boxes.Count == 0 ? 0 : boxes.Max(b => b.Max.Z) - boxes.Min(b => b.Min.Z);
            double width, height;
            switch ((view as ViewSection)?.Orientation.ToString() ?? (view is View3D ? "3D" : "Plan"))
            {
                case var o when o.Contains("Left") || o.Contains("Right") || o.Contains("Cross"): width = dy; height = dz; break;
                case var o when o.Contains("Top") || o.Contains("Bot") || o.Contains("Horizontal") || o == "Plan": width = dx; height = dy; break;
                case "3D": width = System.Math.Sqrt(dx * dx + dy * dy); height = dz + System.Math.Min(dx, dy); break;
                default: width = dx; height = dz; break;
            }
            double scale = System.Math.Max(1, view?.Scale ?? 1);
            var half = new XYZ(width / scale / 2, height / scale / 2, 0);
            return new BoundingBoxXYZ { Min = Center - half, Max = Center + half };
        }

        private static bool CanAddViewToSheet(Document document, ElementId viewSheetId, ElementId viewId) =>
            document.GetElement(viewSheetId) is ViewSheet && document.GetElement(viewId) is View
            && !document.Elements.OfType<Viewport>().Any(v => v.ViewId == viewId);

        public static Viewport Create(Document document, ElementId viewSheetId, ElementId viewId, XYZ point)
        {
            document.CheckModifiable();
            if (!CanAddViewToSheet(document, viewSheetId, viewId))
                throw new Autodesk.Revit.Exceptions.ArgumentException("The view cannot be added to the sheet.", nameof(viewId));
            var viewport = new Viewport { SheetId = viewSheetId, ViewId = viewId, Center = point, OwnerViewId = viewSheetId };
            viewport.Category = document.GetCategory(BuiltInCategory.OST_Viewports);
            return document.AddElement(viewport);
        }
    }

    public enum ScheduleFieldType { Instance, ElementType, Count, ViewBased, Room, FromRoom, ToRoom, ProjectInfo, Material, MaterialQuantity, RevitLinkInstance, RevitLinkType, StructuralMaterial, Space, Analytical, Formula, Percentage, CustomField }
    public enum ScheduleFieldDisplayType { Standard, Totals, MinMax, Max, Min }
    public enum ScheduleHeadingOrientation { Horizontal, Vertical }
    public enum ScheduleHorizontalAlignment { Left, Center, Right }
    public enum ScheduleSortOrder { Ascending, Descending }
    public enum ScheduleFilterType { Equal, NotEqual, GreaterThan, GreaterThanOrEqual, LessThan, LessThanOrEqual, Contains, NotContains, BeginsWith, NotBeginsWith, EndsWith, NotEndsWith, HasParameter, HasValue, HasNoValue }

    /// <summary>The look of schedule cells: font, size and text styles.</summary>
    public class TableCellStyle
    {
        public string FontName { get; set; } = "Arial";
        public double TextSize { get; set; } = 0.0082;
        public bool IsFontBold { get; set; }
        public bool IsFontItalic { get; set; }
        public bool IsFontUnderline { get; set; }
    }

    public class ScheduleFieldId
    {
        internal ScheduleFieldId(int value) { IntegerValue = value; }
        public static ScheduleFieldId InvalidScheduleFieldId { get; } = new ScheduleFieldId(-1);
        public int IntegerValue { get; }
        public override bool Equals(object obj) => obj is ScheduleFieldId o && o.IntegerValue == IntegerValue;
        public override int GetHashCode() => IntegerValue;
    }

    public class SchedulableField
    {
        public SchedulableField() : this(ScheduleFieldType.Instance, ElementId.InvalidElementId) { }
        public SchedulableField(ScheduleFieldType fieldType) : this(fieldType, ElementId.InvalidElementId) { }
        public SchedulableField(ScheduleFieldType fieldType, ElementId parameterId) { FieldType = fieldType; ParameterId = parameterId; }
        /// <summary>A custom field, named by the id of its custom field.</summary>
        public SchedulableField(Guid customFieldId) : this(ScheduleFieldType.CustomField, ElementId.InvalidElementId) { CustomFieldId = customFieldId; }
        public ScheduleFieldType FieldType { get; set; }
        public ElementId ParameterId { get; set; }
        internal Guid CustomFieldId { get; set; }
    }

    /// <summary>The data of a custom schedule field: the id of its custom field.</summary>
    public class ScheduleCustomFieldData
    {
        internal ScheduleCustomFieldData(Guid customFieldId) { m_customFieldId = customFieldId; }
        private readonly Guid m_customFieldId;
        public Guid GetCustomFieldId() => m_customFieldId;
    }

    public class ScheduleField
    {
        internal ScheduleField(ScheduleFieldId id, SchedulableField field) { FieldId = id; FieldType = field.FieldType; ParameterId = field.ParameterId; m_customFieldId = field.CustomFieldId; }
        private readonly Guid m_customFieldId;
        /// <summary>The custom field's data; null for a field of another type.</summary>
        public ScheduleCustomFieldData GetCustomFieldData() => FieldType == ScheduleFieldType.CustomField ? new ScheduleCustomFieldData(m_customFieldId) : null;
        public ScheduleFieldId FieldId { get; }
        public ScheduleFieldType FieldType { get; }
        public ElementId ParameterId { get; }
        public ScheduleFieldDisplayType DisplayType { get; set; }
        public bool TotalByAssemblyType { get; set; }
        public bool IsHidden { get; set; }
        public string ColumnHeading { get; set; } = string.Empty;
        public double GridColumnWidth { get; set; } = 0.1;
        public double SheetColumnWidth { get; set; } = 0.1;
        public ScheduleHeadingOrientation HeadingOrientation { get; set; }
        public ScheduleHorizontalAlignment HorizontalAlignment { get; set; }
        public ScheduleFieldId PercentageBy { get; set; } = ScheduleFieldId.InvalidScheduleFieldId;
        public ScheduleFieldId PercentageOf { get; set; } = ScheduleFieldId.InvalidScheduleFieldId;
        private FormatOptions m_format = new FormatOptions();
        private TableCellStyle m_style = new TableCellStyle();
        public FormatOptions GetFormatOptions() => m_format;
        /// <summary>
        /// A null sets default options here, unlike Revit, which throws ArgumentNullException.
        /// </summary>
        public void SetFormatOptions(FormatOptions formatOptions) => m_format = formatOptions ?? new FormatOptions();
        public TableCellStyle GetStyle() => m_style;
        /// <summary>
        /// A null sets a default style here, unlike Revit, which throws ArgumentNullException.
        /// </summary>
        public void SetStyle(TableCellStyle style) => m_style = style ?? new TableCellStyle();
        public bool IsCalculatedField => FieldType == ScheduleFieldType.Formula || FieldType == ScheduleFieldType.Percentage;
        public bool HasSchedulableField => !IsCalculatedField;
        public SchedulableField GetSchedulableField() => HasSchedulableField ? new SchedulableField(FieldType, ParameterId) : throw new Autodesk.Revit.Exceptions.InvalidOperationException("A calculated field has no schedulable field.");
    }

    public class ScheduleFilter
    {
        public ScheduleFilter(ScheduleFieldId fieldId, ScheduleFilterType filterType) { FieldId = fieldId; FilterType = filterType; }
        public ScheduleFilter(ScheduleFieldId fieldId, ScheduleFilterType filterType, ElementId value) : this(fieldId, filterType) { Value = value; }
        public ScheduleFilter(ScheduleFieldId fieldId, ScheduleFilterType filterType, string value) : this(fieldId, filterType) { Value = value; }
        public ScheduleFilter(ScheduleFieldId fieldId, ScheduleFilterType filterType, double value) : this(fieldId, filterType) { Value = value; }
        public ScheduleFilter(ScheduleFieldId fieldId, ScheduleFilterType filterType, int value) : this(fieldId, filterType) { Value = value; }
        public ScheduleFieldId FieldId { get; set; }
        public ScheduleFilterType FilterType { get; set; }
        internal object Value { get; set; }
        public bool IsNullValue => Value == null;
        public bool IsDoubleValue => Value is double;
        public bool IsElementIdValue => Value is ElementId;
        public bool IsStringValue => Value is string;
        public bool IsIntegerValue => Value is int;
        public double GetDoubleValue() => Value is double d ? d : throw new Autodesk.Revit.Exceptions.InvalidOperationException("The filter value is no number.");
        public ElementId GetElementIdValue() => Value as ElementId ?? throw new Autodesk.Revit.Exceptions.InvalidOperationException("The filter value is no id.");
        public string GetStringValue() => Value as string ?? throw new Autodesk.Revit.Exceptions.InvalidOperationException("The filter value is no text.");
        public int GetIntegerValue() => Value is int i ? i : throw new Autodesk.Revit.Exceptions.InvalidOperationException("The filter value is no integer.");
    }

    public class ScheduleSortGroupField
    {
        public ScheduleSortGroupField(ScheduleFieldId fieldId) { FieldId = fieldId; }
        public ScheduleSortGroupField(ScheduleFieldId fieldId, ScheduleSortOrder sortOrder) { FieldId = fieldId; SortOrder = sortOrder; }
        public ScheduleFieldId FieldId { get; set; }
        public ScheduleSortOrder SortOrder { get; set; }
        public bool ShowHeader { get; set; }
        public bool ShowFooter { get; set; }
        public bool ShowFooterCount { get; set; }
        public bool ShowFooterTitle { get; set; }
        public bool ShowBlankLine { get; set; }
    }

    public class ScheduleDefinition
    {
        private readonly List<ScheduleField> m_fields = new List<ScheduleField>();
        private readonly List<ScheduleFilter> m_filters = new List<ScheduleFilter>();
        private readonly List<ScheduleSortGroupField> m_sortGroupFields = new List<ScheduleSortGroupField>();
        private int m_nextId;

        public ElementId CategoryId { get; internal set; } = ElementId.InvalidElementId;
        public bool IsItemized { get; set; } = true;
        public bool ShowGrandTotal { get; set; }
        public bool ShowGrandTotalCount { get; set; }
        public bool ShowGrandTotalTitle { get; set; }
        public bool ShowHeaders { get; set; } = true;
        public bool ShowTitle { get; set; } = true;
        public bool ShowGridLines { get; set; } = true;
        public bool IsMaterialTakeoff { get; internal set; }
        public IList<ScheduleSortGroupField> GetSortGroupFields() => m_sortGroupFields.ToList();
        public ScheduleField GetField(ScheduleFieldId fieldId) => m_fields.FirstOrDefault(f => f.FieldId.Equals(fieldId));
        public IList<ScheduleFieldId> GetFieldOrder() => m_fields.Select(f => f.FieldId).ToList();
        /// <summary>
        /// The field is added without checking that the schedule can take it, unlike Revit, which
        /// throws ArgumentException for a field that is not schedulable.
        /// </summary>
        public ScheduleField AddField(SchedulableField schedulableField) { var f = new ScheduleField(new ScheduleFieldId(m_nextId++), schedulableField); m_fields.Add(f); return f; }
        public ScheduleField AddField(ScheduleFieldType fieldType, ElementId parameterId) => AddField(new SchedulableField(fieldType, parameterId));
        public void ClearFields() { m_fields.Clear(); m_filters.Clear(); m_sortGroupFields.Clear(); }
        public IList<ScheduleFilter> GetFilters() => m_filters.ToList();
        public void AddFilter(ScheduleFilter filter)
        {
            if (GetField(filter.FieldId) == null)
                throw new Autodesk.Revit.Exceptions.ArgumentException("The filter's field is not in the schedule.", nameof(filter));
            m_filters.Add(filter);
        }
        public void ClearFilters() => m_filters.Clear();
        public void AddSortGroupField(ScheduleSortGroupField field) => m_sortGroupFields.Add(field);
        public void ClearSortGroupFields() => m_sortGroupFields.Clear();
    }

    public class ViewSchedule : View
    {
        public ScheduleDefinition Definition { get; } = new ScheduleDefinition();
        public ElementId BodyTextTypeId { get; set; } = ElementId.InvalidElementId;
        public ElementId HeaderTextTypeId { get; set; } = ElementId.InvalidElementId;
        public ElementId TitleTextTypeId { get; set; } = ElementId.InvalidElementId;
        public override string Name
        {
            get => base.Name;
            set
            {
                if (Document != null && Document.Elements.OfType<View>().Any(v => v != this && v.Name == value))
                    throw new Autodesk.Revit.Exceptions.ArgumentException("The name is already in use.", nameof(value));
                base.Name = value;
            }
        }
    }

    /// <summary>Makes the views and sheets of an assembly; each is a new view element tied to the assembly.</summary>
    public static class AssemblyViewUtils
    {
        private static T Add<T>(Document document, ElementId assemblyInstanceId, T view, string kind) where T : View
        {
            document.CheckModifiable();
            if (!(document.GetElement(assemblyInstanceId) is AssemblyInstance assembly))
                throw new Autodesk.Revit.Exceptions.ArgumentException("The id is not an assembly instance.", nameof(assemblyInstanceId));
            if (!assembly.AllowsAssemblyViewCreation())
                throw new Autodesk.Revit.Exceptions.InvalidOperationException("The assembly does not allow views.");
            view.Name = assembly.AssemblyTypeName + " - " + kind + " " + (document.Elements.OfType<View>().Count(v => v.Name.StartsWith(assembly.AssemblyTypeName + " - " + kind)) + 1);
            view.AssociatedAssemblyInstanceId = assemblyInstanceId;
            view.AddParameter(BuiltInParameter.VIEW_DETAIL_LEVEL.ToString(), StorageType.Integer).Init((int)view.DetailLevel);
            return document.AddElement(view);
        }

        private static ViewSchedule Schedule(Document document, ElementId assemblyInstanceId, ElementId categoryId, string kind)
        {
            var schedule = new ViewSchedule { ViewType = ViewType.Schedule };
            schedule.Definition.CategoryId = categoryId ?? ElementId.InvalidElementId;
            return Add(document, assemblyInstanceId, schedule, kind);
        }

        public static ViewSchedule CreatePartList(Document document, ElementId assemblyInstanceId) => CreatePartList(document, assemblyInstanceId, ElementId.InvalidElementId, true);
        /// <summary>
        /// The template id and isAssigned are ignored here, so no template is set on the new view,
        /// unlike Revit, which creates the view from the given template and assigns it when
        /// isAssigned is true.
        /// </summary>
        public static ViewSchedule CreatePartList(Document document, ElementId assemblyInstanceId, ElementId viewTemplateId, bool isAssigned) => Schedule(document, assemblyInstanceId, ElementId.InvalidElementId, "Parts List");
        public static ViewSchedule CreateMaterialTakeoff(Document document, ElementId assemblyInstanceId) => CreateMaterialTakeoff(document, assemblyInstanceId, ElementId.InvalidElementId, true);
        /// <summary>
        /// As in CreatePartList, the template id and isAssigned are ignored here, unlike Revit.
        /// </summary>
        public static ViewSchedule CreateMaterialTakeoff(Document document, ElementId assemblyInstanceId, ElementId viewTemplateId, bool isAssigned)
        {
            ViewSchedule takeoff = Schedule(document, assemblyInstanceId, ElementId.InvalidElementId, "Material Takeoff");
            takeoff.Definition.IsMaterialTakeoff = true;
            return takeoff;
        }
        public static ViewSchedule CreateSingleCategorySchedule(Document document, ElementId assemblyInstanceId, ElementId scheduleCategoryId) => CreateSingleCategorySchedule(document, assemblyInstanceId, scheduleCategoryId, ElementId.InvalidElementId, true);
        /// <summary>
        /// As in CreatePartList, the template id and isAssigned are ignored here, unlike Revit.
        /// </summary>
        public static ViewSchedule CreateSingleCategorySchedule(Document document, ElementId assemblyInstanceId, ElementId scheduleCategoryId, ElementId viewTemplateId, bool isAssigned) => Schedule(document, assemblyInstanceId, scheduleCategoryId, "Schedule");

        public static ViewSheet CreateSheet(Document document, ElementId assemblyInstanceId, ElementId titleBlockId)
        {
            ViewSheet sheet = Add(document, assemblyInstanceId, new ViewSheet { ViewType = ViewType.DrawingSheet, Category = document.GetCategory(BuiltInCategory.OST_Sheets) }, "Sheet");
            sheet.PlaceTitleBlock(titleBlockId);
            return sheet;
        }

        /// <summary>
        /// The template id and isAssigned are ignored here, unlike Revit, which uses the given
        /// template for the new section.
        /// </summary>
        public static ViewSection CreateDetailSection(Document document, ElementId assemblyInstanceId, AssemblyDetailViewOrientation viewOrientation, ElementId viewTemplateId, bool isAssigned) =>
            Add(document, assemblyInstanceId, new ViewSection { ViewType = ViewType.Section, Orientation = viewOrientation }, viewOrientation.ToString());

        public static View3D Create3DOrthographic(Document document, ElementId assemblyInstanceId) =>
            Add(document, assemblyInstanceId, new View3D { ViewType = ViewType.ThreeD }, "3D View");
        /// <summary>
        /// The template id and isAssigned are dropped here, unlike Revit, which uses the given
        /// template for the new view.
        /// </summary>
        public static View3D Create3DOrthographic(Document document, ElementId assemblyInstanceId, ElementId viewTemplateId, bool isAssigned) =>
            Create3DOrthographic(document, assemblyInstanceId);
    }
}
