// Stand-in build glue: the types of the add-in library that load on this runtime. Under Mono the
// WPF assemblies are absent, so the types that use WPF in their fields or bases fail to load; those
// whose loading fails are left out of every walk over the library's types (host start, bridges).
using System;
using System.Linq;
using System.Reflection;

internal static class LoadableTypes
{
    internal static Type[] Of(Assembly assembly)
    {
        Type[] types;
        try { types = assembly.GetTypes(); }
        catch (ReflectionTypeLoadException e) { types = e.Types; }
        return types.Where(Loads).ToArray();
    }

    private static bool Loads(Type type)
    {
        if (type == null)
            return false;
        try
        {
            typeof(object).IsAssignableFrom(type);
            return true;
        }
        catch (TypeLoadException) { return false; }
        catch (System.IO.FileNotFoundException) { return false; }
    }
}
