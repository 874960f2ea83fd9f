/*
 * Supplies the slab-specific layout steps of the shop-drawing base class: a fixed facing-side
 * rotation, placement of viewports around a main view, and per-orientation quarter-turns. The
 * placement override runs the base placement first, then moves the main viewport and aligns the
 * other views to it. getViewRotation reads the main view's U/V extent from the same
 * mapViewLinkedData to choose an angle. Both methods fall back quietly, by returning or by calling
 * the base method, when no main view is found.
 */
using Jalranix.ZALRERIO.Extensions;
using Jalranix.ZALRERIO.Geometry;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using System;
using System.Linq;

namespace Jalranix.ZALRERIO.ShopDrawing.Slab
{
    /// <summary>
    /// Create and instantiate Precast shop drawing sheets.
    /// </summary>
    abstract class ItCreateShopDrawingSlab : ItCreateShopDrawing
    {
        protected ItCreateShopDrawingSlab(AssemblyInstance instance, ProductType productType) : base(instance, productType)
        {
        }

        /// <summary>
        /// Returns angle 0 about the Z axis for any assembly, so no facing-side rotation is
        /// applied.
        /// </summary>
        protected override Tuple<double, ItGeVector3d> getFacingSideRotation(AssemblyInstance assemblyInstance)
        {
            var angle = 0.0;
            var direction = ItGeVector3d.kZAxis;

            return Tuple.Create(angle, direction);
        }

        /// <summary>
        /// Sealed, so slab subclasses keep this layout. The base placement must run before the main
        /// viewport is shifted relative to it.
        /// </summary>
        protected sealed override void translateViewportsAndScheduleInstances()
        {
            base.translateViewportsAndScheduleInstances();

            var viewports = mapViewLinkedData.Values.Where(IsValidViewDataForTranslation).ToList();
            // If no view is flagged as main, as in outlined views, the first top or bottom view is
            // used instead. If there is neither, the base placement is left unchanged.
            var mainViewport = viewports.FirstOrDefault(d => d.mIsMainView);

            // Outlined views
            if (mainViewport.isNull())
            {
                mainViewport = viewports.FirstOrDefault(IsTopOrBottomView);
            }

            if (mainViewport.isNull())
            {
                return;
            }

            var bbox = mainViewport.mViewport.GetBoundingBox(mSheetData.Sheet);


            // This offset brings the bounding box's minimum corner onto mLocation. For example,
            // mLocation (2, 1) and bbox.Min (0.5, 0.25) give a move of (1.5, 0.75, 0).
            var transform = new XYZ(mainViewport.mLocation.X - bbox.Min.X, 
                mainViewport.mLocation.Y - bbox.Min.Y, 
                0.0);
            mainViewport.mViewport.Location.Move(transform);

            // Top and Bottom Views 
            var tobViews = viewports.Where(d => !d.mIsMainView && IsTopOrBottomView(d));
            // The other views are aligned against bbox as it was measured before the main viewport
            // moved.
            foreach (var tbView in tobViews)
            {
                AlignViewportInYDirection(tbView, bbox, mainViewport);
            }

            // Front or Back Views
            var fobViews = viewports.Where(d => !d.mIsMainView && IsFrontOrBackView(d));
            foreach (var fbView in fobViews)
            {
                AlignViewportInXDirection(fbView, bbox, mainViewport);
            }

            // Left or Right Views
            var ltorViews = viewports.Where(d => !d.mIsMainView && IsLeftOrRightView(d));
            foreach (var ltRView in ltorViews)
            {
                AlignViewportInYDirection(ltRView, bbox, mainViewport);
            }

            bbox.Move(transform);
        }

        protected override bool getViewRotation(ViewportData data, out double angle)
        {
            angle = 0;

            if (data == null) 
            {
                return false;
            }

            // Outlined views does not have rotations
            if (!data.mViewOrientation.HasValue)
            {
                return base.getViewRotation(data, out angle);
            }

            // Searches all linked data, not only the entries that pass
            // IsValidViewDataForTranslation, and skips the top/bottom fallback used during
            // placement.
            var mainViewData = mapViewLinkedData.Values.FirstOrDefault(d => d.mIsMainView);
            if (mainViewData == null)
            {
                return base.getViewRotation(data, out angle);
            }

            var dims = mainViewData.mMaxPos - mainViewData.mMinPos;
            var viewOrientation = data.mViewOrientation.Value;
            // Example: a main view with min (0, 0) and max (10, 4) gives U 10 > V 4. Top and
            // bottom elevations and the Y-side details then get -π/2, and every other orientation
            // gets 0 and false.
            if (dims.U > dims.V)
            {
                if (viewOrientation == AssemblyDetailViewOrientation.ElevationTop || viewOrientation == AssemblyDetailViewOrientation.ElevationBottom)
                {
                    angle = -Math.PI / 2;
                    return true;
                }
                else if (viewOrientation == AssemblyDetailViewOrientation.DetailMaxY || viewOrientation == AssemblyDetailViewOrientation.DetailMinY)
                {
                    angle = -Math.PI / 2;
                    return true;
                }

                angle = 0;
                return false;
            }
            else
            {
                // Reached when the view is taller than it is wide, or square (equal extents). Only
                // the X-side details turn, in opposite directions, and all other orientations stay
                // unrotated.
                if (viewOrientation == AssemblyDetailViewOrientation.DetailMinX)
                {
                    angle = -Math.PI / 2;
                    return true;
                }
                else if (viewOrientation == AssemblyDetailViewOrientation.DetailMaxX)
                {
                    angle = Math.PI / 2;
                    return true;
                }

                angle = 0;
                return false;
            }


        }

    }
}
