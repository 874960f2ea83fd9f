namespace Jalranix.ZALRERIO.Reinforcement.HostStrategy
{
    using Autodesk.Revit.DB;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Provides a <see cref="IReinfHostStrategy"/> implementation for Openings. if openings has to be reinforced use this class as host strategy
    /// it extends the ReinfHostForAssembly concept to retrieve the proper <see cref="FamilyInstance"/> for the <see cref="Opening"/>-<see cref="Element"/>
    /// </summary>
    internal class WallHoleReinfHostStrategy : DefaultReinfHostStrategy
    {

        /// <summary>
        /// Non-openings go through the assembly first. Openings, and elements with no assembly
        /// host, go through the wall host of the opening.
        /// </summary>
        public override Part GetRebarHostForElement(Element rebarOwner, ShellType shellType)
        {
            Part part = null;
            var openingOwner = rebarOwner as Opening;
            if (openingOwner is null)
            {
                part = base.GetRebarHostForElement(rebarOwner, shellType);
            }

            if (openingOwner != null || part is null)
            {
                part = GetRebarHostFromOpening(rebarOwner, shellType);
            }

            return part;
        }




        private Part GetRebarHostFromOpening(Element rebarOwner, ShellType shellType)
        {
            ItDebug.assert(rebarOwner != null, "rebarOwner can not be null");

            var wallHost = rebarOwner.getHost() as Wall;

            ItDebug.assert(wallHost is not null, "rebarOwner(" + (rebarOwner != null ? rebarOwner.Id.Value : -1) + ") is not hosted by a wall");
            if (wallHost is null || rebarOwner is null)
            {
                return null;
            }

            // The cast gives null if GetDividedParts does not return a List<Part>, and the next
            // line would then throw.
            var parts = wallHost.GetDividedParts() as List<Part>;
            // Picks the first divided part whose doors, windows or rectangular openings include
            // this owner. If none matches, null is passed to the base method, which returns null.
            var partWithOpening = parts.FirstOrDefault((part) => PartContainsRebarHost(part, rebarOwner));
            var part = base.GetRebarHostForElement(partWithOpening, shellType);

            return part;
        }

        /// <summary>
        /// The categories counted as openings when deciding which part contains the owner.
        /// </summary>
        private static readonly ElementFilter _openingsFilter = new LogicalOrFilter(new List<ElementFilter>
        {
            new ElementCategoryFilter(BuiltInCategory.OST_Doors),
            new ElementCategoryFilter(BuiltInCategory.OST_SWallRectOpening),
            new ElementCategoryFilter(BuiltInCategory.OST_Windows),
        });

        /// <summary>
        /// verifies if part is real rebar host for the rebar
        /// </summary>
        private bool PartContainsRebarHost(RevitElement<Part> part, Element rebarOwner)
        {
            var openingIds = part.getPartElements(_openingsFilter);
            var res = openingIds.Contains(rebarOwner.Id);
            return res;
        }
    }
}
