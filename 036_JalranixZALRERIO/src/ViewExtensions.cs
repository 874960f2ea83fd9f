/*
 * Extension methods on Revit views. They find the viewer element behind a view and move or rotate
 * it, build the view's coordinate matrix, gather the dimensions and tags the view owns along with
 * their combined bounds, and switch category and parts visibility. The move and rotate overloads
 * turn part-local or default inputs into world values, then pass them on to a base overload that
 * acts on the viewer. The viewer lookup opens and rolls back its own transaction.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Autodesk.Revit.DB;

using Jalranix.ZALRERIO.Geometry;

namespace Jalranix.ZALRERIO
{
    public static class ViewExtensions
    {
        /// <summary>
        /// Name of the transaction used only to find which elements a deletion would take with it.
        /// It is always rolled back.
        /// </summary>
        const string strRollBackTransaction = "rollbackTransaction";
        public static Element getViewer(this View view)
        {
            if (view.isNull())
                return null;

            ICollection<ElementId> idsInViewer;
            // Delete returns the ids of the view and of every element removed along with it.
            // Rolling back restores them all, so the document is unchanged but the dependent ids
            // are known.
            using (var t = ItTransactionManager.Instance.start(view.Document, strRollBackTransaction))
            {
                idsInViewer = view.Document.Delete(view.Id);
                t.rollback();
            }

            var collector = new FilteredElementCollector(view.Document, idsInViewer);
            collector.WhereElementIsNotElementType().OfCategory(BuiltInCategory.OST_Viewers);
            var listViewers = collector.ToElements();
            // Null when none of the dependent elements is in the viewer category.
            var viewer = listViewers.FirstOrDefault();

            return viewer;
        }

        public static bool move(this View view, ItGeVector3d translation)
        {
          var viewer = view.getViewer();
          ElementTransformUtils.MoveElement(view.Document, viewer.Id, translation.asXYZ());
          return true;
        }

        public static bool move(this View view, Part part, ItGeVector2d translationLocal)
        {
          // A planar offset becomes a 3D one with z = 0. For example, (3, 4) becomes (3, 4, 0) in
          // the part's coordinates.
          var translation = new ItGeVector3d(translationLocal.x, translationLocal.y, 0);
          return move(view, (RevitElement<Part>)part, translation);
        }

        public static bool move(this View view, RevitElement<Part> part, ItGeVector3d translationLocal)
        {
          // The offset is given in the part's element coordinate system and is transformed into
          // world space before the viewer moves.
          var ecs = part.ecs(false);
          var translation = translationLocal.transformBy(ecs);
          return view.move(translation);
        }

        public static bool rotate(this View view, ItGePoint3d center, ItGeVector3d axis, double angle)
        {
            var viewer = view.getViewer();
            var document = view.Document;

            // A bound line needs two distinct points. The second point lies 10 units along the
            // normalized axis from the center.
            var line = Line.CreateBound(center.asXYZ(), (center + axis.normal() * 10).asXYZ());
            ElementTransformUtils.RotateElement(document, viewer.Id, line, angle);

            return true;
        }

        public static bool rotate(this View view, ItGePoint3d center, double angle)
        {
            // The default axis is the view direction, so the viewer turns within the view plane.
            var axis = view.ViewDirection.asVector();
            return rotate(view, center, axis, angle);
        }

        public static bool rotate(this View view, RevitElement<Part> part, double angle)
        {
            // The rotation center is the midpoint of the part's world extents.
            var extents = part.getWorldExtents(false);
            var center = extents.midPoint;
            return view.rotate(center, angle);
        }

        public static ItGeMatrix3d getEcs(this View view)
        {
            var ecs = new ItGeMatrix3d();

            // The origin is the view origin. Right, up and view direction, each normalized, serve
            // as the x, y and z axes.
            ecs.setCoordSystem(
                          view.Origin.asPoint(),
                          view.RightDirection.asVector().normalize(),
                          view.UpDirection.asVector().normalize(),
                          view.ViewDirection.asVector().normalize());

            return ecs;
        }

        public static ItGeMatrix3d getEcsInverse(this View view)
        {
            var ecs = getEcs(view);
            // The inverse converts in the opposite direction to the matrix from getEcs.
            ecs.invert();
            return ecs;
        }

        public static void SetVisibility(this View view, Category category, bool visible)
        {
            view.SetCategoryHidden(category.Id, !visible);
        }

        public static bool GetVisibility(this View view, Category category)
        {
            return !view.GetCategoryHidden(category.Id);
        }

        public static List<Element> getAnnotations(this View view)
        {
            // A null view yields null, not an empty list.
            if (view is null)
                return null;

            var collector = new FilteredElementCollector(view.Document);
            collector.WhereElementIsNotElementType();
            collector.OwnedByView(view.Id);

            var categories = new List<Type>();
            categories.Add(typeof(Dimension));
            categories.Add(typeof(IndependentTag));
            // Keeps elements that are either Dimension or IndependentTag.
            var filter = new ElementMulticlassFilter(categories);

            collector.WherePasses(filter);
            var listAnnotations = collector.ToList();
            return listAnnotations;
        }

        public static ItGeBoundBlock3d getAnnotationExtents(this View view)
        {
            var annotations = view.getAnnotations();
            var extents = annotations.getAnnotationExtents(view);

            return extents;
        }

        public static ItGeBoundBlock3d getAnnotationExtents(this List<Element> annotations, View view)
        {

            // Stays null for an empty list. The first box seeds the extents, and later boxes widen
            // them by their min and max corners.
            ItGeBoundBlock3d extents = null;
            foreach (var annotation in annotations)
            {
                var bbox = annotation.get_BoundingBox(view);
                if (extents is null)
                    extents = new ItGeBoundBlock3d(bbox.Min.asPoint(), bbox.Max.asPoint());
                else
                {
                    extents.extend(bbox.Min.asPoint());
                    extents.extend(bbox.Max.asPoint());
                }
            }
            return extents;
        }

        public static bool setPartsVisible(this View view, Category category, bool visible = true)
        {
            if (view is null)
                return false;

            var bResult = false;

            try
            {
                // When showing, a view already set to ShowPartsOnly is left alone. Hiding always
                // switches to ShowOriginalOnly.
                if (visible is false || view.PartsVisibility != PartsVisibility.ShowPartsOnly)
                {
                    view.PartsVisibility = visible ? PartsVisibility.ShowPartsAndOriginal : PartsVisibility.ShowOriginalOnly;
                }

                bResult = true;
            }
            catch (Exception ex)
            {
                ex.unused();
            }

            try
            {
                // A second route through the view parameter, used only when the parameter exists
                // and is writable.
                var partsVisibilityParam = view.get_Parameter(BuiltInParameter.VIEW_PARTS_VISIBILITY);
                if (partsVisibilityParam.isNotNull() && !partsVisibilityParam.IsReadOnly)
                {
                    // When showing, a current value of 0 is left unchanged.
                    if (visible is false || partsVisibilityParam.AsInteger() != 0)
                    {
                        partsVisibilityParam.Set(visible ? 2 : 1);
                    }

                    bResult = true;
                }
            }
            catch (Exception ex)
            {
                ex.unused();
            }

            try
            {
                // The category is only hidden, never unhidden, and only when the view allows it.
                if (visible is false && view.CanCategoryBeHidden(category.Id))
                {
                    view.SetCategoryHidden(category.Id, !visible);
                }

                bResult = true;
            }
            catch (Exception ex)
            {
                ex.unused();
            }

            // True if at least one of the three attempts completed without an exception.
            return bResult;
        }


    }
}
