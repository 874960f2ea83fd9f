using Autodesk.Revit.DB;
using Autodesk.Revit.Proxy.UI;
using Autodesk.Revit.Proxy.DB;

namespace Autodesk.Revit.UI.Macros
{
    /// <summary>
    /// This is a class with static helper methods to be used by Macros in Revit.
    /// </summary>
    internal class MacrosHelper
    {
        /// <summary>
        /// This methods constructs a UIDocument from an existing MFCDoc.
        /// </summary>
        unsafe  public static UIDocument GetDocument(MFCDoc* pMFCDoc)
        {
            // A new wrapper is built on every call, so two calls for one document give distinct
            // UIDocument objects.
            return new UIDocument(pMFCDoc);
        }
    }
}
