namespace Jalranix.ZALRERIO.Reinforcement.HostStrategy
{
    using Autodesk.Revit.DB;
    public class ReinfHost
    {
        /// <summary>
        /// Holds the element to reinforce and its logical owner, and caches the chosen host part
        /// for each shell type.
        /// </summary>
        Element _elementToReinforce;
        Element _logicalOwner;
        IReinfHostStrategy _hostStrategy;

        /// <summary>
        /// gets the physical <see cref="Element"/> for which <see cref="Rebar"/>'s will be created.
        /// this element is for example a <see cref="Wall"/>
        /// </summary>
        public Element StructuralElement { get { return _elementToReinforce; } }

        /// <summary>
        ///  gets the logical <see cref="Element"/> for which <see cref="Rebar"/>'s will be created. this element is for
        ///  example a <see cref="Opening"/> for which <see cref="Rebar"/>'s has to be created which are hosted by its
        ///  <see cref="Wall"/>
        /// </summary>
        public Element StructuralElementOwner { get { return _logicalOwner; } }

        /// <summary>
        /// caches the <see cref="Autodesk.Revit.DB.Structure.Rebar"/> host element for <see cref="StructuralElement"/> by
        /// <see cref="ShellType"/>.
        /// </summary>
        /// <remarks>
        /// * index <see cref="ShellType"/> *
        /// </remarks>
        readonly Part[] _cacheRebarHostPerShellType = new Part[3];

        /// <summary>
        /// <see cref="ReinfHost(Element)" />
        /// </summary>
        private ReinfHost()
        {

        }


        /// <summary>
        /// Creates the <see cref="ReinfHost" /> with are rule set used to choose the correct rebar <see cref="Part" /> for
        /// the <see cref="Rebar"/>
        /// </summary>
        /// <param name="elem">the element The final structural Element to be reinforced.</param>
        /// <param name="owner">of the final structural Element to be reinforced.</param>
        /// <param name="hostStrategy"></param>
        public static ReinfHost Create(Element elem, Element owner, IReinfHostStrategy hostStrategy = null)
        {
            // Both elements are required. Without a strategy the default assembly-based strategy
            // is used.
            if (elem.isNull() || owner.isNull())
            {
                return null;
            }
            if (hostStrategy is null)
            {
                hostStrategy = new DefaultReinfHostStrategy();
            }
            return new ReinfHost() { _hostStrategy = hostStrategy, _elementToReinforce = elem, _logicalOwner = owner };
        }
        /// <summary>
        /// <inheritdoc cref="IReinfHostStrategy.GetRebarHostForElement(Element, ShellType)"/>
        /// </summary>
        /// <returns>null if nothing found..</returns>
        public Part GetRebarHost(ShellType shellType)
        {
            var cacheIndex = (int)shellType;
            ItDebug.assert(cacheIndex < _cacheRebarHostPerShellType.Length, "shell type index exceeds cache size. resize cache for new shell types.");
            if (cacheIndex < _cacheRebarHostPerShellType.Length)
            {
                // A null result is not cached, so a failed lookup is tried again on the next call.
                if (_cacheRebarHostPerShellType[cacheIndex].isNull())
                {
                    _cacheRebarHostPerShellType[cacheIndex] = _hostStrategy.GetRebarHostForElement(_elementToReinforce, shellType);
                }
            }
            else
            {
                return _hostStrategy.GetRebarHostForElement(_elementToReinforce, shellType);
            }
            return _cacheRebarHostPerShellType[cacheIndex];
        }
    }
}
