// Stand-in for the host API's structural sections (Autodesk.Revit.DB.Structure.StructuralSections):
// the section shapes and the section of a structural member. A member's section is read from its
// type: the type parameter "Section Shape" names the shape (a StructuralSectionShape name).
using System;

namespace Autodesk.Revit.DB.Structure.StructuralSections
{
    public enum StructuralSectionShape
    {
        NotDefined = 0,
        IWideFlange,
        ISplitParallelFlange,
        IParallelFlange,
        ISlopedFlange,
        LAngle,
        CParallelFlange,
        CSlopedFlange,
        RectangleHSS,
        PipeStandard,
        RoundHSS,
        RectangularBar,
        RoundBar,
        StructuralTees,
        CircularTubeWithContinuousWebs,
        Cross,
        Cruciform,
        TaperedCruciform,
        TaperedCross,
        ffChannel,
        ffDoubleChannel,
        NonRectangularTubeWithContinuousWebs,
        ffIBeam,
        IBeamWithContinuousWebs,
        RectangularTubeWithContinuousWebs,
    }

    public enum StructuralSectionErrorCode { Ok = 0, NotStructuralElement, NoSection }

    public class StructuralSection
    {
        internal StructuralSection(StructuralSectionShape shape) { StructuralSectionShape = shape; }
        public StructuralSectionShape StructuralSectionShape { get; }
        public string StructuralSectionShapeName => StructuralSectionShape.ToString();
    }

    public class StructuralElementDefinitionData
    {
        internal StructuralElementDefinitionData(StructuralSection section) { Section = section; }
        public StructuralSection Section { get; }
    }

    public static class StructuralSectionUtils
    {
        internal const string ShapeParameter = "Section Shape";

        public static StructuralSectionErrorCode GetStructuralElementDefinitionData(Document document, ElementId elementId, out StructuralElementDefinitionData data)
        {
            data = null;
            if (!(document.GetElement(elementId) is FamilyInstance instance))
                return StructuralSectionErrorCode.NotStructuralElement;
            string shape = instance.Symbol?.LookupParameter(ShapeParameter)?.AsString();
            if (string.IsNullOrEmpty(shape) || !Enum.TryParse(shape, out StructuralSectionShape value))
                return StructuralSectionErrorCode.NoSection;
            data = new StructuralElementDefinitionData(new StructuralSection(value));
            return StructuralSectionErrorCode.Ok;
        }
    }
}

namespace Autodesk.Revit.DB
{
    public static partial class LabelUtils
    {
        /// <summary>The shape's name for display: its name with spaces between the words.</summary>
        public static string GetStructuralSectionShapeName(Structure.StructuralSections.StructuralSectionShape shape) =>
            System.Text.RegularExpressions.Regex.Replace(shape.ToString(), "(?<=[a-z])(?=[A-Z])", " ");
    }
}
