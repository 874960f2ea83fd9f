/*
 * Builds the default reinforcement type definitions for solid, double and sandwich walls and for a
 * solid slab. Each static factory takes a type name and a Revit Document and looks up default
 * rebar or fabric family names. It then creates bar, mesh or girder layer objects, adds them to a
 * list in a fixed order, and wraps that list in an ItReinfTypeAreaWall or ItReinfTypeAreaSlab.
 * Wherever rebar objects are built, the debug flag AreaReinforcementOldOffsets decides whether
 * their distribution offset is null or a default ItOffsetArea. Girder offsets and spacings are
 * fixed values in meters, converted to feet.
 */
using System.Collections.Generic;
using System.Windows;
using Jalranix.ZALRERIO.Geometry;
using RalraNia;
using Jalranix.ZALRERIO.Reinforcement;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using static Jalranix.ZALRERIO.ItBaseExtensions;

namespace Jalranix.ZALRERIO.Config
{
    public partial class ItConfig
    {
        /// <summary>
        /// Lengths in this file are written in meters and converted here, because Revit's internal
        /// length unit is feet; for example, 0.3 m becomes about 0.984 ft.
        /// </summary>
        private static double MeterToFeet(double value) => value.MeterToFeet();

        public static partial class SolidWallReinforcement
        {
            /// <summary>
            /// Produces a single outside bar layer whose horizontal and vertical bars share one
            /// family and are placed in Distance mode with the constant spacing and maximum
            /// spacing.
            /// </summary>
            public static ItReinfTypeAreaWall AreaReinfType2(string reinfTypeName, Document doc)
            {
                // Only the first of the three default rebar family names is used; the other two
                // are discarded.
                GetRebarDefaults(doc, out var familyName0, out _, out _);

                // With the debug flag set, null is passed as the offset; otherwise the first two
                // offset values take the default distribution offset and the remaining three are
                // zero. The same dist1 value is given to both bars.
                var dist1 = DbgModesContainer.Instance().AreaReinforcementOldOffsets ? null : new ItOffsetArea(_ConstDistributionDefaultOffset,_ConstDistributionDefaultOffset,0, 0, 0);
                var bar1 = new ItRebarAreaWall(familyName0, IronDirection.Horizontal, NumberOrDistance.Distance, _ConstRebarNumber, _ConstRebarDistance, _ConstRebarMaxDistance, doc, dist1);
                var bar2 = new ItRebarAreaWall(familyName0, IronDirection.Vertical, NumberOrDistance.Distance, _ConstRebarNumber, _ConstRebarDistance, _ConstRebarMaxDistance, doc, dist1);

                // The bars are passed horizontal first, then vertical; the double-wall factories
                // pass vertical first, so keep the argument order when editing.
                var layer1 = new ItReinfLayersBarsWall(PosReinfLayer.Outside, bar1, bar2, doc);

                var layers = new List<ItReinfLayer>();
                layers.Add(layer1);

                return new ItReinfTypeAreaWall(reinfTypeName, layers, doc);
            }

            // 1 INSIDE Mesh, 1 OUTSIDE Mesh
            public static ItReinfTypeAreaWall FabricReinfType1(string reinfTypeName, Document doc)
            {
                // Returns two fabric family names: the second is placed on the inside face and the
                // first on the outside face.
                GetFabricDefaults(doc, out var familyName1, out var familyName2);

                
                // Mesh layers receive null as their offset argument, and no shell location is set
                // on them in this class.
                var layer1Mesh1 = new ItReinfLayerMeshWall(PosReinfLayer.Inside, familyName2, doc, null);
                var layer1Mesh2 = new ItReinfLayerMeshWall(PosReinfLayer.Outside, familyName1, doc, null);

                // The list order (inside, then outside) is the order handed to
                // ItReinfTypeAreaWall.
                var layers = new List<ItReinfLayer>();
                layers.Add(layer1Mesh1);
                layers.Add(layer1Mesh2);

                return new ItReinfTypeAreaWall(reinfTypeName, layers, doc);
            }

            // 1 Lage OUTSIDE
            public static ItReinfTypeAreaWall FabricReinfType2(string reinfTypeName, Document doc)
            {
                // Only the first fabric family name is needed for a single outside mesh.
                GetFabricDefaults(doc, out var familyName1, out var _);

                var layer1Mesh1 = new ItReinfLayerMeshWall(PosReinfLayer.Outside, familyName1, doc, null);

                var layers = new List<ItReinfLayer>();
                layers.Add(layer1Mesh1);

                return new ItReinfTypeAreaWall(reinfTypeName, layers, doc);
            }

        }

        /// <summary>
        /// Each double-wall type has an outside layer in each of the two shells plus a girder layer
        /// placed on the inside of the first shell.
        /// </summary>
        public static class DoubleWallReinforcement
        {
            // 2 OUTSIDE HWR, 1 INSIDE TRUS
            public static ItReinfTypeAreaWall AreaReinfType1(string reinfTypeName, Document doc)
            {

                // Fixed girder offsets of 0.3, 0.3, 0.05, 0.05 m and 0, which is roughly 0.984,
                // 0.984, 0.164, 0.164 ft and 0. The debug flag does not affect them.
                var distGird = new ItOffsetArea(MeterToFeet(0.3), MeterToFeet(0.3),
                               MeterToFeet(0.05),  MeterToFeet(0.05), 0);
                // This girder layer is created as Outside but never added as it is; only the copy
                // made when the list is filled is used, with its position changed to Inside.
                // Spacing and maximum spacing are both 0.6 m (about 1.969 ft).
                var layerTrussOut = new ItReinfLayerGirderWall(PosReinfLayer.Outside, _lclStrDWGirderFamilyName1,_lclStrGirderFamilyType1, IronDirection.Vertical, NumberOrDistance.MaxDistance, _ConstTrussNumber, MeterToFeet(0.6), MeterToFeet(0.6), doc, distGird);


                GetRebarDefaults(doc, out var familyName0, out _, out _);

                var dist1 = DbgModesContainer.Instance().AreaReinforcementOldOffsets ? null : new ItOffsetArea(_ConstDistributionDefaultOffset, _ConstDistributionDefaultOffset, 0, 0, 0);
                // MaxDistance mode with a 0.15 m maximum for horizontal bars and 0.3 m for
                // vertical bars, in place of the constant maximum spacing used by AreaReinfType2.
                var barHoriz1 = new ItRebarAreaWall(familyName0, IronDirection.Horizontal, NumberOrDistance.MaxDistance, _ConstRebarNumber, _ConstRebarDistance, MeterToFeet(0.15), doc, dist1);
                var barVertic1 = new ItRebarAreaWall(familyName0, IronDirection.Vertical, NumberOrDistance.MaxDistance, _ConstRebarNumber, _ConstRebarDistance, MeterToFeet(0.3), doc, dist1);

                // Vertical bar is passed before horizontal; the object initializer puts this
                // outside layer in the first shell.
                var layer1 = new ItReinfLayersBarsWall(PosReinfLayer.Outside, barVertic1, barHoriz1, doc)
                {
                    locationOfReinfLayer = LocationReinfLayer.FirstShell,
                };
                // New bar objects are created so that layer2 gets its own instances instead of the
                // ones layer1 holds.
                barHoriz1 = new ItRebarAreaWall(familyName0, IronDirection.Horizontal, NumberOrDistance.MaxDistance, _ConstRebarNumber, _ConstRebarDistance, MeterToFeet(0.15), doc, dist1);
                barVertic1 = new ItRebarAreaWall(familyName0, IronDirection.Vertical, NumberOrDistance.MaxDistance, _ConstRebarNumber, _ConstRebarDistance, MeterToFeet(0.3), doc, dist1);


                var layer2 = new ItReinfLayersBarsWall(PosReinfLayer.Outside, barVertic1, barHoriz1, doc)
                {
                    locationOfReinfLayer = LocationReinfLayer.SecondShell
                };

                var layers = new List<ItReinfLayer>();
                layers.Add(layer1);
                layers.Add(layer2);
                // The copy constructor takes the girder template, then the initializer moves it to
                // the inside of the first shell. The final order is shell-one bars, shell-two
                // bars, girder.
                layers.Add(new ItReinfLayerGirderWall(layerTrussOut)
                {
                    locationOfReinfLayer = LocationReinfLayer.FirstShell,
                    posReinfLayer = PosReinfLayer.Inside,
                });


                return new ItReinfTypeAreaWall(reinfTypeName, layers, doc);
            }

            // 2 OUTSIDE HWR, 1 INSIDE TRUS
            public static ItReinfTypeAreaWall AreaReinfType2(string reinfTypeName, Document doc)
            {
                // Same layout as AreaReinfType1, but the bars use Distance mode with the constant
                // spacing and maximum spacing.
                GetRebarDefaults(doc, out var familyName0, out _, out _);

                // Fixed girder offset, the same as in AreaReinfType1; it is assigned to dist1
                // before that variable is reused.
                var dist1 = new ItOffsetArea(MeterToFeet(0.3), MeterToFeet(0.3), MeterToFeet(0.05), MeterToFeet(0.05), 0);
                var layerTrussIn = new ItReinfLayerGirderWall(PosReinfLayer.Outside, _lclStrDWGirderFamilyName1,_lclStrGirderFamilyType1, IronDirection.Vertical, NumberOrDistance.MaxDistance, _ConstTrussNumber, MeterToFeet(0.6), MeterToFeet(0.6), doc, dist1);

                // Reassigning dist1 does not change the girder layer, which was already built with
                // the earlier offset.
                dist1 = DbgModesContainer.Instance().AreaReinforcementOldOffsets ? null : new ItOffsetArea(_ConstDistributionDefaultOffset, _ConstDistributionDefaultOffset, 0, 0, 0);
                var barHoriz = new ItRebarAreaWall(familyName0, IronDirection.Horizontal, NumberOrDistance.Distance, _ConstRebarNumber, _ConstRebarDistance, _ConstRebarMaxDistance, doc, dist1);
                var barVertic = new ItRebarAreaWall(familyName0, IronDirection.Vertical, NumberOrDistance.Distance, _ConstRebarNumber, _ConstRebarDistance, _ConstRebarMaxDistance, doc, dist1);

                var layer1 = new ItReinfLayersBarsWall(PosReinfLayer.Outside, barVertic, barHoriz, doc)
                {
                    locationOfReinfLayer = LocationReinfLayer.FirstShell
                };

                
                barHoriz = new ItRebarAreaWall(familyName0, IronDirection.Horizontal, NumberOrDistance.Distance, _ConstRebarNumber, _ConstRebarDistance, _ConstRebarMaxDistance, doc, dist1);
                barVertic = new ItRebarAreaWall(familyName0, IronDirection.Vertical, NumberOrDistance.Distance, _ConstRebarNumber, _ConstRebarDistance, _ConstRebarMaxDistance, doc, dist1);

                var layer2 = new ItReinfLayersBarsWall(PosReinfLayer.Outside, barVertic, barHoriz, doc)
                {
                    locationOfReinfLayer = LocationReinfLayer.SecondShell
                };

                var layers = new List<ItReinfLayer>();
                layers.Add(layer1);
                layers.Add(layer2);
                layers.Add(new ItReinfLayerGirderWall(layerTrussIn)
                {
                    locationOfReinfLayer = LocationReinfLayer.FirstShell,
                    posReinfLayer = PosReinfLayer.Inside,
                });

                return new ItReinfTypeAreaWall(reinfTypeName, layers, doc);
            }

            // 2 OUTSIDE Mesh, 1 INSIDE TRUS
            public static ItReinfTypeAreaWall FabricReinfType(string reinfTypeName, Document doc)
            {
                // The second fabric name goes in the first shell and the first name in the second
                // shell; both meshes are Outside.
                GetFabricDefaults(doc, out var familyName1, out var familyName2);

                var dist1 = new ItOffsetArea(MeterToFeet(0.3), MeterToFeet(0.3), MeterToFeet(0.05), MeterToFeet(0.05), 0);
                // Girder template with the same fixed offsets and 0.6 m spacing as the bar-based
                // double walls; it is used only through the copy added to the list.
                var layerTruss = new ItReinfLayerGirderWall(PosReinfLayer.Outside, _lclStrDWGirderFamilyName1, _lclStrGirderFamilyType1, IronDirection.Vertical, NumberOrDistance.MaxDistance, _ConstTrussNumber, MeterToFeet(0.6), MeterToFeet(0.6), doc, dist1);


                var layerMesh1 = new ItReinfLayerMeshWall(PosReinfLayer.Outside, familyName2, doc, null)
                {
                    locationOfReinfLayer = LocationReinfLayer.FirstShell,
                };
                var layerMesh2 = new ItReinfLayerMeshWall(PosReinfLayer.Outside, familyName1, doc, null)
                {
                    locationOfReinfLayer = LocationReinfLayer.SecondShell
                };

                var layers = new List<ItReinfLayer>();
                layers.Add(layerMesh1);
                layers.Add(layerMesh2);
                // As in the bar variants, the copied girder is moved to the inside of the first
                // shell and added last.
                layers.Add(new ItReinfLayerGirderWall(layerTruss)
                {
                    locationOfReinfLayer = LocationReinfLayer.FirstShell,
                    posReinfLayer = PosReinfLayer.Inside,
                });

                return new ItReinfTypeAreaWall(reinfTypeName, layers, doc);
            }
        }

        /// <summary>
        /// Each sandwich type has three layers: one inside and one outside layer in the first
        /// shell, and one outside layer in the second shell.
        /// </summary>
        public static class SandwichWallReinforcement
        {
            // 1 INSIDE HWR, 2 OUTSIDE HWR
            public static ItReinfTypeAreaWall AreaReinfType1(string reinfTypeName, Document doc)
            {
                // All three default rebar family names are used, so the bars in a layer can come
                // from different families.
                GetRebarDefaults(doc, out var familyName0, out var familyName1, out var familyName2);

                var dist1 = DbgModesContainer.Instance().AreaReinforcementOldOffsets ? null : new ItOffsetArea(_ConstDistributionDefaultOffset, _ConstDistributionDefaultOffset, 0, 0, 0);
                // Horizontal bars use the first family and vertical bars the second, both in
                // MaxDistance mode with a 0.1 m (about 0.328 ft) maximum.
                var barHoriz = new ItRebarAreaWall(familyName0, IronDirection.Horizontal, NumberOrDistance.MaxDistance, _ConstRebarNumber, _ConstRebarDistance, MeterToFeet(0.1), doc, dist1);
                var barVertic = new ItRebarAreaWall(familyName1, IronDirection.Vertical, NumberOrDistance.MaxDistance, _ConstRebarNumber, _ConstRebarDistance, MeterToFeet(0.1), doc, dist1);

                // Horizontal bar is passed first here, unlike the double-wall layers; this layer
                // is on the inside of the first shell.
                var layer1 = new ItReinfLayersBarsWall(PosReinfLayer.Inside, barHoriz, barVertic, doc)
                {
                    locationOfReinfLayer = LocationReinfLayer.FirstShell
                };


                // The outer layers use the second family for horizontal bars and the third for
                // vertical bars, with the same 0.1 m maximum.
                barHoriz = new ItRebarAreaWall(familyName1, IronDirection.Horizontal, NumberOrDistance.MaxDistance, _ConstRebarNumber, _ConstRebarDistance, MeterToFeet(0.1), doc, dist1);
                barVertic = new ItRebarAreaWall(familyName2, IronDirection.Vertical, NumberOrDistance.MaxDistance, _ConstRebarNumber, _ConstRebarDistance, MeterToFeet(0.1), doc, dist1);

                var layer2 = new ItReinfLayersBarsWall(PosReinfLayer.Outside, barHoriz, barVertic, doc)
                {
                    locationOfReinfLayer = LocationReinfLayer.SecondShell
                };

                // Fresh bar objects for layer3, so it does not share the instances held by layer2.
                barHoriz = new ItRebarAreaWall(familyName1, IronDirection.Horizontal, NumberOrDistance.MaxDistance, _ConstRebarNumber, _ConstRebarDistance, MeterToFeet(0.1), doc, dist1);
                barVertic = new ItRebarAreaWall(familyName2, IronDirection.Vertical, NumberOrDistance.MaxDistance, _ConstRebarNumber, _ConstRebarDistance, MeterToFeet(0.1), doc, dist1);

                // Outside of the first shell; together with layer1, this gives the first shell
                // both an inside and an outside layer.
                var layer3 = new ItReinfLayersBarsWall(PosReinfLayer.Outside, barHoriz, barVertic, doc)
                {
                    locationOfReinfLayer = LocationReinfLayer.FirstShell
                };

                // The list order is first-shell inside, second-shell outside, first-shell outside,
                // not grouped by shell.
                var layers = new List<ItReinfLayer>();
                layers.Add(layer1);
                layers.Add(layer2);
                layers.Add(layer3);

                return new ItReinfTypeAreaWall(reinfTypeName, layers, doc);
            }
            // 1 INSIDE HWR, 1 OUTSIDE HWR, 1 OUTSIDE HWR
            public static ItReinfTypeAreaWall AreaReinfType2(string reinfTypeName, Document doc)
            {
                // All bars use the first default family in Distance mode with the constant spacing
                // and maximum spacing.
                GetRebarDefaults(doc, out var familyName0, out _, out _);

                var dist1 = DbgModesContainer.Instance().AreaReinforcementOldOffsets ? null : new ItOffsetArea(_ConstDistributionDefaultOffset, _ConstDistributionDefaultOffset, 0, 0, 0);
                var barHoriz = new ItRebarAreaWall(familyName0, IronDirection.Horizontal, NumberOrDistance.Distance, _ConstRebarNumber, _ConstRebarDistance, _ConstRebarMaxDistance, doc, dist1);
                var barVertic = new ItRebarAreaWall(familyName0, IronDirection.Vertical, NumberOrDistance.Distance, _ConstRebarNumber, _ConstRebarDistance, _ConstRebarMaxDistance, doc, dist1);

                var layer1 = new ItReinfLayersBarsWall(PosReinfLayer.Inside, barHoriz, barVertic, doc)
                {
                    locationOfReinfLayer = LocationReinfLayer.FirstShell
                };


                barHoriz = new ItRebarAreaWall(familyName0, IronDirection.Horizontal, NumberOrDistance.Distance, _ConstRebarNumber, _ConstRebarDistance, _ConstRebarMaxDistance, doc, dist1);
                barVertic = new ItRebarAreaWall(familyName0, IronDirection.Vertical, NumberOrDistance.Distance, _ConstRebarNumber, _ConstRebarDistance, _ConstRebarMaxDistance, doc, dist1);

                var layer2 = new ItReinfLayersBarsWall(PosReinfLayer.Outside, barHoriz, barVertic, doc)
                {
                    locationOfReinfLayer = LocationReinfLayer.SecondShell
                };

                barHoriz = new ItRebarAreaWall(familyName0, IronDirection.Horizontal, NumberOrDistance.Distance, _ConstRebarNumber, _ConstRebarDistance, _ConstRebarMaxDistance, doc, dist1);
                barVertic = new ItRebarAreaWall(familyName0, IronDirection.Vertical, NumberOrDistance.Distance, _ConstRebarNumber, _ConstRebarDistance, _ConstRebarMaxDistance, doc, dist1);

                var layer3 = new ItReinfLayersBarsWall(PosReinfLayer.Outside, barHoriz, barVertic, doc)
                {
                    locationOfReinfLayer = LocationReinfLayer.FirstShell
                };

                var layers = new List<ItReinfLayer>();
                layers.Add(layer1);
                layers.Add(layer2);
                layers.Add(layer3);

                return new ItReinfTypeAreaWall(reinfTypeName, layers, doc);
            }


            // 1 INSIDE Mesh, 2 OUTSIDE Mesh
            public static ItReinfTypeAreaWall FabricReinfType1(string reinfTypeName, Document doc)
            {
                GetFabricDefaults(doc, out var familyName1, out var familyName2);

                // The second fabric name is on the inside of the first shell; the first name
                // covers the outside of both shells.
                var layer1Mesh1 = new ItReinfLayerMeshWall(PosReinfLayer.Inside, familyName2, doc, null)
                {
                    locationOfReinfLayer = LocationReinfLayer.FirstShell
                };
                var layer2Mesh1 = new ItReinfLayerMeshWall(PosReinfLayer.Outside, familyName1, doc, null)
                {
                    locationOfReinfLayer = LocationReinfLayer.SecondShell
                };
                var layer3Mesh1 = new ItReinfLayerMeshWall(PosReinfLayer.Outside, familyName1, doc, null)
                {
                    locationOfReinfLayer = LocationReinfLayer.FirstShell
                };

                // The list follows the same order as the bar-based sandwich types: first-shell
                // inside, second-shell outside, first-shell outside.
                var layers = new List<ItReinfLayer>();
                layers.Add(layer1Mesh1);
                layers.Add(layer2Mesh1);
                layers.Add(layer3Mesh1);

                return new ItReinfTypeAreaWall(reinfTypeName, layers, doc);
            }


        }
        
        public static partial class SolidSlabReinforcement
        {
            /// <summary>
            /// Builds a top layer and a bottom layer of slab bars; slab layers use Top and Bottom
            /// positions and no shell location.
            /// </summary>
            public static ItReinfTypeAreaSlab AreaReinfType1(string reinfTypeName, Document doc)
            {
                // The top layer uses the first family for vertical bars and the second for
                // horizontal bars; the bottom layer uses the third family for both.
                GetRebarDefaults(doc, out var familyName0, out var familyName1, out var familyName2);

                var dist1 = DbgModesContainer.Instance().AreaReinforcementOldOffsets ? null : new ItOffsetArea(_ConstDistributionDefaultOffset, _ConstDistributionDefaultOffset, 0, 0, 0);
                // Maximum spacing is 0.3 m for vertical top bars and 0.15 m for horizontal top
                // bars (about 0.984 and 0.492 ft).
                var barVertic = new ItRebarAreaSlab(familyName0, IronDirection.Vertical, NumberOrDistance.MaxDistance, _ConstRebarNumber, _ConstRebarDistance, MeterToFeet(0.3), doc, dist1);
                var barHoriz = new ItRebarAreaSlab(familyName1, IronDirection.Horizontal, NumberOrDistance.MaxDistance, _ConstRebarNumber, _ConstRebarDistance, MeterToFeet(0.15), doc, dist1);

                var layer1 = new ItReinfLayerBarsSlab(PosReinfLayer.Top, barVertic, barHoriz, doc);


                // Bottom bars in both directions use a 0.1 m maximum, and they reuse the dist1
                // offset chosen from the debug flag.
                barVertic = new ItRebarAreaSlab(familyName2, IronDirection.Vertical, NumberOrDistance.MaxDistance, _ConstRebarNumber, _ConstRebarDistance, MeterToFeet(0.1), doc, dist1);
                barHoriz = new ItRebarAreaSlab(familyName2, IronDirection.Horizontal, NumberOrDistance.MaxDistance, _ConstRebarNumber, _ConstRebarDistance, MeterToFeet(0.1), doc, dist1);

                var layer2 = new ItReinfLayerBarsSlab(PosReinfLayer.Bottom, barVertic, barHoriz, doc);

                // The top layer is added before the bottom layer; that order is what
                // ItReinfTypeAreaSlab receives.
                var layers = new List<ItReinfLayer>();
                layers.Add(layer1);
                layers.Add(layer2);
                return new ItReinfTypeAreaSlab(reinfTypeName, layers, doc);
            }
        }
    }
}
