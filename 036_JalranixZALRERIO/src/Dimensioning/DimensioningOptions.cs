/*
 * Declares the contracts through which dimensioning settings are read. Each getter on the options
 * interface returns a bool along with an out value. Line-name options extend the family-instance
 * filter with an annotation string.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Jalranix.ZALRERIO.Dimensioning
{
    public interface IDimLineNameOption : IFamilyInstanceFilter
    {
        string Annotation { get; }
    }

    public interface IDimensioningOptions
    {
        bool GetDimensionTypeId(out ElementId dimensionTypeId);
        bool GetDimensionToDimensionDistance(out double distanceDimensionDimension);
        bool GetDimensionToElementDistance(out double distanceDimensionReference);
        bool GetOutlineName(out string outlineName);
        bool GetExtentsName(out string extentsName);
        bool GetTextNoteTypeId(out ElementId textNoteTypeId);
        bool GetDimLineNames(out IEnumerable<IDimLineNameOption> dimLineNameOptions);
    }

    public interface IFamilyInstanceFilter
    {
        BuiltInCategory Category { get; }
        ElementId FamilyId { get; }
        ElementId FamilySymbolId { get; }
    }

    /// <summary>
    /// Top, Front and Side have explicit values 0, 1 and 2, so their integer values are fixed.
    /// </summary>
    public enum ViewPosition
    {
        Top = 0,
        Front = 1,
        Side = 2
    }
}
