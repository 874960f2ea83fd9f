using Autodesk.AdvanceSteel.CADAccess;
using Autodesk.AdvanceSteel.ConstructionTypes;
using Autodesk.AdvanceSteel.Modelling;

namespace Autodesk.SteelConnectionsDB
{
    /// <summary>
    /// A visitor over the objects of the steel model: Visit calls the visit_ method of the object's
    /// most specific kind; a kind not overridden falls back to its more general kind.
    /// </summary>
    internal abstract class VisitorBase
    {
        public void Visit(FilerObject obj)
        {
            // The first matching case wins, so a derived kind must come before its base:
            // ConnectionHoleFeature before FeatureObject, FoldedPlate before Plate, and
            // AtomicElement last. Null and unlisted kinds match nothing and are ignored.
            switch (obj)
            {
                case Autodesk.AdvanceSteel.Connection.ConnectionHoleFeature o: visit_ConnectionHoleFeature(o); break;
                case FeatureObject o: visit_FeatureObject(o); break;
                case ExternalConElement o: visit_ExternalConElement(o); break;
                case AutoConstructionObject o: visit_AutoConstructionObject(o); break;
                case PlateFoldRelation o: visit_PlateFoldRelation(o); break;
                case UserDefinedPoint o: visit_UserDefinedPoint(o); break;
                case Connector o: visit_Connector(o); break;
                case FoldedPlate o: visit_FoldedPlate(o); break;
                case Plate o: visit_Plate(o); break;
                case ScrewBoltPattern o: visit_ScrewBoltPattern(o); break;
                case WeldPattern o: visit_WeldPattern(o); break;
                case AtomicElement o: visit_AtomicElement(o); break;
            }
        }

        /// <summary>
        /// Methods without a call to a more general kind do nothing unless overridden.
        /// </summary>
        public virtual void visit_AutoConstructionObject(AutoConstructionObject obj) { }
        public virtual void visit_ExternalConElement(ExternalConElement obj) { }
        public virtual void visit_AtomicElement(AtomicElement obj) { }
        public virtual void visit_UserDefinedPoint(UserDefinedPoint obj) { }
        /// <summary>
        /// FoldedPlate falls back to Plate and Plate to AtomicElement by default, so overriding
        /// visit_AtomicElement alone also sees plates, bolt and weld patterns.
        /// </summary>
        public virtual void visit_Plate(Plate obj) { visit_AtomicElement(obj); }
        public virtual void visit_FoldedPlate(FoldedPlate obj) { visit_Plate(obj); }
        public virtual void visit_PlateFoldRelation(PlateFoldRelation obj) { }
        public virtual void visit_ScrewBoltPattern(ScrewBoltPattern obj) { visit_AtomicElement(obj); }
        public virtual void visit_WeldPattern(WeldPattern obj) { visit_AtomicElement(obj); }
        public virtual void visit_Connector(Connector obj) { }
        public virtual void visit_ConnectionHoleFeature(Autodesk.AdvanceSteel.Connection.ConnectionHoleFeature obj) { visit_FeatureObject(obj); }
        public virtual void visit_FeatureObject(FeatureObject obj) { }
    }
}
