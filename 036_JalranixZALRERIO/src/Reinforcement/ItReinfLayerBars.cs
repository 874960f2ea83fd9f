/*
 * Abstract reinforcement layer that holds two rebar areas, one for the inside face and one for the
 * outside face, and turns them into Revit reinforcement. Subclasses choose the concrete area type
 * through createRebarArea, which the constructors, init and the deserialization hook call, so both
 * areas exist before config reading or copying touches them. Config read and write store each area
 * under its own child node, plus a CFS flag. createReinforcement builds the inside bars first and
 * then the outside bars, passing each side the other's bar type. When ConvertToCFS is set, it
 * merges the resulting area reinforcements into one fabric sheet, records owner data on that sheet
 * and returns only the sheet's id.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Jalranix.ZALRERIO.Config;
using Jalranix.ZALRERIO.Exceptions;
using Jalranix.ZALRERIO.Geometry;
using Jalranix.ZALRERIO.RebarConversion;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;

namespace Jalranix.ZALRERIO.Reinforcement
{
    [DataContract]
    public abstract class ItReinfLayerBars : ItReinfLayer
    {
        #region Member _Node...

        /// <summary>
        /// Child node names shared by readFromConfig and writeToConfig; renaming them makes
        /// previously written config unreadable for the areas.
        /// </summary>
        public const string _NodeAreaRebarsInside = "AreaRebarsInside";
        public const string _NodeAreaRebarsOutside = "AreaRebarsOutside";

        #endregion

        #region Member abstract

        /// <summary>
        /// Factory implemented by subclasses. The shown subclasses return a new default area for
        /// null or for an area of another concrete type, and a copy of origArea otherwise.
        /// </summary>
        public abstract ItRebarArea createRebarArea(ItRebarArea origArea = null);

        #endregion

        #region Members

        [DataMember]
        public ItRebarArea ironsInside { get; set; }

        [DataMember]
        public ItRebarArea ironsOutside { get; set; }

        /// <summary>
        /// When true, createReinforcement replaces the generated area reinforcement ids with the id
        /// of one converted fabric sheet.
        /// </summary>
        [DataMember]
        public bool ConvertToCFS { get; set; }

        #endregion

        /// <summary>
        ///     Klasse ItReinfLayerAreaRebars: Der Konstruktor, der für das Deserialisieren verwendet wird.
        /// </summary>
        public ItReinfLayerBars()
        {
            // init builds both areas through the virtual factory, so ironsInside and ironsOutside
            // are non-null for any later call.
            init();
        }

        /// <summary>
        ///     Klasse ItReinfLayerAreaRebars: Der Konstruktor mit Dokument.
        /// </summary>
        /// <param name="doc">Das Revit Dokument, in dem die Klasse verwendet wird.</param>
        public ItReinfLayerBars(Document doc)
            : base(doc)
        {
            init();

            ironsInside = createRebarArea();
            ironsOutside = createRebarArea();

            // The areas carry their own document reference, which must match the layer's so bar
            // types resolve in the same model.
            ironsInside.doc = doc;
            ironsOutside.doc = doc;

            reinforcementKind = ReinforcementKind.RebarArea;
        }

        /// <summary>
        ///     Klasse ItReinfLayerAreaRebars: Der Kopie-Konstruktor.
        /// </summary>
        /// <param name="other">Die zu kopierende Klasse.</param>
        public ItReinfLayerBars(ItReinfLayerBars other)
            : base(other)
        {
            init();

            // Passing the other layer's areas through the factory yields copies of the matching
            // type rather than shared references, so edits to this layer's areas leave other
            // unchanged.
            ironsInside = createRebarArea(other.ironsInside);
            ironsOutside = createRebarArea(other.ironsOutside);

            reinforcementKind = other.reinforcementKind;
        }

        /// <summary>
        ///     Klasse ItReinfLayerAreaRebars: Der Konstruktor mit Parametern.
        /// </summary>
        /// <param name="posLayer">Die Position der Lage.</param>
        /// <param name="ironsInside">Die Innenseite der Lage.</param>
        /// <param name="ironsOutside">Die Außenseite der Lage.</param>
        /// <param name="doc">Das Revit Dokument, in dem die Klasse verwendet wird.</param>
        public ItReinfLayerBars(PosReinfLayer posLayer, ItRebarArea ironsInside, ItRebarArea ironsOutside, Document doc)
            : base(ReinforcementKind.RebarArea, posLayer, doc)
        {
            init();

            // The caller's areas are copied, not kept; a null or foreign-typed argument produces a
            // default area instead.
            this.ironsInside = createRebarArea(ironsInside);
            this.ironsInside.doc = doc;

            this.ironsOutside = createRebarArea(ironsOutside);
            this.ironsOutside.doc = doc;
        }

        /// <summary>
        ///     Klasse ItReinfLayerAreaRebars: Liest die Daten aus dem Config, auf den der Knoten zeigt
        /// </summary>
        /// <param name="node">Der Knoten auf die Config, mit der die Klasse initialisiert wird.</param>
        /// <param name="reinfType">Der Typ der Armierung.</param>
        public override bool readFromConfig(ItCfgNode node, ReinforcementType reinfType = ReinforcementType.NotDefined)
        {
            // If the base layer data cannot be read, both areas and the CFS flag keep their
            // current values.
            if (!base.readFromConfig(node, reinfType))
                return false;

            ironsInside.doc = doc;
            // The indexer result is handed to the area reader unchecked, so a missing child node
            // reaches readFromConfig of the area as is.
            ItCfgNode areaRebarsInside = node[_NodeAreaRebarsInside];
            ironsInside.readFromConfig(areaRebarsInside);

            ironsOutside.doc = doc;
            ItCfgNode areaRebarsOutside = node[_NodeAreaRebarsOutside];
            ironsOutside.readFromConfig(areaRebarsOutside);

            ItCfgNode convertToCFSNode = node["ConvertReinforcementToCFS"];
            // A missing node means false, so older config without this entry disables conversion.
            ConvertToCFS = convertToCFSNode != null && convertToCFSNode.valueAsBool;

            return true;
        }

        /// <summary>
        ///     Klasse ItReinfLayerAreaRebars: Schreibt die Daten aus diese Objekt in den Knoten.
        /// </summary>
        /// <param name="node">Der Knoten auf die Config, mit der die Klasse initialisiert wird.</param>
        public override bool writeToConfig(ItCfgNode node)
        {
            if (!base.writeToConfig(node))
                return false;

            // Any existing child is removed before a new one is appended, so repeated writes into
            // one node keep a single entry per area.
            ItCfgNode areaRebarsInside = node[_NodeAreaRebarsInside];
            if (areaRebarsInside != null) areaRebarsInside.remove();
            areaRebarsInside = node.appendChild(_NodeAreaRebarsInside);
            ironsInside.writeToConfig(areaRebarsInside);

            ItCfgNode areaRebarsOutside = node[_NodeAreaRebarsOutside];
            if (areaRebarsOutside != null) areaRebarsOutside.remove();
            areaRebarsOutside = node.appendChild(_NodeAreaRebarsOutside);
            ironsOutside.writeToConfig(areaRebarsOutside);

            // An earlier child is removed first, so writing twice into the same node leaves one
            // such entry.
            ItCfgNode convertToCFSNode = node["ConvertReinforcementToCFS"];
            if (convertToCFSNode != null) convertToCFSNode.remove();
            node.appendChild("ConvertReinforcementToCFS").valueAsBool = ConvertToCFS;

            return true;
        }

        public override IEnumerable<ElementId> createReinforcement(RevitElement<Part> part, HostObject host,
            double dThickness, List<ItSolid> solidsPart, List<ItReinfLayer> layers, ItRebarCover covers,
            AssemblyInstance assembly = null, double dIronDiameterAcross = 0)
        {
            // Missing input is an error here rather than an empty result, unlike the per-side
            // failures below, which end quietly.
            if (part.isNull() || host.isNull() || solidsPart.none())
            {
                throw new ReinforcementFailureException("part or host or solidsPart is null or empty");
            }

            // The layer switches to the host's document so bar types and created elements belong
            // to the same model.
            doc = host.Document;
            // Both types are resolved up front because each side's creation call also receives the
            // opposite side's type.
            var ironTypeInside = getType(ironsInside, doc);
            var ironTypeOutside = getType(ironsOutside, doc);
            var isOutside = false;

            var ids = new List<ElementId>();
            var areaReinforcementIds = new Dictionary<IronsPositionInLayer, IEnumerable<ElementId>>();
            // Without braces the try block is the whole if body; a side with IsNone set or with an
            // unresolvable bar type is skipped without error.
            if (!ironsInside.IsNone && ironTypeInside.isNotNull())
                try
                {
                    var ids1 = ironsInside.createReinforcement(part, host, dThickness, solidsPart, this, ironTypeInside,
                        ironTypeOutside, isOutside, covers, assembly);
                    ids.AddRange(ids1);
                    areaReinforcementIds[IronsPositionInLayer.IronsInside] = ids1;
                }
                catch (ReinforcementFailureException)
                {
                    // Nothing has been added to ids yet at this point, so an inside failure
                    // returns an empty list and the outside side is not attempted.
                    return ids;
                }

            // isOutside tells the area's creation call that it is now building the outer face.
            isOutside = true;
            if (!ironsOutside.IsNone && ironTypeOutside.isNotNull())
            {
                try
                {
                    IEnumerable<ElementId> ids2 = ironsOutside.createReinforcement(part, host, dThickness, solidsPart,
                        this, ironTypeOutside, ironTypeInside, isOutside, covers, assembly);
                    ids.AddRange(ids2);
                    areaReinforcementIds[IronsPositionInLayer.IronsOutside] = ids2;
                }
                catch (ReinforcementFailureException)
                {
                    // An outside failure returns only the inside ids and skips CFS conversion.
                    return ids;
                }
            }

            if (!ConvertToCFS)
            {
                return ids;
            }

            // For example, three inside ids and two outside ids go in as two dictionary entries;
            // the five ids are then dropped and replaced by the sheet id, or the list is left
            // empty if conversion returns none.
            var convertedCFSElementId = ConvertAreaReinforcementToCFS(doc, areaReinforcementIds, assembly);
            ids.Clear();
            if (convertedCFSElementId.isNotNull())
            {
                ids.Add(convertedCFSElementId);
                saveCFSData(part, convertedCFSElementId);
            }

            return ids;
        }


        /// <summary>
        /// Returns null when the area or document is null, when the area yields no type id, or when
        /// that id is not a RebarBarType; createReinforcement then skips that side.
        /// </summary>
        private static RebarBarType getType(ItRebarArea rebarArea, Document doc)
        {
            if (rebarArea == null || doc == null)
            {
                return null;
            }

            ElementId idType = rebarArea.getBarTypeId(doc);
            if (idType == null)
            {
                return null;
            }

            var type = doc.GetElement(idType) as RebarBarType;

            return type;
        }


        private ElementId ConvertAreaReinforcementToCFS(
            Document doc,
            Dictionary<IronsPositionInLayer, IEnumerable<ElementId>> areaReinforcementIds,
            AssemblyInstance hostAssemblyInstance = null)
        {
            // Ids of both sides are resolved in doc and only AreaReinforcement elements are kept.
            var areaReinforcements = areaReinforcementIds.ToElements(doc).OfType<AreaReinforcement>().ToList();
            // Only the first two area reinforcements are aligned, each to the smaller of their
            // offsets. For example, bottom offsets of 0.02 and 0.05 both become 0.02; the top
            // offsets are handled the same way on their own.
            if (areaReinforcements.Count >= 2)
            {
                var first = areaReinforcements[0];
                var second = areaReinforcements[1];
                if (first.AdditionalBottomCoverOffset > second.AdditionalBottomCoverOffset)
                    first.AdditionalBottomCoverOffset = second.AdditionalBottomCoverOffset;
                else
                    second.AdditionalBottomCoverOffset = first.AdditionalBottomCoverOffset;
                if (first.AdditionalTopCoverOffset > second.AdditionalTopCoverOffset)
                    first.AdditionalTopCoverOffset = second.AdditionalTopCoverOffset;
                else
                    second.AdditionalTopCoverOffset = first.AdditionalTopCoverOffset;
            }

            // Regenerating applies the changed offsets to the model before the conversion helper
            // reads it.
            doc.Regenerate();

            var converstionHelper = new RebarConversionHelper();
            var newCFSSheetElementId = converstionHelper.ConvertAreaReinforcementToCFS(doc, areaReinforcementIds);

            // The sheet joins the host assembly only when an assembly was given and the conversion
            // produced a valid id.
            if (hostAssemblyInstance.isNotNull() && newCFSSheetElementId.isValid())
            {
                hostAssemblyInstance.AddMemberIds(new List<ElementId>()
                {
                    newCFSSheetElementId
                });
            }

            return newCFSSheetElementId;
        }


        /// <summary>
        ///     Klasse ItReinfLayerAreaRebars: Kopiert die Daten aus dem Objekt, das in den Parameter übergeben wird.
        /// </summary>
        /// <param name="reinfLayer">Das zu kopierende Objekt.</param>
        public override bool copyFrom(ItReinfLayer reinfLayer)
        {
            if (!base.copyFrom(reinfLayer))
                return false;

            // A null source resets both areas to defaults and reports failure.
            if (reinfLayer == null)
            {
                init();
                return false;
            }

            // A layer of another type leaves the areas and the flag untouched.
            var reinfLayerAreaRebars = reinfLayer as ItReinfLayerBars;
            if (reinfLayerAreaRebars == null)
            {
                return false;
            }

            // Short-circuiting means a failed inside copy skips the outside copy, while a failed
            // outside copy leaves the inside already overwritten.
            if (!ironsInside.copyFrom(reinfLayerAreaRebars.ironsInside) ||
                !ironsOutside.copyFrom(reinfLayerAreaRebars.ironsOutside))
            {
                return false;
            }

            ConvertToCFS = reinfLayerAreaRebars.ConvertToCFS;
            return true;
        }

        public override bool Equals(object obj)
        {
            if (obj == null) return false;
            if (ReferenceEquals(this, obj)) return true;

            if (!(obj is ItReinfLayer))
            {
                return false;
            }

            // Any ItReinfLayer goes to the typed overload, which also requires this concrete type.
            return Equals((ItReinfLayer) obj);
        }

        public override bool Equals(ItReinfLayer other)
        {
            if (other == null) return false;
            if (ReferenceEquals(this, other)) return true;

            if (!base.Equals(other))
            {
                return false;
            }

            var reinfLayerAreaRebars = other as ItReinfLayerBars;
            if (reinfLayerAreaRebars == null)
            {
                return false;
            }

            // Equality needs the base data, both areas and the CFS flag to match.
            if (!ironsInside.Equals(reinfLayerAreaRebars.ironsInside) ||
                !ironsOutside.Equals(reinfLayerAreaRebars.ironsOutside))
            {
                return false;
            }

            if (ConvertToCFS != reinfLayerAreaRebars.ConvertToCFS)
            {
                return false;
            }

            return true;
        }

        public override int GetHashCode()
        {
            // A constant hash keeps equal objects with equal hashes, at the cost of placing every
            // instance in the same hash bucket.
            return 2016;
        }

        public override void setDocument(Document doc)
        {
            // Propagating the document keeps the layer and both areas pointing at the same model.
            base.setDocument(doc);

            ironsInside.doc = doc;
            ironsOutside.doc = doc;
        }

        /// <summary>
        ///     Klasse ItReinfLayerAreaRebars: Gibt die Stabdurchmesser und die Stabrichtung der Armierungslage zurück.
        /// </summary>
        /// <param name="doc">Das zugehörige Revit Dokument.</param>
        /// <param name="barInsideDiameter">Der Stabdurchmesser auf der Innenseite der Lage.</param>
        /// <param name="barOutsideDiameter">Der Stabdurchmesser auf der Außenseite der Lage.</param>
        /// <param name="ironDirection">Die Stabrichtung in der Lage.</param>
        /// <returns></returns>
        public override bool getReinfDataForGirderSelection(Document doc, out double barInsideDiameter,
            out double barOutsideDiameter, out IronDirection ironDirection)
        {
            ItDebug.assert(ironsOutside.ironDirection != ironsInside.ironDirection,
                "same direction in/outside, what to favor?");
            // With equal directions there is no crossing layout to report, so the outputs are
            // Horizontal with zero diameters and the result is false.
            if (ironsOutside.ironDirection == ironsInside.ironDirection)
            {
                ironDirection = IronDirection.Horizontal;
                barInsideDiameter = 0;
                barOutsideDiameter = 0;
                return false;
            }

            //now outside defines the orientation and ortho to those the inside are oriented
            ironDirection = ironsOutside.ironDirection;
            // The diameter is 0 when the area has no type name or the document has no bar type by
            // that name; otherwise it is the type's model diameter in Revit internal units.
            barInsideDiameter = string.IsNullOrEmpty(ironsInside.ironType)
                ? 0
                : doc.getBarType(ironsInside.ironType).isNull()
                    ? 0
                    : doc.getBarType(ironsInside.ironType).BarModelDiameter;
            barOutsideDiameter = string.IsNullOrEmpty(ironsOutside.ironType)
                ? 0
                : doc.getBarType(ironsOutside.ironType).isNull()
                    ? 0
                    : doc.getBarType(ironsOutside.ironType).BarModelDiameter;
            return true;
        }

        #region Member initializing

        /// <summary>
        /// DataContractSerializer does not run constructors, so this hook creates the areas and
        /// sets the kind before the stored members are filled in.
        /// </summary>
        [OnDeserializing]
        void onDeserializing(StreamingContext context)
        {
            init();
        }

        /// <summary>
        /// Resets both areas to fresh defaults and the kind to RebarArea; it is called from every
        /// constructor, before deserialization and on a null copy source.
        /// </summary>
        void init()
        {
            ironsInside = createRebarArea();
            ironsOutside = createRebarArea();

            reinforcementKind = ReinforcementKind.RebarArea;
        }

        /// <summary>
        ///     Save a reference of the converted CFS to reinforce data owner
        /// </summary>
        /// <param name="part"></param>
        /// <param name="cfsId"></param>
        private void saveCFSData(Part part, ElementId cfsId)
        {
            // A null part or an element that is not a FabricSheet ends without saving anything.
            if (part.isNull())
            {
                return;
            }

            var cfsDoc = part.Document;
            var cfsElement = cfsDoc.GetElement(cfsId);
            var fabricSheet = cfsElement as FabricSheet;
            if (fabricSheet == null)
            {
                return;
            }

            var reinforcement = new ItReinforcement();

            reinforcement.uniqueOwner = part.UniqueId;
            reinforcement.owner = part.Id.Value;

            // The type follows the part's main element: Wall gives AreaReinfWall, Floor gives
            // AreaReinfSlab, and anything else stays NotDefined.
            reinforcement.reinforcementType = ReinforcementType.NotDefined;
            var rPart = new RevitElement<Part>(part);
            var e = rPart.getMainElement();
            if (e is Wall)
            {
                reinforcement.reinforcementType = ReinforcementType.AreaReinfWall;
            }
            else if (e is Floor)
            {
                reinforcement.reinforcementType = ReinforcementType.AreaReinfSlab;
            }

            reinforcement.LayerPosition = posReinfLayer;
            // The owner data and layer position are stored on the fabric sheet under ItBase.guid.
            fabricSheet.save(reinforcement, ItBase.guid, false);
        }

        #endregion

        /// <summary>
        /// Keys for the per-side id dictionary that is passed to the CFS conversion.
        /// </summary>
        public enum IronsPositionInLayer
        {
            IronsInside,
            IronsOutside
        }
    }
}
