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

        // Names the slab engine and its callers use for the values above.
        Ok = Yes,
        Can = Yes,
        WrongElementHeight = NoWrongFamilyHeight,
        NotConverted = NoWrongFamilyHeight,
        WrongSideSizes = NoWrongTemplateFamily,
        NA = NoWrongTemplateFamily
    };

    public enum CategoryBehaviour
    {
        // ReSharper disable once UnusedMember.Global
        Ignore = 0,
        Cancel,
        Load
    };
}
