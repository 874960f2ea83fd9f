/*
 * Supplies ItConfig's per-document configuration cache, localized default family, type and
 * template names, and metric default distances converted to feet, alongside a chain of
 * configuration upgraders. Each UpgradeNNN method first asks InvalidUpgrader whether it applies to
 * the stored version; if not, it returns true without touching anything. Otherwise it edits the
 * ItCfgNode tree in place by renaming, unhiding, resetting or restructuring nodes. Upgrade500
 * instead walks the document's elements, re-saving stored objects and then erasing old schema
 * data. The nested SolidWallReinforcement builder combines the rebar defaults and the distance
 * constants into a default two-layer wall area reinforcement type.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;

using Jalranix.ZALRERIO.Extensions;
using Jalranix.ZALRERIO.UserInterface;

using Jalranix.ZALRERIO.ProjectData;
using Jalranix.ZALRERIO.Serializable;
using Jalranix.ZALRERIO.Reinforcement;


namespace Jalranix.ZALRERIO.Config
{
    public partial class ItConfig
    {
        /// <summary>
        /// Static cache of parsed configurations, one entry per document and shared by every
        /// ItConfig instance. Keys are matched with RvtComparer.DocumentEqualityComparer instead of
        /// the default Document equality.
        /// </summary>
        private static Dictionary<Document, ItXmlConfig> configMap = new Dictionary<Document, ItXmlConfig>(RvtComparer.DocumentEqualityComparer);

        /// <summary>
        /// Localizable constants
        /// </summary>
        private static readonly string _lclStrSDSLifter                                          = RalraNia.Localisation.Localise("cfgLifterFamilyNameSDS_Loc_MM");
        /// <summary>
        /// These static readonly strings are resolved once, when the type is initialized. A later
        /// change of UI language does not update them.
        /// </summary>
        private static readonly string _lclStrNoSelection                                        = RalraNia.Localisation.Localise("cfgNoSelection");

        /// <summary>
        /// Bushing family names for the three wall products. Only the double wall gets a separate
        /// bushing type name here.
        /// </summary>
        private static readonly string _lclStrSWWBushingFamilyName                               = RalraNia.Localisation.Localise("strSWWBushingFamilyName_Loc_MM");
        private static readonly string _lclStrSDWBushingFamilyName                               = RalraNia.Localisation.Localise("strSDWBushingFamilyName_Loc_MM");
        private static readonly string _lclStrDBWBushingFamilyName                               = RalraNia.Localisation.Localise("strDBWBushingFamilyName_Loc_MM");

        private static readonly string _lclStrDBWBushingFamilyType                               = RalraNia.Localisation.Localise("strDBWBushingFamilyType_Loc_MM");

        private static readonly string _lclStrHCShopDrawing                                      = RalraNia.Localisation.Localise("cfgShopDWGTemplateHCS_Loc_MM");
        private static readonly string _lclStrSDWShopDrawing                                     = RalraNia.Localisation.Localise("cfgShopDWGTemplateSDW_Loc_MM");

        /// <summary>
        /// Lifter families differ for solid, sandwich and double walls. Solid and sandwich walls
        /// share _lclStrWallLifterType, while the double wall has its own type string.
        /// </summary>
        private static readonly string _lclStrSolidWallLifter                                    = RalraNia.Localisation.Localise("cfgLifterFamilyNameWallSD_Loc_MM");
        private static readonly string _lclStrSandwichWallLifter                                 = RalraNia.Localisation.Localise("cfgLifterFamilyNameWallSW_Loc_MM");
        private static readonly string _lclStrWallLifterType                                     = RalraNia.Localisation.Localise("cfgStandardWallLifterFamilyType");
        private static readonly string _lclStrDBWallLifter                                       = RalraNia.Localisation.Localise("cfgLifterFamilyNameWallDB_Loc_MM");
        private static readonly string _lclStrDBWallLifterType                                   = RalraNia.Localisation.Localise("cfgStandardDBWallLifterFamilyType_Loc_MM");

        /// <summary>
        /// Connection and T-connection family names are kept per wall product, but each group
        /// shares a single type name.
        /// </summary>
        private static readonly string _lclStrSWWConnection                                      = RalraNia.Localisation.Localise("cfgSWWConnectionFamilyName_Loc_MM");
        private static readonly string _lclStrSDWConnection                                      = RalraNia.Localisation.Localise("cfgSDWConnectionFamilyName_Loc_MM");
        private static readonly string _lclStrWallConnectionType                                 = RalraNia.Localisation.Localise("cfgStandardWallConnectionFamilyType");

        private static readonly string _lclStrSWW_TConnection                                    = RalraNia.Localisation.Localise("cfgSWW-TConnectionFamilyName");
        private static readonly string _lclStrSDW_TConnection                                    = RalraNia.Localisation.Localise("cfgSDW-TConnectionFamilyName");
        private static readonly string _lclStrWallTConnectionType                                = RalraNia.Localisation.Localise("cfgWallTConnectionFamilyType");

        private static readonly string _lclStrWallHorizProfile                                   = RalraNia.Localisation.Localise("cfgWallHorizontalProfileFamilyName_Loc_MM");
        private static readonly string _lclStrWallHorizProfileType                               = RalraNia.Localisation.Localise("cfgWallHorizontalProfileFamilyType_Loc_MM");

        private static readonly string _lclSWWStrNoose                                           = RalraNia.Localisation.Localise("cfgSWWNooseFamilyName_Loc_MM");
        private static readonly string _lclSDWStrNoose                                           = RalraNia.Localisation.Localise("cfgSDWNooseFamilyName_Loc_MM");
        private static readonly string _lclStrNooseType                                          = RalraNia.Localisation.Localise("cfgNooseFamilyType");

        /// <summary>
        /// All three anchor plate defaults use the same cfgNoSelection key as _lclStrNoSelection,
        /// so by default they read as the no-selection text rather than as a family name.
        /// </summary>
        private static readonly string _lclStrAnchorPlateSW                                      = RalraNia.Localisation.Localise("cfgNoSelection");
        private static readonly string _lclStrAnchorPlateSD                                      = RalraNia.Localisation.Localise("cfgNoSelection");
        private static readonly string _lclStrAnchorPlateType                                    = RalraNia.Localisation.Localise("cfgNoSelection");

        /// <summary>
        /// Default captions for the shells and faces of layered walls.
        /// </summary>
        private static readonly string _lclStrFirstShellTextDefault                              = RalraNia.Localisation.Localise("cfgFirstShellTextDefault");
        private static readonly string _lclStrSecondShellTextDefault                             = RalraNia.Localisation.Localise("cfgSecondShellTextDefault");
        private static readonly string _lclStrNearFaceTextDefault                                = RalraNia.Localisation.Localise("cfgNearFaceTextDefault");
        private static readonly string _lclStrFarFaceTextDefault                                 = RalraNia.Localisation.Localise("cfgFarFaceTextDefault");

        /// <summary>
        /// Girder family names come in two variants, each with its own type string.
        /// </summary>
        private static readonly string _lclStrGDSGirderFamilyName1                               = RalraNia.Localisation.Localise("cfgGDSGirderFamilyName1_Loc_MM");
        private static readonly string _lclStrGDSGirderFamilyName2                               = RalraNia.Localisation.Localise("cfgGDSGirderFamilyName2_Loc_MM");
        private static readonly string _lclStrGirderFamilyType2                                  = RalraNia.Localisation.Localise("cfgGirderFamilyType2_Loc_MM");
        private static readonly string _lclStrGirderFamilyType1                                  = RalraNia.Localisation.Localise("cfgGirderFamilyType1_Loc_MM");

        private static readonly string _lclStrCenterOfGravityFamilyName                          = RalraNia.Localisation.Localise("cfgCenterOfGravityFamilyName_Loc_MM");

        private static readonly string _lclStrDBWallLintelReinforcementType1                     = RalraNia.Localisation.Localise("cfgDBWallLintelReinforcementType1");
        private static readonly string _lclStrDBWallLintelReinforcementType2                     = RalraNia.Localisation.Localise("cfgDBWallLintelReinforcementType2");

        // Deep beam girders
        public static readonly string _lclStrDWGirderFamilyName1                                 = RalraNia.Localisation.Localise("cfgDWGirderFamilyName1_Loc_MM");
        /// <summary>
        /// Deep beam girder names. The first one is public, so it is visible outside ItConfig.
        /// </summary>
        private static readonly string _lclStrDWGirderFamilyName2                                = RalraNia.Localisation.Localise("cfgDWGirderFamilyName2_Loc_MM");

        // Shop drawings
        private static readonly string _lclStrShopDWGTemplateSWW                                 = RalraNia.Localisation.Localise("cfgShopDWGTemplateSWW_Loc_MM");
        private static readonly string _lclStrShopDWGTemplateDBW                                 = RalraNia.Localisation.Localise("cfgShopDWGTemplateDBW_Loc_MM");


        // Columns

        private static readonly string _lclStrLifterFamilyTypeSDS                                = RalraNia.Localisation.Localise("cfgLifterFamilyTypeSDS");
        private static readonly string _lclStrShopDWGTemplateSDS                                 = RalraNia.Localisation.Localise("cfgShopDWGTemplateSDS_Loc_MM");

        // Rebars
        private static readonly string _lclStrRebarType1                                         = RalraNia.Localisation.Localise("cfgRebarType1");
        private static readonly string _lclStrRebarType2                                         = RalraNia.Localisation.Localise("cfgRebarType2");
        private static readonly string _lclStrRebarType3                                         = RalraNia.Localisation.Localise("cfgRebarType3");

        // Reinforcements SolidSlab
        private static readonly string _lclStrReinfTypeRebarSolidSlab1                           = RalraNia.Localisation.Localise("cfgReinfTypeRebarSolidSlab1");

        private static readonly string _lclStrlevel1                                             = RalraNia.Localisation.Localise("idLevel1_Loc_MM");
        private static readonly string _lclStrArrowArialLineTextAbove                            = RalraNia.Localisation.Localise("idArrow25mmArialLineLeaderTextAbove");

        // Shop Drawings 
        private static readonly string _lclStrShopDWGTemplateGDS                                 = RalraNia.Localisation.Localise("cfgShopDWGTemplateGDS_Loc_MM");

        // SolidSlab
        private static readonly string _lclcfgMeshType1                                          = RalraNia.Localisation.Localise("cfgMeshType1");
        private static readonly string _lclcfgMeshType2                                          = RalraNia.Localisation.Localise("cfgMeshType2");

        private static readonly string _lclcfgReinfTypeFabricSolidSlab1                          = RalraNia.Localisation.Localise("cfgReinfTypeFabricSolidSlab2");

        // GirderSlabs
        private static readonly string _lclcfgReinfTypeGirderSlab1                               = RalraNia.Localisation.Localise("cfgReinfTypeGirderSlab1");
        private static readonly string _lclcfgReinfTypeGirderSlab2                               = RalraNia.Localisation.Localise("cfgReinfTypeGirderSlab2");

        // SolidWalls SD
        private static readonly string _lclcfgReinfTypeRebarTwoLayersSDW1                        = RalraNia.Localisation.Localise("cfgReinfTypeRebarTwoLayersSDW1");
        private static readonly string _lclcfgReinfTypeRebarOneLayerSDW2                         = RalraNia.Localisation.Localise("cfgReinfTypeRebarOneLayerSDW2");
        private static readonly string _lclcfgReinfTypeFabricTwoLayersSDW3                       = RalraNia.Localisation.Localise("cfgReinfTypeFabricTwoLayersSDW3");
        private static readonly string _lclcfgMeshReinfTypeOneLayerSDW4                          = RalraNia.Localisation.Localise("cfgMeshReinfTypeOneLayerSDW4");

        // SolidWalls Slip In
        private static readonly string _lclcfgReinfTypeRebarSWW1                                 = RalraNia.Localisation.Localise("cfgReinfTypeRebarSWW1");
        private static readonly string _lclcfgReinfTypeRebarSWW2                                 = RalraNia.Localisation.Localise("cfgReinfTypeRebarSWW2");
        private static readonly string _lclcfgReinfTypeFabricSWW3                                = RalraNia.Localisation.Localise("cfgReinfTypeFabricSWW3");

        // ModelDefs DBW
        private static readonly string _lclcfgReinfTypeRebarDBW1                                 = RalraNia.Localisation.Localise("cfgReinfTypeRebarDBW1");
        private static readonly string _lclcfgReinfTypeRebarDBW2                                 = RalraNia.Localisation.Localise("cfgReinfTypeRebarDBW2");
        private static readonly string _lclcfgReinfTypeFabricDBW3                                = RalraNia.Localisation.Localise("cfgReinfTypeFabricDBW3");

        // Edge
        private static readonly string _lclcfgEdgeRebarAngle                                     = RalraNia.Localisation.Localise("cfgEdgeRebarAngle");
        private static readonly string _lclcfgEdgeURebar                                         = RalraNia.Localisation.Localise("cfgEdgeURebar");
        private static readonly string _lclcfgEdgeLRebar                                         = RalraNia.Localisation.Localise("cfgEdgeLRebar");
        private static readonly string _lclcfgEdgeRebarStraight                                  = RalraNia.Localisation.Localise("cfgEdgeRebarStraight");

        // Doors
        // Standard Door Opening
        private static readonly string _lclcfgWallDoorReinforcementType1                        = RalraNia.Localisation.Localise("cfgWallDoorReinforcementType1");
        private static readonly string _lclcfgWallDoorReinforcementType2                        = RalraNia.Localisation.Localise("cfgWallDoorReinforcementType2");
        // Opening - Solid Wall
        private static readonly string _lclcfgSWWallDoorReinforcementType1                       = RalraNia.Localisation.Localise("cfgSWWallDoorReinforcementType1");
        private static readonly string _lclcfgSWWallDoorReinforcementType2                       = RalraNia.Localisation.Localise("cfgSWWallDoorReinforcementType2");
        // Opening - Deepbeam Wall
        private static readonly string _lclcfgDBWallDoorReinforcementType1                       = RalraNia.Localisation.Localise("cfgDBWallDoorReinforcementType1");
        private static readonly string _lclcfgDBWallDoorReinforcementType2                       = RalraNia.Localisation.Localise("cfgDBWallDoorReinforcementType2");
        // Openings
        // Opening - SandwichWall
        private static readonly string _lclcfgSDWOpeningReinforcementType1                       = RalraNia.Localisation.Localise("cfgSDWOpeningReinforcementType1");
        private static readonly string _lclcfgSDWOpeningReinforcementType2                       = RalraNia.Localisation.Localise("cfgSDWOpeningReinforcementType2");
        // Opening - Solid Wall
        private static readonly string _lclcfgSWWOpeningReinforcementType1                       = RalraNia.Localisation.Localise("cfgSWWOpeningReinforcementType1");
        private static readonly string _lclcfgSWWOpeningReinforcementType2                       = RalraNia.Localisation.Localise("cfgSWWOpeningReinforcementType2");
        // Opening - Deepbeam Wall
        private static readonly string _lclcfgDBWOpeningReinforcementType1                       = RalraNia.Localisation.Localise("cfgDBWOpeningReinforcementType1");
        private static readonly string _lclcfgDBWOpeningReinforcementType2                       = RalraNia.Localisation.Localise("cfgDBWOpeningReinforcementType2");

        // Stirrup profiles
        private static readonly string _lclcfgStirrupProfile1                                    = RalraNia.Localisation.Localise("cfgStirrupProfile1");
        private static readonly string _lclcfgStirrupProfileParameter1                           = RalraNia.Localisation.Localise("cfgStirrupProfileParameter1");
        private static readonly string _lclcfgStirrupProfileParameter2                           = RalraNia.Localisation.Localise("cfgStirrupProfileParameter2");
        private static readonly string _lclcfgStirrupProfileParameter3                           = RalraNia.Localisation.Localise("cfgStirrupProfileParameter3");
        private static readonly string _lclcfgStirrupProfileParameter4                           = RalraNia.Localisation.Localise("cfgStirrupProfileParameter4");

        // Model def
        private static readonly string _lclcfgWallLintelReinforcementType1                          = RalraNia.Localisation.Localise("cfgWallLintelReinforcementType1");
        private static readonly string _lclcfgWallSWLintelReinforcementType1                         = RalraNia.Localisation.Localise("cfgWallSWLintelReinforcementType1");
        
        private static readonly string _lclcfgWallLintelReinforcementType2                          = RalraNia.Localisation.Localise("cfgWallLintelReinforcementType2");
        private static readonly string _lclcfgWallSWLintelReinforcementType2                         = RalraNia.Localisation.Localise("cfgWallSWLintelReinforcementType2");

        // HollowCoreSlab
        private static readonly string _lclcfgHollowCoreSlabFamily                               = RalraNia.Localisation.Localise("cfgHollowCoreSlabFamilyName_Loc_MM");
        private static readonly string _lclcfgHollowCoreSlabFamilyType                           = RalraNia.Localisation.Localise("cfgHollowCoreSlabFamilyType_Loc_MM");

        private static readonly string _lclcfgHCSlabProfileFamilyName                            = RalraNia.Localisation.Localise("cfgHCSlabProfileFamilyName_Loc_MM");
        private static readonly string _lclcfgHCSlabProfileFamilyType                            = RalraNia.Localisation.Localise("cfgHCSlabProfileFamilyType_Loc_MM");

        //Deep Beam 
        public static readonly string _lclStrDBWHorizontalGirderFamilyName = RalraNia.Localisation.Localise("strDBWHorizontalGirderFamilyName_Loc_MM");
        /// <summary>
        /// Public, like the deep beam girder name above, so other classes can read the horizontal
        /// girder type.
        /// </summary>
        public static readonly string _lclStrDBWHorizontalGirderFamilyType = RalraNia.Localisation.Localise("strDBWHorizontalGirderFamilyType_Loc_MM");

        /// <summary>
        /// Other constants
        /// </summary>
        public static readonly int    _ConstRebarNumber         = 10;
        /// <summary>
        /// Default count that ItRebarAreaWall receives together with a distance and
        /// NumberOrDistance.MaxDistance in AreaReinfType1.
        /// </summary>
        public static readonly int    _ConstTrussNumber         = 10;

        /// <summary>
        /// Lengths are given in metres and stored in feet via MeterToFeet, because Revit's internal
        /// length unit is the foot. For example, 0.2 m / 0.3048 gives about 0.656 ft.
        /// </summary>
        public static readonly double _ConstRebarDistance       = 0.2.MeterToFeet();
        public static readonly double _ConstRebarMaxDistance    = 0.2.MeterToFeet();

        /// <summary>
        /// Truss defaults use 0.6 m, about 1.969 ft, for both the distance and the maximum
        /// distance.
        /// </summary>
        public static readonly double _ConstTrussDistance       = 0.6.MeterToFeet();
        public static readonly double _ConstTrussMaxDistance    = 0.6.MeterToFeet();
        
        /// <summary>
        /// Small gaps of 5 mm (about 0.0164 ft) and 8 mm (about 0.0262 ft) for placing dimensions
        /// relative to elements and to other dimensions.
        /// </summary>
        public static readonly double _ConstDistanceDimensioningElement     = 0.005.MeterToFeet();
        public static readonly double _ConstDistanceDimensioningDimensioning= 0.008.MeterToFeet();

        /// <summary>
        /// 0.075 m, about 0.246 ft. AreaReinfType1 passes it as the first two values of
        /// ItOffsetArea when the old-offset debug mode is off.
        /// </summary>
        public static readonly double _ConstDistributionDefaultOffset = 0.075.MeterToFeet();

        /// <summary>
        /// Version 3.15 step: for every layer of every area reinforcement type under six product
        /// types, a layer whose first ReinforcementKind child reads "RebarArea" gets
        /// _NodeConvertReinfToCFS set to false. Layers of any other kind are left as they are.
        /// </summary>
        private bool Upgrade315(ItCfgVersion version, ItCfgNode rootNode)
        {
            // When InvalidUpgrader reports that this step does not apply, the method returns true,
            // so skipping counts as success for the caller.
            if (InvalidUpgrader(version, 3, 15)) return true;

            // The lambda captures rootNode, so each call only needs the product and reinforcement
            // type that locate the subtree.
            Action<ProductType, ReinforcementType> updateReinfTypes = (prodType, reinfType) =>
            {
                var nodeReinfSlab = rootNode[getPathReinfTypes(reinfType, prodType)];
                // A product with no such subtree is skipped silently instead of failing the
                // upgrade.
                if (nodeReinfSlab.isNull())
                    return;

                var nodeReinfTypes = nodeReinfSlab.getNamedChildren(_NodeReinforcementType);

                foreach (var nodeReinfType in nodeReinfTypes)
                {
                    if (nodeReinfType.isNull())
                        continue;

                    var nodeLayers = nodeReinfType.getNamedChildren(_NodeLayer);
                    foreach (var nodeLayer in nodeLayers)
                    {
                        if (nodeLayer.isNull())
                            continue;

                        // Only the first ReinforcementKind child decides the layer's kind. Further
                        // children with that name are ignored.
                        var nodesType = nodeLayer.getNamedChildren("ReinforcementKind");
                        if (nodesType.none())
                            continue;

                        var firstNode = nodesType.First();
                        var value = firstNode.value;
                        switch (value)
                        {
                            case "RebarArea":
                                // forcePath creates the node if it is missing, so every matching
                                // layer ends up with an explicit false value, whether or not the
                                // node existed before.
                                nodeLayer.forcePath(_NodeConvertReinfToCFS).valueAsBool = false;

                                break;
                        }
                    }
                }
            };

            // Slab products are looked up under AreaReinfSlab and wall products under
            // AreaReinfWall.
            updateReinfTypes(ProductType.GDS_Slab, ReinforcementType.AreaReinfSlab);
            updateReinfTypes(ProductType.SDS_GirderSlab, ReinforcementType.AreaReinfSlab);
            updateReinfTypes(ProductType.SDS_SolidSlab, ReinforcementType.AreaReinfSlab);

            updateReinfTypes(ProductType.SWW_Wall, ReinforcementType.AreaReinfWall);
            updateReinfTypes(ProductType.DBW_Wall, ReinforcementType.AreaReinfWall);
            updateReinfTypes(ProductType.SDW_Wall, ReinforcementType.AreaReinfWall);

            return true;
        }

        /// <summary>
        /// Version 3.16 step: for each wall product, sets _NodetxtcolFrom to 0.0 on the first
        /// default reinforcement type under both the area and the edge wall reinforcement. Any
        /// further default types keep their values.
        /// </summary>
        private bool Upgrade316(ItCfgVersion version, ItCfgNode rootNode)
        {
            if (InvalidUpgrader(version, 3, 16)) return true;

            Action<ProductType> updateAreaReinfType = (wallType) =>
            {
                var nodeReinf = rootNode[getBasePathDefReinfTypes(wallType)];
                if (nodeReinf.isNull())
                    return;
                // If the area wall node is missing, the lambda returns here, so the edge wall node
                // of that product is not updated either.
                var nodeReinfWalls = nodeReinf[getSubPathDefReinfTypes(ReinforcementType.AreaReinfWall)];
                if (nodeReinfWalls.isNull())
                    return;
                var nodeDefReinfTypes = nodeReinfWalls.getNamedChildren(_NodeDefReinfType);
                // Only the first _NodeDefReinfType child is reset; FirstOrDefault is safe here
                // because Any() was checked.
                if (nodeDefReinfTypes.isNotNull() && nodeDefReinfTypes.Any())
                    nodeDefReinfTypes.FirstOrDefault()[_NodetxtcolFrom].valueAsDouble = 0.0;

                var nodeReinfWallsE = nodeReinf[getSubPathDefReinfTypes(ReinforcementType.EdgeReinfWall)];
                if (nodeReinfWallsE.isNull())
                    return;
                nodeDefReinfTypes = nodeReinfWallsE.getNamedChildren(_NodeDefReinfType);
                if (nodeDefReinfTypes.isNotNull() && nodeDefReinfTypes.Any())
                    nodeDefReinfTypes.FirstOrDefault()[_NodetxtcolFrom].valueAsDouble = 0.0;
            };

            // Applied to the double, solid and sandwich wall products, each independently; a
            // missing subtree in one does not stop the others.
            updateAreaReinfType(ProductType.DBW_Wall);
            updateAreaReinfType(ProductType.SWW_Wall);
            updateAreaReinfType(ProductType.SDW_Wall);

            return true;
        }


        /// <summary>
        /// Version 3.17 step: makes the multi-layered wall node and its double wall child visible
        /// again. Unlike the other upgraders, a missing node makes it return false.
        /// </summary>
        private bool Upgrade317(ItCfgVersion version, ItCfgNode rootNode)
        {
            if (InvalidUpgrader(version, 3, 17)) return true;

            ItCfgNode node;
            if ((node = rootNode[formatConfigNodePath(_NodeWall, _NodeMultiLayeredWall)]).isNull())
                return false;

            // This change is already made before the double wall path is checked. If that path is
            // missing, the method returns false with the parent left unhidden.
            node.hideThisAndChildren = false;

            if ((node = rootNode[formatConfigNodePath(_NodeWall, _NodeMultiLayeredWall, _NodeDoubleWall)]).isNull())
                return false;

            node.hideThisAndChildren = false;

            return true;
        }

        /// <summary>
        /// Version 4.0 step: turns each shop drawing template node and centre-of-gravity display
        /// node of the walls and slabs from a single value into hidden FamilyName and FamilyType
        /// children, then appends a hidden dummy node.
        /// </summary>
        private bool Upgrade400(ItCfgVersion version, ItCfgNode rootNode)
        {
            if (InvalidUpgrader(version, 4, 0)) return true;


            //Single Layered Walls
            Upgrade40_AddFamilyNameAndType(rootNode, _NodeWall, _NodeSolidWall, _NodeShopDrawing, _NodeTemplate);
            Upgrade40_AddFamilyNameAndType(rootNode, _NodeWall, _NodeSolidWall, _NodeShopDrawing, _NodeCenterOfGravityDisplayFamily);

            //Multi-Layered Walls
            Upgrade40_AddFamilyNameAndType(rootNode, _NodeWall, _NodeMultiLayeredWall, _NodeSandwichWall, _NodeShopDrawing , _NodeTemplate);
            Upgrade40_AddFamilyNameAndType(rootNode, _NodeWall, _NodeMultiLayeredWall, _NodeSandwichWall, _NodeShopDrawing , _NodeCenterOfGravityDisplayFamily);
            Upgrade40_AddFamilyNameAndType(rootNode, _NodeWall, _NodeMultiLayeredWall, _NodeDoubleWall  , _NodeShopDrawing  , _NodeTemplate);
            Upgrade40_AddFamilyNameAndType(rootNode, _NodeWall, _NodeMultiLayeredWall, _NodeDoubleWall  , _NodeShopDrawing , _NodeCenterOfGravityDisplayFamily);

            //Slabs...
            Upgrade40_AddFamilyNameAndType(rootNode, _NodeSlab, _NodeSolidSlab                          , _NodeShopDrawing , _NodeTemplate);
            Upgrade40_AddFamilyNameAndType(rootNode, _NodeSlab, _NodeSolidSlab                          , _NodeShopDrawing , _NodeCenterOfGravityDisplayFamily);
            Upgrade40_AddFamilyNameAndType(rootNode, _NodeSlab, _NodeGirderSlab                         , _NodeShopDrawing , _NodeTemplate);
            Upgrade40_AddFamilyNameAndType(rootNode, _NodeSlab, _NodeGirderSlab                         , _NodeShopDrawing , _NodeCenterOfGravityDisplayFamily);
            Upgrade40_AddFamilyNameAndType(rootNode, _NodeSlab, _NodeHollowcoreSlab                     , _NodeShopDrawing , _NodeTemplate);
            Upgrade40_AddFamilyNameAndType(rootNode, _NodeSlab, _NodeHollowcoreSlab                     , _NodeShopDrawing , _NodeCenterOfGravityDisplayFamily);

            //Hidden DummyUpgrade node with a new unique value.
            var DummyUpgradeNode = rootNode.appendChild(_NodeDummyUpgrade);
            DummyUpgradeNode.hideThisAndChildren = true;
            DummyUpgradeNode.value = Guid.NewGuid().ToString();

            return true;
        }

        /// <summary>
        /// Rewrites stored objects in every non-type element of LocalDocument, then erases old
        /// schema data. The version gate passed to InvalidUpgrader here is 6.0.
        /// </summary>
        private bool Upgrade500(ItCfgVersion version, ItCfgNode rootNode)
        {
            if (InvalidUpgrader(version, 6, 0)) return true;

            //Upgrade of serializable class members and serializable classes
            var collector = new FilteredElementCollector(this.LocalDocument).WhereElementIsNotElementType();
            var elementIds = collector.ToElementIds();
            foreach (var elanyId in elementIds)
            {
                var element = this.LocalDocument.GetElement(elanyId);
                // Ids that no longer resolve to an element are skipped.
                if (element == null)
                    continue;
                //Type safe as the guid tells which type represents the static type of the stored object.
                ItConfig.upgradeStoredObject<ItProjectData>(element, ItProjectData.guid);
                ItConfig.upgradeStoredObject<ItBase>(element, ItBase.guid);
                ItConfig.upgradeStoredObject<ItGeometryStorage>(element, ItGeometryStorage.guid);
                ItConfig.upgradeStoredObject<ItConfigData>(element, ItConfigData.guid);
                ItConfig.upgradeStoredObject<WallPartDescriptor>(element, WallPartDescriptor.guid);
                ItConfig.upgradeStoredObject<FloorPartDescriptor>(element, FloorPartDescriptor.guid);
            }

            //Clean up Active Schema as some older schemas with wrong versions which are not destroyed automatically.
            this.LocalDocument.EraseOldSchemaAndAllEntities();
            return true;
        }

        /// <summary>
        /// Loads an object of the given type stored under guid through the old-object path and
        /// writes it back under the same guid with forceSave. A null element or a failed load
        /// writes nothing.
        /// </summary>
        internal static void upgradeStoredObject<STORAGE_TYPE>(Element element, Guid guid) where STORAGE_TYPE: ItBase, new()
        {
            if (element == null)
                return;
            var obj = element.tryLoadOldObject_internal<STORAGE_TYPE>(guid);
            if (obj != null)
                element.save(obj, guid, forceSave: true);
        }

        /// <summary>
        /// Version 3.3 helper: for each reinforcement type and layer child, matched by name without
        /// regard to case, renames the offset nodes on the layer itself and on its AreaRebarsInside
        /// and AreaRebarsOutside children.
        /// </summary>
        private static void Upgrade33_UpdateReinforcementOffsetNodes(ItCfgNode nodeRWallArea)
        {
            foreach (var nodeReinfTypes in nodeRWallArea.children().Where(n => n.name.Equals(_NodeReinforcementType, StringComparison.OrdinalIgnoreCase)))
                foreach (var nodeLayer in nodeReinfTypes.children().Where(nl => nl.name.Equals(_NodeLayer, StringComparison.OrdinalIgnoreCase)))
                {
                    Upgrade33_UpdateOffsetNodes(nodeLayer);

                    // The inner nodes are passed on as fetched; Upgrade33_UpdateOffsetNodes
                    // returns at once on null, so layers without them are tolerated.
                    var nodeRebartsIn = nodeLayer["AreaRebarsInside"];
                    Upgrade33_UpdateOffsetNodes(nodeRebartsIn);

                    var nodeRebartsOut = nodeLayer["AreaRebarsOutside"];
                    Upgrade33_UpdateOffsetNodes(nodeRebartsOut);
                }
        }

        /// <summary>
        /// Renames five offset child nodes to their English names: OffsetAnfang becomes
        /// OffsetStart, OffsetEnde becomes OffsetEnd, OffsetOben becomes OffsetTop, OffsetUnten
        /// becomes OffsetBottom and OffsetSeite becomes OffsetSide.
        /// </summary>
        private static void Upgrade33_UpdateOffsetNodes(ItCfgNode node)
        {
            if (node == null)
                return;

            // The rename moves only the children into the new node. The old node's own value is
            // not carried over.
            Action<ItCfgNode, string> renameAndMove = (oldNode, newName) =>
            {
                if (oldNode == null)
                    return;

                //save and remove node
                var oldParent = oldNode.parent;
                oldNode.remove();

                //set/create new node
                var newNode = oldParent.forcePath(newName);
                foreach (var child in oldNode.children())
                {
                    child.remove();
                    // Each child is detached before it is appended, so it has a single parent
                    // under the new node.
                    newNode.appendChild(child);
                }
            };

            // Each lookup happens before its rename, and renameAndMove returns on null, so any
            // subset of the five old names can be present.
            var nodeStart = node["OffsetAnfang"];
            renameAndMove(nodeStart, "OffsetStart");

            var nodeEnd = node["OffsetEnde"];
            renameAndMove(nodeEnd, "OffsetEnd");

            var nodeTop = node["OffsetOben"];
            renameAndMove(nodeTop, "OffsetTop");

            var nodeBottom = node["OffsetUnten"];
            renameAndMove(nodeBottom, "OffsetBottom");

            var nodeSide = node["OffsetSeite"];
            renameAndMove(nodeSide, "OffsetSide");
        }

        /// <summary>
        /// Version 3.4 helper: deletes the CNC and Database children of an element type node and
        /// the General child of its reinforcement node.
        /// </summary>
        private static void Upgrade34_RemoveObsoleteNodes(ItCfgNode elementTypeNode)
        {
            elementTypeNode.removeChildren(_NodeCNC);
            elementTypeNode.removeChildren(_NodeDatabase);
            
            // forcePath creates the reinforcement node when it is absent, so this call can leave
            // an empty reinforcement node behind.
            var nodeReinforcement = elementTypeNode.forcePath(_NodeReinforcement);

            nodeReinforcement.removeChildren(_NodeGeneral);
        }

        /// <summary>
        /// Turns a value node into a hidden container. For example, a template node whose value is
        /// "A" ends with an empty value, hideThisAndChildren set, and FamilyName and FamilyType
        /// children that both hold "A".
        /// </summary>
        private void Upgrade40_AddFamilyNameAndType(ItCfgNode rootNode, params string[] nodes)
        {
            var node = rootNode[formatConfigNodePath(nodes)];
            // A path that does not exist leaves the tree unchanged.
            if (node.isNull())
                return;

            var oldValue = node.value;
            node.value = string.Empty;
            node.hideThisAndChildren = true;
            node.appendChild(_NodeFamilyName).value = oldValue;
            // appendChild always adds new children. Applying this twice to the same node would add
            // a second pair that carries the now empty value.
            node.appendChild(_NodeFamilyType).value = oldValue;
        }

        public static partial class SolidWallReinforcement
        {
            /// <summary>
            /// Builds the default two-layer solid wall area reinforcement: an inside and an outside
            /// layer, each with a horizontal and a vertical ItRebarAreaWall. All four use
            /// NumberOrDistance.MaxDistance, _ConstRebarNumber, the 0.2 m distance and a 0.1 m
            /// value.
            /// </summary>
            public static ItReinfTypeAreaWall AreaReinfType1(string reinfTypeName, Document doc)
            {
                string strRebarTypeNameRed, strRebarTypeNameBlue, strRebarTypeNameBlack;
                // Resolves three rebar type names for doc through out parameters. They are spread
                // across the four bar sets: red on the inside horizontal bars, blue on the inside
                // vertical and outside horizontal bars, and black on the outside vertical bars.
                ItConfig.GetRebarDefaults(doc, out strRebarTypeNameRed, out strRebarTypeNameBlue, out strRebarTypeNameBlack);

                // With the AreaReinforcementOldOffsets debug mode on, a null offset is passed.
                // Otherwise the offset is 0.075 m (about 0.246 ft) in its first two values and 0
                // in the other three. The same object is passed to all four bar sets.
                var distributionOffset = DbgModesContainer.Instance().AreaReinforcementOldOffsets ? null : new ItOffsetArea(ItConfig._ConstDistributionDefaultOffset, ItConfig._ConstDistributionDefaultOffset, 0.0, 0.0, 0.0);

                var reinfAreaWallInHorWall = new ItRebarAreaWall(strRebarTypeNameRed, IronDirection.Horizontal, NumberOrDistance.MaxDistance, ItConfig._ConstRebarNumber, ItConfig._ConstRebarDistance, 0.1.MeterToFeet(), doc, distributionOffset);
                var reinfAreaWallInVerWall = new ItRebarAreaWall(strRebarTypeNameBlue, IronDirection.Vertical  , NumberOrDistance.MaxDistance, ItConfig._ConstRebarNumber, ItConfig._ConstRebarDistance, 0.1.MeterToFeet(), doc, distributionOffset);
                // Within a layer, the horizontal bar set is passed before the vertical one.
                var reifLayInside   = new ItReinfLayersBarsWall(PosReinfLayer.Inside, reinfAreaWallInHorWall, reinfAreaWallInVerWall, doc);

                var reinfAreaWallOutHorWall = new ItRebarAreaWall(strRebarTypeNameBlue, IronDirection.Horizontal, NumberOrDistance.MaxDistance, ItConfig._ConstRebarNumber, ItConfig._ConstRebarDistance, 0.1.MeterToFeet(), doc, distributionOffset);
                var reinfAreaWallOutVerWall = new ItRebarAreaWall(strRebarTypeNameBlack, IronDirection.Vertical  , NumberOrDistance.MaxDistance, ItConfig._ConstRebarNumber, ItConfig._ConstRebarDistance, 0.1.MeterToFeet(), doc, distributionOffset);
                var reifLayOutside  = new ItReinfLayersBarsWall(PosReinfLayer.Outside, reinfAreaWallOutHorWall, reinfAreaWallOutVerWall, doc);

                // The inside layer is added before the outside one, so consumers that index the
                // list see inside first.
                var reifLayers = new List<ItReinfLayer>();
                reifLayers.Add(reifLayInside);
                reifLayers.Add(reifLayOutside);
                
                return new ItReinfTypeAreaWall( reinfTypeName, reifLayers, doc);
            }

        }
    }
}
