// Stand-in for the host API's elements a shop drawing is built from: plan and section views (an
// assembly's detail sections by orientation), schedules placed on sheets, view filters made of
// parameter rules (ParameterFilterElement, ElementParameterFilter, FilterRule and its factory),
// copying elements between documents (CopyPasteOptions with its duplicate type names handler) and
// the bend data of a bar.
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public enum AssemblyDetailViewOrientation
    {
        ElevationTop, ElevationBottom, ElevationLeft, ElevationRight, ElevationFront, ElevationBack,
        DetailSectionA, DetailSectionB, HorizontalDetail,
        DetailMinX, DetailMaxX, DetailMinY, DetailMaxY,
        DoubleWallTopView, SecondShellSectionLeft, SecondShellSectionRight,
        PrecastDetailViewOrientationFront, PrecastDetailViewOrientationBack, PrecastDetailViewOrientationLeftSide, PrecastDetailViewOrientationRightSide,
        PrecastDetailViewOrientationFacing, PrecastDetailViewOrientationCross, PrecastDetailViewOrientationTopPlan, PrecastDetailViewOrientationBotttomPlan,
    }

    public class ViewPlan : View
    {
        /// <summary>The level the plan is made for.</summary>
        public Level GenLevel => Document?.GetElement(LevelId) as Level;
    }

    public class ViewSection : View
    {
        public AssemblyDetailViewOrientation Orientation { get; internal set; }
    }

    public class ScheduleSheetInstance : Element
    {
        internal ElementId ScheduleId { get; set; } = ElementId.InvalidElementId;
        public XYZ Point { get; set; } = XYZ.Zero;

        public static ScheduleSheetInstance Create(Document document, ElementId viewSheetId, ElementId scheduleId, XYZ origin)
        {
            document.CheckModifiable();
            if (!(document.GetElement(viewSheetId) is ViewSheet) || !(document.GetElement(scheduleId) is ViewSchedule))
                throw new Autodesk.Revit.Exceptions.ArgumentException("A schedule is placed on a sheet.", nameof(scheduleId));
            return document.AddElement(new ScheduleSheetInstance { ScheduleId = scheduleId, Point = origin, OwnerViewId = viewSheetId });
        }
    }

    /// <summary>A rule on a parameter's value (named by the parameter's id).</summary>
    public abstract class FilterRule
    {
        internal ElementId ParameterId { get; set; }
        internal abstract bool Passes(Parameter parameter);
    }

    public class FilterStringRule : FilterRule
    {
        internal string Value { get; set; }
        internal override bool Passes(Parameter parameter) => parameter.AsString() == Value;
    }

    public class FilterDoubleRule : FilterRule
    {
        internal double Value { get; set; }
        internal double Epsilon { get; set; }
        internal override bool Passes(Parameter parameter) => System.Math.Abs(parameter.AsDouble() - Value) <= Epsilon;
    }

    public class FilterIntegerRule : FilterRule
    {
        internal int Value { get; set; }
        internal override bool Passes(Parameter parameter) => parameter.AsInteger() == Value;
    }

    public class FilterElementIdRule : FilterRule
    {
        internal ElementId Value { get; set; }
        internal override bool Passes(Parameter parameter) => parameter.AsElementId() == Value;
    }

    public static class ParameterFilterRuleFactory
    {
        public static FilterRule CreateEqualsRule(ElementId parameter, string value) => new FilterStringRule { ParameterId = parameter, Value = value };
        /// <summary>
        /// In this stub caseSensitive is ignored and strings always match exactly. Revit honours
        /// the flag.
        /// </summary>
        public static FilterRule CreateEqualsRule(ElementId parameter, string value, bool caseSensitive) => CreateEqualsRule(parameter, value);
        public static FilterRule CreateEqualsRule(ElementId parameter, double value, double epsilon) => new FilterDoubleRule { ParameterId = parameter, Value = value, Epsilon = epsilon };
        public static FilterRule CreateEqualsRule(ElementId parameter, int value) => new FilterIntegerRule { ParameterId = parameter, Value = value };
        public static FilterRule CreateEqualsRule(ElementId parameter, ElementId value) => new FilterElementIdRule { ParameterId = parameter, Value = value };
    }

    /// <summary>Elements whose parameters pass every rule.</summary>
    public class ElementParameterFilter : ElementFilter
    {
        private readonly List<FilterRule> m_rules;
        public ElementParameterFilter(FilterRule rule) : this(new List<FilterRule> { rule }) { }
        public ElementParameterFilter(IList<FilterRule> rules) : this(rules, false) { }
        public ElementParameterFilter(IList<FilterRule> rules, bool inverted) { m_rules = rules.ToList(); Inverted = inverted; }
        internal override bool Matches(Element element) =>
            m_rules.All(r => element.Parameters.FirstOrDefault(p => p.Id == r.ParameterId) is Parameter p && r.Passes(p));
    }

    public class ParameterFilterElement : Element
    {
        private List<ElementId> m_categories = new List<ElementId>();
        private ElementFilter m_filter;

        public bool SetElementFilter(ElementFilter elementFilter) { Document.CheckModifiable(); m_filter = elementFilter; Document.NoteModified(Id); return true; }

        public static bool IsNameUnique(Document document, string name) => !document.Elements.OfType<ParameterFilterElement>().Any(f => f.Name == name);

        public static ParameterFilterElement Create(Document document, string name, ICollection<ElementId> categories)
        {
            document.CheckModifiable();
            if (!IsNameUnique(document, name))
                throw new Autodesk.Revit.Exceptions.ArgumentException("The filter name is in use.", nameof(name));
            // In this stub the categories are taken as given. Revit throws an ArgumentException if
            // any of them can't be used in a filter.
            return document.AddElement(new ParameterFilterElement { Name = name, m_categories = categories.ToList() });
        }
    }

    public enum DuplicateTypeAction { UseDestinationTypes, Abort }

    public class DuplicateTypeNamesHandlerArgs
    {
        internal DuplicateTypeNamesHandlerArgs(IList<ElementId> typeIds) { m_typeIds = typeIds; }
        private readonly IList<ElementId> m_typeIds;
    }

    public interface IDuplicateTypeNamesHandler
    {
        DuplicateTypeAction OnDuplicateTypeNamesFound(DuplicateTypeNamesHandlerArgs args);
    }

    public class CopyPasteOptions
    {
        internal IDuplicateTypeNamesHandler Handler { get; private set; }
        public void SetDuplicateTypeNamesHandler(IDuplicateTypeNamesHandler handler) { Handler = handler; }
    }

    public static partial class ElementTransformUtils
    {
        /// <summary>
        /// Copies elements into another document, placed by the transform; a type whose name the
        /// destination already has is not copied when the handler says to use the destination's types.
        /// </summary>
        public static ICollection<ElementId> CopyElements(Document sourceDocument, ICollection<ElementId> elementsToCopy, Document destinationDocument, Transform transform, CopyPasteOptions options)
        {
            destinationDocument.CheckModifiable();
            List<Element> sources = elementsToCopy.Select(id => sourceDocument.GetElement(id) ?? throw new Autodesk.Revit.Exceptions.ArgumentException("The element is not in the source document.", nameof(elementsToCopy))).ToList();
            List<ElementId> clashes = sources.OfType<ElementType>().Where(t => destinationDocument.Elements.OfType<ElementType>().Any(d => d.Name == t.Name && d.GetType() == t.GetType())).Select(t => t.Id).ToList();
            if (clashes.Count > 0 && options?.Handler != null && options.Handler.OnDuplicateTypeNamesFound(new DuplicateTypeNamesHandlerArgs(clashes)) == DuplicateTypeAction.Abort)
                throw new Autodesk.Revit.Exceptions.OperationCanceledException("Copying was cancelled.");
            var copies = new List<ElementId>();
            foreach (Element source in sources.Where(s => !clashes.Contains(s.Id)))
            {
                Element copy = CopyInto(source, destinationDocument);
                if (transform != null && !transform.IsIdentity)
                    TransformElement(destinationDocument, copy.Id, transform, e => false);
                copies.Add(copy.Id);
            }
            return copies;
        }
    }
}

namespace Autodesk.Revit.DB.Structure
{
    /// <summary>The bend and hook data of a bar (from its bar type: bend radius half the standard bend diameter, no hooks).</summary>
    public class RebarBendData
    {
        public double BarModelDiameter { get; set; }
        public double BendRadius { get; set; }
        public int HookAngle0 { get; set; }
        public int HookAngle1 { get; set; }
        public double HookLength0 { get; set; }
        public double HookLength1 { get; set; }
        public double HookBendRadius { get; set; }
    }

    public partial class Rebar
    {
        public RebarBendData GetBendData()
        {
            var type = Document?.GetElement(TypeId) as RebarBarType;
            // Hook angles and lengths stay zero here, whatever hooks the bar has. Revit reports
            // the bar's own hooks.
            return new RebarBendData { BarModelDiameter = type?.BarModelDiameter ?? 0, BendRadius = (type?.StandardBendDiameter ?? 0) / 2, HookBendRadius = (type?.StandardHookBendDiameter ?? 0) / 2 };
        }
    }
}
