// Stand-in for the host's native document-view classes: the MFC document of a view frame
// (MFCDoc), the MFC dialog view a preview control shows (MFCDlgView), the modification scope of
// a document in which picks run (ModScope), and the weak reference a managed wrapper may hold to
// a native object (NativeWeakRef, a ProxyLink).
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Selection;

[NativeCppClass]
public struct MFCDoc
{
    internal System.IntPtr Document;
}

[NativeCppClass]
public struct MFCDlgView
{
    internal byte Created;
}

[NativeCppClass]
internal struct NativeWeakRef
{
    internal ProxyLink Link;
}

[NativeCppClass]
internal unsafe struct ModScope
{
    internal System.IntPtr Document;

    /// <summary>Throws when the scope (its document) is gone.</summary>
    internal static void validate(ModScope* scope, string functionName)
    {
        if (scope == null || !Native.NativeHeap.IsLive(scope))
            throw new Autodesk.Revit.Exceptions.InvalidObjectException("The selection's document is not valid (" + functionName + ").");
    }

    /// <summary>A pick waits for the user's clicks; the stand-in has no user, so the pick is cancelled.</summary>
    internal static IList<Reference> pickObject(ModScope* scope, ObjectType objectType, bool multiple, ISelectionFilter filter, string statusPrompt, IList<Reference> preSelected) =>
        throw new Autodesk.Revit.Exceptions.OperationCanceledException("The user aborted the pick operation.");

    internal static IList<Element> pickElementsByRectangle(ModScope* scope, ISelectionFilter filter, string statusPrompt) =>
        throw new Autodesk.Revit.Exceptions.OperationCanceledException("The user aborted the pick operation.");
}
