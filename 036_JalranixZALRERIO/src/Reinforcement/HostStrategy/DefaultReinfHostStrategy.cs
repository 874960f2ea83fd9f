namespace Jalranix.ZALRERIO.Reinforcement.HostStrategy
{
    using Autodesk.Revit.DB;

    /// <summary>
    /// <inheritdoc cref="IReinfHostStrategy" />
    /// The default <see cref="IReinfHostStrategy"/> implementaion.
    /// <list type="number">
    ///   <item> <inheritdoc cref="GetRebarHostForElement(Element, ShellType)"/></item>
    /// </list>
    /// </summary>
    internal class DefaultReinfHostStrategy : IReinfHostStrategy
    {
        /// <summary>
        /// <inheritdoc cref="IReinfHostStrategy.GetRebarHostForElement(Element, ShellType)" />
        /// </summary>
        public virtual Part GetRebarHostForElement(Element rebarOwner, ShellType shellType)
        {
            ItDebug.assert(rebarOwner != null, "Host can not be null");
            if (rebarOwner is null)
            {
                return null;
            }
            // The rebar host is looked up through the owner's assembly, so an owner outside any
            // assembly gives null.
            var assembly = rebarOwner.Document.GetElement(rebarOwner.AssemblyInstanceId) as AssemblyInstance;
            // The assert allows windows and doors to have no assembly, but null is still returned
            // for them.
            var isReinforcment = (rebarOwner.Category.isBuiltInCategory(BuiltInCategory.OST_Windows) || rebarOwner.Category.isBuiltInCategory(BuiltInCategory.OST_Doors));
            ItDebug.assert((assembly is not null || isReinforcment), "Reinforcement host (" + rebarOwner.Id + " must be member of an assembly");
            if (assembly is null)
            {
                return null;
            }

            var part = RebarHostForAssembly(assembly, shellType);
            return part;
        }

        /// <summary>
        /// gets the rebar host given by the assembly. It also works for CWMV Panels.
        /// </summary>
        /// <param name="assembly"></param>
        /// <param name="shell"></param>
        /// <returns></returns>
        private Part RebarHostForAssembly(AssemblyInstance assembly, ShellType shell)
        {
            ItDebug.assert(assembly != null, "assembly can not be null");
            if (assembly is null)
            {
                return null;
            }

            // For wall-like products and LongitudinalCWMV the requested shell type is replaced by
            // Shell before the lookup.
            shell = FixShellType(assembly, shell);
            var elementPart = assembly.getPartOfShellType(shell);

            // This can return null when the assembly has no part for the shell type.
            ItDebug.assert(elementPart is not null, "No part found for ShellType " + shell.ToString());
            return elementPart;
        }
        /// <summary>
        /// this function changes the <see cref="ShellType"/>. currently changes <see cref="ShellType.Shell"/>
        /// for double walls and CWMVs because our shell only exists for the actual wall.
        /// </summary>
        private ShellType FixShellType(AssemblyInstance assembly, ShellType shell)
        {
            var assemblyType = assembly.productType();
            switch (assemblyType)
            {
                // all types involved for walls
                // Wall, NestedWall, CastInSituWall
                case ProductType.Wall:
                case ProductType.NestedWall:
                case ProductType.CastInSituWall:
                // we cannot put shell reinforcement for CWMV panels.
                case ProductType.LongitudinalCWMV:
                    shell = ShellType.Shell;
                    break;
            }
            return shell;
        }
    }
}
