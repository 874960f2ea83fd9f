// Stand-in for the host API's view settings and view elements the precast add-in uses: category
// visibility, parts visibility and detail level of a view; viewports on sheets; schedules with
// their definition, fields and filters; and AssemblyViewUtils, which makes the views of an assembly.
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

        public bool CanCategoryBeHidden(ElementId categoryId) => !IsTemplate && categoryId != null && categoryId != ElementId.InvalidElementId;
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
    public enum ScheduleFilterType { Equal, NotEqual, GreaterThan, GreaterThanOrEqual, LessThan, LessThanOrEqual, Contains, NotContains, BeginsWith, NotBeginsWith, EndsWith, NotEndsWith, HasParameter, HasValue, HasNoValue }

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
        public ScheduleFieldType FieldType { get; set; }
        public ElementId ParameterId { get; set; }
    }

    public class ScheduleField
    {
        internal ScheduleField(ScheduleFieldId id, SchedulableField field) { FieldId = id; FieldType = field.FieldType; ParameterId = field.ParameterId; }
        public ScheduleFieldId FieldId { get; }
        public ScheduleFieldType FieldType { get; }
        public ElementId ParameterId { get; }
        public ScheduleFieldDisplayType DisplayType { get; set; }
        public bool TotalByAssemblyType { get; set; }
        public bool IsHidden { get; set; }
        public string ColumnHeading { get; set; } = string.Empty;
    }

    public class ScheduleFilter
    {
        public ScheduleFilter(ScheduleFieldId fieldId, ScheduleFilterType filterType) { FieldId = fieldId; FilterType = filterType; }
        public ScheduleFilter(ScheduleFieldId fieldId, ScheduleFilterType filterType, ElementId value) : this(fieldId, filterType) { Value = value; }
        public ScheduleFilter(ScheduleFieldId fieldId, ScheduleFilterType filterType, string value) : this(fieldId, filterType) { Value = value; }
        public ScheduleFilter(ScheduleFieldId fieldId, ScheduleFilterType filterType, double value) : this(fieldId, filterType) { Value = value; }
        public ScheduleFieldId FieldId { get; set; }
        public ScheduleFilterType FilterType { get; set; }
        internal object Value { get; set; }
    }

    public class ScheduleSortGroupField
    {
        public ScheduleSortGroupField(ScheduleFieldId fieldId) { FieldId = fieldId; }
        public ScheduleFieldId FieldId { get; set; }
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
        public ScheduleField GetField(ScheduleFieldId fieldId) => m_fields.FirstOrDefault(f => f.FieldId.Equals(fieldId));
        public IList<ScheduleFieldId> GetFieldOrder() => m_fields.Select(f => f.FieldId).ToList();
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
            return document.AddElement(view);
        }

        private static ViewSchedule Schedule(Document document, ElementId assemblyInstanceId, ElementId categoryId, string kind)
        {
            var schedule = new ViewSchedule { ViewType = ViewType.Schedule };
            schedule.Definition.CategoryId = categoryId ?? ElementId.InvalidElementId;
            return Add(document, assemblyInstanceId, schedule, kind);
        }

        public static ViewSchedule CreatePartList(Document document, ElementId assemblyInstanceId) => CreatePartList(document, assemblyInstanceId, ElementId.InvalidElementId, true);
        public static ViewSchedule CreatePartList(Document document, ElementId assemblyInstanceId, ElementId viewTemplateId, bool isAssigned) => Schedule(document, assemblyInstanceId, ElementId.InvalidElementId, "Parts List");
        public static ViewSchedule CreateMaterialTakeoff(Document document, ElementId assemblyInstanceId) => CreateMaterialTakeoff(document, assemblyInstanceId, ElementId.InvalidElementId, true);
        public static ViewSchedule CreateMaterialTakeoff(Document document, ElementId assemblyInstanceId, ElementId viewTemplateId, bool isAssigned) => Schedule(document, assemblyInstanceId, ElementId.InvalidElementId, "Material Takeoff");
        public static ViewSchedule CreateSingleCategorySchedule(Document document, ElementId assemblyInstanceId, ElementId scheduleCategoryId) => CreateSingleCategorySchedule(document, assemblyInstanceId, scheduleCategoryId, ElementId.InvalidElementId, true);
        public static ViewSchedule CreateSingleCategorySchedule(Document document, ElementId assemblyInstanceId, ElementId scheduleCategoryId, ElementId viewTemplateId, bool isAssigned) => Schedule(document, assemblyInstanceId, scheduleCategoryId, "Schedule");

        public static ViewSheet CreateSheet(Document document, ElementId assemblyInstanceId, ElementId titleBlockId) =>
            Add(document, assemblyInstanceId, new ViewSheet { ViewType = ViewType.DrawingSheet }, "Sheet");

        public static ViewSection CreateDetailSection(Document document, ElementId assemblyInstanceId, AssemblyDetailViewOrientation viewOrientation, ElementId viewTemplateId, bool isAssigned) =>
            Add(document, assemblyInstanceId, new ViewSection { ViewType = ViewType.Section, Orientation = viewOrientation }, viewOrientation.ToString());

        public static View3D Create3DOrthographic(Document document, ElementId assemblyInstanceId) =>
            Add(document, assemblyInstanceId, new View3D { ViewType = ViewType.ThreeD }, "3D View");
    }
}
