/*
 * Converts public API reinforcement options into the internal area and edge reinforcement types,
 * resolving Revit element ids to type names through the document. CopyFrom is the entry point: it
 * converts the area reinforcement first and the edge reinforcement second, and returns null if
 * either conversion yields null. Area conversion hands user-configuration types straight to their
 * own ToInternal, maps the None singleton to an empty type, or rebuilds the type layer by layer.
 * Each layer is dispatched first on which layer interface it implements (bars, girders or fabric
 * sheet) and then on element type (slab or wall). Invalid input throws rather than being
 * corrected, and every referenced id must resolve to an existing element of the expected class.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Jalranix.ZALRERIO;
using Jalranix.ZALRERIO.Reinforcement;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using ElementType = Jalranix.ZALRERIO.ElementType;
using FabricSheetType = Autodesk.Revit.DB.Structure.FabricSheetType;
using IReinforcementApiOptions = Jalranix.ZALRERIO.Reinforcement.IReinforcementApiOptions;
using ItOffsetArea = Jalranix.ZALRERIO.Reinforcement.ItOffsetArea;
using ItReinfLayer = Jalranix.ZALRERIO.Reinforcement.ItReinfLayer;
using ItReinfTypeArea = Jalranix.ZALRERIO.Reinforcement.ItReinfTypeArea;
using ItReinfTypeAreaSlab = Jalranix.ZALRERIO.Reinforcement.ItReinfTypeAreaSlab;
using ItReinfTypeAreaWall = Jalranix.ZALRERIO.Reinforcement.ItReinfTypeAreaWall;
using ItReinfTypeWallEdge = Jalranix.ZALRERIO.Reinforcement.ItReinfTypeWallEdge;
using ItRebarArea = Jalranix.ZALRERIO.Reinforcement.ItRebarArea;
using ItRebarAreaSlab = Jalranix.ZALRERIO.Reinforcement.ItRebarAreaSlab;
using ItRebarAreaWall = Jalranix.ZALRERIO.Reinforcement.ItRebarAreaWall;
using ItReinfLayerBars = Jalranix.ZALRERIO.Reinforcement.ItReinfLayerBars;
using ItReinfLayerBarsSlab = Jalranix.ZALRERIO.Reinforcement.ItReinfLayerBarsSlab;
using ItReinfLayersBarsWall = Jalranix.ZALRERIO.Reinforcement.ItReinfLayersBarsWall;
using ItReinfLayerGirderSlab = Jalranix.ZALRERIO.Reinforcement.ItReinfLayerGirderSlab;
using ItReinfLayerGirderWall = Jalranix.ZALRERIO.Reinforcement.ItReinfLayerGirderWall;
using ItReinfLayerMeshSlab = Jalranix.ZALRERIO.Reinforcement.ItReinfLayerMeshSlab;
using ItReinfLayerMeshWall = Jalranix.ZALRERIO.Reinforcement.ItReinfLayerMeshWall;
using ItReinfType = Jalranix.ZALRERIO.Reinforcement.ItReinfType;
using PosReinfLayer = Jalranix.ZALRERIO.Reinforcement.PosReinfLayer;

namespace Autodesk.RevitPrecast.Implementations
{
    /// <summary>
    /// Object passed when committing Creation or Update of an Element.
    /// Contains the Reinforcement configuration. When creating this type from  an IReinforcementOptions,
    /// all EdgeReinforcementTypes and AreaReinforcementTypes must be known to the Revit Project Document
    /// </summary>
    internal class ReinforcementApiOptionsImpl : IReinforcementApiOptions
    {
        /// <summary>
        /// Only CopyFrom calls this, after both conversions have returned non-null values.
        /// </summary>
        private ReinforcementApiOptionsImpl(ItReinfTypeArea areaReinforcementType,
                                            ItReinfTypeWallEdge edgeReinforcementType)
        {
            AreaReinforcementType = areaReinforcementType;
            EdgeReinforcementType = edgeReinforcementType;
        }

        /// <summary>
        /// Area reinforcement is converted before edge reinforcement, so an invalid area type
        /// throws before the edge type is examined. A null return means the options cannot be
        /// expressed internally.
        /// </summary>
        internal static IReinforcementApiOptions CopyFrom(Reinforcement.IReinforcementOptions options,
                                                          Document document,
                                                          ElementType elementType)
        {
            if (options == null)
            {
                throw new ArgumentNullException(nameof(options));
            }

            var internalAreaReinf = CopyAreaReinf(document, options.AreaReinforcement, elementType);
            // Null here comes from CreateInternalAreaReinfInstance when elementType is neither
            // PrecastSlab nor PrecastWall.
            if (internalAreaReinf == null)
            {
                return null;
            }
            var internalEdgeReinf = CopyEdgeReinf(options.EdgeReinforcement, document, elementType);
            // Null here comes from CreateInternalEdgeReinfInstance when the edge type enum maps to
            // the internal None value.
            if (internalEdgeReinf == null)
            {
                return null;
            }

            return new ReinforcementApiOptionsImpl(internalAreaReinf, internalEdgeReinf);
        }

        /// <summary>
        /// The checks run in a fixed order. The None singleton is tested first, then slabs are
        /// rejected, then null, then user-configuration types, and only then the generic
        /// conversion.
        /// </summary>
        private static ItReinfTypeWallEdge CopyEdgeReinf(Reinforcement.IEdgeReinforcementType edgeReinfType,
                                                         Document document, ElementType elementType)
        {
            // Reference comparison with the None singleton. Because this runs before the slab
            // check, precast slabs accept "no edge reinforcement". The internal None type gets
            // zero layers, zero lengths and empty names.
            if (edgeReinfType == Reinforcement.EdgeReinforcementTypeNone.Instance)
            {
                return new ItReinfTypeWallEdge(string.Empty, document, ReinfTypeWallEdge.CPEdgesReinfTypeNone, 0, 0, string.Empty, 0);
            }

            if (elementType == ElementType.PrecastSlab)
            {
                throw new InvalidOperationException("Edge reinforcement can not be created on Precast Slabs.");
            }

            if (edgeReinfType == null)
            {
                throw new ArgumentNullException(nameof(edgeReinfType));
            }
            // User-configuration types already wrap an internal object, so ToInternal is returned
            // without the layer and length checks that CreateInternalEdgeReinfInstance applies.
            var edgeReinfFromApi = edgeReinfType as Reinforcement.EdgeReinforcementTypeFromUserConfiguration;
            if (edgeReinfFromApi != null)
            {
                return edgeReinfFromApi.ToInternal();
            }

            return CreateInternalEdgeReinfInstance(document, edgeReinfType);
        }

        /// <summary>
        /// Builds a user-defined internal edge type from the generic API values. It returns null
        /// when the API type maps to the internal None value, which makes CopyFrom return null.
        /// </summary>
        private static ItReinfTypeWallEdge CreateInternalEdgeReinfInstance(Document document,
                                                                           Reinforcement.IEdgeReinforcementType edgeReinfType)
        {
            var internalTypeReinfEnu = EnumUtils.EdgeReinfTypeToJalranix(edgeReinfType.Type);
            if (internalTypeReinfEnu == ReinfTypeWallEdge.CPEdgesReinfTypeNone)
            {
                return null;
            }
            // The rebar bar type is resolved before any range check, so an invalid RebarBarTypeId
            // throws before a bad layer count is reported.
            string rebarBarTypeName = GetRebarBarTypeName(document, edgeReinfType.RebarBarTypeId);
            int numberOfLayers = edgeReinfType.NumberOfLayers;
            // The valid range is 1 to 3 inclusive. For example, 0 or 4 throws, while 1, 2 and 3
            // pass.
            if (numberOfLayers > 3 || numberOfLayers < 1)
            {
                throw new InvalidOperationException("Number of Layers must be between 1 and 3");
            }
            double overlappingLength = edgeReinfType.OverlappingLength;
            // Zero is accepted. Only negative values throw, and the same rule applies to
            // CutoutDimension below.
            if (overlappingLength < 0.0)
            {
                throw new InvalidOperationException("OverlappingLength can not be < 0.0");
            }
            double cutoutDimension = edgeReinfType.CutoutDimension;
            if (cutoutDimension < 0.0)
            {
                throw new InvalidOperationException("CutoutDimension can not be < 0.0");
            }
            // The bar type is stored by name rather than by ElementId, and the name is taken from
            // the shared user-defined constant in ItReinfType.
            return new ItReinfTypeWallEdge(ItReinfType._lclStrUserDefinedReinf, document, internalTypeReinfEnu,
                                               numberOfLayers, overlappingLength, rebarBarTypeName, cutoutDimension);
        }

        /// <summary>
        /// Copy the values from the Public API type to the internal representation of the Reinforcement.
        /// </summary>
        /// <remarks>
        /// The Element Type of the area reinforcement type must match the type of element
        /// </remarks>
        private static ItReinfTypeArea CopyAreaReinf(Document document,
                                                     Reinforcement.IAreaReinforcementType areaReinfType,
                                                     ElementType elementType)
        {
            // Null is checked here, before any type test. Unlike the edge path, the None singleton
            // therefore cannot be confused with null.
            if (areaReinfType == null)
            {
                throw new ArgumentNullException(nameof(areaReinfType));
            }

            var reinfTypeFromApi = areaReinfType as Reinforcement.AreaReinforcementTypeFromUserConfiguration;
            if (reinfTypeFromApi != null)
            {
                // A user-configuration type records the element type it was made for. Using a slab
                // configuration on a wall (or the reverse) throws instead of converting.
                if (reinfTypeFromApi.ElementType != elementType)
                {
                    throw new InvalidOperationException("AreaReinforcementType is not valid for this element type");
                }

                return reinfTypeFromApi.ToInternal();
            }

            // None always becomes an empty ItReinfTypeAreaSlab with no layers, whatever
            // elementType is passed.
            if (areaReinfType == Reinforcement.AreaReinforcementTypeNone.Instance)
            {
                return new ItReinfTypeAreaSlab(string.Empty, Enumerable.Empty<ItReinfLayer>(), document);
            }

            return CreateInternalAreaReinfInstance(document, areaReinfType, elementType);
        }

        /// <summary>
        /// Layers are copied before the element type is checked, so an invalid layer throws even
        /// when the result would be null. Only PrecastSlab and PrecastWall produce a type; any
        /// other element type returns null.
        /// </summary>
        private static ItReinfTypeArea CreateInternalAreaReinfInstance(Document document,
                                                                       Reinforcement.IAreaReinforcementType areaReinfType,
                                                                       ElementType elementType)
        {
            string fullName = areaReinfType.Name;

            List<ItReinfLayer> layers = CopyLayersFromAPI(document, areaReinfType, elementType);

            ItReinfTypeArea result = null;
            if (elementType == ElementType.PrecastSlab)
            {
                result = new ItReinfTypeAreaSlab(fullName, layers, document);
            }
            else if (elementType == ElementType.PrecastWall)
            {
                result = new ItReinfTypeAreaWall(fullName, layers, document);
            }

            return result;
        }

        /// <summary>
        /// Layer order in the result matches the enumeration order of areaReinfType.Layers. No
        /// layers gives an empty list, and the first invalid layer aborts the whole copy with its
        /// exception.
        /// </summary>
        private static List<ItReinfLayer> CopyLayersFromAPI(Document document,
                                                            Reinforcement.IAreaReinforcementType areaReinfType,
                                                            ElementType elementType)
        {
            var result = new List<ItReinfLayer>();

            foreach (var layer in areaReinfType.Layers)
            {
                result.Add(CopyLayerFromAPI(document, layer, elementType));
            }

            return result;
        }

        /// <summary>
        /// Dispatches one API layer to the copier matching the single layer interface it
        /// implements.
        /// </summary>
        private static ItReinfLayer CopyLayerFromAPI(Document document, Reinforcement.IReinforcementLayer layer, ElementType elementType)
        {
            if (layer == null)
            {
                throw new ArgumentNullException(nameof(layer));
            }

            var internalTypeBars = layer as Reinforcement.IReinforcementLayerBars;
            var internalTypeGirders = layer as Reinforcement.IReinforcementLayerGirders;
            var internalTypeFabricSheet = layer as Reinforcement.IReinforcementLayerFabricSheet;

            // An object implementing two of the interfaces, such as both bars and girders, gets a
            // count of 2 and is rejected. This avoids silently picking whichever branch below
            // comes first.
            int typeCount = 0;
            if (internalTypeBars != null) typeCount++;
            if (internalTypeGirders != null) typeCount++;
            if (internalTypeFabricSheet != null) typeCount++;

            if (typeCount != 1)
            {
                throw new ArgumentException("IReinforcementLayer must implement exactly one interface of IReinforcementLayerBars, IReinforcementLayerGirders, IReinforcementLayerMesh", nameof(layer));
            }

            if (internalTypeBars != null)
            {
                return CopyBarsLayerFromAPI(document, internalTypeBars, elementType);
            }
            if (internalTypeGirders != null)
            {
                return CopyGirderLayerFromAPI(document, internalTypeGirders, elementType);
            }
            if (internalTypeFabricSheet != null)
            {
                return CopyMeshLayerFromAPI(document, internalTypeFabricSheet, elementType);
            }

            throw new ArgumentException("IReinforcementLayer must implement exactly one interface of IReinforcementLayerBars, IReinforcementLayerGirders, IReinforcementLayerMesh", nameof(layer));
        }

        /// <summary>
        /// The FabricSheetTypeId must resolve to a FabricSheetType in this document. Only its name
        /// is passed on, so the internal layer references the sheet type by name.
        /// </summary>
        private static ItReinfLayer CopyMeshLayerFromAPI(Document document, Reinforcement.IReinforcementLayerFabricSheet fabricSheet, ElementType elementType)
        {
            var fabricSheetSymbol = document.GetElement(fabricSheet.FabricSheetTypeId) as FabricSheetType;
            if (fabricSheetSymbol == null)
            {
                throw new ArgumentException("FabricSheetType must exist in the Revit Project.");
            }

            PosReinfLayer internalPosition = EnumUtils.ReinforcementLayerPositionToJalranix(fabricSheet.Position);
            double offsetLongitudinalStart = fabricSheet.OffsetLongitudinalStart;
            double offsetLongitudinalEnd = fabricSheet.OffsetLongitudinalEnd;
            double offsetTransverseStart = fabricSheet.OffsetTransverseStart;
            double offsetTransverseEnd = fabricSheet.OffsetTransverseEnd;
            double offsetCover = fabricSheet.OffsetCover;
            // Longitudinal start and end, transverse start and end, and cover are passed in that
            // order. ReinforcementLayerFabricSheetImpl reads them back from the matching
            // OffsetArea slots.
            var internalAreaOffset = new ItOffsetArea(offsetLongitudinalStart, offsetLongitudinalEnd, offsetTransverseStart, offsetTransverseEnd, offsetCover);

            if (elementType == ElementType.PrecastSlab)
            {
                return new ItReinfLayerMeshSlab(internalPosition, fabricSheetSymbol.Name, document, internalAreaOffset);
            }
            if (elementType == ElementType.PrecastWall)
            {
                return new ItReinfLayerMeshWall(internalPosition, fabricSheetSymbol.Name, document, internalAreaOffset);
            }

            throw new ArgumentException("Invalid ElementType", nameof(elementType));
        }

        /// <summary>
        /// Converts a girder layer. The girder family symbol must exist and be curve based or
        /// curve-driven structural; both failures throw with the same message.
        /// </summary>
        private static ItReinfLayer CopyGirderLayerFromAPI(Document document, Reinforcement.IReinforcementLayerGirders girders, ElementType elementType)
        {
            var familySymbol = document.GetElement(girders.GirderFamilySymbolId) as FamilySymbol;
            if (familySymbol == null)
            {
                throw new ArgumentException("Girder Family Symbol must exist in the Revit Project.");
            }

            if (familySymbol.Family.FamilyPlacementType != FamilyPlacementType.CurveBased &&
                familySymbol.Family.FamilyPlacementType != FamilyPlacementType.CurveDrivenStructural)
            {
                throw new ArgumentException("Girder Family Symbol must exist in the Revit Project.");
            }

            PosReinfLayer internalPos = EnumUtils.ReinforcementLayerPositionToJalranix(girders.Position);
            // The girder direction is fixed to transverse and the cover offset to zero, whatever
            // the API layer holds. Girders expose no cover value.
            IronDirection ironDirection = IronDirection.Transverse;
            double offsetCover = 0;
            NumberOrDistance csNumberOrDistance = EnumUtils.DestributionTypeToJalranix(girders.DistributionType);
            int csNumber = girders.Count;
            double csDistance = girders.Distance;
            double csMaxDistance = girders.MaxDistance;
            // Only the field that the distribution type uses is validated. For example, Spacing
            // with Distance 150 and Count 0 passes, because Count is not checked for Spacing.
            if (csNumberOrDistance == NumberOrDistance.Quantity && csNumber <= 0)
            {
                throw new ArgumentException("Count can not be <= 0 for this DistributionType.", nameof(girders));
            }
            if (csNumberOrDistance == NumberOrDistance.Spacing && csDistance <= 0.0)
            {
                throw new ArgumentException("Distance can not be <= 0 for this DistributionType.", nameof(girders));
            }
            if (csNumberOrDistance == NumberOrDistance.MaxSpacing && csMaxDistance <= 0.0)
            {
                throw new ArgumentException("MaxDistance can not be <= 0 for this DistributionType.", nameof(girders));
            }

            double offsetDistributionStart = girders.OffsetDistributionStart;
            double offsetDistributionEnd = girders.OffsetDistributionEnd;
            double offsetLengthStart = girders.OffsetLengthStart;
            double offsetLengthEnd = girders.OffsetLengthEnd;

            // The distribution offsets fill the first two positions and the length offsets the
            // next two. ReinforcementLayerGirdersImpl reads OffsetDistribution back from the
            // LongitudinalStart/End slots and OffsetLength from the TransversalStart/End slots.
            var csOffset = new ItOffsetArea(offsetDistributionStart, offsetDistributionEnd, offsetLengthStart, offsetLengthEnd, offsetCover);

            if (elementType == ElementType.PrecastSlab)
            {
                // The slab girder layer takes three extra trailing arguments, fixed here to false,
                // 0.0 and 0.0. The wall variant has no such arguments.
                return new ItReinfLayerGirderSlab(internalPos, familySymbol.FamilyName, familySymbol.Name, ironDirection, csNumberOrDistance, csNumber, csDistance, csMaxDistance, document, csOffset, false, 0.0, 0.0);
            }

            if (elementType == ElementType.PrecastWall)
            {
                return new ItReinfLayerGirderWall(internalPos, familySymbol.FamilyName, familySymbol.Name, ironDirection, csNumberOrDistance, csNumber, csDistance, csMaxDistance, document, csOffset);
            }

            throw new ArgumentException("Invalid ElementType", nameof(elementType));
        }

        /// <summary>
        /// Builds the inside and outside rebar areas, then wraps them in a slab or wall bars layer.
        /// The layer's single cover offset is given to both areas.
        /// </summary>
        private static ItReinfLayerBars CopyBarsLayerFromAPI(Document document,
                                                              Reinforcement.IReinforcementLayerBars layer,
                                                              ElementType elementType)
        {
            PosReinfLayer posReinfLayer = EnumUtils.ReinforcementLayerPositionToJalranix(layer.Position);
            double offsetCover = layer.OffsetCover;
            ItRebarArea internalRebarIn = CopyRebarAreaFromAPI(document, layer.RebarAreaInside, elementType, offsetCover);
            ItRebarArea internalRebarOut = CopyRebarAreaFromAPI(document, layer.RebarAreaOutside, elementType, offsetCover);

            if (elementType == ElementType.PrecastSlab)
            {
                // The as casts succeed because CopyRebarAreaFromAPI received the same elementType
                // and so created ItRebarAreaSlab objects. The same holds for ItRebarAreaWall in
                // the wall branch.
                var result = new ItReinfLayerBarsSlab(posReinfLayer, internalRebarIn as ItRebarAreaSlab, internalRebarOut as ItRebarAreaSlab, document);
                // ConvertToCFS is not a constructor parameter, so it is set on the new layer
                // afterwards. The same is done for walls.
                result.ConvertToCFS = layer.ConvertToCFS;
                return result;
            }

            if (elementType == ElementType.PrecastWall)
            {
                var result = new ItReinfLayersBarsWall(posReinfLayer, internalRebarIn as ItRebarAreaWall, internalRebarOut as ItRebarAreaWall, document);
                result.ConvertToCFS = layer.ConvertToCFS;
                return result;
            }

            throw new ArgumentException("Invalid ElementType", nameof(elementType));
        }

        /// <summary>
        /// Converts one rebar area. The rebar bar type is resolved to its name, direction and
        /// distribution enums are mapped, and the distribution value in use must be positive. For
        /// example, Quantity with Count 0 throws.
        /// </summary>
        private static ItRebarArea CopyRebarAreaFromAPI(Document document, Reinforcement.IRebarArea rebarArea, ElementType elementType, double offsetCover)
        {
            string rebarBarTypeName = GetRebarBarTypeName(document, rebarArea.RebarBarTypeId);
            var internalDirection = EnumUtils.RebarDirectionToJalranix(rebarArea.RebarDirection);
            NumberOrDistance csNumberOrDistance = EnumUtils.DestributionTypeToJalranix(rebarArea.DistributionType);
            int csNumber = rebarArea.Count;
            double csDistance = rebarArea.Distance;
            double csMaxDistance = rebarArea.MaxDistance;
            if (csNumberOrDistance == NumberOrDistance.Quantity && csNumber <= 0)
            {
                throw new ArgumentException("Count can not be <= 0 for this DistributionType.", nameof(rebarArea));
            }
            if (csNumberOrDistance == NumberOrDistance.Spacing && csDistance <= 0.0)
            {
                throw new ArgumentException("Distance can not be <= 0 for this DistributionType.", nameof(rebarArea));
            }
            if (csNumberOrDistance == NumberOrDistance.MaxSpacing && csMaxDistance <= 0.0)
            {
                throw new ArgumentException("MaxDistance can not be <= 0 for this DistributionType.", nameof(rebarArea));
            }
            double offsetDistributionStart = rebarArea.OffsetDistributionStart;
            double offsetDistributionEnd = rebarArea.OffsetDistributionEnd;
            double offsetLengthStart = rebarArea.OffsetLengthStart;
            double offsetLengthEnd = rebarArea.OffsetLengthEnd;
            // The cover comes from the enclosing bars layer rather than from the rebar area
            // itself. Inside and outside areas therefore share the same value.
            var csOffset = new ItOffsetArea(offsetDistributionStart, offsetDistributionEnd, offsetLengthStart, offsetLengthEnd, offsetCover);

            if (elementType == ElementType.PrecastSlab)
            {
                return new ItRebarAreaSlab(rebarBarTypeName, internalDirection, csNumberOrDistance, csNumber, csDistance, csMaxDistance, document, csOffset);
            }

            if (elementType == ElementType.PrecastWall)
            {
                return new ItRebarAreaWall(rebarBarTypeName, internalDirection, csNumberOrDistance, csNumber, csDistance, csMaxDistance, document, csOffset);
            }

            throw new ArgumentException("Invalid ElementType", nameof(elementType));
        }

        /// <summary>
        /// Internal types store rebar bar types by name, so the id is resolved here. An id that is
        /// invalid or refers to a non-RebarBarType element throws InvalidOperationException.
        /// </summary>
        private static string GetRebarBarTypeName(Document document, ElementId rebarBarTypeId)
        {
            var rebarBarType = document.GetElement(rebarBarTypeId) as RebarBarType;
            if (rebarBarType == null)
            {
                throw new InvalidOperationException("RebarBarTypeId must be the Id of a valid RebarBarType");
            }

            return rebarBarType.Name;
        }

        /// <summary>
        /// Both properties are set once by the private constructor and never change afterwards.
        /// </summary>
        public ItReinfTypeArea AreaReinforcementType { get; }
        public ItReinfTypeWallEdge EdgeReinforcementType { get; }
    }
}
