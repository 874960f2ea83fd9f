// Stand-in for the host API's printing (Autodesk.Revit.DB): a document's PrintManager with its
// print range and the views that can be printed, named view/sheet sets (ViewSheetSet), ViewSet,
// and View.Print, which prints the view to the print manager's printer (by default the system's
// default printer): the stand-in spooler gets one job a view, named "<host> - <document> - <view>",
// and the print manager keeps the views it printed.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public enum PrintRange { Current, Visible, Select }

    public class ViewSet : IEnumerable
    {
        private readonly List<View> m_views = new List<View>();

        public int Size => m_views.Count;
        public bool IsEmpty => m_views.Count == 0;

        public bool Insert(View view)
        {
            if (view == null || m_views.Contains(view))
                return false;
            m_views.Add(view);
            return true;
        }

        public bool Contains(View view) => m_views.Contains(view);

        public IEnumerator GetEnumerator() => m_views.GetEnumerator();
    }

    /// <summary>A named set of views and sheets to print; the model file lists its views' ids ("viewIds").</summary>
    public class ViewSheetSet : Element
    {
        internal long[] ViewIds { get; set; } = new long[0];

        public ViewSet Views
        {
            get
            {
                var views = new ViewSet();
                foreach (long id in ViewIds)
                    views.Insert(Document?.GetElement(new ElementId(id)) as View);
                return views;
            }
        }
    }

    public class ViewSheetSetting
    {
        private readonly Document m_document;

        internal ViewSheetSetting(Document document) { m_document = document; }

        /// <summary>The document's views that print: sheets and model views, not templates, schedules or browsers.</summary>
        public ViewSet AvailableViews
        {
            get
            {
                var views = new ViewSet();
                foreach (View view in m_document.Elements.OfType<View>().Where(v => v.CanBePrinted).OrderBy(v => v.Id.Value))
                    views.Insert(view);
                return views;
            }
        }
    }

    public class PrintManager
    {
        private readonly Document m_document;

        internal PrintManager(Document document)
        {
            m_document = document;
            PrinterName = WindowsStandIn.Spooler.GetDefaultPrinter();
        }

        public PrintRange PrintRange { get; set; } = PrintRange.Current;
        public string PrinterName { get; private set; }
        public ViewSheetSetting ViewSheetSetting => new ViewSheetSetting(m_document);

        /// <summary>The views printed through this print manager, in order.</summary>
        internal readonly List<View> Printed = new List<View>();

        internal void Print(View view)
        {
            if (string.IsNullOrEmpty(PrinterName))
                throw new Autodesk.Revit.Exceptions.InvalidOperationException("No printer is available.");
            if (!view.CanBePrinted)
                throw new Autodesk.Revit.Exceptions.InvalidOperationException("The view " + view.Name + " cannot be printed.");
            WindowsStandIn.Spooler.AddJob(PrinterName, $"{m_document.Application.VersionName} - {m_document.Title} - {view.Name}", 1);
            Printed.Add(view);
        }
    }

    public partial class View
    {
        public bool CanBePrinted => !IsTemplate && ViewType != ViewType.Schedule && ViewType != ViewType.ProjectBrowser
            && ViewType != ViewType.SystemBrowser && ViewType != ViewType.Internal && ViewType != ViewType.Undefined;

        /// <summary>Prints the view to the document's print manager's printer.</summary>
        public void Print(bool useCurrentPrintSettings) => Document.PrintManager.Print(this);
    }

    public partial class Document
    {
        private PrintManager m_printManager;

        public PrintManager PrintManager => m_printManager ?? (m_printManager = new PrintManager(this));

        /// <summary>Whether the document changed since it was opened.</summary>
        public bool IsModified => !RunLog.IsEmpty;
    }
}
