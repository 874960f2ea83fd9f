/*
 * Static helpers for the type selector: preview and description generators bound to the current
 * desktop document, and the routing-preference constraint filter option kept in the application
 * options.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;
using DBManagedServices;
using Native.Layouts;

namespace UIFrameworkServices;

public class TypeSelectorService
{
    private static HashSet<long> s_filterCategoriesSet;

    private static HashSet<long> s_typeSelectorFilterIds;

    public unsafe static PreviewImageGenerator getImageGenerator()
    {
        return PreviewImageGenerator.getImageGenerator((nint)Module1.desktopGetADocument());
    }

    public unsafe static DescriptionGenerator getDescriptionGenerator()
    {
        return DescriptionGenerator.getDescriptionGenerator((nint)Module1.desktopGetADocument());
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public unsafe static bool getRoutingPreferenceConstraintFilterChecked()
    {
        // A missing options object reads as unchecked.
        Options* options = Module1.getOptions();
        int result = ((options != null && Module1.cyr(options)) ? 1 : 0);
        return (byte)result != 0;
    }

    public unsafe static void setRoutingPreferenceConstraintFilterChecked([MarshalAs(UnmanagedType.U1)] bool bChecked)
    {
        // Writes go through the writable options and only when the requested state differs from
        // the current one, so setting the same value changes nothing.
        Options* optionsForWrite = Module1.getOptionsForWrite();
        if (optionsForWrite != null && bChecked != getRoutingPreferenceConstraintFilterChecked())
        {
            Module1.czh(optionsForWrite, bChecked);
        }
    }

    [return: MarshalAs(UnmanagedType.U1)]
    private unsafe static bool isAcceptableItem(ElementId* symbolId)
    {
        int result;
        // An id is accepted only when the filter set is non-empty and holds the long value
        // Module1.cls reads from the symbol id.
        if (s_typeSelectorFilterIds.Count >= 1 && s_typeSelectorFilterIds.Contains(Module1.cls(symbolId)))
        {
            result = 1;
            return (byte)result != 0;
        }

        result = 0;
        return (byte)result != 0;
    }
}
