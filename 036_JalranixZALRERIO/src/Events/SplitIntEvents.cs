/*
 * Static hook points raised while splitting parts, creating connections, creating assemblies and
 * creating lifter bracing. Each On method wraps its inputs in an event-args object and hands the
 * event, the args and a post-condition delegate to EventHelper.Invoke. The post-condition fields
 * start as TrueCondition and are static and writable, so a replacement applies to every later call
 * from any caller. Only OnCreatingConnections passes the cancel result back to its caller; the
 * other raisers discard it. The internal events at the end bypass EventHelper and are raised
 * directly with a null sender and an ElementId payload.
 */
using System;
using System.Collections.Generic;
using Jalranix.ZALRERIO.Extensions;
using Autodesk.Revit.DB;
using ProductType = Jalranix.ZALRERIO.ProductType;

namespace Jalranix.ZALRERIO.Events
{
  public static class SplitIntEvents
  {
    #region Splitting

    internal static event EventHandler<SplittingIntEventArgs> Splitting;

    /// <summary>
    /// Returns true for any object; it can initialise each typed post-condition field because Func
    /// is contravariant in its parameter.
    /// </summary>
    internal static readonly Func<object, bool> TrueCondition = o => true;
    internal static Func<SplittingIntEventArgs, bool> SplittingPostCondition = TrueCondition;

    internal static void
      OnSplitting(Document document, IEnumerable<ElementId> elementIds)
    {
      // The assembly ids are null at this stage; OnSplit is the raiser that supplies them.
      var args = new SplittingIntEventArgs(document, elementIds, null);
      EventHelper.Invoke(
        Splitting,
        args,
        SplittingPostCondition,
        out bool cancel);
    }

    #endregion

    #region Split

    /// <summary>
    /// Shares SplittingIntEventArgs with Splitting, so handlers can tell the two stages apart only
    /// by which event fired or by the assembly ids.
    /// </summary>
    internal static event EventHandler<SplittingIntEventArgs> Split;

    internal static Func<SplittingIntEventArgs, bool> SplitPostCondition = TrueCondition;

    internal static void OnSplit(
      Document document,
      IEnumerable<ElementId> elementIds,
      IEnumerable<ElementId> assemblyInstanceIds)
    {
      var args = new SplittingIntEventArgs(document, elementIds, assemblyInstanceIds);
      EventHelper.Invoke(
        Split,
        args,
        SplitPostCondition,
        out bool cancel);
    }

    #endregion

    #region GetMaxAllowedWeight

    internal static Func<MaxAllowedWeightIntEventArgs, bool> GetMaxAllowedWeightPostCondition
      = TrueCondition;

    /// <summary>
    /// Raises no event and does not use its post-condition or its part, point and direction inputs.
    /// </summary>
    internal static void OnGetMaxAllowedWeight(
      Document document,
      ElementId partId,
      XYZ startpoint,
      XYZ direction,
      double currentMaxAllowedWeight,
      out double maxAllowedWeight)
    {
      // The result is just the value passed in, so 1200.0 in gives 1200.0 out.
      maxAllowedWeight = currentMaxAllowedWeight;
    }

    #endregion

    #region CreatingConnections

    internal static event EventHandler<CreatingConnectionIntEventArgs> CreatingConnections;

    internal static Func<CreatingConnectionIntEventArgs, bool> CreatingConnectionsPostCondition
      = TrueCondition;

    internal static void OnCreatingConnections(
      Document document,
      IEnumerable<ElementId> partIds,
      ProductType productType,
      ConnectionType connectionType,
      out bool cancel)
    {
      // The product and connection types travel with the part ids, so handlers see what kind of
      // connection is about to be created.
      var args = new CreatingConnectionIntEventArgs(document, partIds, productType, connectionType);

      // The cancel flag from EventHelper.Invoke goes straight to the caller's out parameter,
      // unlike every other raiser here.
      EventHelper.Invoke(
        CreatingConnections,
        args,
        CreatingConnectionsPostCondition,
        out cancel);
    }

    #endregion

    #region CreatedConnections

    internal static event EventHandler<CreatedConnectionIntEventArgs> CreatedConnections;

    internal static Func<CreatedConnectionIntEventArgs, bool> CreatedConnectionsPostCondition
      = TrueCondition;

    internal static void OnCreatedConnections(
      Document document,
      IEnumerable<ElementId> partIds,
      ProductType productType,
      ConnectionType connectionType,
      IEnumerable<ElementId> connectionElementIds)
    {
      // Carries the ids of the new connection elements alongside the inputs that
      // OnCreatingConnections received.
      var args = new CreatedConnectionIntEventArgs(
        document,
        partIds,
        productType,
        connectionType,
        connectionElementIds);

      EventHelper.Invoke(
        CreatedConnections,
        args,
        CreatedConnectionsPostCondition,
        out bool cancel);
    }

    #endregion

    #region SplittingElement

    internal static event EventHandler<SplittingElementIntEventArgs> SplittingElement;

    internal static Func<SplittingElementIntEventArgs, bool> SplittingElementPostCondition
      = TrueCondition;

    internal static void OnSplittingElement(
      Document document,
      ElementId parentPartId,
      ProductType productType,
      List<Curve> divisionCurves)
    {
      // The division curves list is handed to the args as passed, before any part is generated.
      var args = new SplittingElementIntEventArgs(document, parentPartId, productType, divisionCurves);
      EventHelper.Invoke(
        SplittingElement,
        args,
        SplittingElementPostCondition,
        out bool cancel);
    }

    #endregion

    #region SplitElement

    internal static event EventHandler<SplitElementIntEventArgs> SplitElement;

    internal static Func<SplitElementIntEventArgs, bool> SplitElementPostCondition = TrueCondition;

    internal static void OnSplitElement(
      Document document,
      ElementId parentPartId,
      ProductType productType,
      IEnumerable<ElementId> generatedPartIds)
    {
      // Reports the parent part together with the ids of the parts generated from it.
      var args = new SplitElementIntEventArgs(document, parentPartId, productType, generatedPartIds);
      EventHelper.Invoke(
        SplitElement,
        args,
        SplitElementPostCondition,
        out bool cancel);
    }

    #endregion

    #region CreatedAssembly

    internal static event EventHandler<CreatedAssemblyIntEventArgs> CreatedAssembly;

    internal static Func<CreatedAssemblyIntEventArgs, bool> CreatedAssemblyPostCondition
      = TrueCondition;

    internal static void
      OnAssemblyCreated(Document document, ElementId assemblyInstanceId)
    {
      // Raised with only the document and the new assembly instance id.
      var args = new CreatedAssemblyIntEventArgs(document, assemblyInstanceId);
      EventHelper.Invoke(
        CreatedAssembly,
        args,
        CreatedAssemblyPostCondition,
        out bool cancel);
    }

    #endregion

    #region CreateLifterBracing

    internal static event EventHandler<CreatingLifterBracingIntEventArgs> CreatingLifterBracing;

    internal static Func<CreatingLifterBracingIntEventArgs, bool> CreatingLifterBracingPostCondition
      = TrueCondition;

    internal static void OnCreatingLifterBracing(Document document, ElementId elementId, ProductType productType)
    {
      // Uses the same args type as CreatedLifterBracing. Here the created-ids list is new and
      // empty and the flag is true; OnCreatedLifterBracing passes the real ids and false.
      var args = new CreatingLifterBracingIntEventArgs(document, elementId, productType, new List<ElementId>(), true);

      EventHelper.Invoke(
        CreatingLifterBracing,
        args,
        CreatingLifterBracingPostCondition,
        out bool cancel);
    }

    #endregion

    #region CreatedLifterBracing

    /// <summary>
    /// Typed with CreatingLifterBracingIntEventArgs, the same as CreatingLifterBracing.
    /// </summary>
    internal static event EventHandler<CreatingLifterBracingIntEventArgs> CreatedLifterBracing;

    internal static Func<CreatingLifterBracingIntEventArgs, bool> CreatedLifterBracingPostCondition
      = TrueCondition;

    internal static void OnCreatedLifterBracing(Document document, ElementId elementId, ProductType productType,
      IEnumerable<ElementId> createdElementIds)
    {
      var args = new CreatingLifterBracingIntEventArgs(document, elementId, productType, createdElementIds, false);

      EventHelper.Invoke(
        CreatedLifterBracing,
        args,
        CreatedLifterBracingPostCondition,
        out bool cancel);
    }

    #endregion

    #region Internal Handlers

    internal static event EventHandler<ElementId> InternalAssemblyInstanceCreated;

    internal static void OnInternalAssemblyInstanceCreated(ElementId assemblyInstanceId)
    {
      // With no subscribers the null-conditional call does nothing; the sender passed is null in
      // all three internal raisers.
      InternalAssemblyInstanceCreated?.Invoke(null, assemblyInstanceId);
    }

    internal static event EventHandler<ElementId> InternalConnectionElementCreated;

    internal static void OnInternalConnectionElementCreated(ElementId id)
    {
      InternalConnectionElementCreated?.Invoke(null, id);
    }

    internal static event EventHandler<ElementId> InternalLifterBracingCreated;

    internal static void OnInternalLifterBracingCreated(ElementId id)
    {
      InternalLifterBracingCreated?.Invoke(null, id);
    }
    #endregion
  }
}
