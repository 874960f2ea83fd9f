namespace RevitAPIMacros
{
    using System;
    using System.IO;
    using System.Reflection;

    internal partial class AssemblyResolveScope
    {
        // Loads an assembly the domain could not find from the add-in folder, by its simple name.
        private Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            string path = Path.Combine(m_addinDir, new AssemblyName(args.Name).Name + ".dll");
            return File.Exists(path) ? Assembly.LoadFrom(path) : null;
        }
    }
}
