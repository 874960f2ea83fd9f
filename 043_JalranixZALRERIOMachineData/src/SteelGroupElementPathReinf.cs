/*
 * Builds a CNC export element for one rebar that belongs to a path reinforcement system. It links
 * the rebar to its hosting part, the owning path reinforcement, its bar type, stored reinforcement
 * data, and schematic and realistic iron sets. GetInstance fills these and returns null instead of
 * a partial object when any input or required lookup is missing.
 */
namespace Jalranix.ZALRERIO.MachineData
{
    using Autodesk.Revit.DB;
    using Autodesk.Revit.DB.Structure;
    using System.Xml.Serialization;

    using Jalranix.ZALRERIO.Geometry;


    public class SteelGroupElementPathReinf : SteelGroupElementRebarInSystem
    {
        protected internal RevitElement<PathReinforcement> PathReinforcement { get; set; }

        /// <summary>
        /// Parameterless constructor used by DeepClone, which then fills the new object.
        /// </summary>
        private SteelGroupElementPathReinf() { }

        public SteelGroupElementPathReinf(CamGeomData camGeomData, ItGeMatrix3d matWcsToPalette)
            : base(camGeomData, matWcsToPalette) { }

        internal static SteelGroupElementPathReinf GetInstance(RevitElement<RebarInSystem> rebarInSystem, CamGeomData camGeomData, ItGeMatrix3d matWcsToPalette)
        {
            ItDebug.assert(rebarInSystem != null, "rebarInSystem can not be null");
            ItDebug.assert(camGeomData != null, "camGeomData can not be null");
            ItDebug.assert(matWcsToPalette != null, "matWcsToPalette can not be null");

            // Nulls are rejected here as well, so the method returns null whatever the asserts do.
            if (rebarInSystem == null || camGeomData == null || matWcsToPalette == null)
            {
                return null;
            }

            // RebarInSystem.Element.SystemId can be an invalid ElementId, which crashes in .load.
            // No correct rebar geometry exists in this case
            // So no need to export them to CNC.
            if (rebarInSystem.IsInvalid())
            {
                return null;
            }

            var it = new SteelGroupElementPathReinf(camGeomData, matWcsToPalette);

            it.RebarInSystem = rebarInSystem;

            it.Host = rebarInSystem.Element.getHostingPart();
            if (it.Host == null)
            {
                return null;
            }

            // SystemId names the owning system. If it resolves to another element type, the cast
            // gives null and this rebar is skipped.
            it.PathReinforcement = rebarInSystem.Document.GetElement(rebarInSystem.Element.SystemId) as PathReinforcement;
            if (it.PathReinforcement == null)
            {
                return null;
            }

            // A missing bar type leaves RebarBarType null but does not stop creation.
            it.RebarBarType = rebarInSystem.Document.GetElement(rebarInSystem.Element.GetTypeId()) as RebarBarType;

            // Without stored reinforcement data, it falls back to GetEmptyData for this element.
            it.Data = it.PathReinforcement.load<ItReinforcement>() ?? SteelGroupElement.GetEmptyData(it);

            it.IronSetsSchematic = rebarInSystem.Element.getIronSets(RebarMode.Schematic);
            it.IronSetsRealistic = rebarInSystem.Element.getIronSets(RebarMode.Realistic);

            return it;
        }

        internal override ElementId RebarElementId
        {
            // Gives the path reinforcement's id, not the rebar's own, or null when unset.
            get { return PathReinforcement?.Id; }
        }

        public override SteelGroupElement DeepClone()
        {
            var deepClone = new SteelGroupElementPathReinf();
            DeepClone(deepClone);
            // Set after the base DeepClone step has filled the inherited state.
            deepClone.PathReinforcement = this.PathReinforcement;
            return deepClone;
        }
    }
}
