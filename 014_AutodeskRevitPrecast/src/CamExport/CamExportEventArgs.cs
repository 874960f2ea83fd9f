using System.IO;
using System.Collections.Generic;

using Autodesk.Revit.DB;
using Autodesk.RevitPrecast.Implementations;
using Jalranix.ZALRERIO.MachineData.Events;

namespace Autodesk.RevitPrecast.CamExport
{
    /// <summary>
    /// Base class for Cam Export events arguments.
    /// </summary>
    public abstract class CamExportEventArgs : PrecastEventArgs
    {
        /// <summary>
        /// Base ctor.
        /// </summary>
        /// <param name="internalEventArgs"></param>
        internal CamExportEventArgs(ICamExportIntEventArgs internalEventArgs)
            : base(internalEventArgs)
        {
            // Options are wrapped once, when the event args are built, and every handler sees the
            // same container.
            Options = new CamExportOptionsContainer(internalEventArgs.Options);
        }

        /// <summary>
        /// Cam export options that will be (or will be used for) exporting.
        /// </summary>
        public ICamExportOptions Options { get; }
    }


    /// <summary>
    /// Arguments for CamExporting event.
    /// See <see cref="CamExporter.Export(Document, IEnumerable{ElementId}, ICamExportOptions)"/>.
    /// </summary>
    public class CamExportingEventArgs : CamExportEventArgs
    {
        internal CamExportingEventArgs(CamExportingIntEventArgs internalEventArgs)
            : base(internalEventArgs)
        {
            // The ids are copied so that handlers cannot change the list the exporter uses.
            AssemblyInstanceIds = new List<ElementId>(internalEventArgs.AssemblyInstanceIds);
            // Cancel maps onto the shared InternalCancel flag that the exporter reads after the
            // event; setting it here clears any earlier value.
            Cancel = false;
        }

        /// <summary>
        /// Elements that will be exported.
        /// </summary>
        public IEnumerable<ElementId> AssemblyInstanceIds { get; }

        /// <summary>
        /// Can be set to true to cancel exporting (to prevent exporting).
        /// It is false by default.
        /// If Cancel is true only CamExporting event will be raised but
        /// exporting will be canceled.
        /// </summary>
        public bool Cancel
        {
            get => InternalCancel;
            set => InternalCancel = value;
        }
    }


    /// <summary>
    /// Arguments for CamExported event.
    /// See <see cref="CamExporter.Export(Document, IEnumerable{ElementId}, ICamExportOptions)"/>.
    /// </summary>
    public class CamExportedEventArgs : CamExportEventArgs
    {
        /// <summary>
        /// Built from the same internal args type as the exporting event, so the ids match the ones
        /// the pre-export handlers saw.
        /// </summary>
        internal CamExportedEventArgs(CamExportingIntEventArgs internalEventArgs)
            : base(internalEventArgs)
        {
            AssemblyInstanceIds = new List<ElementId>(internalEventArgs.AssemblyInstanceIds);
            // The status is read once when the args are built; later changes to the internal
            // status are not reflected.
            Status = EnumUtils.CamExportStatusToApi(internalEventArgs.Status);
        }

        /// <summary>
        /// Elements that was (to export).
        /// </summary>
        public IEnumerable<ElementId> AssemblyInstanceIds { get; }

        /// <summary>
        /// Status of export.
        /// </summary>
        public CamExportStatus Status { get; }
    }


    /// <summary>
    /// Arguments for CamExportingAssembly event.
    /// See <see cref="CamExporter.Export(Document, IEnumerable{ElementId}, ICamExportOptions)"/>.
    /// </summary>
    public class CamExportingAssemblyEventArgs : CamExportEventArgs
    {
        internal CamExportingAssemblyEventArgs(CamExportingAssemblyIntEventArgs internalEventArgs)
            : base(internalEventArgs)
        {
            // The fields are copied from the internal args when they are built; only Cancel stays
            // linked to the shared state.
            AssemblyInstanceId = internalEventArgs.AssemblyInstanceId;
            ProductType = EnumUtils.ProductTypeToApi(internalEventArgs.Product);
            ExportedFile = internalEventArgs.ExportedFile;
            // Starts false for every assembly, so a cancel set on one assembly's event does not
            // carry over to the next through these args.
            Cancel = false;
        }

        /// <summary>
        /// Element that will be exported.
        /// </summary>
        public ElementId AssemblyInstanceId { get; }

        /// <summary>
        /// Type of assembly that will be exported (slab, column, wall).
        /// </summary>
        public PrecastProductType ProductType { get; }

        /// <summary>
        /// File that will be exported.
        /// </summary>
        public FileInfo ExportedFile { get; }

        /// <summary>
        /// Can be set to true to cancel exporting (to prevent exporting).
        /// It is false by default.
        /// </summary>
        public bool Cancel
        {
            get => InternalCancel;
            set => InternalCancel = value;
        }
    }


    /// <summary>
    /// Arguments for CamExportedAssembly event.
    /// See <see cref="CamExporter.Export(Document, IEnumerable{ElementId}, ICamExportOptions)"/>.
    /// </summary>
    public class CamExportedAssemblyEventArgs : CamExportEventArgs
    {
        internal CamExportedAssemblyEventArgs(CamExportingAssemblyIntEventArgs internalEventArgs)
            : base(internalEventArgs)
        {
            AssemblyInstanceId = internalEventArgs.AssemblyInstanceId;
            ProductType = EnumUtils.ProductTypeToApi(internalEventArgs.Product);
            // The status is taken from the internal args as they stand once this assembly's export
            // has finished.
            Status = EnumUtils.CamExportStatusToApi(internalEventArgs.Status);
            ExportedFile = internalEventArgs.ExportedFile;
        }

        /// <summary>
        /// Element that will be exported.
        /// </summary>
        public ElementId AssemblyInstanceId { get; }

        /// <summary>
        /// Type of assembly that will be exported (slab, column, wall).
        /// </summary>
        public PrecastProductType ProductType { get; }

        /// <summary>
        /// File that will be exported.
        /// </summary>
        public FileInfo ExportedFile { get; }

        /// <summary>
        /// Status of export.
        /// </summary>
        public CamExportStatus Status { get; }
    }
}
