using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Jalranix.ZALRERIO.Geometry;

namespace Jalranix.ZALRERIO.MachineData
{
    /// <summary>
    /// One steel element (bar set, fabric sheet, girder) of an assembly in palette coordinates.
    /// </summary>
    public abstract class SteelGroupElement
    {
        protected internal CamGeomData CamGeomData { get; set; }

        public ItGeMatrix3d MatWcsToPalette { get; protected set; }

        /// <summary>The part the element is hosted by.</summary>
        public Part Host { get; set; }

        public ItReinforcement Data { get; set; }

        public CNCReinforcementType CNCReinfType { get; set; }

        internal SteelGroup Group { get; private set; }

        internal abstract ElementId ElementId { get; }

        protected SteelGroupElement()
        {
        }

        protected SteelGroupElement(CamGeomData camGeomData, ItGeMatrix3d matWcsToPalette)
        {
            CamGeomData = camGeomData;
            MatWcsToPalette = matWcsToPalette;
        }

        /// <summary>Reinforcement data for an element that has none stored.</summary>
        public static ItReinforcement GetEmptyData(SteelGroupElement element)
        {
            return new ItReinforcement();
        }

        public abstract SteelGroupElement DeepClone();

        protected void DeepCloneBase(SteelGroupElement element)
        {
            element.CamGeomData = CamGeomData;
            element.MatWcsToPalette = MatWcsToPalette;
            element.Host = Host;
            element.Data = Data;
            element.CNCReinfType = CNCReinfType;
        }

        /// <summary>Puts the element in a group; by default a group of its own.</summary>
        public virtual void GroupElements(List<SteelGroupElement> steelGroupElements)
        {
            SetGroup();
        }

        /// <summary>Starts a group with this element and the given ones.</summary>
        protected void SetGroup(IEnumerable<SteelGroupElement> others = null)
        {
            var group = new SteelGroup { HostPart = Host };
            foreach (var element in new[] { this }.Concat(others ?? Enumerable.Empty<SteelGroupElement>()))
            {
                element.Group?.Elements.Remove(element);
                element.Group = group;
                group.Elements.Add(element);
            }
        }

        internal abstract void WriteToUnitechnik(ICollection<ExportReinfData>? exportedElements);

        public abstract double GetSteelVolumeInPart(RevitElement<Part> part, ItSolid partSolid);

        /// <summary>The element's points in palette coordinates.</summary>
        internal abstract IEnumerable<ItGePoint3d> GetPoints(bool onlySchematic);

        internal abstract void TransformBy(ItGeMatrix3d mat);
    }
}
