/*
 * Work item for a girder slab floor that carries the floor's ItSlabGD next to the floor and name
 * kept by the base.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.DB.Structure;


namespace Jalranix.ZALRERIO.PrecastSlab.GirderSlab
{
    public class ItToDoSlabFlg : ItToDoSlab
    {
        public ItSlabGD slabGD { get; set; }
        public ItToDoSlabFlg(Autodesk.Revit.DB.Floor floor, ItSlabGD slabGD, string sName) : base(floor, sName)
        {
            this.slabGD = slabGD;
        }
    }
}
