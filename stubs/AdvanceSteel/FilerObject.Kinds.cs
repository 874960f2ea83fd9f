// Stand-in for the steel engine's FilerObject (Autodesk.AdvanceSteel.CADAccess), the kind test and
// the id of an object: an object is of a kind when its type is that kind or the kind is a base of it.
namespace Autodesk.AdvanceSteel.CADAccess
{
    public partial class FilerObject
    {
        public bool IsKindOf(eObjectType kind)
        {
            if (Type() == kind)
                return true;
            switch (kind)
            {
                case eObjectType.kBeam: return this is Modelling.Beam;
                case eObjectType.kStraightBeam:
                case eObjectType.kStraightBeamObj: return this is Modelling.StraightBeam;
                case eObjectType.kAutoConstr: return this is ConstructionTypes.AutoConstructionObject;
                default: return false;
            }
        }

        public CADLink.Database.ObjectId GetObjectId() => new CADLink.Database.ObjectId(Handle);
    }
}
