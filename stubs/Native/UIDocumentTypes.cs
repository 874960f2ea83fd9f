// Stand-in for the host's native document-view classes: the MFC document of a view frame
// (MFCDoc), the MFC dialog view a preview control shows (MFCDlgView), the modification scope of
// a document in which picks run (ModScope, answering the picks handed to it), and the weak
// reference a managed wrapper may hold to a native object (NativeWeakRef, a ProxyLink).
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

    /// <summary>The elements the user is to pick, in order; handed in by the caller (a test or a try), as the stand-in has no user.</summary>
    internal static readonly Queue<Element> Picks = new Queue<Element>();

    /// <summary>A pick of elements takes the next one of Picks that the filter allows (a multiple pick all of them); with none left, or for a face, edge or point, the pick is cancelled.</summary>
    internal static IList<Reference> pickObject(ModScope* scope, ObjectType objectType, bool multiple, ISelectionFilter filter, string statusPrompt, IList<Reference> preSelected)
    {
        var picked = new List<Reference>();
        while (objectType == ObjectType.Element && Picks.Count > 0 && (multiple || picked.Count == 0))
        {
            Element element = Picks.Dequeue();
            if (filter == null || filter.AllowElement(element))
                picked.Add(new Reference(element));
        }
        if (picked.Count == 0)
            throw new Autodesk.Revit.Exceptions.OperationCanceledException("The user aborted the pick operation.");
        return picked;
    }

    internal static IList<Element> pickElementsByRectangle(ModScope* scope, ISelectionFilter filter, string statusPrompt) =>
        throw new Autodesk.Revit.Exceptions.OperationCanceledException("The user aborted the pick operation.");
}
