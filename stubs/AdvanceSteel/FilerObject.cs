// Stand-in for the steel engine's FilerObject (Autodesk.AdvanceSteel.CADAccess): the base of every
// object in the steel database, with its object type.
namespace Autodesk.AdvanceSteel.CADAccess
{
    public partial class FilerObject
    {
        public enum eObjectType
        {
            kNone = 0,
            kBeam,
            kStraightBeam,
            kStraightBeamObj,
            kBentBeam,
            kPlate,
            kBolt,
            kWeld,
            kAutoConstr,
            kConstructionTypesUserDefinedConnection,
            kUserDefinedConnectionObject,
            kExternalConElement,
            kConcreteBeam,
            kSlab,
        }
    }
}
