// Stand-in for the host's proxies of the UI events' native arguments (Autodesk.Revit.Proxy.UI.Events):
// each carries whether its event can be cancelled and the document it is about.
using Autodesk.Revit.DB;

namespace Autodesk.Revit.Proxy.UI.Events
{
    internal abstract class UIEventArgsProxy : Autodesk.Revit.Proxy.IEventArgsProxy
    {
        protected UIEventArgsProxy(Document document, bool cancellable) { Document = document; Cancellable = cancellable; }
        public Document Document { get; }
        public bool Cancellable { get; }
    }

    internal class IdlingEventArgsProxy : UIEventArgsProxy
    {
        internal IdlingEventArgsProxy(Document document) : base(document, false) { }
    }

    internal class MacroUpdatedEventArgsProxy : UIEventArgsProxy
    {
        internal MacroUpdatedEventArgsProxy(Document document) : base(document, false) { }
    }

    internal class ProjectVisibilityOptionsChangedEventArgsProxy : UIEventArgsProxy
    {
        internal ProjectVisibilityOptionsChangedEventArgsProxy(Document document) : base(document, false) { }
    }

    internal class RecentPinStatusChangedEventArgsProxy : UIEventArgsProxy
    {
        internal RecentPinStatusChangedEventArgsProxy(Document document) : base(document, false) { }
    }

    internal class SelectionChangedEventArgsProxy : UIEventArgsProxy
    {
        internal SelectionChangedEventArgsProxy(Document document) : base(document, false) { }
    }

    internal class ThemeChangedEventArgsProxy : UIEventArgsProxy
    {
        internal ThemeChangedEventArgsProxy(Document document) : base(document, false) { }
    }

    /// <summary>Project standards transferred from the source document into Document (the target), with the external items the user picked.</summary>
    internal class TransferredProjectStandardsEventArgsProxy : UIEventArgsProxy
    {
        internal TransferredProjectStandardsEventArgsProxy(Document document) : base(document, false) { }
        internal TransferredProjectStandardsEventArgsProxy(Document source, Document target, System.Collections.Generic.IDictionary<System.Guid, string> selected) : base(target, false) { Source = source; Selected = selected; }
        internal Document Source { get; }
        internal System.Collections.Generic.IDictionary<System.Guid, string> Selected { get; }
    }

    /// <summary>Project standards about to be transferred from the source document into Document (the target): the external items offered.</summary>
    internal class TransferringProjectStandardsEventArgsProxy : UIEventArgsProxy
    {
        internal TransferringProjectStandardsEventArgsProxy(Document document) : base(document, true) { }
        internal TransferringProjectStandardsEventArgsProxy(Document source, Document target) : base(target, true) { Source = source; }
        internal Document Source { get; }
        internal System.Collections.Generic.IDictionary<System.Guid, string> Items { get; set; }
    }

    internal class UserInterfaceOptionsChangedEventArgsProxy : UIEventArgsProxy
    {
        internal UserInterfaceOptionsChangedEventArgsProxy(Document document) : base(document, false) { }
    }

    internal class ViewActivatedEventArgsProxy : UIEventArgsProxy
    {
        internal ViewActivatedEventArgsProxy(Document document) : base(document, false) { }
    }

    internal class ViewActivatingEventArgsProxy : UIEventArgsProxy
    {
        internal ViewActivatingEventArgsProxy(Document document) : base(document, true) { }
    }
}
