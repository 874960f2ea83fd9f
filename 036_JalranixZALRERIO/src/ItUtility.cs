using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;

namespace Jalranix.ZALRERIO
{
    public enum CanSplitResult
    {
        // ReSharper disable once UnusedMember.Global
        Yes = 0,
        NoWrongFamilyHeight,
        NoWrongTemplateFamily,
        NotConverted,
        NA,
        Can = Yes
    };

    public enum CategoryBehaviour
    {
        // ReSharper disable once UnusedMember.Global
        Ignore = 0,
        Cancel,
        Load
    };
}
