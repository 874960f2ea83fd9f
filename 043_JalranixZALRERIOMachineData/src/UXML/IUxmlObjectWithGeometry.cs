using System.Collections.Generic;

namespace Jalranix.ZALRERIO.MachineData.UXML
{
    /// <summary>
    /// Objects of UXML elements that may have a geometry, so implement this interface
    /// </summary>
    internal interface IUxmlObjectWithGeometry
    {
        /// <summary>
        /// Get-only, but the List itself is mutable, so callers change segments in place.
        /// </summary>
        List<UxmlGeometry> Segments { get; }
    }
}
