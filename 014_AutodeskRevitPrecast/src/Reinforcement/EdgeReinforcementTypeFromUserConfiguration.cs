/*
 * Exposes a user-configured wall edge reinforcement type through IEdgeReinforcementType. Every
 * geometric and layer property is forwarded to an implementation object created from the document
 * and the internal wall edge type, while ProductType is stored as passed. GetDefinedTypes checks
 * the document and the enum value, then returns whatever ReinforcementUtils finds for that product
 * type. ToInternal converts back through the implementation. EdgeReinforcementTypeNone is a
 * singleton that reports None, zero layers, zero lengths and an invalid rebar bar type id, so
 * callers can treat "no edge reinforcement" like any other type.
 */
#region Namespaces

using System;
using System.Collections.Generic;
using System.ComponentModel;
using Autodesk.Revit.DB;
using Autodesk.RevitPrecast.Implementations;
using Jalranix.ZALRERIO.Reinforcement;

#endregion

namespace Autodesk.RevitPrecast.Reinforcement
{
    /// <summary>
    /// Represents an IEdgeReinforcementType Type that may be customized.
    /// </summary>
    public class EdgeReinforcementTypeFromUserConfiguration : IEdgeReinforcementType
    {
        /// <summary>
        /// The only source for Type, NumberOfLayers, OverlappingLength, RebarBarTypeId and
        /// CutoutDimension. It is set once in the constructor.
        /// </summary>
        readonly EdgeReinforcementTypeImpl _edgeReinforcementTypeImplementation;
        /// <summary>
        /// Unlike the area counterpart, no element type is taken or stored.
        /// </summary>
        internal EdgeReinforcementTypeFromUserConfiguration(Document document, ItReinfTypeWallEdge internalType, PrecastProductType productType)
        {
            ProductType = productType;
            _edgeReinforcementTypeImplementation = new EdgeReinforcementTypeImpl(document, internalType);
        }

        /// <inheritdoc/>
        public PrecastProductType ProductType { get; }

        /// <inheritdoc/>
        public EdgeReinforcementType Type => _edgeReinforcementTypeImplementation.Type;

        /// <inheritdoc/>
        public int NumberOfLayers => _edgeReinforcementTypeImplementation.NumberOfLayers;

        /// <inheritdoc/>
        public double OverlappingLength => _edgeReinforcementTypeImplementation.OverlappingLength;

        /// <inheritdoc/>
        public ElementId RebarBarTypeId => _edgeReinforcementTypeImplementation.RebarBarTypeId;

        /// <inheritdoc/>
        public double CutoutDimension => _edgeReinforcementTypeImplementation.CutoutDimension;

        /// <summary>
        /// Gets the types of edge reinforcement defined by the user.
        /// </summary>
        public static IEnumerable<IEdgeReinforcementType> GetDefinedTypes(Document document, PrecastProductType productType)
        {
            // The null check runs first, so a null document raises ArgumentNullException even if
            // productType is also invalid.
            if (document is null)
            {
                throw new ArgumentNullException(nameof(document));
            }

            // Enum.IsDefined fails for numbers with no named member. The resulting
            // InvalidEnumArgumentException carries the raw int value.
            if (!Enum.IsDefined(typeof(PrecastProductType), productType))
            {
                throw new InvalidEnumArgumentException(nameof(productType), (int)productType, typeof(PrecastProductType));
            }

            return ReinforcementUtils.GetEdgeReinfDefinitions(document, productType);
        }


        /// <summary>
        /// Round-trips to the internal wall edge type through the implementation object.
        /// </summary>
        internal ItReinfTypeWallEdge ToInternal()
        {
            return _edgeReinforcementTypeImplementation.ToInternal();
        }
    }

    /// <summary>
    /// Represents an IEdgeReinforcementType Type that will produce None
    /// </summary>
    public class EdgeReinforcementTypeNone : IEdgeReinforcementType
    {
        /// <summary>
        /// Gets the singleton instance of the EdgeReinforcementTypeNone
        /// </summary>
        public static EdgeReinforcementTypeNone Instance { get; } = new EdgeReinforcementTypeNone();
        /// <summary>
        /// Private so Instance is the only object. RebarBarTypeId returns
        /// ElementId.InvalidElementId rather than null, so callers should compare against it
        /// instead of checking for null.
        /// </summary>
        private EdgeReinforcementTypeNone() { }

        /// <inheritdoc/>
        public double CutoutDimension => 0;

        /// <inheritdoc/>
        public int NumberOfLayers => 0;

        /// <inheritdoc/>
        public double OverlappingLength => 0;

        /// <inheritdoc/>
        public ElementId RebarBarTypeId => ElementId.InvalidElementId;

        /// <inheritdoc/>
        public EdgeReinforcementType Type => EdgeReinforcementType.None;
    }
}
