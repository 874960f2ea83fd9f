/*
 * Builds the default configuration subtrees for solid, sandwich and double walls, solid and girder
 * slabs, and hollow-core slab splitting by appending named ItCfgNode children and giving them
 * default values. Each product kind has its own builders for the element, splitting and
 * reinforcement parts; each takes a parent node and appends one group beneath it. Most lengths are
 * written in meters, passed through MeterToFeet and then stored as strings by toStringCfg, while
 * IsImperial switches some literals and family types to alternative values. The reinforcement
 * builders share two routines, addConfigReinforcement for walls and addConfigReinforcementSlab for
 * slabs. Each clears the node, sets a panel name chosen by ProductType and reaches the per-product
 * type writers through addAreaReinforcementTypes, using LocalDocument.
 */
using System;

using Jalranix.ZALRERIO.Config;
using Jalranix.ZALRERIO.Reinforcement;

using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
// The following using directive is for conversions.
namespace Jalranix.ZALRERIO.Config
{
    /// <summary>
    /// Standard configuration for elements and splitting of base elements ITBS.
    /// </summary>
    public partial class ItConfig
    {
        #region SDW - Solid Wall
        #region (New Configuration)
        /// <summary>
        /// Appends the element group for the solid wall under the given node and fills it, in
        /// order, with lifter limits, the lifter family, bracing inserts, connection families and
        /// positioning, all tied to the _PanelSDWElement panel. Group nodes are null-checked before
        /// use, while leaf values are assigned directly on the node that appendChild returns.
        /// </summary>
        private void addElementData_SDW(ItCfgNode node)
        {
            ItCfgNode nodeElement = node.appendChild( _NodeElement );
            if( nodeElement != null )
            {
                nodeElement.panelName = _PanelSDWElement;
                ItCfgNode nodeLifters = nodeElement.appendChild( _NodeLifters );
                if( nodeLifters != null )
                {
                    // The lifter group and everything under it is flagged hidden; the same flag is
                    // set on nearly every group node built in this file.
                    nodeLifters.hideThisAndChildren = true;
                    // Distances are given in meters and converted by MeterToFeet before
                    // formatting. For example, the 5.0 m side-lifter height further down is stored
                    // as roughly 16.4. The 4000.0 weight limit is stored as a plain number with no
                    // conversion.
                    nodeLifters.appendChild( _NodeMinDistanceLifterEdge ).value = 0.2.MeterToFeet().toStringCfg();
                    nodeLifters.appendChild( _NodeMinDistanceLifterOpening ).value = 0.2.MeterToFeet().toStringCfg();
                    nodeLifters.appendChild( _NodeMaxWeightPerLifter ).value = 4000.0.toStringCfg();
                    nodeLifters.appendChild( _NodeMaxDistanceLifterLifter ).value = 0.8.MeterToFeet().toStringCfg();
                    nodeLifters.appendChild( _NodeSideLiftersMinimumHeight ).value = 5.0.MeterToFeet().toStringCfg();

                    // A second node under the lifter group reuses the key _NodeLifters. It carries
                    // the lifter family name and type, not the distance and weight limits set on
                    // its parent.
                    ItCfgNode nodeElementLifter = nodeLifters.appendChild( _NodeLifters );
                    if( nodeElementLifter != null )
                    {
                        nodeElementLifter.hideThisAndChildren = true;
                        nodeElementLifter.appendChild( _NodeFamilyName ).value = _lclStrSolidWallLifter;
                        nodeElementLifter.appendChild( _NodeFamilyType ).value = _lclStrWallLifterType;
                    }

                    // The standard lifter positions are stored as integers through valueAsInt, not
                    // as formatted strings: 25 for the two-lifter case, and 10 and 26 for the two
                    // values of the four-lifter case. They are appended after the nested lifter
                    // family node.
                    nodeLifters.appendChild( _NodeStandardPosition2Lifters ).valueAsInt = 25;
                    nodeLifters.appendChild( _NodeStandardPosition4LiftersFirst ).valueAsInt = 10;
                    nodeLifters.appendChild( _NodeStandardPosition4LiftersSecond ).valueAsInt = 26;
                }

                // Bracing inserts come from a shared helper keyed by ProductType.WS. Its returned
                // node is not used here, whereas the double wall appends an extra setting to it.
                addBracingInsertsNode( nodeElement, ProductType.WS );

                // add node connections...
                ItCfgNode nodeConnections = nodeElement.appendChild( _NodeConnections );
                if( nodeConnections != null )
                {
                    nodeConnections.hideThisAndChildren = true;

                    // The frontal and side connection nodes receive identical family names and
                    // identical imperial or metric family types. A default changed in one of them
                    // is not carried over to the other.
                    ItCfgNode nodeFrontalType = nodeConnections.appendChild( _NodeProfileFrontalConnection );
                    if( nodeFrontalType != null )
                    {
                        nodeFrontalType.hideThisAndChildren = true;
                        nodeFrontalType.appendChild( _NodeFamilyName ).value = _lclStrSDWConnection;
                        // Only the family type depends on IsImperial; the family name is the same
                        // in both unit systems.
                        nodeFrontalType.appendChild( _NodeFamilyType ).value = (this.IsImperial) ? _cfgConnectionFamType_US : _lclStrWallConnectionType;
                    }

                    ItCfgNode nodeSideType = nodeConnections.appendChild( _NodeProfileSideConnection );
                    if( nodeSideType != null )
                    {
                        nodeSideType.hideThisAndChildren = true;
                        nodeSideType.appendChild( _NodeFamilyName ).value = _lclStrSDWConnection;
                        nodeSideType.appendChild( _NodeFamilyType ).value = (this.IsImperial) ? _cfgConnectionFamType_US : _lclStrWallConnectionType;
                    }

                    // The T-connection has its own family name and its own pair of types,
                    // _cfgTConnectionFamType_US in imperial mode and _lclStrWallTConnectionType
                    // otherwise.
                    ItCfgNode nodeTType = nodeConnections.appendChild( _NodeProfileTConnection );
                    if( nodeTType != null )
                    {
                        nodeTType.hideThisAndChildren = true;
                        nodeTType.appendChild( _NodeFamilyName ).value = _lclStrSDW_TConnection;
                        nodeTType.appendChild( _NodeFamilyType ).value = (this.IsImperial) ? _cfgTConnectionFamType_US : _lclStrWallTConnectionType;
                    }

                    // The horizontal profile has no imperial branch; the same family name and type
                    // are written in both unit systems.
                    ItCfgNode nodeHorizType = nodeConnections.appendChild( _NodeProfileHorizontal );
                    if( nodeHorizType != null )
                    {
                        nodeHorizType.hideThisAndChildren = true;
                        nodeHorizType.appendChild( _NodeFamilyName ).value = _lclStrWallHorizProfile;
                        nodeHorizType.appendChild( _NodeFamilyType ).value = _lclStrWallHorizProfileType;
                    }

                    // The noose family name is specific to the solid wall, while its type follows
                    // the same IsImperial choice as the connections.
                    ItCfgNode nodeNoosesType = nodeConnections.appendChild( _NodeNooses );
                    if( nodeNoosesType != null )
                    {
                        nodeNoosesType.hideThisAndChildren = true;
                        nodeNoosesType.appendChild( _NodeFamilyName ).value = _lclSDWStrNoose;
                        nodeNoosesType.appendChild( _NodeFamilyType ).value = (this.IsImperial) ? _cfgNoosesFamilyType_US : _lclStrNooseType;
                    }

                    // The cast-in plate family name (_lclStrAnchorPlateSD) is specific to the
                    // solid wall; the type _lclStrAnchorPlateType is shared with the sandwich
                    // wall.
                    ItCfgNode nodeCastInPlateType = nodeConnections.appendChild( _NodeCastInPlates );
                    if( nodeCastInPlateType != null )
                    {
                        nodeCastInPlateType.hideThisAndChildren = true;
                        nodeCastInPlateType.appendChild( _NodeFamilyName ).value = _lclStrAnchorPlateSD;
                        nodeCastInPlateType.appendChild( _NodeFamilyType ).value = _lclStrAnchorPlateType;
                    }
                }

                // Positioning is appended last with the flag true, so its children follow the
                // lifter, bracing and connection groups inside the element node.
                addPositioningToElementType( nodeElement, true );
            }

        }
        /// <summary>
        /// Appends the solid-wall splitting group with limits on length, height, distance to
        /// openings, weight, gaps and profile overlap, shown on the _PanelSDWSplitting panel.
        /// </summary>
        private void addSplittingData_SDW(ItCfgNode node)
        {
            ItCfgNode nodeSplitting = node.appendChild( _NodeSplitting );
            if( nodeSplitting != null )
            {
                nodeSplitting.panelName = _PanelSDWSplitting;
                // In imperial mode the minimum is the literal 1.66666667, stored as is without
                // MeterToFeet. In metric mode 0.5 m is converted. The same pattern repeats for
                // minimum height and minimum distance to openings.
                nodeSplitting.appendChild( _NodeMinWallLength ).value = (this.IsImperial) ? 1.66666667.toStringCfg() : 0.5.MeterToFeet().toStringCfg();
                // The maximum length and height come from _cfgWallMaxLengthtUS and
                // _cfgWallMaxHeightUS in imperial mode, and from 8.0 m and 3.0 m otherwise.
                nodeSplitting.appendChild( _NodeMaxWallLength ).value = (this.IsImperial) ? _cfgWallMaxLengthtUS.toStringCfg() : 8.0.MeterToFeet().toStringCfg();
                nodeSplitting.appendChild( _NodeMinWallHeight ).value = (this.IsImperial) ? 1.66666667.toStringCfg() : 0.5.MeterToFeet().toStringCfg();
                nodeSplitting.appendChild( _NodeMaxWallHeight ).value = (this.IsImperial) ? _cfgWallMaxHeightUS.toStringCfg() : 3.0.MeterToFeet().toStringCfg();
                nodeSplitting.appendChild( _NodeMinDistanceToOpenings ).value = (this.IsImperial) ? 1.66666667.toStringCfg() : 0.5.MeterToFeet().toStringCfg();
                // The weight limit, the gaps and the profile overlap ignore IsImperial. The gaps
                // are always converted from 0.02 m and the overlap from 0.1 m.
                nodeSplitting.appendChild( _NodeMaxWeight ).value = 12000.0.toStringCfg();
                nodeSplitting.appendChild( _NodeGapHeight ).value = 0.02.MeterToFeet().toStringCfg();
                nodeSplitting.appendChild( _NodeGapWidth ).value = 0.02.MeterToFeet().toStringCfg();
                nodeSplitting.appendChild( _NodeOverlappingHeightProfile ).value = 0.1.MeterToFeet().toStringCfg();
            }
        }
        /// <summary>
        /// Appends the reinforcement group and delegates to addConfigReinforcement with
        /// ProductType.WS. That call clears the group, names its panel _PanelSDWReinforcementTypes
        /// and fills in area, edge, opening and default types.
        /// </summary>
        private void addReinfData_SDW(ItCfgNode node)
        {
            ItCfgNode nodeReinforcement = node.appendChild( _NodeReinforcement );
            if( nodeReinforcement != null )
            {
                addConfigReinforcement( nodeReinforcement, ProductType.WS );
            }
        }
        #endregion
        #endregion

        #region SWW - Sandwich Wall
        #region (New Configuration)
        /// <summary>
        /// Builds the sandwich-wall element group with the same layout and numbers as the solid
        /// wall. It differs in the panel name, the lifter family, the connection, T-connection and
        /// noose family names, the anchor plate family, and the ProductType.SW passed for bracing.
        /// </summary>
        private void addElementData_SWW(ItCfgNode node)
        {
            ItCfgNode nodeElement = node.appendChild( _NodeElement );
            if( nodeElement != null )
            {
                nodeElement.panelName = _PanelSWWElement;
                ItCfgNode nodeLifters = nodeElement.appendChild( _NodeLifters );
                if( nodeLifters != null )
                {
                    nodeLifters.hideThisAndChildren = true;
                    nodeLifters.appendChild( _NodeMinDistanceLifterEdge ).value = 0.2.MeterToFeet().toStringCfg();
                    nodeLifters.appendChild( _NodeMinDistanceLifterOpening ).value = 0.2.MeterToFeet().toStringCfg();
                    nodeLifters.appendChild( _NodeMaxWeightPerLifter ).value = 4000.0.toStringCfg();
                    nodeLifters.appendChild( _NodeMaxDistanceLifterLifter ).value = 0.8.MeterToFeet().toStringCfg();
                    // The lifter limits and the standard positions below them match the solid-wall
                    // values exactly.
                    nodeLifters.appendChild(_NodeSideLiftersMinimumHeight).value = 5.0.MeterToFeet().toStringCfg();

                    ItCfgNode nodeElementLifter = nodeLifters.appendChild( _NodeLifters );
                    if( nodeElementLifter != null )
                    {
                        nodeElementLifter.hideThisAndChildren = true;
                        nodeElementLifter.appendChild( _NodeFamilyName ).value = _lclStrSandwichWallLifter;
                        nodeElementLifter.appendChild( _NodeFamilyType ).value = _lclStrWallLifterType;
                    }

                    nodeLifters.appendChild( _NodeStandardPosition2Lifters ).valueAsInt = 25;
                    nodeLifters.appendChild( _NodeStandardPosition4LiftersFirst ).valueAsInt = 10;
                    nodeLifters.appendChild( _NodeStandardPosition4LiftersSecond ).valueAsInt = 26;
                }

                // Bracing is added for ProductType.SW and its returned node is discarded.
                addBracingInsertsNode( nodeElement, ProductType.SW );

                // add node connections...
                ItCfgNode nodeConnections = nodeElement.appendChild( _NodeConnections );
                if( nodeConnections != null )
                {
                    nodeConnections.hideThisAndChildren = true;

                    // The frontal and side connections share _lclStrSWWConnection as their family
                    // name, and their types follow the same IsImperial choice as in the solid
                    // wall.
                    ItCfgNode nodeFrontalType = nodeConnections.appendChild( _NodeProfileFrontalConnection );
                    if( nodeFrontalType != null )
                    {
                        nodeFrontalType.hideThisAndChildren = true;
                        nodeFrontalType.appendChild( _NodeFamilyName ).value = _lclStrSWWConnection;
                        nodeFrontalType.appendChild( _NodeFamilyType ).value = (this.IsImperial) ? _cfgConnectionFamType_US : _lclStrWallConnectionType;
                    }

                    ItCfgNode nodeSideType = nodeConnections.appendChild( _NodeProfileSideConnection );
                    if( nodeSideType != null )
                    {
                        nodeSideType.hideThisAndChildren = true;
                        nodeSideType.appendChild( _NodeFamilyName ).value = _lclStrSWWConnection;
                        nodeSideType.appendChild( _NodeFamilyType ).value = (this.IsImperial) ? _cfgConnectionFamType_US : _lclStrWallConnectionType;
                    }

                    ItCfgNode nodeTType = nodeConnections.appendChild( _NodeProfileTConnection );
                    if( nodeTType != null )
                    {
                        nodeTType.hideThisAndChildren = true;
                        nodeTType.appendChild( _NodeFamilyName ).value = _lclStrSWW_TConnection;
                        nodeTType.appendChild( _NodeFamilyType ).value = (this.IsImperial) ? _cfgTConnectionFamType_US : _lclStrWallTConnectionType;
                    }

                    // The horizontal profile family and type are the same constants the solid wall
                    // uses, with no unit-dependent branch.
                    ItCfgNode nodeHorizType = nodeConnections.appendChild( _NodeProfileHorizontal );
                    if( nodeHorizType != null )
                    {
                        nodeHorizType.hideThisAndChildren = true;
                        nodeHorizType.appendChild( _NodeFamilyName ).value = _lclStrWallHorizProfile;
                        nodeHorizType.appendChild( _NodeFamilyType ).value = _lclStrWallHorizProfileType;
                    }

                    ItCfgNode nodeNoosesType = nodeConnections.appendChild( _NodeNooses );
                    if( nodeNoosesType != null )
                    {
                        nodeNoosesType.hideThisAndChildren = true;
                        nodeNoosesType.appendChild( _NodeFamilyName ).value = _lclSWWStrNoose;
                        nodeNoosesType.appendChild( _NodeFamilyType ).value = (this.IsImperial) ? _cfgNoosesFamilyType_US : _lclStrNooseType;
                    }

                    ItCfgNode nodeCastInPlateType = nodeConnections.appendChild( _NodeCastInPlates );
                    if( nodeCastInPlateType != null )
                    {
                        nodeCastInPlateType.hideThisAndChildren = true;
                        nodeCastInPlateType.appendChild( _NodeFamilyName ).value = _lclStrAnchorPlateSW;
                        nodeCastInPlateType.appendChild( _NodeFamilyType ).value = _lclStrAnchorPlateType;
                    }
                }

                // Positioning is appended last with the flag true, matching the other wall types.
                addPositioningToElementType( nodeElement, true );

            }

        }
        /// <summary>
        /// Appends the sandwich-wall splitting group. It differs from the solid wall only in the
        /// metric minimum length and height and in the weight limit.
        /// </summary>
        private void addSplittingData_SWW(ItCfgNode node)
        {
            ItCfgNode nodeSplitting = node.appendChild( _NodeSplitting );
            if( nodeSplitting != null )
            {
                nodeSplitting.panelName = _PanelSWWSplitting;
                // The metric minimum length and height are 0.365 m instead of 0.5 m, while the
                // minimum distance to openings below stays at 0.5 m. The imperial literals are the
                // same as for the solid wall.
                nodeSplitting.appendChild( _NodeMinWallLength ).value = (this.IsImperial) ? 1.66666667.toStringCfg() : 0.365.MeterToFeet().toStringCfg();
                nodeSplitting.appendChild( _NodeMaxWallLength ).value = (this.IsImperial) ? _cfgWallMaxLengthtUS.toStringCfg() : 8.0.MeterToFeet().toStringCfg();
                nodeSplitting.appendChild( _NodeMinWallHeight ).value = (this.IsImperial) ? 1.66666667.toStringCfg() : 0.365.MeterToFeet().toStringCfg();
                nodeSplitting.appendChild( _NodeMaxWallHeight ).value = (this.IsImperial) ? _cfgWallMaxHeightUS.toStringCfg() : 3.0.MeterToFeet().toStringCfg();
                nodeSplitting.appendChild( _NodeMinDistanceToOpenings ).value = (this.IsImperial) ? 1.66666667.toStringCfg() : 0.5.MeterToFeet().toStringCfg();
                // The weight limit is 8000.0 here, against 12000.0 for the solid and double walls.
                nodeSplitting.appendChild( _NodeMaxWeight ).value = 8000.0.toStringCfg();
                nodeSplitting.appendChild( _NodeGapHeight ).value = 0.02.MeterToFeet().toStringCfg();
                nodeSplitting.appendChild( _NodeGapWidth ).value = 0.02.MeterToFeet().toStringCfg();
                nodeSplitting.appendChild( _NodeOverlappingHeightProfile ).value = 0.1.MeterToFeet().toStringCfg();
            }
        }
        /// <summary>
        /// Delegates with ProductType.SW, which selects _PanelSWWReinforcementTypes and the
        /// sandwich-wall area types.
        /// </summary>
        private void addReinfData_SWW(ItCfgNode node)
        {
            ItCfgNode nodeReinforcement = node.appendChild( _NodeReinforcement );
            if( nodeReinforcement != null )
            {
                addConfigReinforcement( nodeReinforcement, ProductType.SW );
            }
        }
        #endregion
        #endregion

        #region DBW - Double Wall
        #region (New Configuration)
        /// <summary>
        /// Builds the double-wall element group. The lifter family and type are both specific to
        /// the double wall, and the connections group holds flags and a length rather than family
        /// nodes.
        /// </summary>
        private void addElementData_DBW(ItCfgNode node)
        {
            ItCfgNode nodeElement = node.appendChild(_NodeElement);
            if (nodeElement != null)
            {
                nodeElement.panelName = _PanelDBWElement;
                ItCfgNode nodeLifters = nodeElement.appendChild(_NodeLifters);
                if (nodeLifters != null)
                {
                    nodeLifters.hideThisAndChildren = true;
                    nodeLifters.appendChild(_NodeMinDistanceLifterEdge).value = 0.2.MeterToFeet().toStringCfg();
                    nodeLifters.appendChild(_NodeMinDistanceLifterOpening).value = 0.2.MeterToFeet().toStringCfg();
                    nodeLifters.appendChild(_NodeMaxWeightPerLifter).value = 4000.0.toStringCfg();
                    nodeLifters.appendChild(_NodeMaxDistanceLifterLifter).value = 0.8.MeterToFeet().toStringCfg();
                    nodeLifters.appendChild(_NodeSideLiftersMinimumHeight).value = 5.0.MeterToFeet().toStringCfg();

                    ItCfgNode nodeElementLifter = nodeLifters.appendChild(_NodeLifters);
                    if (nodeElementLifter != null)
                    {
                        nodeElementLifter.hideThisAndChildren = true;
                        nodeElementLifter.appendChild(_NodeFamilyName).value = _lclStrDBWallLifter;
                        // Unlike the solid and sandwich walls, the lifter family type here is its
                        // own constant, _lclStrDBWallLifterType, and not the shared wall lifter
                        // type.
                        nodeElementLifter.appendChild(_NodeFamilyType).value = _lclStrDBWallLifterType;
                    }

                    nodeLifters.appendChild(_NodeStandardPosition2Lifters).valueAsInt = 25;
                    nodeLifters.appendChild(_NodeStandardPosition4LiftersFirst).valueAsInt = 10;
                    nodeLifters.appendChild(_NodeStandardPosition4LiftersSecond).valueAsInt = 26;
                }

                // The bracing node returned by the helper is kept, and a 0.1 m minimum distance to
                // the girder is appended to it. No other product in this file adds a setting here.
                ItCfgNode nodeBracing= addBracingInsertsNode( nodeElement, ProductType.DW );
                nodeBracing.appendChild( _NodeMinDistanceToGirder ).value = 0.1.MeterToFeet().toStringCfg();

                // add node connections...
                ItCfgNode nodeConnections = nodeElement.appendChild( _NodeConnections );
                if (nodeConnections != null)
                {
                    nodeConnections.hideThisAndChildren = true;

                    // The double wall stores two boolean connection options through valueAsBool:
                    // alternate shells at side connections off, and miter connection with wedge
                    // on.
                    nodeConnections.appendChild( _NodeSideConnectionAlternateShells ).valueAsBool = false;
                    nodeConnections.appendChild( _NodeMiterConnectionWithWedge ).valueAsBool = true;

                    // The frontal overlapping length defaults to 0.0 and is formatted without
                    // MeterToFeet; a zero is the same in either unit.
                    nodeConnections.appendChild( _NodeFrontalConnectionOverlappingLength ).value = 0.0.toStringCfg();
                }

                addPositioningToElementType( nodeElement, true );

            }

        }
        /// <summary>
        /// Appends the double-wall splitting group. Its values match the sandwich wall except for a
        /// weight limit of 12000.0, and it has no overlapping-height-profile entry.
        /// </summary>
        private void addSplittingData_DBW(ItCfgNode node)
        {
            ItCfgNode nodeSplitting = node.appendChild( _NodeSplitting );
            if( nodeSplitting != null )
            {
                nodeSplitting.panelName = _PanelDBWSplitting;
                nodeSplitting.appendChild( _NodeMinWallLength ).value = (this.IsImperial) ? 1.66666667.toStringCfg() : 0.365.MeterToFeet().toStringCfg();
                nodeSplitting.appendChild( _NodeMaxWallLength ).value = (this.IsImperial) ? _cfgWallMaxLengthtUS.toStringCfg() : 8.0.MeterToFeet().toStringCfg();
                nodeSplitting.appendChild( _NodeMinWallHeight ).value = (this.IsImperial) ? 1.66666667.toStringCfg() : 0.365.MeterToFeet().toStringCfg();
                nodeSplitting.appendChild( _NodeMaxWallHeight ).value = (this.IsImperial) ? _cfgWallMaxHeightUS.toStringCfg() : 3.0.MeterToFeet().toStringCfg();
                nodeSplitting.appendChild( _NodeMinDistanceToOpenings ).value = (this.IsImperial) ? 1.66666667.toStringCfg() : 0.5.MeterToFeet().toStringCfg();
                nodeSplitting.appendChild( _NodeMaxWeight ).value = (12000.0).toStringCfg();
                nodeSplitting.appendChild( _NodeGapHeight ).value = 0.02.MeterToFeet().toStringCfg();
                nodeSplitting.appendChild( _NodeGapWidth ).value = 0.02.MeterToFeet().toStringCfg();
            }

        }
        /// <summary>
        /// Delegates with ProductType.DW and then attaches the girder types node. It gets that node
        /// through forcePath rather than appendChild, so the walk to _NodeGirderTypes goes through
        /// whatever forcePath does with the tree just built.
        /// </summary>
        private void addReinfData_DBW(ItCfgNode node)
        {
            ItCfgNode nodeReinforcement = node.appendChild( _NodeReinforcement );
            if( nodeReinforcement != null )
            {
                addConfigReinforcement( nodeReinforcement, ProductType.DW );

                // This runs after addConfigReinforcement, so the girder types node is reached only
                // after the reinforcement group has been cleared and refilled.
                addGirderTypesData( nodeReinforcement.forcePath( _NodeGirderTypes ) );
            }
        }

        /// <summary>
        /// Sets the panel for girder types and explicitly sets hideThisAndChildren to false. It is
        /// the only node in this file given false, and it is left untouched when isNotNull reports
        /// null.
        /// </summary>
        private void addGirderTypesData(ItCfgNode nodeGirderTypes)
        {
            if( nodeGirderTypes.isNotNull() )
            {
                nodeGirderTypes.panelName = _PanelGirderTypes;
                nodeGirderTypes.hideThisAndChildren = false;
            }
        }
        #endregion
        #endregion

        #region SDS - Solid Slab
        #region (New Configuration)
        /// <summary>
        /// Builds the solid-slab element group with only lifters and positioning; no bracing
        /// inserts or connections are added for slabs.
        /// </summary>
        private void addElementData_SDS(ItCfgNode node)
        {
            ItCfgNode nodeElement = node.appendChild( _NodeElement );
            if( nodeElement != null )
            {
                nodeElement.panelName = _PanelSDSElement;
                ItCfgNode nodeLifters = nodeElement.appendChild( _NodeLifters );
                if( nodeLifters != null )
                {
                    nodeLifters.hideThisAndChildren = true;
                    // The edge distances 25.0 and 7.0 are stored without MeterToFeet and are
                    // paired with _NodeMinDistanceInPercent set to true. The wall lifter
                    // distances, by contrast, are converted meter lengths.
                    nodeLifters.appendChild( _NodeMinDistanceLifterEdgeLength ).value = 25.0.toStringCfg();
                    nodeLifters.appendChild( _NodeMinDistanceLifterEdgeAcross ).value = 7.0.toStringCfg();
                    nodeLifters.appendChild( _NodeMinDistanceInPercent ).valueAsBool = true;
                    nodeLifters.appendChild( _NodeMaxWeightPerLifter ).value = 4000.0.toStringCfg();

                    // As with the walls, a nested node under the lifters reuses the key
                    // _NodeLifters and carries the SDS lifter family name and type.
                    ItCfgNode nodeElementLifter = nodeLifters.appendChild( _NodeLifters );
                    if( nodeElementLifter != null )
                    {
                        nodeElementLifter.hideThisAndChildren = true;
                        nodeElementLifter.appendChild( _NodeFamilyName ).value = _lclStrSDSLifter;
                        nodeElementLifter.appendChild( _NodeFamilyType ).value = _lclStrLifterFamilyTypeSDS;
                    }
                }

                addPositioningToElementType( nodeElement, true );
            }
        }

        /// <summary>
        /// Appends the solid-slab splitting group. The width ranges from 0.75 m to 3.0 m and the
        /// weight limit is 8000.0, and none of these depend on IsImperial.
        /// </summary>
        private void addSplittingData_SDS(ItCfgNode node)
        {
            ItCfgNode nodeSplitting = node.appendChild( _NodeSplitting );
            if( nodeSplitting != null )
            {
                nodeSplitting.panelName = _PanelSDSSplitting;
                nodeSplitting.appendChild( _NodeMinElementWidth ).value = 0.75.MeterToFeet().toStringCfg();
                nodeSplitting.appendChild( _NodeMaxElementWidth ).value = 3.0.MeterToFeet().toStringCfg();
                nodeSplitting.appendChild( _NodeMaxWeight ).value = (8000.0).toStringCfg();
                // The gap, the distance to openings, the shutter width and the element length
                // limits all start at 0.0. MeterToFeet of zero stays zero, so these are stored as
                // zero in any unit.
                nodeSplitting.appendChild( _NodeGapWidth ).value = (0.0).MeterToFeet().toStringCfg();
                nodeSplitting.appendChild( _NodeMinDistanceToOpenings ).value = (0.0).MeterToFeet().toStringCfg();

                nodeSplitting.appendChild( _NodeWidthShutter ).value = (0.0).MeterToFeet().toStringCfg();
                nodeSplitting.appendChild( _NodeMinElementLength ).value = (0.0).MeterToFeet().toStringCfg();
                nodeSplitting.appendChild( _NodeMaxElementLength ).value = (0.0).MeterToFeet().toStringCfg();
            }
        }

        /// <summary>
        /// Slabs use addConfigReinforcementSlab. With ProductType.SS it selects
        /// _PanelSDSReinforcementTypes and writes the two solid-slab area types.
        /// </summary>
        private void addReinfData_SDS(ItCfgNode node)
        {
            ItCfgNode nodeReinforcement = node.appendChild( _NodeReinforcement );
            if( nodeReinforcement != null )
            {
                addConfigReinforcementSlab( nodeReinforcement, ProductType.SS );
            }
        }
        #endregion
        #endregion

        #region GDS - Frontal Girder Slab
        #region HCS
        /// <summary>
        /// Appends the hollow-core splitting group under the given node. It has hidden subnodes for
        /// the division profile family and the slab family, followed by a minimum width of 0.2 m, a
        /// zero gap and a strand diameter of 0.013 m.
        /// </summary>
        private void addSplittingData_HCS(ItCfgNode nodeHCS)
        {
            ItCfgNode nodeSplitting = nodeHCS.appendChild( _NodeSplitting );
            if( nodeSplitting != null )
            {
                nodeSplitting.panelName = _PanelHCSSplitting;

                ItCfgNode nodeHcslabProfile = nodeSplitting.appendChild( _NodeHCSlabDivProfile );
                // These two subnodes are checked with isNotNull instead of the != null comparison
                // used elsewhere in the file.
                if( nodeHcslabProfile.isNotNull() )
                {
                    nodeHcslabProfile.hideThisAndChildren = true;
                    nodeHcslabProfile.appendChild( _NodeFamilyName ).value = _lclcfgHCSlabProfileFamilyName;
                    nodeHcslabProfile.appendChild( _NodeFamilyType ).value = _lclcfgHCSlabProfileFamilyType;
                }

                ItCfgNode nodeHcSlabType = nodeSplitting.appendChild( _NodeHCSlabFamily );
                if( nodeHcSlabType.isNotNull() )
                {
                    nodeHcSlabType.hideThisAndChildren = true;
                    nodeHcSlabType.appendChild( _NodeFamilyName ).value = _lclcfgHollowCoreSlabFamily;
                    nodeHcSlabType.appendChild( _NodeFamilyType ).value = _lclcfgHollowCoreSlabFamilyType;
                }

                nodeSplitting.appendChild( _NodeMinElementWidth ).value = 0.2.MeterToFeet().toStringCfg();
                nodeSplitting.appendChild( _NodeGapWidth ).value = (0.0).MeterToFeet().toStringCfg();
                // The strand diameter is converted like other lengths, so 0.013 m becomes about
                // 0.0427 after MeterToFeet.
                nodeSplitting.appendChild( _NodeHCSlabStrandDiameter ).value = (0.013).MeterToFeet().toStringCfg();
            }
        }
        #endregion
        #region Config Reinforcement
        /// <summary>
        /// Rebuilds a slab reinforcement group. It clears the group, names its panel by product
        /// type, finds or appends the types node, and writes the area types under a single
        /// slab-area child.
        /// </summary>
        public void addConfigReinforcementSlab(ItCfgNode nodeReinforcement, ProductType productType)
        {
            if( nodeReinforcement != null )
            {
                // removeChildren runs before the panel name is set and before any child is added,
                // so every child written below is added after that call.
                nodeReinforcement.removeChildren();
                // Only ProductType.SS and ProductType.GS have slab panels. Any other type gets an
                // empty panel name, although the area types are still requested for it further
                // down.
                switch( productType )
                {
                    case ProductType.SS:
                        {
                            nodeReinforcement.panelName = _PanelSDSReinforcementTypes;
                            break;
                        }
                    case ProductType.GS:
                        {
                            nodeReinforcement.panelName = _PanelGDSReinforcementTypes;
                            break;
                        }
                    default:
                        {
                            nodeReinforcement.panelName = String.Empty;
                            break;
                        }
                }
                // The types node is looked up through the indexer first, and appendChild runs only
                // when the lookup yields null, so a second node with this key is not created.
                ItCfgNode nodeReinfType = nodeReinforcement[_NodeReinforcementTypes];
                if( nodeReinfType == null )
                {
                    nodeReinfType = nodeReinforcement.appendChild( _NodeReinforcementTypes );
                }

                if( nodeReinfType != null )
                {
                    nodeReinfType.hideThisAndChildren = true;
                    // Slabs have one area node directly under the types node. There is no
                    // definition level, no edge or opening groups and no call to
                    // addDefaultReinfTypes, unlike the wall routine.
                    ItCfgNode nodeWArea = nodeReinfType.appendChild( _NodeReinforcementTypesSlabArea );
                    if( nodeWArea != null )
                    {
                        nodeWArea.hideThisAndChildren = true;
                        // The document passed along is LocalDocument, so the area type factories
                        // read from whatever document that property holds at call time.
                        addAreaReinforcementTypes( nodeWArea, this.LocalDocument, productType );
                    }
                }
            }
        }
        #endregion
        #region (New Configuration)
        /// <summary>
        /// Appends the girder-slab splitting group. It matches the solid slab except for a maximum
        /// width of 2.5 m instead of 3.0 m and the _PanelGDSSplitting panel.
        /// </summary>
        private void addSplittingData_GDS(ItCfgNode node)
        {
            ItCfgNode nodeSplitting = node.appendChild( _NodeSplitting );
            if( nodeSplitting != null )
            {
                nodeSplitting.panelName = _PanelGDSSplitting;
                nodeSplitting.appendChild( _NodeMinElementWidth ).value = 0.75.MeterToFeet().toStringCfg();
                nodeSplitting.appendChild( _NodeMaxElementWidth ).value = 2.5.MeterToFeet().toStringCfg();
                nodeSplitting.appendChild( _NodeMaxWeight ).value = 8000.0.toStringCfg();
                // Every value from here on is zero. MeterToFeet leaves a zero unchanged, so the
                // stored strings do not depend on units.
                nodeSplitting.appendChild( _NodeGapWidth ).value = 0.0.MeterToFeet().toStringCfg();
                nodeSplitting.appendChild( _NodeMinElementLength ).value = (0.0).MeterToFeet().toStringCfg();
                nodeSplitting.appendChild( _NodeMaxElementLength ).value = (0.0).MeterToFeet().toStringCfg();

                nodeSplitting.appendChild( _NodeMinDistanceToOpenings ).value = (0.0).MeterToFeet().toStringCfg();
                nodeSplitting.appendChild( _NodeWidthShutter ).value = (0.0).MeterToFeet().toStringCfg();
            }
        }

        /// <summary>
        /// Delegates with ProductType.GS, which selects _PanelGDSReinforcementTypes and the two
        /// girder-slab area types.
        /// </summary>
        private void addReinfData_GDS(ItCfgNode node)
        {
            ItCfgNode nodeReinforcement = node.appendChild( _NodeReinforcement );
            if( nodeReinforcement != null )
            {
                addConfigReinforcementSlab( nodeReinforcement, ProductType.GS );
            }
        }
        #endregion
        #endregion

        #region Common
        /// <summary>
        /// Rebuilds a wall reinforcement group. Under a types node it creates a definition node
        /// holding wall area and edge groups and opening groups for doors, windows and openings,
        /// and lintels. It then adds default types to the types node.
        /// </summary>
        public void addConfigReinforcement(ItCfgNode nodeReinforcement, ProductType productType)
        {
            if( nodeReinforcement != null )
            {
                // The group is cleared before its panel name is set and before any child is added,
                // so the subtree below is written after that clearing.
                nodeReinforcement.removeChildren();
                switch( productType )
                {
                    // Only the three wall types get a panel name here; any other ProductType
                    // leaves the panel name empty.
                    case ProductType.WS:
                        {
                            nodeReinforcement.panelName = _PanelSDWReinforcementTypes;
                            break;
                        }
                    case ProductType.SW:
                        {
                            nodeReinforcement.panelName = _PanelSWWReinforcementTypes;
                            break;
                        }
                    case ProductType.DW:
                        {
                            nodeReinforcement.panelName = _PanelDBWReinforcementTypes;
                            break;
                        }
                    default:
                        {
                            nodeReinforcement.panelName = String.Empty;
                            break;
                        }
                }
                // The types node is found through the indexer, or appended when the indexer yields
                // null.
                ItCfgNode nodeReinfType = nodeReinforcement[_NodeReinforcementTypes];
                if( nodeReinfType == null )
                {
                    nodeReinfType = nodeReinforcement.appendChild( _NodeReinforcementTypes );
                }

                if( nodeReinfType != null )
                {
                    nodeReinfType.hideThisAndChildren = true;
                    // The definition node uses the same find-or-append pattern inside the types
                    // node.
                    ItCfgNode nodeDefinition = nodeReinfType[_NodeDefinition];
                    if( nodeDefinition == null )
                    {
                        nodeDefinition = nodeReinfType.appendChild( _NodeDefinition );
                    }

                    if( nodeDefinition != null )
                    {
                        // The wall area and wall edge groups are both hidden and filled by
                        // separate helpers, each receiving LocalDocument and the product type.
                        ItCfgNode nodeWall = nodeDefinition.appendChild( _NodeReinforcementTypesWall );
                        if( nodeWall != null )
                        {
                            nodeWall.hideThisAndChildren = true;
                            ItCfgNode nodeWArea = nodeWall.appendChild( _NodeReinforcementTypesWallArea );
                            if( nodeWArea != null )
                            {
                                nodeWArea.hideThisAndChildren = true;
                                addAreaReinforcementTypes( nodeWArea, this.LocalDocument, productType );
                            }

                            ItCfgNode nodeWEdge = nodeWall.appendChild( _NodeReinforcementTypesWallEdge );
                            if( nodeWEdge != null )
                            {
                                nodeWEdge.hideThisAndChildren = true;
                                addEdgeReinfTypesWall( nodeWEdge, this.LocalDocument, productType );
                            }
                        }

                        // The opening group holds three hidden children in order: doors, windows
                        // and openings, and lintels. Each is filled by its own helper with the
                        // same document and product type.
                        ItCfgNode nodeOpening = nodeDefinition.appendChild( _NodeReinforcementTypesOpening );
                        if( nodeOpening != null )
                        {
                            nodeOpening.hideThisAndChildren = true;
                            ItCfgNode nodeODoors = nodeOpening.appendChild( _NodeReinforcementTypesDoors );
                            if( nodeODoors != null )
                            {
                                nodeODoors.hideThisAndChildren = true;
                                addReinforcementTypesDoors( nodeODoors, this.LocalDocument, productType );
                            }

                            ItCfgNode nodeOWindowsOp = nodeOpening.appendChild( _NodeReinforcementTypesWindowsOpenings );
                            if( nodeOWindowsOp != null )
                            {
                                nodeOWindowsOp.hideThisAndChildren = true;
                                addReinforcementTypesWindowsOpenings( nodeOWindowsOp, this.LocalDocument, productType );
                            }

                            ItCfgNode nodeOLintel = nodeOpening.appendChild( _NodeReinforcementTypesLintel );
                            if( nodeOLintel != null )
                            {
                                nodeOLintel.hideThisAndChildren = true;
                                addReinforcementTypesLintel( nodeOLintel, this.LocalDocument, productType );
                            }
                        }
                    }
                    // Default types are added to the types node itself, outside the definition
                    // block, so this call runs even if the definition node could not be created.
                    addDefaultReinfTypes( nodeReinfType, productType );
                }
            }
        }

        /// <summary>
        /// Add reinforcement types for area.
        /// </summary>
        /// <param name="nodeReinfTypes">TypeNode to add the reinforcement types.</param>
        /// <param name="doc">Current Revit Document.</param>
        /// <param name="productType">Product Type: (e.g. ProductType.WS, ProductType.DW)</param>
        public bool addAreaReinforcementTypes(ItCfgNode nodeReinfTypes, Document doc, ProductType productType)
        {
            // Dispatches on product type to one of five writers, one for each of the three wall
            // types and the two slab types.
            switch( productType )
            {
                case ProductType.WS:
                    {
                        return addAreaReinforcementTypesSDW( nodeReinfTypes, doc );
                    }
                case ProductType.SW:
                    {
                        return addAreaReinforcementTypesSWW( nodeReinfTypes, doc );
                    }
                case ProductType.DW:
                    {
                        return addAreaReinforcementTypesDBW( nodeReinfTypes, doc );
                    }
                case ProductType.SS:
                    {
                        return addAreaReinforcementTypesSDS( nodeReinfTypes, doc );
                    }
                case ProductType.GS:
                    {
                        return addAreaReinforcementTypesGDS( nodeReinfTypes, doc );
                    }
            }

            // Any other product type trips a debug assertion and returns false. The callers in
            // this file ignore the returned value.
            ItDebug.assert( false, productType.ToString() + ": unsupported type at the moment!" );
            return false;

        }

        /// <summary>
        /// Writes the two solid-slab area types into the same node, first the rebar type and then
        /// the fabric type. It returns false only when the node is null.
        /// </summary>
        public bool addAreaReinforcementTypesSDS(ItCfgNode nodeReinfTypes, Document doc)
        {
            if( nodeReinfTypes == null )
            {
                return false;
            }
            // Each factory takes the label constant and the document. The local variable is
            // reused, and each object is written out before it is replaced.
            ItReinfTypeAreaSlab rtArea1 = ItConfig.SolidSlabReinforcement.AreaReinfType1( _lclStrReinfTypeRebarSolidSlab1, doc );
            rtArea1.writeToConfig( nodeReinfTypes );

            rtArea1 = ItConfig.SolidSlabReinforcement.FabricReinfType1( _lclcfgReinfTypeFabricSolidSlab1, doc );
            rtArea1.writeToConfig( nodeReinfTypes );
            return true;
        }

        /// <summary>
        /// Writes two girder-slab area types, AreaReinfType1 and AreaReinfType2, in that order,
        /// into the given node.
        /// </summary>
        public bool addAreaReinforcementTypesGDS(ItCfgNode nodeReinfTypes, Document doc)
        {
            if( nodeReinfTypes == null )
            {
                return false;
            }
            ItReinfTypeAreaSlab rtArea1 = ItConfig.GirderSlabReinforcement.AreaReinfType1( _lclcfgReinfTypeGirderSlab1, doc );
            rtArea1.writeToConfig( nodeReinfTypes );

            rtArea1 = ItConfig.GirderSlabReinforcement.AreaReinfType2( _lclcfgReinfTypeGirderSlab2, doc );
            rtArea1.writeToConfig( nodeReinfTypes );
            return true;
        }

        /// <summary>
        /// Writes four solid-wall area types in order: AreaReinfType1, AreaReinfType2,
        /// FabricReinfType1 and FabricReinfType2. Each is written before the variable is
        /// reassigned.
        /// </summary>
        public bool addAreaReinforcementTypesSDW(ItCfgNode nodeReinfTypes, Document doc)
        {
            if( nodeReinfTypes == null )
            {
                return false;
            }

            ItReinfTypeAreaWall rtArea1 = ItConfig.SolidWallReinforcement.AreaReinfType1( _lclcfgReinfTypeRebarTwoLayersSDW1, doc );
            rtArea1.writeToConfig( nodeReinfTypes );

            rtArea1 = ItConfig.SolidWallReinforcement.AreaReinfType2( _lclcfgReinfTypeRebarOneLayerSDW2, doc );
            rtArea1.writeToConfig( nodeReinfTypes );
            
            rtArea1 = ItConfig.SolidWallReinforcement.FabricReinfType1( _lclcfgReinfTypeFabricTwoLayersSDW3, doc );
            rtArea1.writeToConfig( nodeReinfTypes );


            rtArea1 = ItConfig.SolidWallReinforcement.FabricReinfType2( _lclcfgMeshReinfTypeOneLayerSDW4, doc );
            rtArea1.writeToConfig( nodeReinfTypes );


            // True is returned whenever the node was not null; nothing here inspects what
            // writeToConfig did.
            return true;
        }

        /// <summary>
        /// Writes three sandwich-wall area types in order: AreaReinfType1, AreaReinfType2 and
        /// FabricReinfType1.
        /// </summary>
        public bool addAreaReinforcementTypesSWW(ItCfgNode nodeReinfTypes, Document doc)
        {
            if( nodeReinfTypes == null )
            {
                return false;
            }
            ItReinfTypeAreaWall rtArea1 = ItConfig.SandwichWallReinforcement.AreaReinfType1( _lclcfgReinfTypeRebarSWW1, doc  );
            rtArea1.writeToConfig( nodeReinfTypes );

            rtArea1 = ItConfig.SandwichWallReinforcement.AreaReinfType2( _lclcfgReinfTypeRebarSWW2, doc );
            rtArea1.writeToConfig( nodeReinfTypes );


            rtArea1 = ItConfig.SandwichWallReinforcement.FabricReinfType1( _lclcfgReinfTypeFabricSWW3, doc );
            rtArea1.writeToConfig( nodeReinfTypes );

            return true;
        }

        /// <summary>
        /// Writes three double-wall area types. The fabric factory here is FabricReinfType, without
        /// a number, unlike the solid and sandwich walls.
        /// </summary>
        public bool addAreaReinforcementTypesDBW(ItCfgNode nodeReinfTypes, Document doc)
        {
            if( nodeReinfTypes == null )
            {
                return false;
            }
            ItReinfTypeAreaWall rtArea1 = ItConfig.DoubleWallReinforcement.AreaReinfType1( _lclcfgReinfTypeRebarDBW1, doc );
            rtArea1.writeToConfig( nodeReinfTypes );

            rtArea1 = ItConfig.DoubleWallReinforcement.AreaReinfType2( _lclcfgReinfTypeRebarDBW2, doc );
            rtArea1.writeToConfig( nodeReinfTypes );

            rtArea1 = ItConfig.DoubleWallReinforcement.FabricReinfType( _lclcfgReinfTypeFabricDBW3, doc );
            rtArea1.writeToConfig( nodeReinfTypes );
            // As in the other writers, the result is true as soon as the node was non-null,
            // however the three writes went.
            return true;
        }
        #endregion

    }
}
