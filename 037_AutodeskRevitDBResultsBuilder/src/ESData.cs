using System.Collections.Generic;

namespace Autodesk.Revit.DB.ResultsBuilder
{
    /// <summary>
    /// The results of one element in one load case as they are written to extensible storage: the
    /// value series by measurement index, the element's local directions, and the node counts of
    /// each load line and reaction line of a surface.
    /// </summary>
    internal class ESData
    {
        internal Dictionary<int, List<double>> data = new Dictionary<int, List<double>>();
        internal XYZ directionX = XYZ.Zero;
        internal XYZ directionZ = XYZ.Zero;
        internal List<int> loadsLengths = new List<int>();
        internal List<int> reacsLengths = new List<int>();
    }
}
