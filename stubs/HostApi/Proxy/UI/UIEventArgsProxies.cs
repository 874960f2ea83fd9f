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

    internal class TransferredProjectStandardsEventArgsProxy : UIEventArgsProxy
    {
        internal TransferredProjectStandardsEventArgsProxy(Document document) : base(document, false) { }
    }

    internal class TransferringProjectStandardsEventArgsProxy : UIEventArgsProxy
    {
        internal TransferringProjectStandardsEventArgsProxy(Document document) : base(document, true) { }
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
