/*
 * Builds the preset parts of a reinforcement configuration tree of ItCfgNode nodes and works out
 * the slash-separated paths used to find them again. The add* members take a parent node and write
 * child nodes for each ProductType: reinforcement types, default thickness ranges, shop-drawing,
 * bracing-insert, positioning and CAM export fields. Their names and values come from the class's
 * _Node*, _lclcfg*, _lclStr* and _cfg* members. The get*Path* methods rebuild the same layout as
 * strings: getBasePathForProduct gives a product prefix ending in "/", and the sub-path helpers
 * add the reinforcement-kind part, so the reading code and the writing code must stay in step.
 * formatConfigNodePath does all joining and keeps a single "/" between segments.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Jalranix.ZALRERIO.Reinforcement;
using Autodesk.Revit.DB;

namespace Jalranix.ZALRERIO.Config
{
    public partial class ItConfig
    {
        /// <summary>
        /// Replaces the edge reinforcement types under nodeReinfTypes. The existing children are
        /// cleared first, then four types are written in the order angle, slip-in, L-form,
        /// straight. Only the angle type depends on productType. Returns false and writes nothing
        /// when the node is null.
        /// </summary>
        public bool addEdgeReinfTypesWall(ItCfgNode nodeReinfTypes, Document doc, ProductType productType)
        {
            if (nodeReinfTypes == null)
                return false;

            // Clearing first means repeated calls leave exactly the four types written below
            // rather than adding more on each call.
            nodeReinfTypes.removeChildren();

            //angle
            var currentType = EdgeReinforcement.Angle(
                                        _lclcfgEdgeRebarAngle,
                                        productType,
                                        doc);
            currentType.writeToConfig(nodeReinfTypes);

            //slip in
            currentType = EdgeReinforcement.SlipIn(
                                        _lclcfgEdgeURebar,
                                        doc);
            currentType.writeToConfig(nodeReinfTypes);

            //L-Form
            currentType = EdgeReinforcement.LForm(
                                        _lclcfgEdgeLRebar,
                                        doc);
            currentType.writeToConfig(nodeReinfTypes);

            //straight
            currentType = EdgeReinforcement.Straight(
                                        _lclcfgEdgeRebarStraight,
                                        doc);
            currentType.writeToConfig(nodeReinfTypes);

            return true;
        }

        /// <summary>
        /// Writes the two door reinforcement types for a wall product. The switch picks the pair of
        /// type names; the pair is then passed to DoorReinforcement.Type1 and Type2, which write
        /// into nodeReinfTypes. Unlike addEdgeReinfTypesWall, this does not clear the node first.
        /// </summary>
        public bool addReinforcementTypesDoors(
            ItCfgNode nodeReinfTypes,
            Document doc,
            ProductType productType
        )
        {
            if (nodeReinfTypes == null)
                return false;

            var l1 = string.Empty;
            var l2 = string.Empty;

            switch (productType)
            {
                case ProductType.SolidWall:
                    l1 = _lclcfgWallDoorReinforcementType1;
                    l2 = _lclcfgWallDoorReinforcementType2;
                    break;

                case ProductType.SandwichWall:
                    l1 = _lclcfgSWWallDoorReinforcementType1;
                    l2 = _lclcfgSWWallDoorReinforcementType2;
                    break;

                case ProductType.DoubleWall:
                    l1 = _lclcfgDBWallDoorReinforcementType1;
                    l2 = _lclcfgDBWallDoorReinforcementType2;
                    break;

                // For a product type other than the three walls, the assert fires and l1 and l2
                // stay string.Empty, but both types are still built and written below, and the
                // method still returns true.
                default:
                    ItDebug.assert(false, productType + ": unsupported type at the moment!");
                    break;
            }

            var dt1 = DoorReinforcement.Type1(l1, doc);
            dt1.writeToConfig(nodeReinfTypes);

            var dt2 = DoorReinforcement.Type2(l2, doc);
            dt2.writeToConfig(nodeReinfTypes);

            return true;
        }

        /// <summary>
        /// Same pattern as addReinforcementTypesDoors, but for window and other opening
        /// reinforcement. It picks the per-wall pair of names and writes OpeningReinforcement Type1
        /// and then Type2 into the node.
        /// </summary>
        public bool addReinforcementTypesWindowsOpenings(
            ItCfgNode nodeReinfTypes,
            Document doc,
            ProductType productType
        )
        {
            if (nodeReinfTypes == null)
                return false;

            var l1 = string.Empty;
            var l2 = string.Empty;

            switch (productType)
            {
                case ProductType.SolidWall:
                    l1 = _lclcfgSDWOpeningReinforcementType1;
                    l2 = _lclcfgSDWOpeningReinforcementType2;
                    break;

                case ProductType.SandwichWall:
                    l1 = _lclcfgSWWOpeningReinforcementType1;
                    l2 = _lclcfgSWWOpeningReinforcementType2;
                    break;

                case ProductType.DoubleWall:
                    l1 = _lclcfgDBWOpeningReinforcementType1;
                    l2 = _lclcfgDBWOpeningReinforcementType2;
                    break;

                default:
                    ItDebug.assert(false, productType + ": unsupported type at the moment!");
                    break;
            }

            var dt1 = OpeningReinforcement.Type1(l1, doc);
            dt1.writeToConfig(nodeReinfTypes);
            // The dt1 variable is reused for the second type; each value is written before it is
            // replaced, so both types reach the config.
            dt1 = OpeningReinforcement.Type2(l2, doc);
            dt1.writeToConfig(nodeReinfTypes);

            return true;
        }

        /// <summary>
        /// Writes the two lintel reinforcement types. Double walls get girder-style types from
        /// GirderReinfType1 and 2; solid and sandwich walls get area-style types from
        /// AreaReinfType1 and 2, each with its own pair of names. Any other product type only
        /// triggers the assert, writes nothing, and the method still returns true.
        /// </summary>
        public bool addReinforcementTypesLintel(
            ItCfgNode nodeReinfTypes,
            Document doc,
            ProductType productType
        )
        {
            if (nodeReinfTypes == null)
                return false;

            // Lintel
            switch (productType)
            {
                case ProductType.DoubleWall:
                    var lg1 = LintelReinforcement.GirderReinfType1(
                        _lclStrDBWallLintelReinforcementType1,
                        doc);
                    lg1.writeToConfig(nodeReinfTypes);

                    var lg2 = LintelReinforcement.GirderReinfType2(
                        _lclStrDBWallLintelReinforcementType2,
                        doc);
                    lg2.writeToConfig(nodeReinfTypes);
                    break;

                case ProductType.SolidWall:
                    var l1 = LintelReinforcement.AreaReinfType1(
                        _lclcfgWallLintelReinforcementType1,
                        doc);
                    l1.writeToConfig(nodeReinfTypes);

                    var l2 = LintelReinforcement.AreaReinfType2(
                        _lclcfgWallLintelReinforcementType2,
                        doc);
                    l2.writeToConfig(nodeReinfTypes);
                    break;

                case ProductType.SandwichWall:
                    var lsw1 = LintelReinforcement.AreaReinfType1(
                        _lclcfgWallSWLintelReinforcementType1,
                        doc);
                    lsw1.writeToConfig(nodeReinfTypes);

                    var lsw2 = LintelReinforcement.AreaReinfType2(
                        _lclcfgWallSWLintelReinforcementType2,
                        doc);
                    lsw2.writeToConfig(nodeReinfTypes);
                    break;
                default:
                    ItDebug.assert(false, productType + ": unsupported type at the moment!");
                    break;
            }

            return true;
        }

        /// <summary>
        /// Rebuilds the hidden presets subtree that maps wall thickness ranges to default
        /// reinforcement type names. Any existing presets child is removed first, so the result
        /// never holds two preset blocks. Beneath it the method adds a wall branch (area and
        /// perimeter) and an opening branch (door, window, lintel). Each leaf gets from/to/type
        /// entries through addDefaultReinfType, with metre bounds converted by MeterToFeet.
        /// </summary>
        private void addDefaultReinfTypes(
            ItCfgNode nodeReinfTypes,
            ProductType productType)
        {
            var nodeDefReinfTypes = nodeReinfTypes[_NodePresets];

            if (nodeDefReinfTypes != null)
                nodeDefReinfTypes.remove();

            nodeDefReinfTypes = nodeReinfTypes.appendChild(_NodePresets);

            if (nodeDefReinfTypes != null)
            {
                // The whole presets block is hidden; panelName picks the UI panel for the product.
                // Products other than the three walls get an empty panel name.
                nodeDefReinfTypes.hideThisAndChildren = true;
                switch (productType)
                {
                    case ProductType.SolidWall:
                        nodeDefReinfTypes.panelName = _PanelReinfTypeDefaultSDW;
                        break;

                    case ProductType.SandwichWall:
                        nodeDefReinfTypes.panelName = _PanelReinfTypeDefaultSWW;
                        break;

                    case ProductType.DoubleWall:
                        nodeDefReinfTypes.panelName = _PanelReinfTypeDefaultDBW;
                        break;

                    default:
                        nodeDefReinfTypes.panelName = string.Empty;
                        break;
                }
                #region WALL

                var nodedefWallRT = nodeDefReinfTypes.appendChild(_NodeDefaultReinforcementTypesWall);

                if (nodedefWallRT != null)
                {
                    nodedefWallRT.hideThisAndChildren = true;
                    var nodeAreaRT = nodedefWallRT.appendChild(_NodeDefaultReinforcementTypesWallArea);

                    if (nodeAreaRT != null)
                    {
                        nodeAreaRT.hideThisAndChildren = true;
                        // The thinner range, 0.0 to 0.2 m, maps to the "2" or one-layer name, and
                        // 0.2 to 0.5 m maps to the "1" or two-layer name. For a product that is
                        // not a wall, the area node is created but stays empty.
                        switch (productType)
                        {
                            case ProductType.SolidWall:
                                addDefaultReinfType(nodeAreaRT, 0.0.MeterToFeet(), 0.2.MeterToFeet(), _lclcfgReinfTypeRebarOneLayerSDW2);
                                addDefaultReinfType(nodeAreaRT, 0.2.MeterToFeet(), 0.5.MeterToFeet(), _lclcfgReinfTypeRebarTwoLayersSDW1);
                                break;

                            case ProductType.SandwichWall:
                                addDefaultReinfType(nodeAreaRT, 0.0.MeterToFeet(), 0.2.MeterToFeet(), _lclcfgReinfTypeRebarSWW2);
                                addDefaultReinfType(nodeAreaRT, 0.2.MeterToFeet(), 0.5.MeterToFeet(), _lclcfgReinfTypeRebarSWW1);
                                break;

                            case ProductType.DoubleWall:
                                addDefaultReinfType(nodeAreaRT, 0.0.MeterToFeet(), 0.2.MeterToFeet(), _lclcfgReinfTypeRebarDBW2);
                                addDefaultReinfType(nodeAreaRT, 0.2.MeterToFeet(), 0.5.MeterToFeet(), _lclcfgReinfTypeRebarDBW1);
                                break;
                        }
                    }

                    var nodePerimeterRT = nodedefWallRT.appendChild(_NodeDefaultReinforcementTypesWallPerimeter);

                    if (nodePerimeterRT != null)
                    {
                        nodePerimeterRT.hideThisAndChildren = true;
                        // Perimeter presets use one range, 0.0 to 0.5 m, with the angle edge rebar
                        // for every product.
                        addDefaultReinfType(nodePerimeterRT, 0.0.MeterToFeet(), 0.5.MeterToFeet(), _lclcfgEdgeRebarAngle);
                    }
                }

                #endregion WALL

                #region OPENING

                var nodeOpeningRT = nodeDefReinfTypes.appendChild(_NodeDefaultReinforcementTypesOpening);

                if (nodeOpeningRT != null)
                {
                    string linetel1, linetel2, window2, window1, door2, door1;

                    // The default branch uses the solid-wall names, so any product other than
                    // double or sandwich wall, slabs included, gets solid-wall opening presets.
                    // Declaring the six strings without initial values compiles only because every
                    // branch assigns all of them.
                    switch (productType)
                    {
                        case ProductType.DoubleWall:
                            door2 = _lclcfgDBWallDoorReinforcementType2;
                            door1 = _lclcfgDBWallDoorReinforcementType1;

                            window2 = _lclcfgDBWOpeningReinforcementType2;
                            window1 = _lclcfgDBWOpeningReinforcementType1;

                            linetel1 = _lclStrDBWallLintelReinforcementType1;
                            linetel2 = _lclStrDBWallLintelReinforcementType2;

                            break;

                        case ProductType.SandwichWall:
                            door2 = _lclcfgSWWallDoorReinforcementType2;
                            door1 = _lclcfgSWWallDoorReinforcementType1;

                            window2 = _lclcfgSWWOpeningReinforcementType2;
                            window1 = _lclcfgSWWOpeningReinforcementType1;

                            linetel1 = _lclcfgWallSWLintelReinforcementType1;
                            linetel2 = _lclcfgWallSWLintelReinforcementType2;

                            break;

                        default:
                            door2 = _lclcfgWallDoorReinforcementType2;
                            door1 = _lclcfgWallDoorReinforcementType1;

                            window2 = _lclcfgSDWOpeningReinforcementType2;
                            window1 = _lclcfgSDWOpeningReinforcementType1;

                            linetel1 = _lclcfgWallLintelReinforcementType1;
                            linetel2 = _lclcfgWallLintelReinforcementType2;

                            break;
                    }

                    nodeOpeningRT.hideThisAndChildren = true;

                    var nodeDoorRT = nodeOpeningRT.appendChild(_NodeDefaultReinforcementTypesDoor);

                    if (nodeDoorRT != null)
                    {
                        nodeDoorRT.hideThisAndChildren = true;
                        // Doors and windows share the bounds 0.1–0.2 m (type 2) and 0.2–0.5 m
                        // (type 1). These bounds start at 0.1 m, not 0.0 m as the wall area ranges
                        // do.
                        addDefaultReinfType(nodeDoorRT, 0.1.MeterToFeet(), 0.2.MeterToFeet(), door2);
                        addDefaultReinfType(nodeDoorRT, 0.2.MeterToFeet(), 0.5.MeterToFeet(), door1);
                    }

                    var nodeWindowRT = nodeOpeningRT.appendChild(_NodeDefaultReinforcementTypesWindowOpening);

                    if (nodeWindowRT != null)
                    {
                        nodeWindowRT.hideThisAndChildren = true;
                        addDefaultReinfType(nodeWindowRT, 0.1.MeterToFeet(), 0.2.MeterToFeet(), window2);
                        addDefaultReinfType(nodeWindowRT, 0.2.MeterToFeet(), 0.5.MeterToFeet(), window1);
                    }

                    var nodeLINTELRT = nodeOpeningRT.appendChild(_NodeDefaultReinforcementTypesLintel);

                    if (nodeLINTELRT != null)
                    {
                        nodeLINTELRT.hideThisAndChildren = true;
                        // Lintel ranges are larger, 0.4–0.8 m and 0.8–2.0 m, and here type 1 takes
                        // the lower range, the reverse of the door and window order.
                        addDefaultReinfType(nodeLINTELRT, 0.4.MeterToFeet(), 0.8.MeterToFeet(), linetel1);
                        addDefaultReinfType(nodeLINTELRT, 0.8.MeterToFeet(), 2.0.MeterToFeet(), linetel2);
                    }
                }

                #endregion OPENING
            }
        }

        /// <summary>
        /// Appends one preset entry with three children: from, to (both written with toStringCfg)
        /// and the reinforcement type name. Each call adds a new entry even if the same range
        /// already exists. Nothing checks that dFrom is below dTo. A null parent or a failed append
        /// is skipped silently.
        /// </summary>
        public static void addDefaultReinfType(
            ItCfgNode nodeDefReinfTypes,
            double dFrom,
            double dTo,
            string sReinfType)
        {
            if (nodeDefReinfTypes != null)
            {
                var entry = nodeDefReinfTypes.appendChild(_NodeDefReinfType);

                if (entry != null)
                {
                    var from = entry.appendChild(_NodetxtcolFrom);
                    from.value = dFrom.toStringCfg();

                    var to = entry.appendChild(_NodetxtcolTo);
                    to.value = dTo.toStringCfg();

                    var type = entry.appendChild(_NodeReinfType);
                    type.value = sReinfType;
                }
            }
        }

        /// <summary>
        /// Appends a shop-drawing block under node and fills it with defaults. These are a hidden
        /// template, two dimensioning distances, empty dimension-label settings, a hidden
        /// centre-of-gravity family and the default dimension type. uiPanel becomes the block's
        /// panel name and defaults to an empty string. The same template string is stored as both
        /// family name and family type.
        /// </summary>
        private void addShopDrawingData(ItCfgNode node, string template, string uiPanel = "")
        {
            var nodeSD = node.appendChild(_NodeShopDrawing);

            if (nodeSD.isNotNull())
            {
                nodeSD.panelName = uiPanel;

                var nodeTemplate = nodeSD.appendChild(_NodeTemplate);

                if (nodeTemplate.isNotNull())
                {
                    nodeTemplate.hideThisAndChildren = true;

                    var nodefamname = nodeTemplate.appendChild(_NodeFamilyName);
                    nodefamname.value = template;

                    var nodetype = nodeTemplate.appendChild(_NodeFamilyType);
                    nodetype.value = template;
                }

                var nodedde = nodeSD.appendChild(_NodeDistanceDimensioningElement);
                // The two distances come from class constants and are written with toStringCfg,
                // the same formatting used for the other numeric config values in this file.
                nodedde.value = _ConstDistanceDimensioningElement.toStringCfg();

                var nodeddd = nodeSD.appendChild(_NodeDistanceDimensioningDimensioning);
                nodeddd.value = _ConstDistanceDimensioningDimensioning.toStringCfg();

                // Outline and extents labels are created with empty values so the nodes exist for
                // later editing.
                var nodeldo = nodeSD.appendChild(_NodeDimensionLabelOutline);
                nodeldo.value = string.Empty;

                var nodedle = nodeSD.appendChild(_NodeDimensionLabelExtents);
                nodedle.value = string.Empty;

                // Family Setting
                var nodeFamilySetting = nodeSD.appendChild(_NodeCenterOfGravityDisplayFamily);
                if (nodeFamilySetting.isNotNull())
                {
                    nodeFamilySetting.hideThisAndChildren = true;

                    var nodefamilyName = nodeFamilySetting.appendChild(_NodeFamilyName);
                    // As with the template, the centre-of-gravity family name is used for both the
                    // family name and the type name.
                    nodefamilyName.value = _lclStrCenterOfGravityFamilyName;

                    var nodetype = nodeFamilySetting.appendChild(_NodeFamilyType);
                    nodetype.value = _lclStrCenterOfGravityFamilyName;
                }

                // DefaultDimensionsType
                var nodedimType = nodeSD.appendChild(_NodeDimensionType);
                nodedimType.value = _lclStrArrowArialLineTextAbove;
            }
        }

        /// <summary>
        /// Returns the path to the reinforcement-type definitions for a product. Slab products
        /// (solid and girder) stop at the reinforcement-types node. All other products go one level
        /// deeper into _NodeDefinition. The result has no trailing "/", so getPathReinfTypes adds
        /// one before the sub-path.
        /// </summary>
        public static string getBasePathReinfTypes(ProductType productType)
        {
            if (productType == ProductType.SolidSlab || productType == ProductType.GirderSlab)
            {
                return getBasePathForProduct(productType) + formatConfigNodePath(_NodeReinforcement, _NodeReinforcementTypes);
            }
            else
            {
                return getBasePathForProduct(productType) + formatConfigNodePath(_NodeReinforcement, _NodeReinforcementTypes, _NodeDefinition);
            }
        }

        /// <summary>
        /// Maps a reinforcement kind to its sub-path under the base path from
        /// getBasePathReinfTypes. Wall and opening kinds are two segments joined by "/", while slab
        /// area is a single node name. Any kind not listed returns null, which makes
        /// getPathReinfTypes return null too.
        /// </summary>
        public static string getSubPathReinfTypes(ReinforcementType reinfType)
        {
            switch (reinfType)
            {
                case ReinforcementType.AreaReinfWall:
                    return formatConfigNodePath(_NodeReinforcementTypesWall, _NodeReinforcementTypesWallArea);

                case ReinforcementType.EdgeReinfWall:
                    return formatConfigNodePath(_NodeReinforcementTypesWall, _NodeReinforcementTypesWallEdge);

                case ReinforcementType.DoorReinf:
                    return formatConfigNodePath(_NodeReinforcementTypesOpening, _NodeReinforcementTypesDoors);

                case ReinforcementType.OpeningReinf:
                    return formatConfigNodePath(_NodeReinforcementTypesOpening, _NodeReinforcementTypesWindowsOpenings);

                case ReinforcementType.LintelReinf:
                    return formatConfigNodePath(_NodeReinforcementTypesOpening, _NodeReinforcementTypesLintel);

                case ReinforcementType.AreaReinfSlab:
                    return _NodeReinforcementTypesSlabArea;
            }

            return null;
        }

        /// <summary>
        /// Joins base path and sub-path with "/". Returns null when either part is null, which in
        /// practice comes from an unmapped reinforcement kind.
        /// </summary>
        public static string getPathReinfTypes(
            ReinforcementType reinfType,
            ProductType productType)
        {
            var basePath = getBasePathReinfTypes(productType);
            var subPath = getSubPathReinfTypes(reinfType);

            if (basePath != null && subPath != null)
            {
                return basePath + "/" + subPath;
            }

            return null;
        }

        /// <summary>
        /// Path to the presets subtree written by addDefaultReinfTypes. Unlike
        /// getBasePathReinfTypes, it uses the same layout for slabs and walls and ends below
        /// _NodePresets.
        /// </summary>
        public static string getBasePathDefReinfTypes(
            ProductType productType)
        {
            var basePath = getBasePathForProduct(productType);

            return basePath + formatConfigNodePath(_NodeReinforcement, _NodeReinforcementTypes, _NodePresets);
        }

        /// <summary>
        /// Sub-paths under the presets node. They use the _NodeDefaultReinforcementTypes* names, so
        /// they must match the children that addDefaultReinfTypes appends. An unmapped kind returns
        /// null.
        /// </summary>
        public static string getSubPathDefReinfTypes(ReinforcementType reinfType)
        {
            switch (reinfType)
            {
                case ReinforcementType.AreaReinfWall:
                    return formatConfigNodePath(_NodeDefaultReinforcementTypesWall, _NodeDefaultReinforcementTypesWallArea);

                case ReinforcementType.EdgeReinfWall:
                    return formatConfigNodePath(_NodeDefaultReinforcementTypesWall, _NodeDefaultReinforcementTypesWallPerimeter);

                case ReinforcementType.DoorReinf:
                    return formatConfigNodePath(_NodeDefaultReinforcementTypesOpening, _NodeDefaultReinforcementTypesDoor);

                case ReinforcementType.OpeningReinf:
                    return formatConfigNodePath(_NodeDefaultReinforcementTypesOpening, _NodeDefaultReinforcementTypesWindowOpening);

                case ReinforcementType.LintelReinf:
                    return formatConfigNodePath(_NodeDefaultReinforcementTypesOpening, _NodeDefaultReinforcementTypesLintel);

                case ReinforcementType.AreaReinfSlab:
                    return formatConfigNodePath(_NodeDefaultReinforcementTypesSlab, _NodeDefaultReinforcementTypesSlabArea);
            }

            return null;
        }

        /// <summary>
        /// Same null rule as getPathReinfTypes: any missing part gives null rather than a partial
        /// path.
        /// </summary>
        public static string getPathDefReinfTypes(
            ReinforcementType reinfType,
            ProductType productType)
        {
            var basePath = getBasePathDefReinfTypes(productType);
            var subPath = getSubPathDefReinfTypes(reinfType);

            if (basePath != null && subPath != null)
            {
                return basePath + "/" + subPath;
            }

            return null;
        }

        /// <summary>
        /// The product base path already ends in "/", so the splitting node name is added without a
        /// separator. For an unknown product the base is string.Empty and the result is just
        /// _NodeSplitting.
        /// </summary>
        public static string getPathSplitting(ProductType productType)
        {
            var basePath = getBasePathForProduct(productType);

            if (basePath != null)
            {
                return basePath + _NodeSplitting;
            }

            return null;
        }

        /// <summary>
        /// Removes the entry for doc from configMap, which is keyed by the Revit Document.
        /// </summary>
        public static void removeFromCache(Document doc)
        {
            configMap.Remove(doc);
        }

        /// <summary>
        /// Gives the product prefix with no leading "/" and a trailing "/"; for example, segments A
        /// and B become "A/B/". Sandwich and double walls sit one level deeper, under the
        /// multi-layered-wall node. Callers can therefore append a node name directly. Unknown
        /// products trigger the assert and get an empty string.
        /// </summary>
        public static string getBasePathForProduct(ProductType productType)
        {
            switch (productType)
            {
                case ProductType.HollowCoreSlab:
                    return formatConfigNodePath(false, true, _NodeSlab, _NodeHollowcoreSlab);

                case ProductType.SolidSlab:
                    return formatConfigNodePath(false, true, _NodeSlab, _NodeSolidSlab);

                case ProductType.GirderSlab:
                    return formatConfigNodePath(false, true, _NodeSlab, _NodeGirderSlab);

                case ProductType.SolidWall:
                    return formatConfigNodePath(false, true, _NodeWall, _NodeSolidWall);

                case ProductType.SandwichWall:
                    return formatConfigNodePath(false, true, _NodeWall, _NodeMultiLayeredWall, _NodeSandwichWall);

                case ProductType.DoubleWall:
                    return formatConfigNodePath(false, true, _NodeWall, _NodeMultiLayeredWall, _NodeDoubleWall);
            }

            ItDebug.assert(false, "ProductType: " + productType);
            return string.Empty;
        }

        /// <summary>
        /// Element-type prefixes are written as literals with a trailing "/", in the same form as
        /// getBasePathForProduct. This lets getLevelConfigForElementType append _NodePositioning
        /// directly.
        /// </summary>
        public static string getBasePathForElementType(ElementType type)
        {
            switch (type)
            {
                case ElementType.Slab:
                    return "Slab/";

                case ElementType.Wall:
                    return "Wall/";
            }

            ItDebug.assert(false, "ElementType: " + type);
            return string.Empty;
        }

        /// <summary>
        /// Looks up the splitting node for the product in doc's config and returns its child named
        /// node. Returns null when the splitting node is missing; whether the child exists is left
        /// to the indexer.
        /// </summary>
        public static ItCfgNode getSplittingNode(Document doc, ProductType productType, string node)
        {
            var splitRule = getNode(doc, getPathSplitting(productType));

            if (splitRule != null)
            {
                return splitRule[node];
            }

            return null;
        }

        /// <summary>
        /// Creates or reuses the hidden bracing-inserts node under rootNode and fills in its
        /// defaults. These are a 2.0 m distance, 67 percent, lower-edge reference, view-side
        /// placement, a nested family node, and minimum distances of 0.1 m to openings and 0.2 m to
        /// wall edges. Returns the bracing node, or null when rootNode is null.
        /// </summary>
        private ItCfgNode addBracingInsertsNode(ItCfgNode rootNode, ProductType productType)
        {
            if (rootNode.isNull())
                return null;

            string familyname;
            string familytype;

            switch (productType)
            {
                case ProductType.DoubleWall:
                    familyname = _lclStrDBWBushingFamilyName;
                    familytype = _lclStrDBWBushingFamilyType;
                    break;

                case ProductType.SandwichWall:
                    familyname = _lclStrSWWBushingFamilyName;
                    // Sandwich, solid and any other wall use the imperial family type when
                    // IsImperial is set. Double walls always use their own type name, whatever the
                    // unit system.
                    familytype = IsImperial ?
                        _cfgBushingFamilyType_US :
                        _lclStrBushingFamilyType;
                    break;

                case ProductType.SolidWall:
                    familyname = _lclStrSDWBushingFamilyName;
                    familytype = IsImperial ?
                        _cfgBushingFamilyType_US :
                        _lclStrBushingFamilyType;
                    break;

                default:
                    familyname = _lclStrSDWBushingFamilyName;
                    familytype = IsImperial ?
                        _cfgBushingFamilyType_US :
                        _lclStrBushingFamilyType;
                    break;
            }

            // forcePath reuses existing nodes, so calling this again overwrites the values instead
            // of adding duplicate nodes.
            var biParends = rootNode.forcePath(_NodeBracingInserts);

            if (biParends != null)
            {
                biParends.hideThisAndChildren = true;

                var entryBI = biParends.forcePath(_NodeDistanceBracingInserts);
                entryBI.value = 2.0.MeterToFeet().toStringCfg();

                entryBI = biParends.forcePath(_NodePercentBracingInserts);
                entryBI.value = 67.0.toStringCfg();

                entryBI = biParends.forcePath(_NodeDistanceBracingInsertsTo);
                entryBI.value = DistanceBracingInsertToLowerEdge;

                entryBI = biParends.forcePath(_NodePositionBracingInserts);
                entryBI.value = PlaceOnViewSide;

                // The family settings go in a child with the same name as the parent,
                // _NodeBracingInserts nested inside itself.
                var famparent = biParends.forcePath(_NodeBracingInserts);

                if (famparent != null)
                {
                    famparent.hideThisAndChildren = true;

                    var familyNameNode = famparent.forcePath(_NodeFamilyName);
                    familyNameNode.value = familyname;

                    var familyTypeNode = famparent.forcePath(_NodeFamilyType);
                    familyTypeNode.value = familytype;
                }

                //default values
                entryBI = biParends.appendChild(_NodeMinDistanceInPercent);
                entryBI.valueAsBool = false;

                entryBI = biParends.forcePath(_NodeMinDistanceBracingToOpening);
                entryBI.value = 0.1.MeterToFeet().toStringCfg();

                entryBI = biParends.forcePath(_NodeMinDistanceBracingToWallEdge);
                entryBI.value = 0.2.MeterToFeet().toStringCfg();
            }

            return biParends;
        }

        /// <summary>
        /// Adds two visible panels under node: built-in-part annotations, whose children come from
        /// addAnnotationNodesToBIPAnnotationNode, and an empty dimensioning panel. Returns at once
        /// if node is null.
        /// </summary>
        private void addBuiltInPartData(ItCfgNode node)
        {
            if (node.isNull())
                return;

            var bipA = node.appendChild(_NodeBuiltInPartAnnotations);

            if (bipA.isNotNull())
            {
                bipA.panelName = _PanelBuiltInPartsAnnotation;
                bipA.hideThisAndChildren = false;
                addAnnotationNodesToBIPAnnotationNode(bipA);
            }

            var bipAD = node.appendChild(_NodeDimensioning);

            if (bipAD.isNotNull())
            {
                bipAD.panelName = _PanelBuiltInPartsDimensioning;
                bipAD.hideThisAndChildren = false;
            }
        }

        /// <summary>
        /// Hides the CFS-types node and writes the first default CFS type from ItConfigCFSDefaults
        /// into it.
        /// </summary>
        private void addCFSTypes(ItCfgNode nodeCFSTypes)
        {
            if (nodeCFSTypes.isNull())
                return;

            nodeCFSTypes.hideThisAndChildren = true;

            var cfsCt = ItConfigCFSDefaults.GetCFSType1();
            cfsCt.WriteTo(nodeCFSTypes).isNull();
        }

        /// <summary>
        /// Ensures a hidden positioning node exists and gives it a default level entry (the first
        /// level at elevation 0 m, start number 1). Through addPositioningEntry it updates that
        /// entry if the level is already there.
        /// </summary>
        private void addPositioningToComponentType(ItCfgNode node)
        {
            if (node.isNull())
                return;

            var posNodeC = node.forcePath(_NodePositioning);

            if (posNodeC != null)
            {
                posNodeC.hideThisAndChildren = true;
                addPositioningEntry(posNodeC, _lclStrlevel1, 0.0.MeterToFeet(), 1);
            }
        }

        /// <summary>
        /// Ensures a hidden positioning node and sets its unique-positioning flag, which is true
        /// unless a caller passes false.
        /// </summary>
        private void addPositioningToElementType(ItCfgNode node, bool value = true)
        {
            var nodePos = node.forcePath(_NodePositioning);
            if (nodePos != null)
            {
                nodePos.hideThisAndChildren = true;
                var nodePosUni = nodePos.forcePath(_NodeUniquePositioning);
                nodePosUni.valueAsBool = value;
            }
        }

        /// <summary>
        /// Adds or updates the positioning entry for level: the first existing entry whose level
        /// child equals level is reused, otherwise a new entry is appended. Elevation and start
        /// number are then overwritten with forcePath. For example, calling it twice for the same
        /// level with start numbers 1 and then 5 leaves one entry holding 5.
        /// </summary>
        public static void addPositioningEntry(
            ItCfgNode node,
            string level,
            double elevation,
            int startPosNo
        )
        {
            if (node.isNull())
                return;

            var items = node.getNamedChildren(_NodeEntry);
            // Entries without a level child are skipped by the null check instead of throwing.
            var nodeEntry = items.FirstOrDefault(entry => entry[_NodeLevel] != null && entry[_NodeLevel].value == level);
            nodeEntry = nodeEntry ?? node.appendChild(_NodeEntry);

            if (nodeEntry != null)
            {
                var nlevel = nodeEntry.forcePath(_NodeLevel);
                nlevel.value = level;

                var nelevation = nodeEntry.forcePath(_NodeElevation);
                nelevation.valueAsDouble = elevation;

                var startNumber = nodeEntry.forcePath(_NodeStartPositionNumber);
                startNumber.valueAsInt = startPosNo;
            }
        }

        /// <summary>
        /// Lays out the PXML export fields: the common fields, drawing author and revision, generic
        /// info 13 to 20, delivery date and a comment. It then sets the default file-name rule.
        /// </summary>
        private static void AddPXMLFields(
            ItCfgNode pxml
        )
        {
            AddCAMFieldsForAllFormats(pxml);
            AddCAMFieldsForDrawingData(pxml);
            pxml.appendChild(_NodeCAMGenericInfo13);
            pxml.appendChild(_NodeCAMGenericInfo14);
            pxml.appendChild(_NodeCAMGenericInfo15);
            pxml.appendChild(_NodeCAMGenericInfo16);
            pxml.appendChild(_NodeCAMGenericInfo17);
            pxml.appendChild(_NodeCAMGenericInfo18);
            pxml.appendChild(_NodeCAMGenericInfo19);
            pxml.appendChild(_NodeCAMGenericInfo20);
            pxml.appendChild(_NodeCAMDeliveryDate);
            pxml.appendChild(_NodeCAMCommentPxml);
            // The indexer only finds this node because AddCAMFieldsForAllFormats appended it
            // above, so this line must stay after that call.
            pxml[_NodeCAMFileNameRules].value = _DefaultFileNameRulePXML;
        }

        /// <summary>
        /// Unitechnik 6.0 layout: the common fields plus drawing data, with the Unitechnik
        /// file-name rule. The order matters for the same reason as in AddPXMLFields.
        /// </summary>
        private static void AddUni60Fields(ItCfgNode parent)
        {
            AddCAMFieldsForAllFormats(parent);
            AddCAMFieldsForDrawingData(parent);
            parent[_NodeCAMFileNameRules].value = _DefaultFileNameRuleUnitechnik;
        }

        /// <summary>
        /// UXML layout: the same fields as Unitechnik 6.0 but with its own default file-name rule.
        /// </summary>
        private static void AddUXMLFields(
            ItCfgNode parent
        )
        {
            AddCAMFieldsForAllFormats(parent);
            AddCAMFieldsForDrawingData(parent);
            parent[_NodeCAMFileNameRules].value = _DefaultFileNameRuleUXML;
        }

        /// <summary>
        /// Appends empty drawing author and revision nodes; only the PXML, Uni60 and UXML layouts
        /// call this.
        /// </summary>
        private static void AddCAMFieldsForDrawingData(
            ItCfgNode parent
        )
        {
            parent.appendChild(_NodeCAMDrawingAuthor);
            parent.appendChild(_NodeCAMDrawingRevision);
        }

        /// <summary>
        /// Unitechnik 5.2 layout: only the common fields, without drawing author or revision, but
        /// with the same file-name rule as 6.0.
        /// </summary>
        private static void AddUni52Fields(ItCfgNode parent)
        {
            AddCAMFieldsForAllFormats(parent);
            parent[_NodeCAMFileNameRules].value = _DefaultFileNameRuleUnitechnik;
        }

        /// <summary>
        /// Common CAM block shared by every format: general fields, a four-line project
        /// description, two addresses (building site and owner) and an empty file-name-rule node.
        /// The callers fill in that last node afterwards.
        /// </summary>
        private static void AddCAMFieldsForAllFormats(ItCfgNode parent)
        {
            AddGeneralCAMFields(parent);
            AddProjectDescription(parent);
            AddAddress(parent, _NodeCAMBuildingSite);
            AddAddress(parent, _NodeCAMBuildingOwner);
            parent.appendChild(_NodeCAMFileNameRules);
        }

        /// <summary>
        /// Appends empty order, storey, component, drawing-number and drawing-date nodes; values
        /// are left for the user.
        /// </summary>
        private static void AddGeneralCAMFields(ItCfgNode parent)
        {
            parent.appendChild(_NodeCAMOrderNumber);
            parent.appendChild(_NodeCAMStorey);
            parent.appendChild(_NodeCAMComponent);
            parent.appendChild(_NodeCAMDrawingNumber);
            parent.appendChild(_NodeCAMDrawingDate);
        }

        private static void AddProjectDescription(ItCfgNode parent)
        {
            var projDesc = parent.appendChild(_NodeCAMProjectDescription);
            projDesc.appendChild(_NodeCAMLine1);
            projDesc.appendChild(_NodeCAMLine2);
            projDesc.appendChild(_NodeCAMLine3);
            projDesc.appendChild(_NodeCAMLine4);
        }

        /// <summary>
        /// Appends an address node with the given name and empty name, street, post-code and place
        /// children. The parameter is used for the building owner too, not just the building site.
        /// </summary>
        private static void AddAddress(ItCfgNode parent, string buildingsite)
        {
            var address = parent.appendChild(buildingsite);
            address.appendChild("Name");
            address.appendChild(_NodeCAMAddressStreet);
            address.appendChild(_NodeCAMAddressPostCode);
            address.appendChild(_NodeCAMAddressPlace);
        }

        /// <summary>
        /// Product base path plus the shop-drawing node; the base already ends in "/", so no
        /// separator is added.
        /// </summary>
        public static string getShopDrawingPathForProduct(ProductType pGr)
        {
            var basePath = getBasePathForProduct(pGr);
            return basePath + _NodeShopDrawing;
        }

        /// <summary>
        /// Reads the positioning entries under the element-type prefix (for example "Wall/" +
        /// _NodePositioning). Each entry becomes a tuple of level name, elevation and start number,
        /// in the order the entries are stored.
        /// </summary>
        public static List<Tuple<string, double, int>> getLevelConfigForElementType(ItCfgNode rootnode, ElementType art)
        {
            try
            {
                var nodeEntryLevels = rootnode[getBasePathForElementType(art) + _NodePositioning];
                // Returns an empty list when the positioning node is missing.
                if (nodeEntryLevels.isNotNull())
                {
                    var nodeEntryLevelst = nodeEntryLevels.getNamedChildren(_NodeEntry);

                    // The chained Selects amount to a single projection per entry. An entry
                    // missing any of the three children makes the lookup throw, and the catch
                    // below turns that into an empty list for the whole call.
                    var levels = nodeEntryLevelst.Select(cfgEntry => new { cfgEntry, level = cfgEntry[_NodeLevel].value })
                                                    .Select(a => new { a.cfgEntry, a.level, elevation = a.cfgEntry[_NodeElevation].valueAsDouble })
                                                    .Select(a => new { a.cfgEntry, a.level, a.elevation, startnumber = a.cfgEntry[_NodeStartPositionNumber].valueAsInt })
                                                    .Select(a => new Tuple<string, double, int>(a.level, a.elevation, a.startnumber))
                                                    .ToList();

                    return levels;
                }
            }
            catch (Exception)
            {
            }

            return new List<Tuple<string, double, int>>();
        }

        /// <summary>
        /// Returns the configured text for one annotation type from rootNode. It gives string.Empty
        /// for a null root, for AnnotationType.None, for a type with no path, and for a missing
        /// node.
        /// </summary>
        public static string getAnnotationString(ItCfgNode rootNode, AnnotationType annotationType)
        {
            // In debug builds the assert reports a null root; the check below still guards release
            // builds.
            ItDebug.assert(rootNode != null, "rootNode must not be null, in: ");
            if (rootNode == null || annotationType == AnnotationType.None)
            {
                return string.Empty;
            }

            var outputStr = string.Empty;
            var annotationPath = getAnnotationPath(annotationType);
            if (!string.IsNullOrEmpty(annotationPath))
            {
                var node = rootNode[annotationPath];
                if (node != null)
                {
                    outputStr = node.value;
                }
            }
            return outputStr;
        }

        /// <summary>
        /// Builds "BuiltInParts-annotations/" style paths. The base is formatted with a trailing
        /// "/" so each face or shell node name can be appended directly. Unlisted types return
        /// string.Empty, which getAnnotationString treats as "no annotation".
        /// </summary>
        private static string getAnnotationPath(AnnotationType annotationType)
        {
            var basePath = formatConfigNodePath(false, true, _NodeBuiltInParts, _NodeBuiltInPartAnnotations);
            switch (annotationType)
            {
                case AnnotationType.NearFace:
                    return basePath + _NodeNearFace;

                case AnnotationType.FarFace:
                    return basePath + _NodeFarFace;

                case AnnotationType.FirstShell:
                    return basePath + _NodeFirstShell;

                case AnnotationType.SecondShell:
                    return basePath + _NodeSecondShell;
            }

            return string.Empty;
        }

        /// <summary>
        /// Joins segments with single "/" separators: null or empty segments are skipped, and no
        /// "/" is added after a segment that already ends with one. For example, ("A", "", "B/",
        /// "C") becomes "A", then "A/B/", then "A/B/C". No leading or trailing slash is added. Each
        /// argument is cast to string in the foreach, so passing a non-string value throws
        /// InvalidCastException.
        /// </summary>
        public static string formatConfigNodePath(params object[] nodes)
        {
            var path = string.Empty;

            if (!nodes.any())
                return path;

            foreach (string node in nodes)
            {
                if (!string.IsNullOrEmpty(node))
                {
                    if (!path.EndsWith("/") && !string.IsNullOrEmpty(path))
                        path += "/";

                    path += node;
                }
            }

            return path;
        }

        /// <summary>
        /// Overload that wraps the joined path with an optional leading and trailing "/". For
        /// example, (false, true, "A", "B") gives "A/B/". It is chosen whenever the first two
        /// arguments are bools; calls that start with strings bind to the params-only overload
        /// above.
        /// </summary>
        public static string formatConfigNodePath(bool addPrefix, bool addSufix, params object[] nodes)
        {
            var path = string.Empty;

            // With no segments at all the result is empty even if a prefix or suffix was asked
            // for.
            if (!nodes.any())
                return path;

            if (addPrefix)
                path += "/";

            path += formatConfigNodePath(nodes);

            if (addSufix)
                path += "/";

            return path;
        }
    }
}
