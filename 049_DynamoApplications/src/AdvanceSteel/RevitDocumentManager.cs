using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

using RevitServices.Persistence;

using System;
using System.Collections.Generic;

namespace Dynamo.Applications.AdvanceSteel
{
  /// <summary>
  /// Helper class to manage the retrieval Revit documents.
  /// Note, this class can only be used in the context of Revit-AdvanceSteel integration. 
  /// </summary>
  internal static class RevitDocumentManager
  {
    /// <summary>
    /// Keyed case-insensitively so that the same path in different casing maps to one opened
    /// document.
    /// </summary>
    private static Dictionary<string, Document> openedByMe = new Dictionary<string, Document>( StringComparer.InvariantCultureIgnoreCase );

    /// <summary>
    /// This method returns a Revit document that matches the input path.
    /// If there is no document matching the path, we will open it and add it to our cache so as to track which document was opened by us.
    /// </summary>
    /// <param name="modelPath"> Model path to the required Revit document . </param>
    /// <returns> Revit Document corresponding to the input document path. </returns>
    public static Document GetDocument(string modelPath)
    {
      // A null or empty path always resolves to the active document, so OpenDocument is reached
      // only for real paths.
      Document doc = GetOpenedDocument(modelPath);
      if (doc == null)
      {
        doc = OpenDocument(modelPath);
      }
      return doc;
    }

    /// <summary>
    /// Check to see if the model represented by the path is already opened in one of the open Revit sessions.
    /// </summary>
    /// <param name="modelPath"> Path to the required document. </param>
    /// <returns> Revit Document corresponding to the input document path. Null if not opened. </returns>
    private static Document GetOpenedDocument(string modelPath)
    {
      DocumentManager mgr = DocumentManager.Instance;

      // Active document is desired.
      if (string.IsNullOrEmpty(modelPath))
      {
        return mgr.CurrentUIDocument.Document;
      }
      else
      {
        // Search the opened documents for the one that matches the input path.
        foreach (Document doc in mgr.CurrentUIApplication.Application.Documents)
        {
          // This comparison uses the current culture, while the cache key uses the invariant
          // culture; both ignore case.
          if (String.Compare(modelPath, doc.PathName, StringComparison.CurrentCultureIgnoreCase) == 0)
          {
            return doc;
          }
        }
      }
      return null;
    }

    /// <summary>
    /// This method handles the opening of a model located at the given path.
    /// </summary>
    /// <param name="modelPath"> Path to the required Revit document to be opened. </param>
    /// <returns> The openned Revit document. </returns>
    private static Document OpenDocument(string modelPath)
    {
      // Set up an after-the-fact execution of a disconnect document event. This allows us to close the document open through this dll when the application in run.
      RevitAppInteraction.RegisterForExecutionAfterScriptRun("closeDocuments", CloseDocuments);

      //Opens a Revit model for us and registers it into our cache.
      DocumentManager mgr = DocumentManager.Instance;
      if (!openedByMe.ContainsKey(modelPath))
      {
        // Opening a file can change the current steel document, so it is saved here and restored
        // after the open.
        var previousDoc = Autodesk.AdvanceSteel.DocumentManagement.DocumentManager.GetCurrentDocument();
        var doc = mgr.CurrentUIApplication.Application.OpenDocumentFile(modelPath);
        openedByMe.Add(modelPath, doc);
        Autodesk.AdvanceSteel.DocumentManagement.DocumentManager.SetCurrentDocument(previousDoc);
      }
      return openedByMe[modelPath];
    }

    /// <summary>
    /// Helper method that closes all Revit documents opened by DocumentManager.
    /// </summary>
    private static void CloseDocuments()
    {
      if (openedByMe != null)
      {
        foreach (KeyValuePair<String, Document> opendoc in openedByMe)
        {
          // Each close is wrapped on its own so one failing document does not keep the others open
          // or block clearing the cache.
          try
          {
            var doc = opendoc.Value;
            doc.Close(false);
            doc.Dispose();
          }
          catch (Exception)
          {
            // Do nothing if the document could not be closed.
          }
        }
        // The cache is emptied even after failed closes, so a later request opens the file again.
        openedByMe.Clear();
      }
    }
  }
}
