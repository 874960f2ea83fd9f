using System.Collections.Generic;

namespace CNCExport.UniCAMEntity700.Countour
{
    /// <summary>
    /// One edge loop of a face as UXML lines and arcs, with its area (m²) to tell the outer
    /// contour from the cutouts.
    /// </summary>
    public class ItContourOutline
    {
        public List<ItLine> LineList = new List<ItLine>();

        public List<ItArc> ArcList = new List<ItArc>();

        public double area;
    }
}
