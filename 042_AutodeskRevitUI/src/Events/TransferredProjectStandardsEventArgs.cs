/*
 * Carries a TransferredProjectStandards proxy as single-event arguments, created internally from
 * an untyped object.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.Proxy.UI.Events;

namespace Autodesk.Revit.UI.Events
{
    /// <summary>
    /// Provides information which about the TransferredProjectStandards event.
    /// </summary>
    public partial class TransferredProjectStandardsEventArgs : Autodesk.Revit.DB.Events.RevitAPISingleEventArgs
    {
        /// <summary>
        /// A proxy of another type is not rejected here: the as-cast turns it into null before the
        /// base constructor sees it.
        /// </summary>
        internal TransferredProjectStandardsEventArgs(object proxy)
            : base(proxy as TransferredProjectStandardsEventArgsProxy)
        {
        }

        /// <summary>
        /// Returns null whenever the base holds no proxy of this type.
        /// </summary>
        internal new TransferredProjectStandardsEventArgsProxy getProxyAsTransferredProjectStandardsEventArgsProxy()
        {
            return (getProxy() as TransferredProjectStandardsEventArgsProxy);
        }
    }
}
