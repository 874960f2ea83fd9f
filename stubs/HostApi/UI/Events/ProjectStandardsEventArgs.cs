// Stand-in for the members of the host API's project-standards transfer events (their other half is
// 042's): the source and target documents and the external items offered and picked.
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Autodesk.Revit.UI.Events
{
    public partial class TransferringProjectStandardsEventArgs
    {
        public Document SourceDocument => getProxyAsTransferringProjectStandardsEventArgsProxy()?.Source;
        public Document TargetDocument => getProxyAsTransferringProjectStandardsEventArgsProxy()?.Document;
        public IDictionary<Guid, string> GetExternalItems() => getProxyAsTransferringProjectStandardsEventArgsProxy()?.Items;
        public void SetExternalItems(IDictionary<Guid, string> externalItems) => getProxyAsTransferringProjectStandardsEventArgsProxy().Items = new Dictionary<Guid, string>(externalItems);
    }

    public partial class TransferredProjectStandardsEventArgs
    {
        public Document SourceDocument => getProxyAsTransferredProjectStandardsEventArgsProxy()?.Source;
        public Document TargetDocument => getProxyAsTransferredProjectStandardsEventArgsProxy()?.Document;
        public IDictionary<Guid, string> GetSelectedExternalItems() => getProxyAsTransferredProjectStandardsEventArgsProxy()?.Selected;
    }
}
