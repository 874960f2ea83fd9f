// Stand-in for the host API's members that show elements in a view and export a view's image:
// ViewFamily/ViewFamilyType, View3D.CreateIsometric, View.HideElements/UnhideElements,
// Element.CanBeHidden/IsHidden/get_Geometry with Options and GeometryElement (GeometryObject is in
// Geometry.cs), and
// Document.ExportImage with ImageExportOptions. No renderer stands behind the export: it writes a
// blank image of the asked size where the view's name says.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public enum ViewFamily { Invalid, ThreeDimensional, Walkthrough, ImageView, Schedule, CostReport, Sheet, Legend, Drafting, FloorPlan, CeilingPlan, AreaPlan, Section, Detail, Elevation, StructuralPlan, GraphicalColumnSchedule, SystemsAnalysisReport }

    public class ViewFamilyType : ElementType
    {
        public ViewFamily ViewFamily { get; internal set; }
    }

    public enum ExportRange { VisibleRegionOfCurrentView, CurrentView, SetOfViews }
    public enum ImageResolution { DPI_72, DPI_150, DPI_300, DPI_600 }
    public enum ZoomFitType { FitToPage, Zoom }
    public enum FitDirectionType { Horizontal, Vertical }
    public enum ImageFileType { BMP, JPEGLossless, JPEGMedium, JPEGSmallest, PNG, TARGA, TIFF }

    public class ImageExportOptions
    {
        private List<ElementId> m_views = new List<ElementId>();
        public ExportRange ExportRange { get; set; } = ExportRange.CurrentView;
        public ImageResolution ImageResolution { get; set; } = ImageResolution.DPI_72;
        public ZoomFitType ZoomType { get; set; } = ZoomFitType.FitToPage;
        public FitDirectionType FitDirection { get; set; } = FitDirectionType.Horizontal;
        public ImageFileType HLRandWFViewsFileType { get; set; } = ImageFileType.JPEGLossless;
        public int PixelSize { get; set; } = 512;
        public int Zoom { get; set; } = 50;
        public string FilePath { get; set; } = string.Empty;
        public void SetViewsAndSheets(IList<ElementId> viewsAndSheets) => m_views = viewsAndSheets.ToList();
        public IList<ElementId> GetViewsAndSheets() => m_views.ToList();
    }

    public class Options
    {
        public bool ComputeReferences { get; set; }
        public bool IncludeNonVisibleObjects { get; set; }
        public View View { get; set; }
        public ViewDetailLevel DetailLevel { get; set; } = ViewDetailLevel.Undefined;
    }

    public class GeometryElement : GeometryObject, IEnumerable<GeometryObject>
    {
        private readonly List<GeometryObject> m_objects = new List<GeometryObject>();
        internal GeometryElement(IEnumerable<GeometryObject> objects) { m_objects.AddRange(objects); }
        /// <summary>A copy of the geometry moved by transform (solids, curves and instances).</summary>
        public GeometryElement GetTransformed(Transform transform) => new GeometryElement(m_objects.Select(g =>
            g is Solid s ? s.Transformed(transform) : g is Curve c ? c.CreateTransformed(transform) : g is GeometryInstance i ? new GeometryInstance(i.GetSymbolGeometry(), () => transform.Multiply(i.Transform)) : g));
        public IEnumerator<GeometryObject> GetEnumerator() => m_objects.GetEnumerator();

        /// <summary>The box around the solids (instances placed) and curves of the geometry; null when it has none.</summary>
        public BoundingBoxXYZ GetBoundingBox()
        {
            var points = new List<XYZ>();
            foreach (GeometryObject g in m_objects)
            {
                if (g is Solid s) { BoundingBoxXYZ b = s.GetBoundingBox(); if (b != null) { points.Add(b.Min); points.Add(b.Max); } }
                else if (g is GeometryInstance gi) { BoundingBoxXYZ b = gi.GetInstanceGeometry().GetBoundingBox(); if (b != null) { points.Add(b.Min); points.Add(b.Max); } }
                else if (g is Curve c) points.AddRange(c.Tessellate());
            }
            if (points.Count == 0) return null;
            return new BoundingBoxXYZ { Min = new XYZ(points.Min(p => p.X), points.Min(p => p.Y), points.Min(p => p.Z)), Max = new XYZ(points.Max(p => p.X), points.Max(p => p.Y), points.Max(p => p.Z)) };
        }
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public partial class Element
    {
        /// <summary>Whether the element has model geometry (set by the model file).</summary>
        internal bool HasGeometry { get; set; }

        /// <summary>
        /// Except where a kind overrides Geometry, the options' view, detail level and non-visible
        /// objects are ignored here. The host returns the geometry those options ask for.
        /// </summary>
        public GeometryElement get_Geometry(Options options) => Geometry(options);
        /// <summary>The geometry for the options: the element's own (set by the model or by code) unless its kind makes it otherwise (bars).</summary>
        internal virtual GeometryElement Geometry(Options options) => HasGeometry ? new GeometryElement(GeometryObjects) : null;
        public bool CanBeHidden(View view) => !(this is View) && !(this is ElementType) && Category != null && (OwnerViewId == ElementId.InvalidElementId || OwnerViewId == view.Id);
        public bool IsHidden(View view) => view.m_hidden.Contains(Id);
    }

    public partial class View
    {
        internal readonly HashSet<ElementId> m_hidden = new HashSet<ElementId>();

        public string Title => Name;

        public void HideElements(ICollection<ElementId> elementIds)
        {
            Document.CheckModifiable();
            foreach (ElementId id in elementIds)
            {
                Element e = Document.GetElement(id);
                if (e == null || !e.CanBeHidden(this))
                    throw new Autodesk.Revit.Exceptions.ArgumentException("An element cannot be hidden in this view.", "elementIds");
                m_hidden.Add(id);
            }
            Document.NoteModified(Id);
        }

        public void UnhideElements(ICollection<ElementId> elementIds)
        {
            Document.CheckModifiable();
            foreach (ElementId id in elementIds)
                m_hidden.Remove(id);
            Document.NoteModified(Id);
        }
    }

    public partial class View3D
    {
        public static View3D CreateIsometric(Document document, ElementId viewFamilyTypeId)
        {
            document.CheckModifiable();
            if (!(document.GetElement(viewFamilyTypeId) is ViewFamilyType type) || type.ViewFamily != ViewFamily.ThreeDimensional)
                throw new Autodesk.Revit.Exceptions.ArgumentException("The type is no 3D view family type.", "viewFamilyTypeId");
            return document.AddElement(new View3D { Name = "{3D}", ViewType = ViewType.ThreeD, TypeId = viewFamilyTypeId });
        }
    }

    public partial class Document
    {
        /// <summary>Writes one blank image a view (PixelSize high), named "path - view type - view name" as the host names them.</summary>
        public void ExportImage(ImageExportOptions options)
        {
            if (string.IsNullOrEmpty(options.FilePath))
                throw new Autodesk.Revit.Exceptions.ArgumentException("No file path is given.", "options");
            IList<ElementId> ids = options.GetViewsAndSheets();
            if (ids.Count == 0 && ActiveView != null)
                ids = new[] { ActiveView.Id };
            string basePath = Path.Combine(Path.GetDirectoryName(options.FilePath), Path.GetFileNameWithoutExtension(options.FilePath));
            foreach (ElementId id in ids)
            {
                View view = GetElement(id) as View ?? throw new Autodesk.Revit.Exceptions.ArgumentException("An id is no view.", "options");
                // The image is always square here. The host applies PixelSize along FitDirection
                // and keeps the view's proportions.
                int size = Math.Max(1, options.PixelSize);
                using (var image = new Bitmap(size, size))
                {
                    using (Graphics g = Graphics.FromImage(image))
                        g.Clear(System.Drawing.Color.White);
                    // This always writes JPEG under a .jpg name, whereas the host writes the
                    // format that HLRandWFViewsFileType names.
                    image.Save(basePath + " - " + view.Title + " - " + view.Name + ".jpg", ImageFormat.Jpeg);
                }
            }
        }
    }
}
