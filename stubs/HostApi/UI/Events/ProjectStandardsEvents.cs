// Stand-in for the host UI's project-standards transfer events (UIControlledApplication): raised when
// the user transfers project standards from one open document into another; the stand-in raises
// them through RaiseTransferProjectStandards (the example host and tests call it), handing the items
// the Transferring handlers offered to the Transferred handlers as the user's pick.
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.Proxy.UI.Events;
using Autodesk.Revit.UI.Events;

namespace Autodesk.Revit.UI
{
    public partial class UIControlledApplication
    {
        public event EventHandler<TransferringProjectStandardsEventArgs> TransferringProjectStandards;
        public event EventHandler<TransferredProjectStandardsEventArgs> TransferredProjectStandards;

        /// <summary>Transfers project standards from source to target: the offered external items are all picked.</summary>
        internal IDictionary<Guid, string> RaiseTransferProjectStandards(Document source, Document target)
        {
            var offering = new TransferringProjectStandardsEventArgsProxy(source, target) { Items = new Dictionary<Guid, string>() };
            TransferringProjectStandards?.Invoke(this, new TransferringProjectStandardsEventArgs(offering));
            IDictionary<Guid, string> picked = offering.Items ?? new Dictionary<Guid, string>();
            TransferredProjectStandards?.Invoke(this, new TransferredProjectStandardsEventArgs(new TransferredProjectStandardsEventArgsProxy(source, target, picked)));
            return picked;
        }
    }
}
