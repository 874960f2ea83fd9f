/*
 * Builds the default reinforcement types for fabric and girder slabs, wall edges, door and window
 * openings, and lintels. Each static factory method takes the name for the new type and the Revit
 * document. It reads default rebar or mesh type names through GetRebarDefaults or
 * GetFabricDefaults, then builds the bars, layers, edge irons or stirrups from fixed metric sizes
 * passed through MeterToFeet. It wraps them in a new type object under that name. The methods keep
 * no state between calls and create fresh objects on each call; the girder slab methods also read
 * the AreaReinforcementOldOffsets debug flag.
 */
using Jalranix.ZALRERIO.Reinforcement;
using Autodesk.Revit.DB;
using System.Collections.Generic;
using RalraNia;

namespace Jalranix.ZALRERIO.Config
{
  /// <summary>
  /// Precast configuration.
  /// </summary>
  public partial class ItConfig
  {
    public static partial class SolidSlabReinforcement
    {
      /// <summary>
      /// Config for Solid Slab.
      /// </summary>
      /// <param name="reinfTypeName"></param>
      /// <param name="doc"></param>
      /// <returns></returns>
      public static ItReinfTypeAreaSlab FabricReinfType1(string reinfTypeName, Document doc)
      {
        //mesh
        string meshTypeTop, meshTypeBottom;
        // GetFabricDefaults fills both mesh type names from the document; the top name feeds the
        // first layer and the bottom name feeds the second.
        GetFabricDefaults(doc, out meshTypeTop, out meshTypeBottom);

        ItReinfLayerMeshSlab layerMesh1 = new ItReinfLayerMeshSlab(
            PosReinfLayer.Top, meshTypeTop, doc);

        ItReinfLayerMeshSlab layerMesh2 = new ItReinfLayerMeshSlab(
            PosReinfLayer.Bottom, meshTypeBottom, doc);

        // The top mesh layer is listed before the bottom one in the list handed to the slab type.
        List<ItReinfLayer> list = new List<ItReinfLayer>
            {
                layerMesh1,
                layerMesh2
            };

        ItReinfTypeAreaSlab reinfTypeFabric = new ItReinfTypeAreaSlab(reinfTypeName, list, doc);

        return reinfTypeFabric;
      }
    }

    /// <summary>
    /// Both methods build a bar layer plus a girder truss layer. They differ in which default rebar
    /// names the bar sets take, in the spacing argument of the horizontal set, and in the girder
    /// family name and type constants.
    /// </summary>
    public static class GirderSlabReinforcement
    {
      /// <summary>
      /// Config - Girder Slab.
      /// </summary>
      /// <param name="reinfTypeName"></param>
      /// <param name="doc"></param>
      /// <returns></returns>
      public static ItReinfTypeAreaSlab AreaReinfType1(string reinfTypeName, Document doc)
      {
        string sRebarStandard, sRebarTypeHoriz, sRebarTypeVert;

        // The outputs arrive as standard, horizontal and vertical names; only the first two are
        // passed on, the standard name to the vertical bars and the horizontal name to the
        // horizontal bars.
        GetRebarDefaults(doc, out sRebarStandard, out sRebarTypeHoriz, out sRebarTypeVert);

        // With the AreaReinforcementOldOffsets debug mode on, null is passed as the offset.
        // Otherwise both bar sets get one offset with _ConstDistributionDefaultOffset in its first
        // two positions and 0.0 in the other three.
        ItOffsetArea offsetArea = DbgModesContainer.Instance().AreaReinforcementOldOffsets
          ? null
          : new ItOffsetArea(ItConfig._ConstDistributionDefaultOffset,
            ItConfig._ConstDistributionDefaultOffset, 0.0, 0.0, 0.0);

        // The vertical set uses MaxDistance mode with the shared rebar number and distance
        // constants, and 0.3 m where the horizontal set below uses 0.15 m.
        ItRebarAreaSlab pRebarBottom1 = new ItRebarAreaSlab(sRebarStandard, IronDirection.Vertical, NumberOrDistance.MaxDistance,
          ItConfig._ConstRebarNumber, ItConfig._ConstRebarDistance, 0.3.MeterToFeet(), doc, offsetArea);

        ItRebarAreaSlab pRebarTop1 = new ItRebarAreaSlab(sRebarTypeHoriz, IronDirection.Horizontal, NumberOrDistance.MaxDistance,
          ItConfig._ConstRebarNumber, ItConfig._ConstRebarDistance, 0.15.MeterToFeet(), doc, offsetArea);

        // Both bar sets go into one layer at the bottom position, with the vertical set given
        // first.
        ItReinfLayerBarsSlab pRebarSlab1 = new ItReinfLayerBarsSlab(PosReinfLayer.Bottom,
          pRebarBottom1, pRebarTop1, doc);

        // The girder trusses use their own offset of 0.3 m in the first two positions, and it does
        // not depend on the debug flag.
        ItOffsetArea offsetTurckInX = new ItOffsetArea(0.3.MeterToFeet(), 0.3.MeterToFeet(), 0.0, 0.0, 0.0);

        // The trusses run vertically in MaxDistance mode with _ConstTrussNumber, 0.625 m for both
        // length arguments, and the first girder family name and type constants.
        ItReinfLayerGirderSlab pGirderTrussesArea1 = new ItReinfLayerGirderSlab(PosReinfLayer.Bottom, ItConfig._lclStrGDSGirderFamilyName1,
          ItConfig._lclStrGirderFamilyType1, IronDirection.Vertical, NumberOrDistance.MaxDistance, ItConfig._ConstTrussNumber,
          0.625.MeterToFeet(), 0.625.MeterToFeet(), doc, offsetTurckInX);
        // The bar layer comes before the girder layer in the list.
        List<ItReinfLayer> list = new List<ItReinfLayer>
            {
                pRebarSlab1,
                pGirderTrussesArea1
            };

        ItReinfTypeAreaSlab reinfTypeArea1 = new ItReinfTypeAreaSlab(reinfTypeName, list, doc);

        return reinfTypeArea1;
      }

      /// <summary>
      /// Config - Girder Slab.
      /// </summary>
      /// <param name="reinfTypeName"></param>
      /// <param name="doc"></param>
      /// <returns></returns>
      public static ItReinfTypeAreaSlab AreaReinfType2(string reinfTypeName, Document doc)
      {
        string sRebarStandard, sMeshFileTypeAreaTTop2;

        // Only the second output is used: it is copied into sMeshFileTypeAreaTTop2 and given to
        // both bar directions, while the first and third outputs go unused.
        GetRebarDefaults(doc, out var sRebarStandardX, out sRebarStandard, out var rodShape);
        sMeshFileTypeAreaTTop2 = sRebarStandard;

        // This is the same debug-flag switch between a null offset and the default distribution
        // offset as in AreaReinfType1.
        ItOffsetArea offsetArea = DbgModesContainer.Instance().AreaReinforcementOldOffsets
          ? null
          : new ItOffsetArea(ItConfig._ConstDistributionDefaultOffset,
            ItConfig._ConstDistributionDefaultOffset, 0.0, 0.0, 0.0);

        ItRebarAreaSlab pRebarBottom1 = new ItRebarAreaSlab(sMeshFileTypeAreaTTop2, IronDirection.Vertical, NumberOrDistance.MaxDistance,
          ItConfig._ConstRebarNumber, ItConfig._ConstRebarDistance, 0.3.MeterToFeet(), doc, offsetArea);

        // Unlike AreaReinfType1, the horizontal set also gets 0.3 m, so the two sets differ only
        // in IronDirection.
        ItRebarAreaSlab pRebarTop1 = new ItRebarAreaSlab(sMeshFileTypeAreaTTop2, IronDirection.Horizontal, NumberOrDistance.MaxDistance,
          ItConfig._ConstRebarNumber, ItConfig._ConstRebarDistance, 0.3.MeterToFeet(), doc, offsetArea);

        ItReinfLayerBarsSlab pRebarSlab1 = new ItReinfLayerBarsSlab(PosReinfLayer.Bottom,
          pRebarBottom1, pRebarTop1, doc);

        ItOffsetArea offsetTurckInX = new ItOffsetArea(0.3.MeterToFeet(), 0.3.MeterToFeet(), 0.0, 0.0, 0.0);

        // This uses the second girder family name and type constants; every other truss setting
        // matches AreaReinfType1.
        ItReinfLayerGirderSlab pGirderTrussesArea1 = new ItReinfLayerGirderSlab(PosReinfLayer.Bottom, ItConfig._lclStrGDSGirderFamilyName2,
          ItConfig._lclStrGirderFamilyType2, IronDirection.Vertical, NumberOrDistance.MaxDistance, ItConfig._ConstTrussNumber,
          0.625.MeterToFeet(), 0.625.MeterToFeet(), doc, offsetTurckInX);
        List<ItReinfLayer> list = new List<ItReinfLayer>
            {
                pRebarSlab1,
                pGirderTrussesArea1
            };

        ItReinfTypeAreaSlab reinfTypeArea2 = new ItReinfTypeAreaSlab(reinfTypeName, list, doc);

        return reinfTypeArea2;
      }
    }

    /// <summary>
    /// Each method builds one ItReinfTypeWallEdge from a bending shape, a bar count, two metric
    /// lengths and one default rebar name; only Angle depends on the product type.
    /// </summary>
    public static class EdgeReinforcement
    {
      /// <summary>
      /// Config - Foils. Angle.
      /// </summary>
      /// <param name="reinfTypeName"></param>
      /// <param name="productType"></param>
      /// <param name="doc"></param>
      /// <returns></returns>
      public static ItReinfTypeWallEdge Angle(string reinfTypeName, ProductType productType, Document doc)
      {
        // The bar count stays 0 for any product type not matched in the switch below.
        int rebarNumber = 0;

        // Wall yields 1 bar, and SandwichWall and DoubleWall share a case that yields 3. For
        // example, ProductType.DoubleWall gives rebarNumber 3, while ProductType.Slab matches no
        // case and leaves 0.
        switch (productType)
        {
          case ProductType.Wall:
            {
              rebarNumber = 1;
              break;
            }

          case ProductType.SandwichWall:
          case ProductType.DoubleWall:
            {
              rebarNumber = 3;
              break;
            }
        }

        string rebarStandard, rebarTypeName;

        // The second output becomes the rebar name passed to the edge type; the first is copied
        // into rebarStandard.
        GetRebarDefaults(doc, out var rebarStandardX, out rebarTypeName, out var rodShape);
        rebarStandard = rebarStandardX;

        // This is the angle shape with the computed count, 0.6 m and 0.2 m.
        ItReinfTypeWallEdge pReinfTypeWallEdge1 = new ItReinfTypeWallEdge(reinfTypeName, doc,
          ReinfTypeWallEdge.BendingShapeAngle, rebarNumber, 0.6.MeterToFeet(), rebarTypeName, 0.2.MeterToFeet());

        return pReinfTypeWallEdge1;
      }

      /// <summary>
      /// wall edge irons - slip-in.
      /// </summary>
      /// <param name="reinfTypeName"></param>
      /// <param name="doc"></param>
      /// <returns></returns>
      public static ItReinfTypeWallEdge SlipIn(string reinfTypeName, Document doc)
      {
        string rebarStandard, rebarTypeName;

        // Here the second output, held in rebarStandard, is the name passed on.
        GetRebarDefaults(doc, out var rebarStandardX, out rebarStandard, out rebarTypeName);

        // This is the slip-in shape with a fixed count of 2, 0.6 m and 0.2 m.
        ItReinfTypeWallEdge pReinfTypeWallEdge1 = new ItReinfTypeWallEdge(reinfTypeName, doc,
          ReinfTypeWallEdge.BendingShapeSlipIn, 2, 0.6.MeterToFeet(), rebarStandard, 0.2.MeterToFeet());

        return pReinfTypeWallEdge1;
      }

      /// <summary>
      /// wall edge irons - L-form.
      /// </summary>
      /// <param name="reinfTypeName"></param>
      /// <param name="doc"></param>
      /// <returns></returns>
      public static ItReinfTypeWallEdge LForm(string reinfTypeName, Document doc)
      {
        string rebarStandardX;
        // Only the first output is passed on.
        GetRebarDefaults(doc, out rebarStandardX, out var rebarStandard, out var rebarTypeName);

        // This is the L-form shape with one bar, 0.4 m and 0.2 m.
        ItReinfTypeWallEdge pReinfTypeWallEdge1 = new ItReinfTypeWallEdge(reinfTypeName, doc,
          ReinfTypeWallEdge.BendingShapeLForm, 1, 0.4.MeterToFeet(), rebarStandardX, 0.2.MeterToFeet());

        return pReinfTypeWallEdge1;
      }

      /// <summary>
      /// wall edge irons - straight
      /// </summary>
      /// <param name="reinfTypeName"></param>
      /// <param name="doc"></param>
      /// <returns></returns>
      public static ItReinfTypeWallEdge Straight(string reinfTypeName, Document doc)
      {
        string rebarStandardX;
        // As in LForm, only the first output is used.
        GetRebarDefaults(doc, out rebarStandardX, out var rebarStandard, out var rebarTypeName);

        // This is the straight shape with one bar, 0.3 m and 0.2 m; only the shape and the first
        // length differ from LForm.
        ItReinfTypeWallEdge pReinfTypeWallEdge1 = new ItReinfTypeWallEdge(reinfTypeName, doc,
          ReinfTypeWallEdge.RebarStraight, 1, 0.3.MeterToFeet(), rebarStandardX, 0.2.MeterToFeet());

        return pReinfTypeWallEdge1;
      }
    }

    /// <summary>
    /// Door types combine parallel, diagonal and transport edge irons. Type1 uses counts of 2 where
    /// Type2 uses 1 throughout.
    /// </summary>
    public static class DoorReinforcement
    {
      /// <summary>
      /// Config - Door Reinforcement.
      /// </summary>
      /// <param name="sReinfTypeName"></param>
      /// <param name="doc"></param>
      /// <returns></returns>
      public static ItReinfTypeDoor Type1(string sReinfTypeName, Document doc)
      {
        string sRebarStandard;
        string sRebarTypeName;

        // The first output, s, supplies the parallel and diagonal irons and the second supplies
        // the transport iron; the third is not used.
        GetRebarDefaults(doc, out var s, out sRebarStandard, out sRebarTypeName);
        // The parallel and diagonal irons share counts 2 and 1 and lengths 0.05 m and 0.4 m, and
        // differ only in TypeEdgeIron.
        ItOpeningEdgeIron pOpeningEdgeIronP1 = new ItOpeningEdgeIron(doc, s, 2, 1, 0.05.MeterToFeet(),
          0.4.MeterToFeet(), ItOpeningEdgeIron.TypeEdgeIron.ParallelEdgeIron);
        ItOpeningEdgeIron pOpeningEdgeIronD1 = new ItOpeningEdgeIron(doc, s, 2, 1, 0.05.MeterToFeet(),
          0.4.MeterToFeet(), ItOpeningEdgeIron.TypeEdgeIron.DiagonalEdgeIron);
        // The transport iron uses counts 2 and 2 with 0.05 m and 0.5 m.
        ItOpeningEdgeIron pOpeningEdgeIronT1 = new ItOpeningEdgeIron(doc, sRebarStandard, 2, 2, 0.05.MeterToFeet(),
          0.5.MeterToFeet(), ItOpeningEdgeIron.TypeEdgeIron.TransportIron);

        // The irons are passed in the order parallel, diagonal, transport.
        ItReinfTypeDoor pReinfTypeDoor1 = new ItReinfTypeDoor(sReinfTypeName, doc,
          pOpeningEdgeIronP1, pOpeningEdgeIronD1, pOpeningEdgeIronT1);

        return pReinfTypeDoor1;
      }

      /// <summary>
      /// Config - Door Reinforcement.
      /// </summary>
      /// <param name="sReinfTypeName"></param>
      /// <param name="doc"></param>
      /// <returns></returns>
      public static ItReinfTypeDoor Type2(string sReinfTypeName, Document doc)
      {
        string sRebarStandard;
        string sRebarTypeName;

        // The default names are split the same way as in Type1.
        GetRebarDefaults(doc, out var sRebarStandardX, out sRebarStandard, out sRebarTypeName);
        // Every iron here uses counts 1 and 1, and the lengths match Type1.
        ItOpeningEdgeIron pOpeningEdgeIronP1 = new ItOpeningEdgeIron(doc, sRebarStandardX, 1, 1, 0.05.MeterToFeet(),
          0.4.MeterToFeet(), ItOpeningEdgeIron.TypeEdgeIron.ParallelEdgeIron);
        ItOpeningEdgeIron pOpeningEdgeIronD1 = new ItOpeningEdgeIron(doc, sRebarStandardX, 1, 1, 0.05.MeterToFeet(),
          0.4.MeterToFeet(), ItOpeningEdgeIron.TypeEdgeIron.DiagonalEdgeIron);
        ItOpeningEdgeIron pOpeningEdgeIronT1 = new ItOpeningEdgeIron(doc, sRebarStandard, 1, 1, 0.05.MeterToFeet(),
          0.5.MeterToFeet(), ItOpeningEdgeIron.TypeEdgeIron.TransportIron);

        ItReinfTypeDoor pReinfTypeDoor1 = new ItReinfTypeDoor(sReinfTypeName, doc,
          pOpeningEdgeIronP1, pOpeningEdgeIronD1, pOpeningEdgeIronT1);

        return pReinfTypeDoor1;
      }
    }

    /// <summary>
    /// Config - Opening Reinforcement.
    /// </summary>
    public static class OpeningReinforcement
    {
      /// <summary>
      /// Config - Opening Reinforcement.
      /// </summary>
      /// <param name="sReinfTypeName"></param>
      /// <param name="doc"></param>
      /// <returns></returns>
      public static ItReinfTypeWindowOpening Type1(string sReinfTypeName, Document doc)
      {
        string sRebarStandard;
        string sRebarTypeName;

        // Both irons use only the first output, and window openings get no transport iron.
        GetRebarDefaults(doc, out var sRebarStandardX, out sRebarStandard, out sRebarTypeName);
        // These use counts 2 and 1 and lengths 0.05 m and 0.4 m, the same as the parallel and
        // diagonal irons of DoorReinforcement.Type1.
        ItOpeningEdgeIron pOpeningEdgeIronP1 = new ItOpeningEdgeIron(doc, sRebarStandardX, 2, 1, 0.05.MeterToFeet(),
          0.4.MeterToFeet(), ItOpeningEdgeIron.TypeEdgeIron.ParallelEdgeIron);
        ItOpeningEdgeIron pOpeningEdgeIronD1 = new ItOpeningEdgeIron(doc, sRebarStandardX, 2, 1, 0.05.MeterToFeet(),
          0.4.MeterToFeet(), ItOpeningEdgeIron.TypeEdgeIron.DiagonalEdgeIron);

        // The parallel iron is passed before the diagonal iron.
        ItReinfTypeWindowOpening pReinfTypeWindowOpening1 =
          new ItReinfTypeWindowOpening(sReinfTypeName, doc, pOpeningEdgeIronP1, pOpeningEdgeIronD1);

        return pReinfTypeWindowOpening1;
      }

      /// <summary>
      /// Config - Opening Reinforcement.
      /// </summary>
      /// <param name="sReinfTypeName"></param>
      /// <param name="doc"></param>
      /// <returns></returns>
      public static ItReinfTypeWindowOpening Type2(string sReinfTypeName, Document doc)
      {
        string sRebarStandard;
        string sRebarTypeName;

        GetRebarDefaults(doc, out var sRebarStandardX, out sRebarStandard, out sRebarTypeName);
        // These use counts 1 and 1 and are otherwise as in Type1.
        ItOpeningEdgeIron pOpeningEdgeIronP1 = new ItOpeningEdgeIron(doc, sRebarStandardX, 1, 1, 0.05.MeterToFeet(),
          0.4.MeterToFeet(), ItOpeningEdgeIron.TypeEdgeIron.ParallelEdgeIron);
        ItOpeningEdgeIron pOpeningEdgeIronD1 = new ItOpeningEdgeIron(doc, sRebarStandardX, 1, 1, 0.05.MeterToFeet(),
          0.4.MeterToFeet(), ItOpeningEdgeIron.TypeEdgeIron.DiagonalEdgeIron);

        ItReinfTypeWindowOpening pReinfTypeWindowOpening1 =
          new ItReinfTypeWindowOpening(sReinfTypeName, doc, pOpeningEdgeIronP1, pOpeningEdgeIronD1);

        return pReinfTypeWindowOpening1;
      }
    }

    /// <summary>
    /// Config - Lintel Reinforcement.
    /// </summary>
    public static class LintelReinforcement
    {
      /// <summary>
      /// Config - Lintel Reinforcement. Girder.
      /// </summary>
      /// <param name="reinfTypeName"></param>
      /// <param name="doc"></param>
      /// <returns></returns>
      public static ItReinfTypeLintelGirder GirderReinfType1(string reinfTypeName, Document doc)
      {
        // This uses a clear space of 0.1 m, and no default rebar names are read for girder
        // lintels.
        double clearSpace = 0.1.MeterToFeet();

        // This pairs _lclStrDWGirderFamilyName1 with the shared
        // _lclStrDBWHorizontalGirderFamilyType.
        ItReinfTypeLintelGirder pGirderLintel1 = new ItReinfTypeLintelGirder(reinfTypeName,
          ItConfig._lclStrDWGirderFamilyName1, ItConfig._lclStrDBWHorizontalGirderFamilyType, clearSpace, doc);

        return pGirderLintel1;
      }

      /// <summary>
      /// Config - Lintel Reinforcement. Girder.
      /// </summary>
      /// <param name="reinfTypeName"></param>
      /// <param name="doc"></param>
      /// <returns></returns>
      public static ItReinfTypeLintelGirder GirderReinfType2(string reinfTypeName, Document doc)
      {
        double clearSpace = 0.1.MeterToFeet();

        // This differs from GirderReinfType1 only in using _lclStrDWGirderFamilyName2.
        ItReinfTypeLintelGirder pGirderLintel1 = new ItReinfTypeLintelGirder(reinfTypeName,
          ItConfig._lclStrDWGirderFamilyName2, ItConfig._lclStrDBWHorizontalGirderFamilyType, clearSpace, doc);

        return pGirderLintel1;
      }

      /// <summary>
      /// Config - Lintel Reinforcement.
      /// </summary>
      /// <param name="reinfTypeName"></param>
      /// <param name="doc"></param>
      /// <returns></returns>
      public static ItReinfTypeLintel AreaReinfType1(string reinfTypeName, Document doc)
      {
        string rebarStandard;
        string rebarTypeHor;
        string rebarTypeVert;

        // Only rebarStandard, the first output, is passed on to the bars and the stirrup below.
        GetRebarDefaults(doc, out rebarStandard, out rebarTypeHor, out rebarTypeVert);

        // Each of the two bar sets has 2 bars and a 0.0 m argument.
        ItRebarAreaLintel pLintelLocBar = new ItRebarAreaLintel(rebarStandard, 2, (0.0).MeterToFeet());
        ItRebarAreaLintel pLintelLocBar2 = new ItRebarAreaLintel(rebarStandard, 2, (0.0).MeterToFeet());
        // The stirrup uses 0.2 m, the first stirrup profile and its four parameter constants.
        ItRectStirrupLintel pStirrupZero = new ItRectStirrupLintel(rebarStandard, 0.2.MeterToFeet(), ItConfig._lclcfgStirrupProfile1,
          ItConfig._lclcfgStirrupProfileParameter1, ItConfig._lclcfgStirrupProfileParameter2, ItConfig._lclcfgStirrupProfileParameter3,
          ItConfig._lclcfgStirrupProfileParameter4);

        // The lintel type gets 0.2 m, false and 0.3 m ahead of the two bar sets and the stirrup.
        ItReinfTypeLintel pReinfTypeLintelBasic1 =
          new ItReinfTypeLintel(reinfTypeName, doc, 0.2.MeterToFeet(), false, 0.3.MeterToFeet(),
              pLintelLocBar, pLintelLocBar2, pStirrupZero);

        return pReinfTypeLintelBasic1;
      }

      /// <summary>
      /// Config - Lintel Reinforcement.
      /// </summary>
      /// <param name="reinfTypeName"></param>
      /// <param name="doc"></param>
      /// <returns></returns>
      public static ItReinfTypeLintel AreaReinfType2(string reinfTypeName, Document doc)
      {
        string rebarStandard;
        string rebarTypeHor;
        string rebarTypeVert;

        // Here the second output, rebarTypeHor, is used for all bars and the stirrup.
        GetRebarDefaults(doc, out rebarStandard, out rebarTypeHor, out rebarTypeVert);

        // The first set has 4 bars and the second has 2, against 2 and 2 in AreaReinfType1.
        ItRebarAreaLintel pLintelLocBar = new ItRebarAreaLintel(rebarTypeHor, 4, (0.0).MeterToFeet());
        ItRebarAreaLintel pLintelLocBar2 = new ItRebarAreaLintel(rebarTypeHor, 2, (0.0).MeterToFeet());
        ItRectStirrupLintel pStirrupZero = new ItRectStirrupLintel(rebarTypeHor, 0.2.MeterToFeet(), ItConfig._lclcfgStirrupProfile1,
          ItConfig._lclcfgStirrupProfileParameter1, ItConfig._lclcfgStirrupProfileParameter2, ItConfig._lclcfgStirrupProfileParameter3, ItConfig._lclcfgStirrupProfileParameter4);

        // These use 0.3 m and 0.4 m in place of the 0.2 m and 0.3 m in AreaReinfType1.
        ItReinfTypeLintel pReinfTypeLintelBasic1 =
          new ItReinfTypeLintel(reinfTypeName, doc, 0.3.MeterToFeet(), false, 0.4.MeterToFeet(),
              pLintelLocBar, pLintelLocBar2, pStirrupZero);

        return pReinfTypeLintelBasic1;
      }
    }
  }
}
