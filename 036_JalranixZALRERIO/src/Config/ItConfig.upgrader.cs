/*
 * Upgrades a stored configuration node tree, and in one routine the Revit parts of the current
 * document, step by step to newer layouts. Each UpgradeNN routine first asks InvalidUpgrader
 * whether the stored version already reaches its own target version, and returns true untouched if
 * so. Otherwise it edits nodes reached through forcePath chains or the node indexer, mostly by
 * adding default children, renaming panels or removing nodes. Upgrade36 reshapes the root and
 * hands a new root back through its ref parameter; Upgrade38 and Upgrade314 look for the CAMExport
 * node through rootNode.parent, which only exists in the tree that Upgrade36 builds. A routine
 * returns false only when a node it cannot do without is missing.
 */
#region packages

using Jalranix.ZALRERIO.Reinforcement;
using Jalranix.ZALRERIO.Serializable;
using Autodesk.Revit.DB;
using System;
using System.Linq;
using static Jalranix.ZALRERIO.ItConstants;

#endregion

namespace Jalranix.ZALRERIO.Config
{
    public partial class ItConfig
    {
        /// <summary>
        /// Picks the two default mesh type names for the document's display units. IMPERIAL selects
        /// the US constants, and every other unit system selects the local ones, so both out values
        /// are always assigned.
        /// </summary>
        private static void GetFabricDefaults(Document doc, out string fabricType1, out string fabricType2)
        {
            fabricType1 = doc.DisplayUnitSystem == DisplayUnit.IMPERIAL ? _cfgMeshTypeUS1 : _lclcfgMeshType1;
            fabricType2 = doc.DisplayUnitSystem == DisplayUnit.IMPERIAL ? _cfgMeshTypeUS2 : _lclcfgMeshType2;
        }

        /// <summary>
        /// Same unit-based choice as GetFabricDefaults, but for three rebar type names. A document
        /// not set to IMPERIAL gets all three local names.
        /// </summary>
        private static void GetRebarDefaults(Document doc, out string rebarType1, out string rebarType2, out string rebarType3)
        {
            rebarType1 = doc.DisplayUnitSystem == DisplayUnit.IMPERIAL ? _cfgRebarTypeUS1 : _lclStrRebarType1;
            rebarType2 = doc.DisplayUnitSystem == DisplayUnit.IMPERIAL ? _cfgRebarTypeUS2 : _lclStrRebarType2;
            rebarType3 = doc.DisplayUnitSystem == DisplayUnit.IMPERIAL ? _cfgRebarTypeUS3 : _lclStrRebarType3;
        }

        #region Const

        /// <summary>
        /// True means the upgrade is not needed, because the stored version is already at or past
        /// the target. For example, stored 3.5 with target (3, 7) gives false and the upgrade runs,
        /// while stored 3.7 or 3.8 gives true and it is skipped. The comparison relies on
        /// ItCfgVersion's &gt;= operator.
        /// </summary>
        private bool InvalidUpgrader(ItCfgVersion version, int majorVersion, int minorVersion) => version >= new ItCfgVersion(majorVersion, minorVersion);

        #endregion

        #region Upgrade functions



        /// <summary>
        /// Adds splitting data, reinforcement data and shop drawing settings to the product node
        /// that getBasePathForProduct returns for ProductType.Slabs2.
        /// </summary>
        private bool Upgrade21(ItCfgVersion version, ItCfgNode rootNode)
        {
            // Being already at or past 2.1 counts as success, so a skipped step returns true just
            // like a completed one.
            if (InvalidUpgrader(version, 2, 1))
                return true;

            var slabNode = rootNode.forcePath(getBasePathForProduct(ProductType.Slabs2));
            // The only failure path: without the slab node there is nothing to attach the data to,
            // so false is returned before any edit is made.
            if (slabNode.isNull())
                return false;

            // All three calls write into the same slabNode. The shop drawing entry pairs the GDS
            // template constant with the GDS panel constant.
            addSplittingData_GDS(slabNode);
            addReinfData_GDS(slabNode);
            addShopDrawingData(slabNode, _lclStrShopDWGTemplateGDS, _PanelGDSShopDrawing);

            return true;
        }

        /// <summary>
        /// Adds positioning settings at component level for walls and slabs, and at element level
        /// for selected wall and slab types.
        /// </summary>
        private bool Upgrade22(ItCfgVersion version, ItCfgNode rootNode)
        {
            if (InvalidUpgrader(version, 2, 2))
                return true;


            // Local helper that adds positioning under a type's Element child with the given flag.
            // A null type node is skipped silently, so a missing type does not stop the others.
            Action<ItCfgNode, bool> enabelMultiSelection = (node, value) =>
            {
                if (node.isNotNull())
                {
                    var elementNode = node.forcePath(_NodeElement);
                    addPositioningToElementType(elementNode, value);
                }
            };
            var wall = rootNode.forcePath(_NodeWall);
            if (wall.isNotNull())
            {
                addPositioningToComponentType(wall);

                var solidWallNode = wall.forcePath(_NodeSolidWall);
                var multiLayeredWallNode = wall.forcePath(_NodeMultiLayeredWall);
                // The sandwich wall node sits one level deeper, under the multi-layered wall node,
                // not directly under the wall node.
                var sandwichWalNode = multiLayeredWallNode.forcePath(_NodeSandwichWall);

                enabelMultiSelection(solidWallNode, true);
                enabelMultiSelection(sandwichWalNode, true);
            }

            var slab = rootNode.forcePath(_NodeSlab);
            if (slab.isNotNull())
            {
                addPositioningToComponentType(slab);

                var solidSlabNode = slab.forcePath(_NodeSolidSlab);
                var hollowcoreSlabNode = slab.forcePath(_NodeHollowcoreSlab);
                var girderNode = slab.forcePath(_NodeGirderSlab);

                enabelMultiSelection(solidSlabNode, true);
                // Hollowcore slabs receive false, while solid slabs and girder slabs receive true.
                // The same split is used again in Upgrade25 and Upgrade29.
                enabelMultiSelection(hollowcoreSlabNode, false);
                enabelMultiSelection(girderNode, true);
            }

            return true;
        }

        /// <summary>
        /// Sets the general panel names on the wall and slab nodes.
        /// </summary>
        private bool Upgrade23(ItCfgVersion version, ItCfgNode rootNode)
        {
            if (InvalidUpgrader(version, 2, 3))
                return true;


            var wallNode = rootNode.forcePath(_NodeWall);
            var slabNode = rootNode.forcePath(_NodeSlab);

            // Both nodes must be present. If either is null, neither panel name is written.
            if (wallNode.isNotNull() && slabNode.isNotNull())
            {
                wallNode.panelName = _PanelGeneralWall;
                slabNode.panelName = _PanelGeneralSlab;
            }

            return true;
        }

        /// <summary>
        /// Sets a panel name on the built-in parts dimensioning node and unhides it.
        /// </summary>
        private bool Upgrade24(ItCfgVersion version, ItCfgNode rootNode)
        {
            if (InvalidUpgrader(version, 2, 4))
                return true;


            // Despite the variable name wallNode, this is the Dimensioning node under
            // BuiltInParts, built with formatConfigNodePath.
            var wallNode = rootNode.forcePath(formatConfigNodePath(_NodeBuiltInParts, _NodeDimensioning));
            if (wallNode.isNotNull())
            {
                wallNode.panelName = _PanelBuiltInPartsDimensioning;
                wallNode.hideThisAndChildren = false;
            }

            return true;
        }

        /// <summary>
        /// Sets a general panel on five element types and moves each type's positioning settings up
        /// one level. The double wall node is not touched here.
        /// </summary>
        private bool Upgrade25(ItCfgVersion version, ItCfgNode rootNode)
        {
            if (InvalidUpgrader(version, 2, 5))
                return true;

            // General

            var wall = rootNode.forcePath(_NodeWall);
            var slab = rootNode.forcePath(_NodeSlab);

            // Unlike Upgrade22, these results are used without null checks, so this routine
            // expects forcePath to return usable nodes.
            var elementSlab = slab.forcePath(_NodeSolidSlab);
            var elementHCSlab = slab.forcePath(_NodeHollowcoreSlab);
            var elementGDSlab = slab.forcePath(_NodeGirderSlab);
            var elementSDWall = wall.forcePath(_NodeSolidWall);
            var elementMLWall = wall.forcePath(_NodeMultiLayeredWall);
            var elementSWWall = elementMLWall.forcePath(_NodeSandwichWall);


            // General
            elementSlab.panelName = _PanelSDSGeneral;
            elementHCSlab.panelName = _PanelHCSGeneral;
            elementGDSlab.panelName = _PanelGDSGeneral;
            elementSDWall.panelName = _PanelSDWGeneral;
            elementSWWall.panelName = _PanelSWWGeneral;

            // Positioning
            Action<ItCfgNode, bool> enabelPositioning = (node, value) =>
            {
                // Looks for a Positioning child left under Element, for example by Upgrade22's
                // element-level positioning. When found, it is detached and re-appended directly
                // under the element-type node, so it ends up one level higher.
                var elementRootNode = node.forcePath(_NodeElement);
                var moveNode = elementRootNode[_NodePositioning];
                if (moveNode != null)
                {
                    moveNode.remove();
                    node.appendChild(moveNode);
                }
                else
                {
                    // With no existing Positioning under Element, a fresh positioning entry is
                    // added at the element-type level with the given flag.
                    addPositioningToElementType(node, value);
                }
            };

            // The flags follow the same split as Upgrade22: only the hollowcore slab gets false.
            enabelPositioning(elementSlab, true);
            enabelPositioning(elementHCSlab, false);
            enabelPositioning(elementGDSlab, true);
            enabelPositioning(elementSDWall, true);
            enabelPositioning(elementSWWall, true);

            return true;
        }

        /// <summary>
        /// Creates the double wall node under the multi-layered wall node. Upgrades from 2.7 onward
        /// reach paths beneath it.
        /// </summary>
        private bool Upgrade26(ItCfgVersion version, ItCfgNode rootNode)
        {
            if (InvalidUpgrader(version, 2, 6))
                return true;

            var wallRoot = rootNode.forcePath(_NodeWall);
            var multiLayeredWallNode = wallRoot.forcePath(_NodeMultiLayeredWall);
            createDoubleWallNode(multiLayeredWallNode);
            return true;
        }

        /// <summary>
        /// Seeds two default lintel girder reinforcement types for double walls, but only if no
        /// reinforcement type entry exists yet under the lintel node.
        /// </summary>
        private bool Upgrade27(ItCfgVersion version, ItCfgNode rootNode)
        {
            if (InvalidUpgrader(version, 2, 7))
                return true;



            var _nodereinfDouble = rootNode.forcePath(_NodeWall)
                    .forcePath(_NodeMultiLayeredWall)
                    .forcePath(_NodeDoubleWall);
            var nodeReinTypesDouble = _nodereinfDouble.forcePath(_NodeReinforcement)
                .forcePath(_NodeReinforcementTypes)
                .forcePath(_NodeDefinition)
                .forcePath(_NodeReinforcementTypesOpening);
            var nodeReinTypesLintelDouble = nodeReinTypesDouble.forcePath(_NodeReinforcementTypesLintel);


            // A node with no childrenNames gives a null list, which is then treated the same as
            // "not found" (-1).
            var lintels = nodeReinTypesLintelDouble.childrenNames == null
                ? null
                : nodeReinTypesLintelDouble.childrenNames.ToList();
            // FindIndex uses Contains, so a match is any child name that includes the
            // reinforcement type constant as a case-sensitive substring, not only an exact name.
            var reinfTypeNode = lintels == null
                ? -1
                : lintels.FindIndex(s => s.Contains(_NodeReinforcementType));

            // If the node is not found, create the girder types nodes
            if (reinfTypeNode == -1)
            {
                // Both girder types share this 0.1 m height, converted with MeterToFeet, and the
                // same horizontal girder family type. They differ only in type name and family
                // name.
                var lintelHeight = 0.1.MeterToFeet();
                var gtype1 = new ItReinfTypeLintelGirder(
                    _lclStrDBWallLintelReinforcementType1,
                    _lclStrDWGirderFamilyName1,
                    _lclStrDBWHorizontalGirderFamilyType,
                    lintelHeight,
                    LocalDocument);
                // Each writeToConfig call writes one girder type into the lintel node. The two are
                // written in order, type 1 first.
                gtype1.writeToConfig(nodeReinTypesLintelDouble);
                var gtype2 = new ItReinfTypeLintelGirder(
                    _lclStrDBWallLintelReinforcementType2,
                    _lclStrDWGirderFamilyName2,
                    _lclStrDBWHorizontalGirderFamilyType,
                    lintelHeight,
                    LocalDocument);
                gtype2.writeToConfig(nodeReinTypesLintelDouble);
            }

            return true;
        }

        /// <summary>
        /// Adds a Location child holding LocationReinfLayer.Undefined to every Layer under every
        /// ReinforcementType in the area reinforcement nodes of five element types. Hollowcore
        /// slabs are not included.
        /// </summary>
        private bool Upgrade28(ItCfgVersion version, ItCfgNode rootNode)
        {
            if (InvalidUpgrader(version, 2, 8))
                return true;

            // All location nodes are added with LocationReinf.undefined value.
            // Seems to be a good default when we're stating that the location was not set before.

            // 1) double walls
            var _nodereinfDouble = rootNode.forcePath(_NodeWall)
                    .forcePath(_NodeMultiLayeredWall)
                    .forcePath(_NodeDoubleWall);
            // Wall paths pass through a Definition level and then a wall-area node, while the slab
            // paths further down go straight from ReinforcementTypes to the slab-area node.
            var nodeReinTypesDouble = _nodereinfDouble.forcePath(_NodeReinforcement)
                .forcePath(_NodeReinforcementTypes)
                .forcePath(_NodeDefinition)
                .forcePath(_NodeReinforcementTypesWall);
            var nodeReinTypesDoubleWallNode = nodeReinTypesDouble.forcePath(_NodeReinforcementTypesWallArea);
            // Names are matched ignoring case, so ReinforcementType or Layer children written with
            // any casing are still updated. Children with other names are left as they are.
            foreach (var nreinfType in nodeReinTypesDoubleWallNode.children().Where(n => n.name.Equals(_NodeReinforcementType, StringComparison.OrdinalIgnoreCase)))
                foreach (var nreinfLayerType in nreinfType.children().Where(nl => nl.name.Equals(_NodeLayer, StringComparison.OrdinalIgnoreCase)))
                    nreinfLayerType.appendChild(_NodeReinforcementLocation).value = LocationReinfLayer.Undefined.ToString();

            // 2) sandwich walls
            _nodereinfDouble = rootNode.forcePath(_NodeWall)
                .forcePath(_NodeMultiLayeredWall)
                .forcePath(_NodeSandwichWall);
            nodeReinTypesDouble = _nodereinfDouble.forcePath(_NodeReinforcement)
                .forcePath(_NodeReinforcementTypes)
                .forcePath(_NodeDefinition)
                .forcePath(_NodeReinforcementTypesWall);
            nodeReinTypesDoubleWallNode = nodeReinTypesDouble.forcePath(_NodeReinforcementTypesWallArea);
            foreach (var nreinfType in nodeReinTypesDoubleWallNode.children().Where(n => n.name.Equals(_NodeReinforcementType, StringComparison.OrdinalIgnoreCase)))
                foreach (var nreinfLayerType in nreinfType.children().Where(nl => nl.name.Equals(_NodeLayer, StringComparison.OrdinalIgnoreCase)))
                    nreinfLayerType.appendChild(_NodeReinforcementLocation).value = LocationReinfLayer.Undefined.ToString();

            // 3) solid walls
            _nodereinfDouble = rootNode.forcePath(_NodeWall).forcePath(_NodeSolidWall);
            nodeReinTypesDouble = _nodereinfDouble.forcePath(_NodeReinforcement)
                .forcePath(_NodeReinforcementTypes)
                .forcePath(_NodeDefinition)
                .forcePath(_NodeReinforcementTypesWall);
            nodeReinTypesDoubleWallNode = nodeReinTypesDouble.forcePath(_NodeReinforcementTypesWallArea);
            foreach (var nreinfType in nodeReinTypesDoubleWallNode.children().Where(n => n.name.Equals(_NodeReinforcementType, StringComparison.OrdinalIgnoreCase)))
                foreach (var nreinfLayerType in nreinfType.children().Where(nl => nl.name.Equals(_NodeLayer, StringComparison.OrdinalIgnoreCase)))
                    nreinfLayerType.appendChild(_NodeReinforcementLocation).value = LocationReinfLayer.Undefined.ToString();

            // 4) solid slabs
            _nodereinfDouble = rootNode.forcePath(_NodeSlab).forcePath(_NodeSolidSlab);
            // Slab reinforcement types sit directly under the slab-area node, so the loop iterates
            // nodeReinTypesDouble itself and there is no separate wall-area step.
            nodeReinTypesDouble = _nodereinfDouble.forcePath(_NodeReinforcement)
                .forcePath(_NodeReinforcementTypes)
                .forcePath(_NodeReinforcementTypesSlabArea);
            foreach (var nreinfType in nodeReinTypesDouble.children().Where(n => n.name.Equals(_NodeReinforcementType, StringComparison.OrdinalIgnoreCase)))
                foreach (var nreinfLayerType in nreinfType.children().Where(nl => nl.name.Equals(_NodeLayer, StringComparison.OrdinalIgnoreCase)))
                    nreinfLayerType.appendChild(_NodeReinforcementLocation).value = LocationReinfLayer.Undefined.ToString();

            // 5) Girder slabs
            _nodereinfDouble = rootNode.forcePath(_NodeSlab).forcePath(_NodeGirderSlab);
            nodeReinTypesDouble = _nodereinfDouble.forcePath(_NodeReinforcement)
                .forcePath(_NodeReinforcementTypes)
                .forcePath(_NodeReinforcementTypesSlabArea);
            foreach (var nreinfType in nodeReinTypesDouble.children().Where(n => n.name.Equals(_NodeReinforcementType, StringComparison.OrdinalIgnoreCase)))
                foreach (var nreinfLayerType in nreinfType.children().Where(nl => nl.name.Equals(_NodeLayer, StringComparison.OrdinalIgnoreCase)))
                    nreinfLayerType.appendChild(_NodeReinforcementLocation).value = LocationReinfLayer.Undefined.ToString();


            return true;
        }

        /// <summary>
        /// Adds element-level positioning to six element types. Unlike Upgrade25, this list
        /// includes the double wall node created in Upgrade26.
        /// </summary>
        private bool Upgrade29(ItCfgVersion version, ItCfgNode rootNode)
        {
            if (InvalidUpgrader(version, 2, 9))
                return true;

            // General

            var wall = rootNode.forcePath(_NodeWall);
            var slab = rootNode.forcePath(_NodeSlab);

            var elementSlab = slab.forcePath(_NodeSolidSlab);
            var elementHCSlab = slab.forcePath(_NodeHollowcoreSlab);
            var elementGDSlab = slab.forcePath(_NodeGirderSlab);
            var elementSDWall = wall.forcePath(_NodeSolidWall);
            var elementMLWall = wall.forcePath(_NodeMultiLayeredWall);
            var elementSWWall = elementMLWall.forcePath(_NodeSandwichWall);
            var elementDCWall = elementMLWall.forcePath(_NodeDoubleWall);

            // Positioning
            addPositioningToElementType(elementSlab, true);
            // The hollowcore slab again gets false, and all other types get true.
            addPositioningToElementType(elementHCSlab, false);
            addPositioningToElementType(elementGDSlab, true);
            addPositioningToElementType(elementSDWall, true);
            addPositioningToElementType(elementSWWall, true);
            addPositioningToElementType(elementDCWall, true);

            return true;
        }

        /// <summary>
        /// Assigns the girder types panel to the girder types node under the double wall
        /// reinforcement node.
        /// </summary>
        private bool Upgrade30(ItCfgVersion version, ItCfgNode rootNode)
        {
            if (InvalidUpgrader(version, 3, 0))
                return true;

            var _nodereinfDouble = rootNode.forcePath(_NodeWall)
                    .forcePath(_NodeMultiLayeredWall)
                    .forcePath(_NodeDoubleWall);
            var nodeGirderTypes = _nodereinfDouble.forcePath(_NodeReinforcement)
                .forcePath(_NodeGirderTypes);

            nodeGirderTypes.panelName = _PanelGirderTypes;

            return true;
        }

        /// <summary>
        /// Adds the annotation nodes under the built-in parts annotations node.
        /// </summary>
        private bool Upgrade31(ItCfgVersion version, ItCfgNode rootNode)
        {
            if (InvalidUpgrader(version, 3, 1))
                return true;

            var nodeBipAnnotations =
                rootNode.forcePath(_NodeBuiltInParts).forcePath(_NodeBuiltInPartAnnotations);
            addAnnotationNodesToBIPAnnotationNode(nodeBipAnnotations);


            return true;
        }

        /// <summary>
        /// Writes minimum bracing distances, 0.1 m to openings and 0.2 m to the wall edge, for
        /// double, sandwich and solid walls.
        /// </summary>
        private bool Upgrade32(ItCfgVersion version, ItCfgNode rootNode)
        {
            if (InvalidUpgrader(version, 3, 2)) return true;

            var _nodebracingInserts = rootNode.forcePath(_NodeWall)
                .forcePath(_NodeMultiLayeredWall)
                .forcePath(_NodeDoubleWall).forcePath(_NodeElement).forcePath(_NodeBracingInserts);

            // Values are converted to feet with MeterToFeet and stored as text through
            // toStringCfg. Existing values at these paths are overwritten, not kept.
            _nodebracingInserts.forcePath(_NodeMinDistanceBracingToOpening).value = 0.1.MeterToFeet().toStringCfg();
            _nodebracingInserts.forcePath(_NodeMinDistanceBracingToWallEdge).value = 0.2.MeterToFeet().toStringCfg();

            var _nodebracingInserts2 = rootNode.forcePath(_NodeWall)
                .forcePath(_NodeMultiLayeredWall)
                .forcePath(_NodeSandwichWall).forcePath(_NodeElement).forcePath(_NodeBracingInserts);

            _nodebracingInserts2.forcePath(_NodeMinDistanceBracingToOpening).value = 0.1.MeterToFeet().toStringCfg();
            _nodebracingInserts2.forcePath(_NodeMinDistanceBracingToWallEdge).value = 0.2.MeterToFeet().toStringCfg();

            var _nodebracingInserts3 = rootNode.forcePath(_NodeWall)
                .forcePath(_NodeSolidWall).forcePath(_NodeElement).forcePath(_NodeBracingInserts);

            _nodebracingInserts3.forcePath(_NodeMinDistanceBracingToOpening).value = 0.1.MeterToFeet().toStringCfg();
            _nodebracingInserts3.forcePath(_NodeMinDistanceBracingToWallEdge).value = 0.2.MeterToFeet().toStringCfg();


            return true;
        }

        /// <summary>
        /// Applies Upgrade33_UpdateReinforcementOffsetNodes to the area reinforcement nodes of the
        /// same five element types that Upgrade28 handles.
        /// </summary>
        private bool Upgrade33(ItCfgVersion version, ItCfgNode rootNode)
        {
            if (InvalidUpgrader(version, 3, 3)) return true;

            var _nodereinfDouble = rootNode.forcePath(_NodeWall)
                .forcePath(_NodeMultiLayeredWall)
                .forcePath(_NodeDoubleWall);
            // This is the same double wall path as in Upgrade28, ending at the wall-area node.
            var nodeReinTypesDouble = _nodereinfDouble.forcePath(_NodeReinforcement)
                .forcePath(_NodeReinforcementTypes)
                .forcePath(_NodeDefinition)
                .forcePath(_NodeReinforcementTypesWall);
            var nodeReinTypesDoubleWallNode = nodeReinTypesDouble.forcePath(_NodeReinforcementTypesWallArea);

            Upgrade33_UpdateReinforcementOffsetNodes(nodeReinTypesDoubleWallNode);



            // 2) sandwich walls
            _nodereinfDouble = rootNode.forcePath(_NodeWall).forcePath(_NodeMultiLayeredWall)
                .forcePath(_NodeSandwichWall);
            nodeReinTypesDouble = _nodereinfDouble.forcePath(_NodeReinforcement)
                .forcePath(_NodeReinforcementTypes)
                .forcePath(_NodeDefinition)
                .forcePath(_NodeReinforcementTypesWall);
            nodeReinTypesDoubleWallNode = nodeReinTypesDouble.forcePath(_NodeReinforcementTypesWallArea);

            Upgrade33_UpdateReinforcementOffsetNodes(nodeReinTypesDoubleWallNode);

            // 3) solid walls
            _nodereinfDouble = rootNode.forcePath(_NodeWall).forcePath(_NodeSolidWall);
            nodeReinTypesDouble = _nodereinfDouble.forcePath(_NodeReinforcement)
                .forcePath(_NodeReinforcementTypes)
                .forcePath(_NodeDefinition)
                .forcePath(_NodeReinforcementTypesWall);
            nodeReinTypesDoubleWallNode = nodeReinTypesDouble.forcePath(_NodeReinforcementTypesWallArea);

            Upgrade33_UpdateReinforcementOffsetNodes(nodeReinTypesDoubleWallNode);

            // 4) solid slab
            _nodereinfDouble = rootNode.forcePath(_NodeSlab).forcePath(_NodeSolidSlab);
            // The slab path has no Definition or wall-area level, so the slab-area node itself is
            // passed to the helper.
            nodeReinTypesDouble = _nodereinfDouble.forcePath(_NodeReinforcement)
                .forcePath(_NodeReinforcementTypes)
                .forcePath(_NodeReinforcementTypesSlabArea);
            var items = nodeReinTypesDouble;

            Upgrade33_UpdateReinforcementOffsetNodes(items);
            // 5) Girder slabs
            _nodereinfDouble = rootNode.forcePath(_NodeSlab).forcePath(_NodeGirderSlab);
            nodeReinTypesDouble = _nodereinfDouble.forcePath(_NodeReinforcement)
                .forcePath(_NodeReinforcementTypes)
                .forcePath(_NodeReinforcementTypesSlabArea);
            items = nodeReinTypesDouble;
            Upgrade33_UpdateReinforcementOffsetNodes(items);

            return true;
        }

        /// <summary>
        /// Removes obsolete nodes from every wall and slab type, and additionally strips several
        /// child groups from girder and hollowcore slabs.
        /// </summary>
        private bool Upgrade34(ItCfgVersion version, ItCfgNode rootNode)
        {
            if (InvalidUpgrader(version, 3, 4)) return true;

            var _nodereinfDouble = rootNode.forcePath(_NodeWall)
                    .forcePath(_NodeSolidWall);
            Upgrade34_RemoveObsoleteNodes(_nodereinfDouble);

            _nodereinfDouble = rootNode.forcePath(_NodeWall)
                .forcePath(_NodeMultiLayeredWall)
                .forcePath(_NodeDoubleWall);
            Upgrade34_RemoveObsoleteNodes(_nodereinfDouble);

            _nodereinfDouble = rootNode.forcePath(_NodeWall)
                .forcePath(_NodeMultiLayeredWall)
                .forcePath(_NodeSandwichWall);
            Upgrade34_RemoveObsoleteNodes(_nodereinfDouble);

            _nodereinfDouble = rootNode.forcePath(_NodeSlab).forcePath(_NodeSolidSlab);
            Upgrade34_RemoveObsoleteNodes(_nodereinfDouble);

            _nodereinfDouble = rootNode.forcePath(_NodeSlab).forcePath(_NodeGirderSlab);
            Upgrade34_RemoveObsoleteNodes(_nodereinfDouble);
            // Girder slabs also lose their Element children, which are the nodes Upgrade22 and
            // Upgrade25 used for positioning.
            _nodereinfDouble.removeChildren(_NodeElement);

            _nodereinfDouble = rootNode.forcePath(_NodeSlab).forcePath(_NodeHollowcoreSlab);
            Upgrade34_RemoveObsoleteNodes(_nodereinfDouble);
            // Hollowcore slabs are cleared most, losing their Slab, Element, Reinforcement and
            // Splitting children after the common cleanup.
            _nodereinfDouble.removeChildren(_NodeSlab);
            _nodereinfDouble.removeChildren(_NodeElement);
            _nodereinfDouble.removeChildren(_NodeReinforcement);
            _nodereinfDouble.removeChildren(_NodeSplitting);

            return true;
        }

        /// <summary>
        /// Resets four splitting settings to zero for solid slabs (ProductType.Slabs) and girder
        /// slabs (ProductType.Slabs2).
        /// </summary>
        private bool Upgrade35(ItCfgVersion version, ItCfgNode rootNode)
        {
            if (InvalidUpgrader(version, 3, 5)) return true;

            // Looks up the node through getSplittingNode using LocalDocument and the product type.
            // A missing node is skipped, so an absent setting is not created.
            System.Action<ProductType, string> setDefaultNode = (slabType, node) =>
            {
                var nodeToModify = getSplittingNode(LocalDocument, slabType, node);
                if (nodeToModify.isNotNull())
                {
                    // The 0.0 is still passed through MeterToFeet and toStringCfg, so the stored
                    // text follows the same formatting as other length values.
                    nodeToModify.value = 0.0.MeterToFeet().toStringCfg();
                }
            };

            // Solid slab
            setDefaultNode(ProductType.Slabs, _NodeWidthShutter);
            // The same four settings are reset for each slab type, and the order among them does
            // not matter because each call touches a separate node.
            setDefaultNode(ProductType.Slabs, _NodeMinDistanceToOpenings);
            setDefaultNode(ProductType.Slabs, _NodeMinElementLength);
            setDefaultNode(ProductType.Slabs, _NodeMaxElementLength);

            // Girder slab
            setDefaultNode(ProductType.Slabs2, _NodeWidthShutter);
            setDefaultNode(ProductType.Slabs2, _NodeMinDistanceToOpenings);
            setDefaultNode(ProductType.Slabs2, _NodeMinElementLength);
            setDefaultNode(ProductType.Slabs2, _NodeMaxElementLength);

            return true;
        }

        // Update from 3.5 to 3.6
        private bool Upgrade36(ItCfgVersion version, ref ItCfgNode rootNode)
        {
            // Makes the current root the ElementTypes child of a new Precast node, and gives
            // Precast a CAMExport section.
            if (InvalidUpgrader(version, 3, 6)) return true;

            var nodeElementType = rootNode;
            var nodeParent = nodeElementType.parent;
            // The old root is detached from its parent first, and the new Precast node is then
            // appended to that same parent, taking its place in the tree.
            nodeElementType.remove();

            // Every child of the old root is detached and moved under ElementTypes, so the old
            // root is left behind as an empty node.
            var nodePrecast = nodeParent.appendChild(_NodePrecast);
            var nodeElementTypes = nodePrecast.appendChild(_NodeElementTypes);
            foreach (var child in nodeElementType.children())
            {
                child.remove();
                nodeElementTypes.appendChild(child);
            }

            // The version attribute is set to ItCfgVersion.currentVersion, not to 3.6.
            nodePrecast.setAttribute(_NodeVersion, ItCfgVersion.currentVersion.ToString());
            // AddCamExportNodes fills the new CAMExport node. Upgrade38 and Upgrade314 later find
            // it as a sibling of the returned root.
            var camExportNodes = nodePrecast.appendChild(_NodeCAMExport);
            AddCamExportNodes(camExportNodes);

            // Also return the new root element 
            rootNode = nodeElementTypes;

            return true;
        }

        // Update from 3.6 to 3.7 - Connector cutouts
        private bool Upgrade37(ItCfgVersion version, ItCfgNode rootNode)
        {
            if (InvalidUpgrader(version, 3, 7))
                return true;

            // Local function that writes the default connector cutout dimension of 0.2 m,
            // converted to feet, for one wall product type.
            void SetDefaultWallConnectorCutoutValue(ProductType wallType)
            {
                // The path comes from getPathReinfTypes for edge wall reinforcement, and every
                // direct child of that node receives the value through forcePath.
                var node = rootNode[
                    getPathReinfTypes(ReinforcementType.EdgeReinfWall, wallType)];
                var lstNodes = node.children();
                foreach (var itCfgNode in lstNodes)
                {
                    itCfgNode.forcePath(_NodeEdgeCutOutDimension).value = 0.2.MeterToFeet().toStringCfg();
                }
            }

            SetDefaultWallConnectorCutoutValue(ProductType.Walls);
            SetDefaultWallConnectorCutoutValue(ProductType.SandWalls);
            SetDefaultWallConnectorCutoutValue(ProductType.DoubleWalls);

            return true;
        }


        /// <summary>
        /// Sets default CAM file name rules for Uni52, Uni60 and PXML exports.
        /// </summary>
        private bool Upgrade38(ItCfgVersion version, ItCfgNode rootNode)
        {
            if (InvalidUpgrader(version, 3, 8)) return true;

            // CAMExport is reached through the root's parent, because after Upgrade36 it sits
            // beside ElementTypes under Precast. The null-conditional chain turns any missing
            // level into null.
            var nodeExportCam = rootNode?.parent?[_NodeCAMExport];

            var nodeUnitechnikUni52 = nodeExportCam?[_NodeCAMUni52];
            var nodeUnitechnikUni60 = nodeExportCam?[_NodeCAMUni60];
            var nodeUnitechnikPxml = nodeExportCam?[_NodeCAMPxml];

            var nodeUniRuleUni52 = nodeUnitechnikUni52?[_NodeCAMFileNameRules];
            var nodeUniRuleUni60 = nodeUnitechnikUni60?[_NodeCAMFileNameRules];
            var nodeUniRulePxml = nodeUnitechnikPxml?[_NodeCAMFileNameRules];

            // Each rule is written only when its node exists. Uni52 and Uni60 share the Unitechnik
            // default, and PXML gets its own default.
            if (nodeUniRuleUni52 != null)
            {
                nodeUniRuleUni52.value = _DefaultFileNameRuleUnitechnik;
            }

            if (nodeUniRuleUni60 != null)
            {
                nodeUniRuleUni60.value = _DefaultFileNameRuleUnitechnik;
            }

            if (nodeUniRulePxml != null)
            {
                nodeUniRulePxml.value = _DefaultFileNameRulePXML;
            }

            return true;
        }

        /// <summary>
        /// Adds opening passthrough settings, off with both offsets at 0.0, to every layer of every
        /// girder slab area reinforcement type.
        /// </summary>
        private bool Upgrade39(ItCfgVersion version, ItCfgNode rootNode)
        {
            if (InvalidUpgrader(version, 3, 9))
                return true;

            // The path is resolved through the indexer, not forcePath, so a missing node comes
            // back null and the routine returns false.
            var nodeReinfTypesArea =
                rootNode[formatConfigNodePath(_NodeSlab, _NodeGirderSlab, _NodeReinforcement, _NodeReinforcementTypes, _NodeReinforcementTypesSlabArea)];
            if (nodeReinfTypesArea.isNull())
                return false;

            // Both filters compare names ignoring case, as in Upgrade28.
            var reinfTypes = nodeReinfTypesArea.children().Where(
                    n => n.name.Equals(_NodeReinforcementType, StringComparison.OrdinalIgnoreCase));
            foreach (var itCfgNode in reinfTypes)
            {
                var layers = itCfgNode.children().Where(
                    nl => nl.name.Equals(_NodeLayer, StringComparison.OrdinalIgnoreCase));
                foreach (var layer in layers)
                {
                    // The three children are appended, not forced, so the routine relies on the
                    // version check to run it only once per configuration.
                    layer.appendChild(_NodeOpeningPassthrough).value = false.ToString();
                    layer.appendChild(_NodeOpeningOffsetA).value = 0.0.toStringCfg();
                    layer.appendChild(_NodeOpeningOffsetB).value = 0.0.toStringCfg();
                }
            }

            return true;
        }

        /// <summary>
        /// Unhides the girder slab node, which is the only change made by this step.
        /// </summary>
        private bool Upgrade310(ItCfgVersion version, ItCfgNode rootNode)
        {
            if (InvalidUpgrader(version, 3, 10))
                return true;

            var nodeSlabGDS = rootNode[formatConfigNodePath(_NodeSlab, _NodeGirderSlab)];
            if (nodeSlabGDS.isNull())
                return false;

            // Setting hideThisAndChildren to false makes both the girder slab node and its
            // children visible.
            nodeSlabGDS.hideThisAndChildren = false;

            return true;
        }

        /// <summary>
        /// Works on the Revit document, not the config tree: it attaches a floor or wall descriptor
        /// to every ItBase part that lacks one.
        /// </summary>
        private bool Upgrade311(ItCfgVersion version)
        {
            if (InvalidUpgrader(version, 3, 11))
                return true;

            // Collects every element in the Parts category of LocalDocument and keeps only those
            // that are Part instances.
            var parts = new FilteredElementCollector(LocalDocument)
                .OfCategory(BuiltInCategory.OST_Parts)
                .ToElements()
                .OfType<Part>();

            foreach (var part in parts)
            {
                // Parts with no stored ItBase data are skipped.
                var productBase = part.load<ItBase>();
                if (productBase.isNull()) continue;

                switch (productBase.productType)
                {
                    case ProductType.Slabs:
                    case ProductType.Slabs2:
                    case ProductType.Slabs3:
                        {
                            var partDescriptor = part.load<FloorPartDescriptor>();
                            // When a descriptor is already stored, continue moves on to the next
                            // part, so existing descriptors are never replaced.
                            if (!partDescriptor.isNull()) continue;

                            partDescriptor = new FloorPartDescriptor(part);
                            part.save(partDescriptor, FloorPartDescriptor.guid);
                            break;
                        }
                    case ProductType.Walls:
                    case ProductType.SandWalls:
                    case ProductType.DoubleWalls:
                        {
                            var partDescriptor = part.load<WallPartDescriptor>();
                            if (!partDescriptor.isNull()) continue;

                            partDescriptor = new WallPartDescriptor(part);
                            part.save(partDescriptor, WallPartDescriptor.guid);
                            break;
                        }
                    // Any other product type only triggers a debug assertion and the part is left
                    // unchanged.
                    default:
                        ItDebug.assert(false, "Unknown type to upgrade");

                        break;
                }
            }

            return true;
        }

        /// <summary>
        /// Normalises the Diameters text of each CFS type node, and falls back to the default
        /// diameters when an entry cannot be parsed consistently.
        /// </summary>
        private bool Upgrade312(ItCfgVersion version, ItCfgNode rootNode)
        {
            if (InvalidUpgrader(version, 3, 12))
                return true;

            // A missing CFS types node makes the routine return false without changing anything.
            var nodeTypes = rootNode[formatConfigNodePath(_NodeCFSTypes)];
            if (nodeTypes.isNull())
                return false;

            var nodes = nodeTypes.children();
            foreach (var node in nodes)
            {
                // Commas become dots before parsing, so "12,5" is read as "12.5".
                var diameters = node["Diameters"].value.Replace(',', '.');
                try
                {
                    // The split uses each character of Environment.NewLine as a separator, and
                    // RemoveEmptyEntries drops the blank piece that a CR LF pair would otherwise
                    // leave.
                    var items = diameters.Split(Environment.NewLine.ToCharArray(),
                        StringSplitOptions.RemoveEmptyEntries);
                    for (var i = 0; i < items.Length; i++)
                    {
                        var value = items[i].asDoubleCfg();
                        var valueStr = value.toStringCfg();
                        // Every item must come back unchanged after parsing with asDoubleCfg and
                        // formatting with toStringCfg. Any mismatch throws, and the catch block
                        // then replaces the whole list.
                        if (items[i] != valueStr)
                            throw new InvalidOperationException();
                    }

                    // On success the same items are joined again with LocalStringSeparator instead
                    // of line breaks.
                    node["Diameters"].value = string.Join(ItConstants.LocalStringSeparator, items);
                }
                catch
                {
                    //Make some assumptions, could be rec or sq
                    node["Diameters"].value = string.Join(ItConstants.LocalStringSeparator, ItConfigCFSDefaults.GetCFSType1().Diameters.Select(x => x.toStringCfg()));
                }
            }
            // This step returns true even when some entries were reset to the defaults from
            // GetCFSType1.
            return true;
        }

        /// <summary>
        /// Update doubles walls nodes about brancing.
        /// adds percentage.
        /// </summary>
        /// <param name="version"></param>
        /// <param name="rootNode"></param>
        /// <returns></returns>
        private bool Upgrade313(ItCfgVersion version, ItCfgNode rootNode)
        {
            // Each listed wall type gets its bracing inserts percentage set to 67.0, overwriting
            // any earlier value.
            if (InvalidUpgrader(version, 3, 13))
                return true;

            Action<string> adjustBracingInsertsNode = node =>
            {
                // Solid walls sit directly under the wall node, while sandwich and double walls
                // sit under the multi-layered wall node, so the path is chosen by comparing the
                // name. A missing inserts node is skipped.
                var insertsNode = node == _NodeSolidWall
                    ? rootNode[formatConfigNodePath(_NodeWall, node, _NodeElement, _NodeBracingInserts)]
                    : rootNode[formatConfigNodePath(_NodeWall, _NodeMultiLayeredWall, node, _NodeElement, _NodeBracingInserts)];
                if (insertsNode.isNull())
                    return;

                insertsNode.forcePath(_NodePercentBracingInserts).value = 67.0.toStringCfg();

            };

            adjustBracingInsertsNode(_NodeSolidWall);
            adjustBracingInsertsNode(_NodeSandwichWall);
            adjustBracingInsertsNode(_NodeDoubleWall);

            return true;
        }

        /// <summary>
        /// Adds the UXML export node to the CAM export section.
        /// </summary>
        private bool Upgrade314(ItCfgVersion version, ItCfgNode rootNode)
        {

            if (InvalidUpgrader(version, 3, 14))
                return true;

            // Found the same way as in Upgrade38, as a sibling of the root. The result may be null
            // if the parent or the CAMExport node is missing.
            var nodeExportCam = rootNode?.parent?[_NodeCAMExport];
            AddUxmlNode(nodeExportCam);
            return true;
        }
        #endregion

    }
}
