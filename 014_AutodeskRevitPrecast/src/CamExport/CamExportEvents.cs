using Autodesk.RevitPrecast.Implementations;
using System;
using Jalranix.ZALRERIO.MachineData.Events;

namespace Autodesk.RevitPrecast.CamExport;

/// <summary>
/// Provides events for the export of files for Computer Aided Machines (CAM-Files) to control external machines.
/// </summary>
public static class CamExportEvents
{
    /// <summary>
    /// The static constructor wires the internal export events to the public ones, so no public
    /// event fires until this class is first touched, for example by a handler subscribing.
    /// </summary>
    static CamExportEvents()
    {
        CamIntEvents.CamExporting += OnExporting;
        CamIntEvents.CamExported += OnExported;
        CamIntEvents.CamExportingAssembly += OnExportingAssembly;
        CamIntEvents.CamExportedAssembly += OnExportedAssembly;
    }

    /// <summary>
    /// Occurs before the export of an element
    /// </summary>
    public static event EventHandler<CamExportingEventArgs>? Exporting;

    /// <summary>
    /// Occurs after the export of an element
    /// </summary>
    public static event EventHandler<CamExportedEventArgs>? Exported;

    /// <summary>
    /// Occurs before the export of an assembly
    /// </summary>
    public static event EventHandler<CamExportingAssemblyEventArgs>? ExportingAssembly;

    /// <summary>
    /// Occurs after the export of an assembly
    /// </summary>
    public static event EventHandler<CamExportedAssemblyEventArgs>? ExportedAssembly;

    /// <summary>
    /// Handlers receive a public wrapper built over the internal arguments. The removal delegate
    /// lets the helper unsubscribe a handler by itself.
    /// </summary>
    private static void OnExporting(object? sender, CamExportingIntEventArgs internalEventArgs)
    {
        // Exporting fires before the element export; its post-condition is checked after all
        // handlers have run.
        EventHelper.Invoke(internalEventArgs.Document, Exporting, nameof(Exporting),
            handler => Exporting -= handler, sender, new CamExportingEventArgs(internalEventArgs),
            CamIntEvents.ExportingPostCondition, nameof(OnExporting));
    }

    /// <summary>
    /// Exported reuses the same internal argument type as Exporting and differs only in its wrapper
    /// and post-condition.
    /// </summary>
    private static void OnExported(object? sender, CamExportingIntEventArgs internalEventArgs)
    {
        EventHelper.Invoke(internalEventArgs.Document, Exported, nameof(Exported),
            handler => Exported -= handler, sender, new CamExportedEventArgs(internalEventArgs),
            CamIntEvents.ExportedPostCondition, nameof(OnExported));
    }

    /// <summary>
    /// Handles assemblies the way OnExporting handles single elements, with its own wrapper and
    /// post-condition.
    /// </summary>
    private static void OnExportingAssembly(object? sender, CamExportingAssemblyIntEventArgs internalEventArgs)
    {
        EventHelper.Invoke(internalEventArgs.Document, ExportingAssembly, nameof(ExportingAssembly),
            handler => ExportingAssembly -= handler, sender, new CamExportingAssemblyEventArgs(internalEventArgs),
            CamIntEvents.ExportingAssemblyPostCondition, nameof(OnExportingAssembly));
    }

    private static void OnExportedAssembly(object? sender, CamExportingAssemblyIntEventArgs internalEventArgs)
    {
        EventHelper.Invoke(internalEventArgs.Document, ExportedAssembly, nameof(ExportedAssembly),
            handler => ExportedAssembly -= handler, sender, new CamExportedAssemblyEventArgs(internalEventArgs),
            CamIntEvents.ExportedAssemblyPostCondition, nameof(OnExportedAssembly));
    }
}
