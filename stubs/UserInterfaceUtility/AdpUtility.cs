// Stand-in for the host UI library's analytics helper (UserInterfaceUtility.Framework.ADP.AdpUtility):
// turns the web browser control's start-up results into the attributes of an analytics data point.
using System.Collections.Generic;
using Autodesk.UI.Windows.WebOnDesktop.Controls;

namespace UserInterfaceUtility.Framework.ADP
{
    public static class AdpUtility
    {
        public static IDictionary<string, string> ToAdpDataset(IsBrowerInitializedChangedEventArgs args) =>
            new Dictionary<string, string> { ["Rvt.Attr.BrowserInitialized"] = args.IsBrowserInitialized.ToString() };

        public static IDictionary<string, string> ToAdpDataset(BrowserInitializationFailedArgs args) =>
            new Dictionary<string, string> { ["Rvt.Attr.BrowserInitialized"] = bool.FalseString, ["Rvt.Attr.BrowserFailure"] = args.Reason ?? string.Empty };
    }
}
