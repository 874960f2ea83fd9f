/*
 * Pre-document event arguments for a project standards transfer that is about to run; they wrap
 * the transfer's proxy.
 */
using Autodesk.Revit.Proxy.UI.Events;

namespace Autodesk.Revit.UI.Events
{
    /// <summary>
    /// Provides information which about the TransferringProjectStandards event.
    /// </summary>
    public partial class TransferringProjectStandardsEventArgs : Autodesk.Revit.DB.Events.RevitAPIPreDocEventArgs
    {
        /// <summary>
        /// Casting with as means an object of an unexpected type reaches the base as null rather
        /// than raising an exception.
        /// </summary>
        internal TransferringProjectStandardsEventArgs(object proxy)
            : base(proxy as TransferringProjectStandardsEventArgsProxy)
        {
        }

        internal new TransferringProjectStandardsEventArgsProxy getProxyAsTransferringProjectStandardsEventArgsProxy()
        {
            return (getProxy() as TransferringProjectStandardsEventArgsProxy);
        }
    }
}
