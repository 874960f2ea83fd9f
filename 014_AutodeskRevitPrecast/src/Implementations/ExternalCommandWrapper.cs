/*
 * Resets engine-wide state after a command: disposing the wrapper clears the geometry cache, the
 * document's data store cache and the record of created rebars, and resets the shared parameter
 * file.
 */
using System;
using Document = Autodesk.Revit.DB.Document;

namespace Autodesk.RevitPrecast.Implementations;

internal sealed class ExternalCommandWrapper(Document document) : IDisposable
{
    private Document Document { get; } = document;
    private void ResetEverythingAfterExecution() => ResetEverythingAfterExecution(Document);

    internal static void ResetEverythingAfterExecution(Document document)
    {
        Jalranix.ZALRERIO.ItGeometryCache.resetCache();
        Jalranix.ZALRERIO.DataStoreExtensions.resetCache(document);
        Jalranix.ZALRERIO.ItCreateIron.resetCreatedRebars();
        Jalranix.ZALRERIO.ItParameter.resetSharedParameterFile();
    }

    public void Dispose() => ResetEverythingAfterExecution();
}
