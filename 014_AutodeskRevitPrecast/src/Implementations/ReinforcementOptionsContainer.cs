/*
 * Wraps internal reinforcement options as the public IReinforcementOptions when reading
 * reinforcement back from a user configuration. Create returns the shared Empty instance for null
 * options. Otherwise the constructor converts each internal type into an API implementation,
 * substituting the None singletons where the internal type is absent.
 */
using Jalranix.ZALRERIO.Reinforcement;
using Autodesk.Revit.DB;
using IReinforcementApiOptions = Jalranix.ZALRERIO.Reinforcement.IReinforcementApiOptions;
using IReinforcementOptions = Autodesk.RevitPrecast.Reinforcement.IReinforcementOptions;

namespace Autodesk.RevitPrecast.Implementations
{
    /// <summary>
    /// Container object holding an IReinforcementOptions. This object is returned when reading Reinforcement Information
    /// that were defined in a user configuration.
    /// </summary>
    internal class ReinforcementOptionsContainer : IReinforcementOptions
    {
        /// <summary>
        /// If either argument is null, neither property is set and both stay null. This is how
        /// Empty is built.
        /// </summary>
        private ReinforcementOptionsContainer(Document document, IReinforcementApiOptions internalOptions)
        {
            if (document != null && internalOptions != null)
            {
                EdgeReinforcement = GetEdgeReinforcementType(document, internalOptions);
                AreaReinforcement = GetAreaReinforcementType(document, internalOptions);
            }
        }

        private static Reinforcement.IAreaReinforcementType GetAreaReinforcementType(Document document, IReinforcementApiOptions internalOptions)
        {
            // A null internal area type becomes the AreaReinforcementTypeNone singleton, so
            // containers built from non-null options never expose a null AreaReinforcement.
            // CopyAreaReinf recognises that singleton when the options are written back.
            if (internalOptions.AreaReinforcementType != null)
            {
                return new AreaReinforcementTypeImpl(document, internalOptions.AreaReinforcementType);
            }
            return Reinforcement.AreaReinforcementTypeNone.Instance;
        }

        private static Reinforcement.IEdgeReinforcementType GetEdgeReinforcementType(Document document, IReinforcementApiOptions internalOptions)
        {
            // A missing internal edge type maps to EdgeReinforcementTypeNone. CopyEdgeReinf turns
            // that singleton back into the internal None type, which slabs also accept.
            if (internalOptions.EdgeReinforcementType != null)
            {
                return new EdgeReinforcementTypeImpl(document, internalOptions.EdgeReinforcementType);
            }
            return Reinforcement.EdgeReinforcementTypeNone.Instance;
        }

        public Reinforcement.IAreaReinforcementType AreaReinforcement { get; }

        public Reinforcement.IEdgeReinforcementType EdgeReinforcement { get; }

        public static ReinforcementOptionsContainer Create(Document document, IReinforcementApiOptions options)
        {
            if (options != null)
            {
                return new ReinforcementOptionsContainer(document, options);
            }
            // Every call with null options returns the same shared instance. Its properties are
            // null rather than the None singletons.
            return Empty;
        }

        public static ReinforcementOptionsContainer Empty = new ReinforcementOptionsContainer(null, null);
    }
}
