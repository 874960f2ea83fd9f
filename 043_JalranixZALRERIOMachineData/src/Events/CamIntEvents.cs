using System;
using System.Collections.Generic;
using System.IO;
using Autodesk.Revit.DB;
using Jalranix.ZALRERIO.Events;

namespace Jalranix.ZALRERIO.MachineData.Events
{
    /// <summary>
    /// Internal CAM export events: before and after an export of several assemblies, and before
    /// and after each assembly's file. The public API forwards them to outside subscribers.
    /// </summary>
    internal static class CamIntEvents
    {
        internal static event EventHandler<CamExportingIntEventArgs> CamExporting;
        internal static event EventHandler<CamExportingIntEventArgs> CamExported;
        internal static event EventHandler<CamExportingAssemblyIntEventArgs> CamExportingAssembly;
        internal static event EventHandler<CamExportingAssemblyIntEventArgs> CamExportedAssembly;

        /// <summary>
        /// Default post-condition that accepts any arguments.
        /// </summary>
        internal static readonly Func<object, bool> TrueCondition = o => true;
        /// <summary>
        /// The post-conditions are assignable fields. Each is passed to EventHelper.Invoke together
        /// with its own event and arguments.
        /// </summary>
        internal static Func<CamExportingIntEventArgs, bool> ExportingPostCondition = TrueCondition;
        internal static Func<CamExportingIntEventArgs, bool> ExportedPostCondition = TrueCondition;
        internal static Func<CamExportingAssemblyIntEventArgs, bool> ExportingAssemblyPostCondition = TrueCondition;
        internal static Func<CamExportingAssemblyIntEventArgs, bool> ExportedAssemblyPostCondition = TrueCondition;

        internal static void OnExporting(Document document, IEnumerable<ElementId> assemblyInstanceIds, ICamExportIntOptions options, out bool cancel)
        {
            // Before-events always carry status None and are cancelable.
            var args = new CamExportingIntEventArgs(document, assemblyInstanceIds, options, CamIntExportStatus.None, true);
            EventHelper.Invoke(CamExporting, args, ExportingPostCondition, out cancel);
        }

        internal static void OnExported(Document document, IEnumerable<ElementId> assemblyInstanceIds, ICamExportIntOptions options, CamIntExportStatus status)
        {
            var args = new CamExportingIntEventArgs(document, assemblyInstanceIds, options, status, false);
            // After-events are built as not cancelable, and the cancel result is discarded.
            EventHelper.Invoke(CamExported, args, ExportedPostCondition, out bool _);
        }

        internal static void OnExportingAssembly(Document document, ElementId assemblyInstanceId, ICamExportIntOptions options, ProductType productType, string exportedFile, out bool cancel)
        {
            var args = new CamExportingAssemblyIntEventArgs(document, assemblyInstanceId, options, productType, exportedFile, CamIntExportStatus.None, true);
            // The file name is handed on as given; the arguments class turns it into a FileInfo.
            EventHelper.Invoke(CamExportingAssembly, args, ExportingAssemblyPostCondition, out cancel);
        }

        internal static void OnExportedAssembly(Document document, ElementId assemblyInstanceId, ICamExportIntOptions options, ProductType productType, string exportedFile, CamIntExportStatus status)
        {
            var args = new CamExportingAssemblyIntEventArgs(document, assemblyInstanceId, options, productType, exportedFile, status, false);
            EventHelper.Invoke(CamExportedAssembly, args, ExportedAssemblyPostCondition, out bool _);
        }
    }

    /// <summary>
    /// Arguments of the export of several assemblies; before the export the status is None.
    /// </summary>
    internal class CamExportingIntEventArgs : EventArgs, ICamExportIntEventArgs
    {
        internal CamExportingIntEventArgs(Document document, IEnumerable<ElementId> assemblyInstanceIds, ICamExportIntOptions options, CamIntExportStatus status, bool isCancelable)
        {
            Document = document;
            // The ids are copied into a new list, so later changes to the caller's sequence do not
            // show here. A null sequence throws ArgumentNullException.
            AssemblyInstanceIds = new List<ElementId>(assemblyInstanceIds);
            Options = options;
            Status = status;
            IsCancelable = isCancelable;
        }

        public Document Document { get; }
        public IEnumerable<ElementId> AssemblyInstanceIds { get; }
        public ICamExportIntOptions Options { get; }
        public CamIntExportStatus Status { get; }
        public bool IsCancelable { get; }
        /// <summary>
        /// Handlers set this flag; it is returned through the cancel output only for the
        /// before-events.
        /// </summary>
        public bool Cancel { get; set; }
    }

    /// <summary>
    /// Arguments of the export of one assembly into its file.
    /// </summary>
    internal class CamExportingAssemblyIntEventArgs : EventArgs, ICamExportIntEventArgs
    {
        internal CamExportingAssemblyIntEventArgs(Document document, ElementId assemblyInstanceId, ICamExportIntOptions options, ProductType product, string exportedFile, CamIntExportStatus status, bool isCancelable)
        {
            Document = document;
            AssemblyInstanceId = assemblyInstanceId;
            Options = options;
            Product = product;
            // A null or empty name gives a null ExportedFile instead of a FileInfo, because
            // FileInfo rejects an empty path.
            ExportedFile = string.IsNullOrEmpty(exportedFile) ? null : new FileInfo(exportedFile);
            Status = status;
            IsCancelable = isCancelable;
        }

        public Document Document { get; }
        public ElementId AssemblyInstanceId { get; }
        public ICamExportIntOptions Options { get; }
        public ProductType Product { get; }
        public FileInfo ExportedFile { get; }
        public CamIntExportStatus Status { get; }
        public bool IsCancelable { get; }
        public bool Cancel { get; set; }
    }
}
