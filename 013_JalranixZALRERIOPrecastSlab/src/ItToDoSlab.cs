/*
 * Describes a to-do entry for a slab. The floor comes from the constructor; the shifting
 * direction, symbol and part are set afterwards.
 */
namespace Jalranix.ZALRERIO.PrecastSlab
{
    using Autodesk.Revit.DB;

    using Autodesk.Revit.DB.Structure;

    using Jalranix.ZALRERIO.Geometry;
    using Jalranix.ZALRERIO.PrecastSlab.HollowcoreSlab;
    using Jalranix.ZALRERIO.Reinforcement;

    public class ItToDoSlab : ItToDo
    {
        public Floor floor { get; set; }
        public ItShiftingDirection shiftingDirection { get; set; }
        public Element symbol { get; set; }
        public Part part { get; set; }

        /// <summary>
        /// floor must be non-null, as its Document is passed to the base.
        /// </summary>
        public ItToDoSlab(Floor floor, string sName)
            : base(floor.Document, sName)
        {
            this.floor = floor;
        }
    } // ItToDoSlab

} // Jalranix.ZALRERIO.PrecastSlab
