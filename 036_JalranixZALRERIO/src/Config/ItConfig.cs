/*
 * Builds, caches, stores and upgrades the XML configuration tree that the precast tools keep
 * inside a Revit document. GetOrCreate first looks in the static configMap, which is keyed by
 * Document. On a miss it reads an ItConfigData entry from the project information, parses its XML
 * and caches the result. When nothing is stored, it builds a tree from the configuration file or
 * from code defaults and saves that tree back. update moves a tree through an ordered chain of
 * upgrade steps and stamps it with the current version, and the string constants name the nodes,
 * attributes, panels and defaults used to address the tree.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using ItBaseExtensions = Jalranix.ZALRERIO.ItBaseExtensions;
using System;
using System.Collections.Generic;

namespace Jalranix.ZALRERIO.Config
{
    public partial class ItConfig
    {
        /// <summary>
        /// Bushing family type name; it is private, so it is used only within this partial class.
        /// </summary>
        private const string _lclStrBushingFamilyType = "50-0120";
        /// <summary>
        /// US family type names for nooses, T-connections and connections, kept as literal imperial
        /// dimension strings.
        /// </summary>
        public const string _cfgNoosesFamilyType_US = "3 x L=10'' B=1' D=1/4''";
        public const string _cfgTConnectionFamType_US = "8 1/2'' x 7'' x 1 1/2''";
        public const string _cfgConnectionFamType_US = "5 '' x 2 3/8'' x 1 3/4''";
        /// <summary>
        /// Shop drawing template names for imperial documents. AddConcreteNodes picks one of these
        /// when IsImperial is true and a localized _lclStr template otherwise; the sandwich wall
        /// has no US entry and always uses its localized template.
        /// </summary>
        private const string _cfgDBWShopDWG_USTemplate_Loc_MM = "Double Wall - B 11 x 17 Horizontal";
        private const string _cfgGDSShopDWG_USTemplate_Loc_MM = "Girder Slab - B 11 x 17 Horizontal";
        private const string _cfgHCSShopDWG_USTemplate_Loc_MM = "Hollow Core Slab - B 11 x 17 Horizontal";
        private const string _cfgSDSShopDWG_USTemplate_Loc_MM = "Solid Slab - B 11 x 17 Horizontal";
        private const string _cfgSDWShopDWG_USTemplate_Loc_MM = "Solid Wall - B 11 x 17 Horizontal";

        /// <summary>
        /// Default US rebar bar sizes.
        /// </summary>
        private const string _cfgRebarTypeUS1 = "#3";
        private const string _cfgRebarTypeUS2 = "#5";
        private const string _cfgRebarTypeUS3 = "#6";
        /// <summary>
        /// US wall size limits, in the same unit as the 1 2/3 ft minimums below, so 10.0 and 26.0
        /// are the maximum height and length on that scale.
        /// </summary>
        private const double _cfgWallMaxHeightUS = 10.0;
        private const double _cfgWallMaxLengthtUS = 26.0;
        private const double _cfgWallMinHeightUS = 1.66666667;                    // 1 2/3 ft
        private const double _cfgWallMinLengthtUS = 1.66666667;                   // 1 2/3 ft
        private const double _cfgWallMinDistOpeningUS = 1.66666667;               // 1 2/3 ft
        /// <summary>
        /// Default US welded wire mesh type names.
        /// </summary>
        private const string _cfgMeshTypeUS1 = "4x4-W4.0xW4.0";
        private const string _cfgMeshTypeUS2 = "12x12-W9.4xW9.4";

        private const string _cfgBushingFamilyType_US = "Type 1";

        /// <summary>
        /// Keys for the bracing insert options: measuring the distance from the lower or upper
        /// edge, and placing inserts on the view side, the opposite side or both sides. CfgNone
        /// marks that no option is chosen.
        /// </summary>
        public const string DistanceBracingInsertToLowerEdge = "cfgDistanceBracingInsertToLowerEdge";
        public const string DistanceBracingInsertToUpperEdge = "cfgDistanceBracingInsertToUpperEdge";
        public const string PlaceOnViewSide = "cfgBracingInsertPositionOnViewSide";
        public const string PlaceOnOppositeSide = "cfgBracingInsertPositionOnOppositeToViewSide";
        public const string PlaceOnBothSides = "cfgBracingInsertPositionOnBothSide";
        public const string CfgNone = "cfgNone";

        // configuration values
        public const string _NodePrecast = "Precast";
        /// <summary>
        /// Element and attribute names in the configuration tree, passed to appendChild, forcePath,
        /// the node indexer and setAttribute. Renaming a value here breaks lookups in
        /// configurations already saved under the old name.
        /// </summary>
        public const string _NodeElement = "Element";
        public const string _NodeDummyUpgrade = "DummyUpgrade";
        public const string _NodeDistanceBracingInserts = "DistanceBracingInserts";
        public const string _NodePercentBracingInserts = "PercentBracingInserts";
        public const string _NodeDistanceBracingInsertsTo = "DistanceBracingInsertsTo";
        public const string _NodePositionBracingInserts = "PositionBracingInserts";
        public const string _NodeMinDistanceInPercent = "MinDistanceInPercent";
        public const string _NodeFamilyName = "FamilyName";
        public const string _NodeFamilyType = "FamilyType";
        public const string _NodeMinDistanceBracingToOpening = "MinDistanceBracingToOpening";
        public const string _NodeMinDistanceBracingToWallEdge = "MinDistanceBracingToWallEdge";
        public const string _NodeBracingInserts = "BracingInserts";
        public const string _NodeShopDrawingAnnotations = "Annotations";
        public const string _NodeBuiltInPartAnnotations = "Annotation";
        public const string _NodeMultiLayeredWall = "MultiLayeredWall";
        public const string _NodeNearFace = "NearFace";
        public const string _NodeFarFace = "FarFace";
        public const string _NodeFirstShell = "FirstShell";
        public const string _NodeSecondShell = "SecondShell";
        public const string _NodeBuiltInParts = "BuiltInParts";
        public const string _NodeCFSTypes = "CFSTypesParameters";

        /// <summary>
        /// Names for the wall branch and for the connection, nooses, cast-in plate and lifter
        /// settings beneath the element types.
        /// </summary>
        public const string _NodeWall = "Wall";
        public const string _NodeDoubleWall = "DoubleWall";
        public const string _NodeSolidWall = "SolidWall";
        public const string _NodeSandwichWall = "SandwichWall";
        public const string _NodeSplitting = "Splitting";
        public const string _NodeProfileFrontalConnection = "ProfileFrontalConnection";
        public const string _NodeProfileSideConnection = "ProfileSideConnection";
        public const string _NodeProfileTConnection = "ProfileTConnection";
        public const string _NodeProfileHorizontal = "ProfileHorizontal";
        public const string _NodeNooses = "Nooses";
        public const string _NodeCastInPlates = "CastInPlates";
        public const string _NodeMinDistanceLifterEdge = "MinDistanceLifterEdge";
        public const string _NodeMinDistanceLifterOpening = "MinDistanceLifterOpening";
        public const string _NodeMaxWeightPerLifter = "MaxWeightPerLifter";
        public const string _NodeMaxDistanceLifterLifter = "MaxDistanceLifterLifter";
        public const string _NodeSideLiftersMinimumHeight = "SideLiftersMinimumHeight";
        public const string _NodeLifters = "Lifters";
        public const string _NodeTemplate = "Template";

        /// <summary>
        /// Names for the shop drawing dimensioning and centre-of-gravity display settings.
        /// </summary>
        public const string _NodeDistanceDimensioningElement = "DistanceDimensioningElement";
        public const string _NodeDistanceDimensioningDimensioning = "DistanceDimensioningDimensioning";
        public const string _NodeDimensionLabelOutline = "DimensionLabelOutline";
        public const string _NodeDimensionLabelExtents = "DimensionLabelExtents";
        public const string _NodeCenterOfGravityDisplayFamily = "CenterOfGravityDisplayFamily";

        /// <summary>
        /// Names for the standard lifter layouts with two lifters and with four lifters (first and
        /// second position).
        /// </summary>
        public const string _NodeStandardPosition2Lifters = "StandardPosition2Lifters";
        public const string _NodeStandardPosition4LiftersFirst = "StandardPosition4LiftersFirst";
        public const string _NodeStandardPosition4LiftersSecond = "StandardPosition4LiftersSecond";

       
        public const string _NodeDimensionType = "DimensionType";

        /// <summary>
        /// Names for the slab branch, its two slab kinds, and the positioning and reinforcement
        /// subtrees.
        /// </summary>
        public const string _NodeSlab = "Slab";
        public const string _NodeSolidSlab = "SolidSlab";
        public const string _NodeHollowcoreSlab = "HollowcoreSlab";
        public const string _NodePositioning = "Positioning";
        public const string _NodeReinforcement = "Reinforcement";
        public const string _NodeReinforcementTypes = "ReinforcementTypes";

        /// <summary>
        /// Names for the reinforcement type definitions for openings, lintels and single
        /// reinforcement type entries.
        /// </summary>
        public const string _NodeDefinition = "Definition";
        public const string _NodeReinforcementTypesOpening = "ReinforcementTypesOpening";//Oeffnung
        public const string _NodeReinforcementTypesLintel = "ReinforcementTypesLintel";//Sturz
        public const string _NodeReinforcementType = "ReinforcementType";
        public const string _NodeName = "Name";

        /// <summary>
        /// Names for the wall and slab area reinforcement types and their layer and location
        /// entries.
        /// </summary>
        public const string _NodeReinforcementTypesWall = "ReinforcementTypesWall";
        public const string _NodeReinforcementTypesWallArea = "ReinforcementTypesWallArea";
        public const string _NodeLayer = "Layer";
        public const string _NodeReinforcementLocation = "ReinforcementLocation";
        public const string _NodeReinforcementTypesSlabArea = "ReinforcementTypesSlabArea";

        /// <summary>
        /// ElementTypes is the container appended under the root by createConfigData. Version is an
        /// attribute on the root, read by update to decide which upgrade steps apply.
        /// </summary>
        public const string _NodeElementTypes = "ElementTypes";
        public const string _NodeVersion = "Version";

        /// <summary>
        /// Names for the shop drawing, CNC, database and connection groups and the wall and element
        /// size limits stored in them.
        /// </summary>
        public const string _NodeShopDrawing = "ShopDrawing";
        public const string _NodeCNC = "CNC";
        public const string _NodeDatabase = "Database";
        public const string _NodeConnections = "Connections";
        public const string _NodeMinWallLength = "MinWallLength";
        public const string _NodeMaxWallLength = "MaxWallLength";
        public const string _NodeMinWallHeight = "MinWallHeight";
        public const string _NodeMaxWallHeight = "MaxWallHeight";
        public const string _NodeMinDistanceToOpenings = "MinDistanceToOpenings";
        public const string _NodeMaxWeight = "MaxWeight";
        public const string _NodeGapHeight = "GapHeight";//Verbundfuge minimale Höhe
        public const string _NodeGapWidth = "GapWidth";//Verbundfuge Breite
        public const string _NodeOverlappingHeightProfile = "OverlappingHeightProfile";//Überlappende Profilhöhe
        public const string _NodeSideConnectionAlternateShells = "SideConnectionAlternateShells";//Seitenverbindungen bei Sandwichwand zweischalig zulässig
        public const string _NodeMiterConnectionWithWedge = "MiterConnectionWithWedge";//Auflager bei Sandwichwand mit Keil ausbilden

        /// <summary>
        /// Names for the frontal connection overlap, the lifter edge distances and the element
        /// length and width limits.
        /// </summary>
        public const string _NodeFrontalConnectionOverlappingLength = "FrontalConnectionOverlappingLength";//Frontalverbindung überlappende Länge
        public const string _NodeMinDistanceLifterEdgeLength = "MinDistanceLifterEdgeLength";
        public const string _NodeMinDistanceLifterEdgeAcross = "MinDistanceLifterEdgeAcross";
        public const string _NodeMinElementLength = "MinElementLength";
        public const string _NodeMaxElementLength = "MaxElementLength";
        public const string _NodeMinElementWidth = "MinElementWidth";
        public const string _NodeMaxElementWidth = "MaxElementWidth";

        public const string _NodeWidthShutter = "WidthShutter";



        public const string _NodeGeneral = "General";



        /// <summary>
        /// Names for the reinforcement types at wall edges, doors and window openings.
        /// </summary>
        public const string _NodeReinforcementTypesWallEdge = "ReinforcementTypesWallEdge";
        public const string _NodeReinforcementTypesDoors = "ReinforcementTypesDoors";
        public const string _NodeReinforcementTypesWindowsOpenings = "ReinforcementTypesWindowsOpenings";

        /// <summary>
        /// Names for the preset defaults of each reinforcement category; they mirror the
        /// non-default names above with a Default prefix.
        /// </summary>
        public const string _NodePresets = "Presets";
        public const string _NodeDefaultReinforcementTypesWall = "DefaultReinforcementTypesWall";
        public const string _NodeDefaultReinforcementTypesWallArea = "DefaultReinforcementTypesWallArea";
        public const string _NodeDefaultReinforcementTypesWallPerimeter = "DefaultReinforcementTypesWallPerimeter";

        public const string _NodeDefaultReinforcementTypesOpening = "DefaultReinforcementTypesOpening";//Oeffnung
        public const string _NodeDefaultReinforcementTypesDoor = "DefaultReinforcementTypesDoor";
        public const string _NodeDefaultReinforcementTypesWindowOpening = "DefaultReinforcementTypesWindowOpening";
        public const string _NodeDefaultReinforcementTypesLintel = "DefaultReinforcementTypesLintel";//Sturz


        /// <summary>
        /// Names for default reinforcement type entries, including from/to column values and the
        /// dimensioning and unique positioning switches.
        /// </summary>
        public const string _NodeDefReinfType = "DefReinfType";
        public const string _NodetxtcolFrom = "txtcolFrom";
        public const string _NodetxtcolTo = "txtcolTo";
        public const string _NodeReinfType = "ReinfType";
        public const string _NodeDimensioning = "Dimensioning";
        public const string _NodeUniquePositioning = "UniquePositioning";


        /// <summary>
        /// Names for positioning entries per level: the level, its elevation and the first position
        /// number.
        /// </summary>
        public const string _NodeEntry = "Entry";
        public const string _NodeLevel = "Level";
        public const string _NodeElevation = "Elevation";
        public const string _NodeStartPositionNumber = "StartPositionNumber";

        /// <summary>
        /// Names for the slab default reinforcement types, the edge cut-out dimension and the
        /// conversion of reinforcement to CFS.
        /// </summary>
        public const string _NodeDefaultReinforcementTypesSlab = "DefaultReinforcementTypesSlab";
        public const string _NodeDefaultReinforcementTypesSlabArea = "DefaultReinforcementTypesSlabArea";

        public const string _NodeEdgeCutOutDimension = "CutOutDimension";
        public const string _NodeConvertReinfToCFS = "ConvertReinforcementToCFS";

        /// <summary>
        /// Names for the hollow core slab settings: width, family, division profile and strand
        /// diameter.
        /// </summary>
        public const string _NodeHCSlabWidth = "HCSlabWidth";
        public const string _NodeHCSlabFamily = "HCSlabFamily";
        public const string _NodeHCSlabDivProfile = "HCSlabDivProfile";
        public const string _NodeHCSlabStrandDiameter = "HCSlabStrandDiameter";

        /// <summary>
        /// Name of the CAM export container that createConfigData appends under the root.
        /// </summary>
        public const string _NodeCAMExport = "CAMExport";

        /// <summary>
        /// Child names for the four export formats handled by AddCamExportNodes and AddUxmlNode.
        /// </summary>
        public const string _NodeCAMUni52 = "Unitechnik52";
        public const string _NodeCAMUni60 = "Unitechnik60";
        public const string _NodeCAMPxml = "PXML";
        public const string _NodeCAMUxml = "UXML";

        /// <summary>
        /// Field names for CAM export order data. The address fields reuse plain words such as
        /// Name, which also equals _NodeName; this works only because they sit in separate
        /// subtrees.
        /// </summary>
        public const string _NodeCAMOrderNumber = "OrderNumber";
        public const string _NodeCAMComponent = "Component";
        public const string _NodeCAMStorey = "Storey";
        public const string _NodeCAMDrawingNumber = "DrawingNumber";
        public const string _NodeCAMDrawingDate = "DrawingDate";
        public const string _NodeCAMProjectDescription = "ProjectDescription"; // pxml
        public const string _NodeCAMLine1 = "Line1";
        public const string _NodeCAMLine2 = "Line2";
        public const string _NodeCAMLine3 = "Line3";
        public const string _NodeCAMLine4 = "Line4";
        public const string _NodeCAMBuildingSite = "BuildingSite";
        public const string _NodeCAMBuildingOwner = "BuildingOwner";
        public const string _NodeCAMAddressName = "Name";
        public const string _NodeCAMAddressStreet = "Street";
        public const string _NodeCAMAddressPostCode = "PostCode";
        public const string _NodeCAMAddressPlace = "Place";

        /// <summary>
        /// Further fields used by the PXML export, according to their trailing comments.
        /// </summary>
        public const string _NodeCAMFileNameRules = "FileNameRules"; // pxml
        public const string _NodeCAMDrawingAuthor = "DrawingAuthor"; // pxml
        public const string _NodeCAMDrawingRevision = "DrawingRevision"; // pxml
        public const string _NodeCAMDeliveryDate = "DeliveryDate"; // pxml
        public const string _NodeCAMCommentPxml = "Comment"; // pxml

        /// <summary>
        /// Generic order info slots used by the PXML export.
        /// </summary>
        public const string _NodeCAMGenericInfo13 = "GenericOrderInfo13"; // pxml
        public const string _NodeCAMGenericInfo14 = "GenericOrderInfo14"; // pxml
        public const string _NodeCAMGenericInfo15 = "GenericOrderInfo15"; // pxml
        public const string _NodeCAMGenericInfo16 = "GenericOrderInfo16"; // pxml
        public const string _NodeCAMGenericInfo17 = "GenericOrderInfo17"; // pxml
        public const string _NodeCAMGenericInfo18 = "GenericOrderInfo18"; // pxml
        public const string _NodeCAMGenericInfo19 = "GenericOrderInfo19"; // pxml
        public const string _NodeCAMGenericInfo20 = "GenericOrderInfo20"; // pxml
        
        /// <summary>
        /// Names for girder types and the girder slab, including the opening offsets and the girder
        /// distance limits.
        /// </summary>
        public const string _NodeGirderTypes = "GirderTypes";
        public const string _NodeGirderSlab = "GirderSlab";        
        public const string _NodeMinDistanceToGirder = "MinDistanceToGirder";        
        public const string _NodeOpeningPassthrough = "OpeningPassthrough";
        public const string _NodeOpeningOffsetA = "OpeningOffsetA";
        public const string _NodeOpeningOffsetB = "OpeningOffsetB";

        /// <summary>
        /// Entry names inside the girder type list; unlike the other node names, these are written
        /// in lower camel case.
        /// </summary>
        public const string _NodeEntryGirder = "girderType";
        public const string _NodeEntryGirderFamily = "girderFamily";
        public const string _NodeEntryGirderFamilyType = "girderFamilyType";
        public const string _NodeEntryGirderHeight = "girderHeight";
        public const string _NodeDistanceToOpening = "distanceToOpening";
        public const string _NodeMinimumLength = "minimumLength";

        // panels
        public const string _PanelShopDrawingHCS = "panelShopDrawingHCS";												  
        /// <summary>
        /// Panel names assigned to node.panelName, which pick the settings panel shown for a node.
        /// Nodes that get String.Empty instead have no panel.
        /// </summary>
        public const string _PanelShopDrawingSDW = "panelShopDrawingSDW";
        public const string _PanelGeneralWall = "panelGeneralWall";
        public const string _PanelGeneralSlab = "panelGeneralSlab";
        public const string _PanelBuiltInPartsDimensioning = "panelBuiltInPartsDimensioning";
        public const string _PanelSDSGeneral = "panelSDSGeneral";
        public const string _PanelHCSGeneral = "panelHCSGeneral";
        public const string _PanelGDSGeneral = "panelGDSGeneral";
        public const string _PanelSDWGeneral = "panelSDWGeneral";
        public const string _PanelSWWGeneral = "panelSWWGeneral";
        public const string _PanelGirderTypes = "panelGirderTypes";
        public const string _PanelHCSSplitting = "panelHCSSplitting";
        public const string _PanelDBWGeneral = "panelDBWGeneral";
        public const string _PanelSDWElement = "panelSDWElement";
        public const string _PanelSDWSplitting = "panelSDWSplitting";
        public const string _PanelSWWElement = "panelSWWElement";
        public const string _PanelSWWSplitting = "panelSWWSplitting";
        public const string _PanelSWWShopDrawing = "panelSWWShopDrawing";
        public const string _PanelDBWElement = "panelDBWElement";
        public const string _PanelDBWSplitting = "panelDBWSplitting";
        public const string _PanelDBWShopDrawing = "panelDBWShopDrawing";
        public const string _PanelSDSElement = "panelSDSElement";
        public const string _PanelSDSSplitting = "panelSDSSplitting";
        public const string _PanelSDSShopDrawing = "panelSDSShopDrawing";
        public const string _PanelSDSReinforcementTypes = "panelSDSReinforcementTypes";
        public const string _PanelGDSReinforcementTypes = "panelGDSReinforcementTypes";
        public const string _PanelGDSElement = "panelGDSElement";
        public const string _PanelGDSSplitting = "panelGDSSplitting";
        public const string _PanelGDSShopDrawing = "panelGDSShopDrawing";
        public const string _PanelSDWReinforcementTypes = "panelSDWReinforcementTypes";
        public const string _PanelSWWReinforcementTypes = "panelSWWReinforcementTypes";
        public const string _PanelDBWReinforcementTypes = "panelDBWReinforcementTypes";
        public const string _PanelReinfTypeDefaultSDW = "panelReinfTypeDefaultSDW";
        public const string _PanelReinfTypeDefaultSWW = "panelReinfTypeDefaultSWW";
        public const string _PanelReinfTypeDefaultDBW = "panelReinfTypeDefaultDBW";
        public const string _PanelBuiltInPartsAnnotation = "panelBuiltInPartsAnnotation";
        public const string _PanelUnitechnik52 = "panelUnitechnik52";
        public const string _PanelUnitechnik60 = "panelUnitechnik60";
        public const string _PanelPXML = "panelPXML";
        public const string _PanelUXML = "panelUXML";

        // default values
        public const string _DefaultFileNameRulePXML = "Element_\"ProdNo\".pxml";
        public const string _DefaultFileNameRuleUnitechnik = @"""FileName:9"".""ProdNo:3:3:0:r""";
        /// <summary>
        /// Default file name rules for the exports; quoted tokens are kept as literal parts of the
        /// rule text.
        /// </summary>
        public const string _DefaultFileNameRuleUXML = "\"OrderNumber\".\"ProdNo\".uxml";

        /// <summary>
        /// Document whose configuration this instance reads and writes. It stays null when the
        /// constructor receives null, and every method that touches the store then dereferences it.
        /// </summary>
        public Document LocalDocument
        {
            get; private set;
        }

        /// <summary>
        /// True when the document displays imperial units. It chooses the US shop drawing templates
        /// during default creation and stays false for a null document.
        /// </summary>
        public bool IsImperial { get; private set; }
      
        /// <summary>
        /// Records the document and its unit system only. Nothing is loaded here; loading waits for
        /// the first GetOrCreate call.
        /// </summary>
        public ItConfig(Document doc)
        {
            if (doc != null)
            {
                LocalDocument = doc;
                IsImperial = doc.DisplayUnitSystem == DisplayUnit.IMPERIAL;
            }
        }

        /// <summary>
        /// Drops the cached tree for doc, so the next GetOrCreate for that document parses the
        /// stored XML again. Nothing happens when the map or doc is null.
        /// </summary>
        public static void ResetCfgMapFor(Document doc)
        {
            if(configMap.isNotNull() 
                && doc.isNotNull())
            {
                configMap.Remove(doc);
            }
        }

        /// <summary>
        /// Reads a node by path in one call. It passes getOnly false, so a document with no stored
        /// configuration first gets one created and saved before the lookup.
        /// </summary>
        public static ItCfgNode getNode(Document doc, string sPath)
        {
            ItConfig cfg = new ItConfig( doc );
            ItXmlConfig xCfg = cfg.GetOrCreate(false);
            return xCfg.rootNode[ sPath ];
        }

        /// <summary>
        /// Returns the tree for LocalDocument. With getOnly true, a document without stored data
        /// returns null and nothing is written. Otherwise defaults are built, stored in the project
        /// information and cached. The ConfigCacheOff debug flag skips the cache and always rereads
        /// the stored XML.
        /// </summary>
        public ItXmlConfig GetOrCreate(bool getOnly = false)
        {
            ItXmlConfig cfg = null;
            if (!configMap.TryGetValue(LocalDocument, out cfg) || DbgModesContainer.Instance().ConfigCacheOff)
            {
                // Loads the serialized configuration stored on the project information element
                // under ItConfigData.guid.
                ItConfigData data = LocalDocument.ProjectInformation.load<ItConfigData>(ItConfigData.guid, false);
                if (data == null)
                {
                    if (getOnly)
                        return null;
                    else if (!createConfigData(out cfg))
                        return null;

                    // A new tree is serialized and saved at once, so later calls find stored data
                    // and take the parse branch below.
                    data = new ItConfigData();
                    data.xmlData = cfg.saveToString();
                    LocalDocument.ProjectInformation.save(data, ItConfigData.guid, false);
                    configMap[LocalDocument] = cfg;

                    return cfg;
                }

                // Stored XML is parsed into a new tree and cached as it is; update is not run on
                // this path.
                cfg = new ItXmlConfig();
                cfg.loadXmlFromString(data.xmlData);

                configMap[LocalDocument] = cfg;
            }

            return cfg;
        }

        /// <summary>
        /// Replaces the stored XML with xCfg and points the cache at the same object, so later
        /// GetOrCreate calls return this instance without parsing. An existing ItConfigData entry
        /// is reused when present, and a new one is created otherwise.
        /// </summary>
        public void setConfigData(ItXmlConfig xCfg)
        {
            ItConfigData data = LocalDocument.ProjectInformation.load<ItConfigData>(ItConfigData.guid, false);
            {
                if (data == null)
                {
                    data = new ItConfigData();
                }

                data.xmlData = xCfg.saveToString();
                LocalDocument.ProjectInformation.save(data, ItConfigData.guid, false);
                configMap[LocalDocument] = xCfg;
            }
        }

        /// <summary>
        /// Fills xCfg from the configuration file when that file loads, then upgrades it. Otherwise
        /// it builds the default tree in code under a Precast root. Both branches return true.
        /// </summary>
        public bool createConfigData(out ItXmlConfig xCfg)
        {
            xCfg = new ItXmlConfig();

            if (xCfg.loadXmlFromFile(ItGlobals.configFileNameWithPath, false))
            {
                // update runs with its default saveOnSuccess true, so an upgraded file tree is
                // also written to the project information before GetOrCreate saves it a second
                // time.
                update(xCfg);
                return true;
            }
            else
            {
                // A fresh instance is used here so that nothing from the failed file load remains
                // in the tree.
                xCfg = new ItXmlConfig();
                xCfg.newXml(_NodePrecast);

                ItCfgNode root = xCfg.rootNode;

                createConfigData(root);
                return true;
            }

        }

        /// <summary>
        /// Writes the current version on the root before adding any children. A tree made this way
        /// therefore compares as current in update, and no upgrade step runs on it.
        /// </summary>
        public bool createConfigData(ItCfgNode rootNode)
        {
            rootNode.setAttribute(_NodeVersion, ItCfgVersion.currentVersion.ToString());
            ItCfgNode nodeElementTypes = rootNode.appendChild(_NodeElementTypes);
            ItCfgNode nodeCamExport = rootNode.appendChild(_NodeCAMExport);

            AddConcreteNodes(nodeElementTypes);
            AddCamExportNodes(nodeCamExport);

            return true;
        }

        /// <summary>
        /// Adds the Unitechnik 5.2, Unitechnik 6.0 and PXML nodes, each with its settings panel.
        /// Their fields are added first and then hidden in the tree, so the fields show only
        /// through the panel named on each node.
        /// </summary>
        private static void AddCamExportNodes(ItCfgNode camExportNode)
        {
            ItCfgNode nodeUni52 = camExportNode.appendChild(_NodeCAMUni52);
            ItCfgNode nodeUni60 = camExportNode.appendChild(_NodeCAMUni60);
            ItCfgNode nodePxml = camExportNode.appendChild(_NodeCAMPxml);

            camExportNode.hideThisAndChildren = false;
            nodeUni52.hideThisAndChildren = false;
            nodeUni60.hideThisAndChildren = false;
            nodePxml.hideThisAndChildren = false;

            nodeUni52.panelName = _PanelUnitechnik52;
            nodeUni60.panelName = _PanelUnitechnik60;
            nodePxml.panelName = _PanelPXML;

            AddUni52Fields(nodeUni52);
            AddUni60Fields(nodeUni60);
            AddPXMLFields(nodePxml);

            // hideChildren must come after the Add calls so that it covers the fields those calls
            // create.
            nodeUni52.hideChildren(true);
            nodeUni60.hideChildren(true);
            nodePxml.hideChildren(true);

            AddUxmlNode(camExportNode);
        }

        /// <summary>
        /// forcePath returns the existing UXML node when one is present, so this helper also works
        /// on a tree that already has CAM export children.
        /// </summary>
        private static void AddUxmlNode(ItCfgNode camExportNode)
        {
            var nodeUxml = camExportNode.forcePath(_NodeCAMUxml);

			nodeUxml.hideThisAndChildren = false;
			nodeUxml.panelName = _PanelUXML;

			AddUXMLFields(nodeUxml);

			nodeUxml.hideChildren(true);
		}

        /// <summary>
        /// Builds the element type branches Wall, Slab, BuiltInParts and CFSTypes. Each concrete
        /// element node gets element, splitting, reinforcement, shop drawing and positioning data
        /// in that order. Hollow core slabs get only splitting, shop drawing and positioning data,
        /// with false passed to addPositioningToElementType.
        /// </summary>
        private void AddConcreteNodes(ItCfgNode concreteNode)
        {
            ItCfgNode nodeWall = concreteNode.appendChild(_NodeWall);
            if (nodeWall != null)
            {
                ItCfgNode nodeSolidWall = nodeWall.appendChild(_NodeSolidWall);
                if (nodeSolidWall != null)
                {
                    // A general panel is attached only when the UniquePositioning debug mode is
                    // on; an empty name means no panel.
                    nodeSolidWall.panelName = DbgModesContainer.Instance().UniquePositioning ? _PanelSDWGeneral : String.Empty;
                    addElementData_SDW(nodeSolidWall);
                    addSplittingData_SDW(nodeSolidWall);
                    addReinfData_SDW(nodeSolidWall);
                    addShopDrawingData(nodeSolidWall, IsImperial ? _cfgSDWShopDWG_USTemplate_Loc_MM : _lclStrSDWShopDrawing, _PanelShopDrawingSDW);
                    addPositioningToElementType(nodeSolidWall, true);
                }

                ItCfgNode nodeMultiLayeredWall = nodeWall.appendChild( _NodeMultiLayeredWall );
                if ( nodeMultiLayeredWall != null )
                {
                    // The multilayered wall group is hidden only when neither the multilayer
                    // product nor the double wall product is valid. Its children are still
                    // created, so the data stays in the tree while hidden.
                    if (!DbgModesContainer.ValidElement(ProductType.WallMultilayer)
                        && !DbgModesContainer.ValidElement(ProductType.WallDouble) )
                    {
                        nodeMultiLayeredWall.hideThisAndChildren = true;
                    }

                    createDoubleWallNode( nodeMultiLayeredWall );

                    ItCfgNode nodeSandwichWall = nodeMultiLayeredWall.appendChild(_NodeSandwichWall);
                    if (nodeSandwichWall != null)
                    {
                        if (!DbgModesContainer.ValidElement(ProductType.WallMultilayer))
                        {
                            nodeSandwichWall.hideThisAndChildren = true;
                        }

                        nodeSandwichWall.panelName = DbgModesContainer.Instance().UniquePositioning ? _PanelSWWGeneral : String.Empty;
                        addElementData_SWW(nodeSandwichWall);
                        addSplittingData_SWW(nodeSandwichWall);
                        addReinfData_SWW(nodeSandwichWall);
                        addShopDrawingData(nodeSandwichWall, _lclStrShopDWGTemplateSWW, _PanelSWWShopDrawing);
                        addPositioningToElementType(nodeSandwichWall, true);
                    }
                }

                // The wall and slab group panels depend on the AssemblyNumbering mode and are set
                // after the children have been built.
                nodeWall.panelName = DbgModesContainer.Instance().AssemblyNumbering ? _PanelGeneralWall : String.Empty;
                addPositioningToComponentType(nodeWall);
            }

            ItCfgNode nodeSlab = concreteNode.appendChild(_NodeSlab);
            if (nodeSlab != null)
            {
                ItCfgNode nodeSolidSlab = nodeSlab.appendChild(_NodeSolidSlab );
                if (nodeSolidSlab != null)
                {
                    nodeSolidSlab.panelName = DbgModesContainer.Instance().UniquePositioning ? _PanelSDSGeneral : String.Empty;
                    addElementData_SDS(nodeSolidSlab);
                    addSplittingData_SDS(nodeSolidSlab);
                    addReinfData_SDS(nodeSolidSlab);
                    addShopDrawingData(nodeSolidSlab, IsImperial ? _cfgSDSShopDWG_USTemplate_Loc_MM : _lclStrShopDWGTemplateSDS, _PanelSDSShopDrawing);
                    addPositioningToElementType(nodeSolidSlab, true);
                }

                ItCfgNode nodeHCS = nodeSlab.appendChild(_NodeHollowcoreSlab);
                if (nodeHCS != null)
                {
                    nodeHCS.panelName = DbgModesContainer.Instance().UniquePositioning ? _PanelHCSGeneral : String.Empty;
                    addSplittingData_HCS(nodeHCS);
                    addShopDrawingData(nodeHCS, IsImperial ? _cfgHCSShopDWG_USTemplate_Loc_MM : _lclStrHCShopDrawing, _PanelShopDrawingHCS);
                    addPositioningToElementType(nodeHCS, false);
                }

                ItCfgNode nodeGDS = nodeSlab.appendChild(_NodeGirderSlab);
                if (nodeGDS != null)
                {
                    // The girder slab is always created but hidden when the SlabGirder product is
                    // not valid.
                    if (!DbgModesContainer.ValidElement(ProductType.SlabGirder))
                        nodeGDS.hideThisAndChildren = true;

                    nodeGDS.panelName = DbgModesContainer.Instance().UniquePositioning ? _PanelGDSGeneral : String.Empty;
                    addSplittingData_GDS(nodeGDS);
                    addReinfData_GDS(nodeGDS);
                    addShopDrawingData(nodeGDS, IsImperial ? _cfgGDSShopDWG_USTemplate_Loc_MM : _lclStrShopDWGTemplateGDS, _PanelGDSShopDrawing);
                    addPositioningToElementType(nodeGDS, true);
                }

                nodeSlab.panelName = DbgModesContainer.Instance().AssemblyNumbering ? _PanelGeneralSlab : String.Empty;
                addPositioningToComponentType(nodeSlab);
            }

            ItCfgNode nodeEBI = concreteNode.appendChild(_NodeBuiltInParts);
            if (nodeEBI.isNotNull())
            {
                addBuiltInPartData(nodeEBI);
            }

            ItCfgNode nodeCFS = concreteNode.appendChild(_NodeCFSTypes);
            if(nodeCFS.isNotNull())
            {
                addCFSTypes(nodeCFS);
            }

        }

        /// <summary>
        /// Sets the default texts for the first shell, second shell, near face and far face
        /// annotations. forcePath reuses existing children, so calling this on a populated node
        /// overwrites their values with the defaults.
        /// </summary>
        void addAnnotationNodesToBIPAnnotationNode(ItCfgNode nodeBipAnnotation)
        {
            var nodeFirstShell = nodeBipAnnotation.forcePath(_NodeFirstShell);
            nodeFirstShell.value = _lclStrFirstShellTextDefault;

            var nodeSecondShell = nodeBipAnnotation.forcePath(_NodeSecondShell);
            nodeSecondShell.value = _lclStrSecondShellTextDefault;

            var nodeNearFace = nodeBipAnnotation.forcePath(_NodeNearFace);
            nodeNearFace.value = _lclStrNearFaceTextDefault;

            var nodeFarFace = nodeBipAnnotation.forcePath( _NodeFarFace);
            nodeFarFace.value = _lclStrFarFaceTextDefault;

        }

        /// <summary>
        /// Creates or reuses the DoubleWall node under the multilayered wall and fills it like the
        /// other wall types. It is hidden when the WallDouble product is not valid.
        /// </summary>
        void createDoubleWallNode( ItCfgNode nodeMLW )
        {
            ItCfgNode nodeDoubleWall = nodeMLW.forcePath( _NodeDoubleWall );
            if ( nodeDoubleWall != null )
            {
                nodeDoubleWall.panelName = DbgModesContainer.Instance().UniquePositioning ? _PanelDBWGeneral : String.Empty;
                
                if (!DbgModesContainer.ValidElement(ProductType.WallDouble) )
                {
                    nodeDoubleWall.hideThisAndChildren = true;
                }

                addElementData_DBW(nodeDoubleWall);
                addSplittingData_DBW(nodeDoubleWall);
                addReinfData_DBW(nodeDoubleWall);
                addShopDrawingData(nodeDoubleWall, IsImperial ? _cfgDBWShopDWG_USTemplate_Loc_MM : _lclStrShopDWGTemplateDBW, _PanelDBWShopDrawing);
                addPositioningToElementType(nodeDoubleWall, true);
            }
        }

        /// <summary>
        /// Brings a tree up to the current version. Each step receives the version read before any
        /// step ran, so it can tell whether its change applies. A null tree counts as success. If
        /// the stored version is already current and ConfigUpdateAlways is off, the tree is
        /// returned unchanged with true.
        /// </summary>
        public bool update(ItXmlConfig xCfg, bool saveOnSuccess = true)
        {
            if(xCfg == null)
            {
                return true;
            }

            ItCfgNode root = xCfg.rootNode;

            bool always = DbgModesContainer.Instance().ConfigUpdateAlways;

            bool ok = true;
            string sVersion = root.getAttribute(_NodeVersion);
            ItCfgVersion xcgVersion = new ItCfgVersion(sVersion);

            if (xcgVersion < ItCfgVersion.currentVersion || always)
            {
                // &= on bool evaluates both sides, so every step runs even after an earlier one
                // returns false; ok only records whether all of them succeeded. Example: if
                // Upgrade23 fails, Upgrade24 through Upgrade500 still run, ok ends false and the
                // version is not raised.
                ok &= Upgrade21(xcgVersion, root);
                ok &= Upgrade22(xcgVersion, root);
                ok &= Upgrade23(xcgVersion, root);
                ok &= Upgrade24(xcgVersion, root);
                ok &= Upgrade25(xcgVersion, root);
                ok &= Upgrade26(xcgVersion, root);
                ok &= Upgrade27(xcgVersion, root);
                ok &= Upgrade28(xcgVersion, root);
                ok &= Upgrade29(xcgVersion, root);
                ok &= Upgrade30(xcgVersion, root);
                ok &= Upgrade31(xcgVersion, root);
                ok &= Upgrade32(xcgVersion, root);
                ok &= Upgrade33(xcgVersion, root);
                ok &= Upgrade34(xcgVersion, root);
                ok &= Upgrade35(xcgVersion, root);
                // Upgrade36 takes root by reference and may replace it, so the later steps and the
                // version stamp work on whatever root it leaves.
                ok &= Upgrade36(xcgVersion, ref root);
                ok &= Upgrade37(xcgVersion, root);
                ok &= Upgrade38(xcgVersion, root);
                ok &= Upgrade39(xcgVersion, root);
                ok &= Upgrade310(xcgVersion, root);
                ok &= Upgrade311(xcgVersion);
                ok &= Upgrade312(xcgVersion, root);
                ok &= Upgrade313(xcgVersion, root);
                ok &= Upgrade314(xcgVersion, root);
                ok &= Upgrade315(xcgVersion, root);
                ok &= Upgrade316(xcgVersion, root);
                ok &= Upgrade317(xcgVersion, root);
                ok &= Upgrade400(xcgVersion, root);
                ok &= Upgrade500(xcgVersion, root);

                // A forced run stamps the version and saves even when a step failed, but the
                // failure is still reported through the return value.
                if (ok || always)
                {
                    // set new version
                    root.setAttribute(_NodeVersion, ItCfgVersion.currentVersion.ToString());

                    if(always)
                    {
                        // Each forced run writes a new GUID here, so the saved XML differs from
                        // the previous save.
                        root.setAttribute(_NodeDummyUpgrade, System.Guid.NewGuid().ToString());
                    }

                    // write node changes back to data store, if asked
                    if(saveOnSuccess)
                    {
                        // The store gets a new ItConfigData built from the whole tree, replacing
                        // the stored XML for this document.
                        ItConfigData data = new ItConfigData();
                        data.xmlData = xCfg.saveToString();
                        LocalDocument.ProjectInformation.save(data, ItConfigData.guid, false);
                    }
                }
            }

            return ok;
        }

        /// <summary>
        /// Clears the family name and family type of the connection sConnection when they hold the
        /// no-selection placeholder text, leaving an empty string. Any other value is left
        /// unchanged.
        /// </summary>
        void resetConnectionNames(ItCfgNode nodeConnections, string sConnection)
        {
            ItCfgNode nodeName = nodeConnections[formatConfigNodePath(sConnection, _NodeFamilyName)];
            string sName = nodeName.value;
            if (sName == _lclStrNoSelection)
                nodeName.value = string.Empty;

            ItCfgNode nodeType = nodeConnections[formatConfigNodePath(sConnection, _NodeFamilyType)];
            string sType = nodeType.value;
            if (sType == _lclStrNoSelection)
                nodeType.value = string.Empty;
        }



    }
}
