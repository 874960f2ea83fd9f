using Jalranix.ZALRERIO.Geometry;
using Jalranix.ZALRERIO.ProjectData;
using Autodesk.Revit.DB;

namespace Jalranix.ZALRERIO.PrecastSlab.SolidSlab
{
    /// <summary>
    /// Work item that carries the solid slab data along with the floor.
    /// </summary>
    public class ItToDoSlabSD : ItToDoSlab
    {
        public ItSlabSD slabSD { get; set; }

        public ItToDoSlabSD(Floor floor, ItSlabSD slabSD, string sName) : base(floor, sName)
        {
            this.slabSD = slabSD;
        }
    }
}
