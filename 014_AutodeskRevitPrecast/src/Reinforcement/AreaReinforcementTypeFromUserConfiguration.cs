/*
 * Wraps a user-configured area reinforcement type behind the public IAreaReinforcementType
 * interface. Name and Layers are forwarded to an implementation object built at construction from
 * the document and the internal area type. Product type and element type are kept exactly as
 * passed. The static GetDefinedTypes checks its arguments before handing the lookup to
 * ReinforcementUtils, and ToInternal converts back through the same implementation. A separate
 * singleton stands for "no area reinforcement", with an empty name and no layers.
 */
#region Namespaces

using System;
using System.Collections.Generic;
using System.ComponentModel;
using Autodesk.Revit.DB;
using Autodesk.RevitPrecast.Implementations;
using Jalranix.ZALRERIO.Reinforcement;
using Jalranix.ZALRERIO;

#endregion

namespace Autodesk.RevitPrecast.Reinforcement
{
    /// <summary>
    /// Represents an IAreaReinforcementType Type that has been customized.
    /// </summary>
    public class AreaReinforcementTypeFromUserConfiguration : IAreaReinforcementType
    {
        /// <summary>
        /// Created once in the constructor and never replaced; every forwarding member and
        /// ToInternal read through it.
        /// </summary>
        readonly AreaReinforcementTypeImpl _areaReinforcementTypeImplementation;
        internal AreaReinforcementTypeFromUserConfiguration(Document document, ItReinfTypeArea internalType, PrecastProductType productType, Jalranix.ZALRERIO.ElementType elementType)
        {
            ProductType = productType;
            ElementType = elementType;
            _areaReinforcementTypeImplementation = new AreaReinforcementTypeImpl(document, internalType);
        }

        /// <inheritdoc/>
        public PrecastProductType ProductType { get; }

        /// <summary>
        /// Internal only, so it is not part of the public interface and external callers cannot see
        /// it.
        /// </summary>
        internal Jalranix.ZALRERIO.ElementType ElementType { get; }

        /// <inheritdoc/>
        public string Name => _areaReinforcementTypeImplementation.Name;

        /// <inheritdoc/>
        public IEnumerable<IReinforcementLayer> Layers => _areaReinforcementTypeImplementation.Layers;

        /// <summary>
        /// Gets the types of reinforcement defined by the user.
        /// </summary>
        /// <param name="document"></param>
        /// <param name="productType"></param>
        /// <returns></returns>
        public static IEnumerable<IAreaReinforcementType> GetDefinedTypes(Document document, PrecastProductType productType)
        {
            if (document is null)
            {
                throw new ArgumentNullException(nameof(document));
            }

            // Rejects numeric values that match no named member of PrecastProductType, such as an
            // arbitrary int cast, before any lookup runs.
            if (!Enum.IsDefined(typeof(PrecastProductType), productType))
            {
                throw new InvalidEnumArgumentException(nameof(productType), (int)productType, typeof(PrecastProductType));
            }

            // The result comes straight from ReinforcementUtils, with no filtering or wrapping
            // here.
            return ReinforcementUtils.GetAreaReinfDefinitions(document, productType);
        }

        internal ItReinfTypeArea ToInternal()
        {
            return _areaReinforcementTypeImplementation.ToInternal();
        }
    }

    /// <summary>
    /// Represents IAreaReinforcementType Type that will produce None
    /// </summary>
    public class AreaReinforcementTypeNone : IAreaReinforcementType
    {
        /// <summary>
        /// Gets the singleton instance of the AreaReinforcementTypeNone
        /// </summary>
        public static IAreaReinforcementType Instance { get; } = new AreaReinforcementTypeNone();
        /// <summary>
        /// Private so Instance is the only object of this type.
        /// </summary>
        private AreaReinforcementTypeNone() { }

        /// <inheritdoc/>
        public string Name => string.Empty;

        /// <inheritdoc/>
        public IEnumerable<IReinforcementLayer> Layers { get; } = System.Linq.Enumerable.Empty<IReinforcementLayer>();
    }
}
