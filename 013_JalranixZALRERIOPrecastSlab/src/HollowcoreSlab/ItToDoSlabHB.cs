/*
 * To-do slab entry that carries a floor's hollowcore slab data and optional saw-cut data alongside
 * the base floor and name.
 */
using Jalranix.ZALRERIO.PrecastSlab;
using Autodesk.Revit.DB;
using Jalranix.ZALRERIO.Geometry;

namespace Jalranix.ZALRERIO.PrecastSlab.HollowcoreSlab
{
    public class ItToDoSlabHB : ItToDoSlab
    {
        public ItSlabHC slabHC { get; set; }

        /// <summary>
        /// The constructor doesn't set this.
        /// </summary>
        public ItSawCut sawCutData { get; set; }

        public ItToDoSlabHB(Floor floor, ItSlabHC slabHC, string sName)
            : base(floor, sName)
        {
            this.slabHC = slabHC;
        }
    }
}
