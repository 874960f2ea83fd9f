/*
 * Prepares and creates dimension lines in a 2D Revit view. The constructor rejects a missing view,
 * a 3D view or a sheet, and reads a dimensioning distance from the document's shop-drawing config
 * for the product type. createViewDimensions2 passes the part or assembly, the view, the solids
 * and the options to an ItDimLineCreator. That creator is initialised with the solids, deletes the
 * old dimension lines, collects component and optional mounting-part dimensions, then creates them
 * and returns their ids. The static getDimensionData computes dimension points for each view of a
 * family instance, either from lines in specially named graphics-style categories or, failing
 * those, from the extreme edges and vertices of the solid contour.
 */
using System;
using Jalranix.ZALRERIO;
using Jalranix.ZALRERIO.Geometry;
using Autodesk.Revit.DB;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB.Structure;
using RalraNia;
using Jalranix.ZALRERIO.Config;
using System.Collections.Concurrent;

namespace Jalranix.ZALRERIO.Dimensioning
{
    public class ItCreateDimensionPart
    {
        /// <summary>
        /// The constructor ensures that view is not null and that part and assembly are not both
        /// null, but these public setters can change that afterwards.
        /// </summary>
        public Part part { get; set; }
        public AssemblyInstance assembly { get; set; }
        public View view { get; set; }

        /// <summary>
        /// Selects the shop-drawing config section read in the constructor and is handed on to
        /// ItDimLineCreator.
        /// </summary>
        private ProductType productType;

        /// <summary>
        /// Name of the transaction getDimensionData opens to switch a family's dimension-line
        /// visibility on; it is rolled back once the lines have been read.
        /// </summary>
        private const string strTransactionNameDimLines = "paramDimLinesTransaction";

        /// <summary>
        /// Initializes a new instance of the <see cref="ItCreateDimensionPart"/> class.
        /// </summary>
        public ItCreateDimensionPart(Part partDim, AssemblyInstance assemblyDim, View viewDim, ProductType productType)
        {
            part = partDim;
            assembly = assemblyDim;
            view = viewDim;
            this.productType = productType;

            // The view is checked first because every later step, including the config lookup,
            // reads view.Document.
            if (view == null)
            {
                throw new ArgumentNullException("viewDim", "Invalid view");
            }

            // A part or an assembly alone is enough; only both being null is rejected.
            if (part == null && assemblyDim == null)
            {
                throw new ArgumentNullException("partDim && assemblyDim", "Invalid part and Assembly");
            }

            // if you face this error you are probably trying
            // to put a dimension onto a 3D View which does not work
            var view3d = view as View3D;
            // Both the assertion and the exception react to a 3D view; the exception is what ends
            // construction.
            ItDebug.assert(view3d == null, "Can not create dimension lines for 3D-Views");
            if (view3d != null)
            {
                throw new ItException("Only create dimensions in 2D");
            }

            var viewSheet = view as ViewSheet;
            ItDebug.assert(viewSheet == null, "Can not create dimension lines for ViewSheets");
            if (viewSheet != null)
            {
                throw new ItException("Can not create dimensions in a view sheet");
            }

            // Only a part reads the configured distance, while an assembly alone uses the 0.5 m
            // default. With a part, the value comes from the DistanceDimensioningElement node
            // under the product's shop-drawing path, and falls back to 0.5 m in feet when the
            // config, its root node or the product node is missing.
            if (partDim != null)
            {
                ItConfig cfg = new ItConfig(view.Document);
                ItXmlConfig xmlCfg = cfg.GetOrCreate(false);
                ItCfgNode node = xmlCfg?.rootNode?[ItConfig.getShopDrawingPathForProduct(productType)];
                distMinX = node?["DistanceDimensioningElement"].valueAsDouble ?? 0.5.MeterToFeet();
            }
            else
            {
                distMinX = 0.5.MeterToFeet();
            }

            // All four distances start equal to distMinX; with the default each is 0.5 / 0.3048 ≈
            // 1.640 ft.
            distMaxX = distMinX;
            distMinY = distMinX;
            distMaxY = distMinX;
        }

        /// <summary>
        /// Per-side distances; within this class only the constructor assigns them.
        /// </summary>
        private double distMinX { get; set; }
        private double distMaxX { get; set; }
        private double distMinY { get; set; }
        private double distMaxY { get; set; }

        /// <param name="solids">if one or more items are <c>null</c>, false is returned</param>
        public bool createViewDimensions2(bool bDimensionOnlyExtents, bool bDimensionOpenings, IEnumerable<ItSolid> solids, IDimensioningOptions options,
            out List<ElementId> newDimensionIds, IEnumerable<ItMountingPartDimensionData> listMountingPartData = null, double left = -1, double right = -1, double above = -1, double below = -1)
        {
            // Returns false for null solids or a failed initialisation, and true otherwise.
            // newDimensionIds stays null on every early return, including the successful one when
            // no dimension type is configured, so callers must not index it without checking.
            newDimensionIds = null;

            if (solids == null)
            {
                ItDebug.assert(solids != null, "the solid is null!");
                return false;
            }
            // The creator receives this instance's part, assembly, view and product type; its
            // DimType comes from the config for that part type.
            ItDimLineCreator dimLineCreator = new ItDimLineCreator(part, assembly, view, productType, options);

            // create dimensions depending on part-type in config
            // the config type may be undefined
            if (dimLineCreator.DimType.isNull())
            {
                // A part type with no configured dimension type counts as success, with nothing
                // deleted or created.
                return true;
            }

            // create something for each solid
            bool bSuccess = dimLineCreator.Init(solids);

            ItDebug.assert(bSuccess, "failed to initialize dim line creator with geometry");
            if (!bSuccess)
            {
                // Returning here happens before old dimension lines are deleted, so existing
                // dimensions survive a geometry that cannot be initialised.
                return false;
            }

            // delete old dimension-lines
            dimLineCreator.deleteDimensionLines();

            // all complicated magic is happening inside: determines
            // point positions radii ordering
            dimLineCreator.addComponentDimensionLines(options, bDimensionOpenings, bDimensionOnBothSides: true, bDimensionToContour: true, bDimensionOnlyExtents: false, listMountingPartData);
            // Mounting-part dimensions are added only when data is given; the same list is also
            // passed to the component step above.
            if(listMountingPartData != null)
            {
                dimLineCreator.addMountingPartDimensions(options, listMountingPartData, ItDimension.Type.MountingPart);
            }

            // finally, create everything
            dimLineCreator.createDimensions(out newDimensionIds, options, left: left, right: right, above: above, below: below);

            // The type of the first created dimension gets a built-in parameter, addressed by its
            // raw numeric id, set to 1. Because it is set on the DimensionType, the change applies
            // to every dimension of that type. Each step is null-conditional, so a non-Dimension
            // element or a missing parameter skips the write.
            if(newDimensionIds.Count > 0)
            {
                Dimension dim = view.Document.GetElement(newDimensionIds[0]) as Dimension;
                DimensionType dimType = dim?.DimensionType;
                Parameter dimAuxParam = dimType?.get_Parameter((BuiltInParameter)(-1006432L));
                dimAuxParam?.Set(1);
            }

            return true;
        }

        /// <summary>
        /// Calculates the needed locations for the dimension lines for a family instance.
        /// </summary> 
        /// <returns>False if an exception was thrown, otherwise true.</returns>
        public static bool getDimensionData(FamilyInstance famInst, Dictionary<View, ItGeMatrix3d> mapMatWcsToEcsView, out ItMountingPartDimensionData dimensionData)
        {
            // Returns true only when at least one view ends up with points to dimension. It
            // returns false when the family has no solids, has neither a point nor a curve
            // location, or its outermost parent switches mounting-part dimensions off.
            // dimensionData is always created, so callers get an object even on false.
            Document doc = famInst.Document;
            dimensionData = new ItMountingPartDimensionData(famInst);
            // Solids are taken in the instance's own coordinate system; a null list ends the
            // method before any view is processed.
            List<ItSolid> solids = ItSolid.getSolidListFromFamilyInstance(famInst, famInst.ecs());
            if (solids == null)
            {
                return false;
            }
            
            // Polylines from all non-null solids are pooled, so each view gets a single combined
            // contour.
            List<ItGePolyline2d> pts = new List<ItGePolyline2d> ();
            foreach(ItSolid solid in solids)
            {
                if(solid != null)
                {
                    List<ItGePolyline2d> solidpts = solid.asPolyList(doc);
                    if(solidpts != null && solidpts.Count > 0)
                    {
                        pts.AddRange(solidpts);
                    }
                }
            }

            // needed to fallback if there is no editable dimension line
            // or if unedited dimension lines are known to bad
            ItGePoint3d location = null;
            // A point location is used as it is. A curve location uses its midpoint, since
            // Evaluate with a normalized parameter of 0.5 is halfway along the curve. Any other
            // location kind returns false.
            if (famInst.Location is global::Autodesk.Revit.DB.LocationPoint)
            {
                location = (famInst.Location as global::Autodesk.Revit.DB.LocationPoint).Point.asPoint();
            }
            if (famInst.Location is global::Autodesk.Revit.DB.LocationCurve)
            {
                location = (famInst.Location as global::Autodesk.Revit.DB.LocationCurve).Curve.Evaluate(0.5, true).asPoint();
            }

            if (location == null)
            {
                return false;
            }

            // For each view, the location and the contour are transformed by that view's matrix
            // and stored under the view. The contour is built along the negated view direction, so
            // it is the outline seen in that view.
            foreach (var x in mapMatWcsToEcsView)
            {
                if (location != null)
                {
                    ItGePoint3d loc = new ItGePoint3d(location);
                    loc.transformBy(x.Value);
                    dimensionData.setLocation(loc, x.Key);
                }

                if (pts.Any())
                {
                    List<ItGePolyline2d> cont = pts.getContour(-x.Key.ViewDirection.asVector(), true, false, true);
                    foreach (ItGePolyline2d pt in cont)
                    {
                        pt.transformBy(x.Value);
                    }

                    dimensionData.setSolidFaces(cont, x.Key);
                }
            }

            // parameter on parent element?
            FamilyInstance current = famInst;
            // Climbs SuperComponent to the outermost nested parent. If a parent is not a
            // FamilyInstance, current becomes null and the parameter checks below are skipped.
            while (current != null && current.SuperComponent != null)
            {
                Element ele = current.SuperComponent;
                current = ele as FamilyInstance;
            }

            if (current != null)
            {
                // CreateDimensionsMountPart on mounting plate instances
                Parameter dimBarParam = ItParameter.getParameter(current, ItGlobals.CREATEDIMENSIONSMOUNTPART, false);
                // A value of 0 on the outermost instance disables its dimensioning, while a
                // missing parameter leaves it enabled.
                if(dimBarParam != null && dimBarParam.AsInteger() == 0)
                {
                    return false;
                }
            }

            bool found = false;
            // The transaction exists only to make the dimension lines visible so they can be read
            // as geometry. Rolling it back afterwards undoes the parameter change.
            using (ItTransaction t = ItTransactionManager.Instance.start(doc, strTransactionNameDimLines))
            {
                //if a parameter for guiding lines exists, modify it.
                Parameter vis = null;
                if (current != null)
                {
                    vis = ItParameter.getParameter(current, ItGlobals.VISIBILITYDIMENSIONLINE, false);
                    if (vis != null)
                    {
                        // Setting a type parameter affects every instance of that type. This case
                        // is reported as a failure, but the value is still written when the
                        // parameter is writable.
                        if (ItParameter.IsTypeParameter(vis, current.GetTypeId(), current.Document))
                        {
                            ItFailures.PostFailure(ItFailures.VisibilityDimensionLineParameterIsSetOnType, current.Id);
                        }

                        if (!vis.IsReadOnly)
                        {
                            vis.Set(1);
                            // Regenerating makes the newly visible lines part of the geometry read
                            // below.
                            doc.Regenerate();
                        }
                    }
                }

                // Computed references are needed so the lines' end-point and line references can
                // anchor dimensions. Non-visible objects are included only when an active view is
                // available.
                Options refOptions = new Options();
                refOptions.ComputeReferences = true;
                View view = famInst.Document.getActiveView();
                if (view.isNotNull())
                {
                    refOptions.View = view;
                }
                refOptions.IncludeNonVisibleObjects = refOptions.View != null;

                List<Tuple<Line, ItGeMatrix3d>> lines = famInst.getLines(true, refOptions);
                foreach (Tuple<Line, ItGeMatrix3d> line in lines)
                {
                    Line l = line.Item1;
                    ItGeMatrix3d mat = line.Item2;
                    if (l != null)
                    {
                        GraphicsStyle gs = doc.GetElement(l.GraphicsStyleId) as GraphicsStyle;
                        if (gs != null && gs.GraphicsStyleCategory != null)
                        {
                            ItGeVector3d dir = null;
                            // The graphics-style category name, compared with localised names,
                            // decides which family axis a line dimensions: top maps to Z, front to
                            // Y and side to X. Lines of any other category are ignored.
                            if (gs.GraphicsStyleCategory.Name == Localisation.Localise("DimensionTop"))
                                dir = ItGeVector3d.kZAxis;
                            else if (gs.GraphicsStyleCategory.Name == Localisation.Localise("DimensionFront"))
                                dir = ItGeVector3d.kYAxis;
                            else if (gs.GraphicsStyleCategory.Name == Localisation.Localise("DimensionSide"))
                                dir = ItGeVector3d.kXAxis;

                            if (dir != null)
                            {
                                // found is set as soon as one categorised line exists, even if no
                                // view uses it, and this suppresses the contour fallback below.
                                found = true;
                                dir.transformBy(mat);
                                
                                foreach (var x in mapMatWcsToEcsView)
                                {
                                    ItGeVector3d viewDir = new ItGeVector3d(dir);
                                    viewDir.transformBy(x.Value);
                                    // A line is used in a view only when its axis, transformed
                                    // into that view, is parallel to the view's Z axis. For
                                    // example, a DimensionTop line whose Z axis maps onto view Z
                                    // is used there. Its start point and direction are then mapped
                                    // by the combined matrix x.Value * mat.
                                    if (viewDir.isParallelTo(ItGeVector3d.kZAxis))
                                    {
                                        ItGeVector3d lineDir = l.Direction.asVector();
                                        ItGePoint3d lineStart = l.GetEndPoint(0).asPoint();
                                        lineStart.transformBy(x.Value * mat);

                                        lineDir.normalize();
                                        lineDir.transformBy(x.Value * mat);

                                        // A direction along view Z or Y adds the start point with
                                        // the flag true, and a direction along Z or X adds it with
                                        // false. A line along Z therefore qualifies for both. Each
                                        // point carries end-point reference 0 and the line's own
                                        // reference.
                                        if (lineDir.isParallelTo(ItGeVector3d.kZAxis) || lineDir.isParallelTo(ItGeVector3d.kYAxis))
                                        {
                                            dimensionData.addPoint(lineStart, l.GetEndPointReference(0), l.Reference, x.Key, true);
                                        }
                                        if (lineDir.isParallelTo(ItGeVector3d.kZAxis) || lineDir.isParallelTo(ItGeVector3d.kXAxis))
                                        {
                                            dimensionData.addPoint(lineStart, l.GetEndPointReference(0), l.Reference, x.Key, false);
                                        }
                                    }
                                }  
                            }
                        }

                        
                    }
                }

                
                t.rollback();
            }

            if (found)
            {
                dimensionData.dimensionLinesFromFamily = true;
            }
            else
            {
                dimensionData.dimensionLinesFromFamily = false;

                // The fallback scans each view's stored contour for four extremes: bp and tp are
                // the smallest and largest x, and lp and rp the smallest and largest y. Whenever
                // an extreme is replaced, it keeps either an edge reference (ref) or a vertex
                // reference (ref2) and clears the other.
                foreach (var x in mapMatWcsToEcsView)
                {
                    List<ItGePolyline2d> cont = dimensionData.getSolidFaces(x.Key);

                    if (cont != null)
                    {
                        ItGePoint3d tp = null;
                        ItGePoint3d lp = null;
                        ItGePoint3d rp = null;
                        ItGePoint3d bp = null;
                        global::Autodesk.Revit.DB.Reference tref = null;
                        global::Autodesk.Revit.DB.Reference lref = null;
                        global::Autodesk.Revit.DB.Reference rref = null;
                        global::Autodesk.Revit.DB.Reference bref = null;
                        global::Autodesk.Revit.DB.Reference tref2 = null;
                        global::Autodesk.Revit.DB.Reference lref2 = null;
                        global::Autodesk.Revit.DB.Reference rref2 = null;
                        global::Autodesk.Revit.DB.Reference bref2 = null;
                        foreach (ItGePolyline2d item in cont)
                        {
                            for (int i = 0; i < item.numCurves; i++)
                            {
                                ItGeLineSeg3d line = item.curve(i).copy3d() as ItGeLineSeg3d;
                                if (line != null)
                                {
                                    // Segments are moved by the polyline's ecs before their
                                    // direction is tested.
                                    line.transformBy(item.ecs);

                                    // An X-parallel edge with a reference competes for the lowest
                                    // y (lp) and the highest y (rp). For example, edges at y = 2
                                    // and y = 5 leave lp at 2 and rp at 5.
                                    if (line.direction().isParallelTo(ItGeVector3d.kXAxis) && line.refEdge != null)
                                    {
                                        if (lp == null
                                            || line.startPoint.y.Le(lp.y))
                                        {
                                            lp = line.startPoint;
                                            lref = Autodesk.Revit.DB.Reference.ParseFromStableRepresentation(doc, line.refEdge);
                                            lref2 = null;
                                        }
                                        if (rp == null
                                            || line.startPoint.y.Ge(rp.y))
                                        {
                                            rp = line.startPoint;
                                            rref = Autodesk.Revit.DB.Reference.ParseFromStableRepresentation(doc, line.refEdge);
                                            rref2 = null;
                                        }
                                    }
                                    else if (line.direction().isParallelTo(ItGeVector3d.kYAxis) && line.refEdge != null)
                                    {
                                        if (bp == null
                                            || line.startPoint.x.Le(bp.x))
                                        {
                                            bp = line.startPoint;
                                            bref = Autodesk.Revit.DB.Reference.ParseFromStableRepresentation(doc, line.refEdge);
                                            bref2 = null;
                                        }
                                        if (tp == null
                                            || line.startPoint.x.Ge(tp.x))
                                        {
                                            tp = line.startPoint;
                                            tref = Autodesk.Revit.DB.Reference.ParseFromStableRepresentation(doc, line.refEdge);
                                            tref2 = null;
                                        }
                                    }
                                    else
                                    {
                                        // Other segments, and parallel segments without an edge
                                        // reference, offer their end points as vertex references.
                                        // Each end point updates at most one extreme, tried in the
                                        // order smallest x, largest x, smallest y, largest y,
                                        // using the strict Lt and Gt comparisons.
                                        if (line.refStartPoint != null)
                                        {
                                            if (bp == null
                                                || line.startPoint.x.Lt(bp.x))
                                            {
                                                bp = line.startPoint;
                                                bref = null;
                                                bref2 = Autodesk.Revit.DB.Reference.ParseFromStableRepresentation(doc, line.refStartPoint);
                                            }
                                            else if (tp == null
                                            || line.startPoint.x.Gt(tp.x))
                                            {
                                                tp = line.startPoint;
                                                tref = null;
                                                tref2 = Autodesk.Revit.DB.Reference.ParseFromStableRepresentation(doc, line.refStartPoint);
                                            }
                                            else if (lp == null
                                            || line.startPoint.y.Lt(lp.y))
                                            {
                                                lp = line.startPoint;
                                                lref = null;
                                                lref2 = Autodesk.Revit.DB.Reference.ParseFromStableRepresentation(doc, line.refStartPoint);
                                            }
                                            else if (rp == null
                                            || line.startPoint.y.Gt(rp.y))
                                            {
                                                rp = line.startPoint;
                                                rref = null;
                                                rref2 = Autodesk.Revit.DB.Reference.ParseFromStableRepresentation(doc, line.refStartPoint);
                                            }
                                        }
                                        // The end point is tested through the same chain
                                        // independently of the start point, so one segment can
                                        // move two different extremes.
                                        if (line.refEndPoint != null)
                                        {
                                            if (bp == null
                                                || line.endPoint.x.Lt(bp.x))
                                            {
                                                bp = line.endPoint;
                                                bref = null;
                                                bref2 = Autodesk.Revit.DB.Reference.ParseFromStableRepresentation(doc, line.refEndPoint);
                                            }
                                            else if (tp == null
                                            || line.endPoint.x.Gt(tp.x))
                                            {
                                                tp = line.endPoint;
                                                tref = null;
                                                tref2 = Autodesk.Revit.DB.Reference.ParseFromStableRepresentation(doc, line.refEndPoint);
                                            }
                                            else if (lp == null
                                            || line.endPoint.y.Lt(lp.y))
                                            {
                                                lp = line.endPoint;
                                                lref = null;
                                                lref2 = Autodesk.Revit.DB.Reference.ParseFromStableRepresentation(doc, line.refEndPoint);
                                            }
                                            else if (rp == null
                                            || line.endPoint.y.Gt(rp.y))
                                            {
                                                rp = line.endPoint;
                                                rref = null;
                                                rref2 = Autodesk.Revit.DB.Reference.ParseFromStableRepresentation(doc, line.refEndPoint);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        // Each extreme found with a reference becomes a point, with x extremes
                        // flagged true and y extremes flagged false. dimensionLinesFromContour
                        // records that the contour supplied points.
                        if (bp != null)
                        {
                            if (bref != null
                            || bref2 != null)
                            {
                                dimensionData.dimensionLinesFromContour = true;
                                dimensionData.addPoint(bp, bref2, bref, x.Key, true);
                            }
                        }
                        if (tp != null)
                        {
                            if (tref != null
                            || tref2 != null)
                            {
                                dimensionData.dimensionLinesFromContour = true;
                                dimensionData.addPoint(tp, tref2, tref, x.Key, true);
                            }
                        }
                        if (lp != null)
                        {
                            if (lref != null
                            || lref2 != null)
                            {
                                dimensionData.dimensionLinesFromContour = true;
                                dimensionData.addPoint(lp, lref2, lref, x.Key, false);
                            }
                        }
                        if (rp != null)
                        {
                            if (rref != null
                            || rref2 != null)
                            {
                                dimensionData.dimensionLinesFromContour = true;
                                dimensionData.addPoint(rp, rref2, rref, x.Key, false);
                            }
                        }
                    }
                }
            }

            // The first view holding points under either flag returns true; if no view holds any,
            // the result is false.
            foreach (var x in mapMatWcsToEcsView)
            {
                List<ItPointToDimension> top = dimensionData.getPointsToDimension(x.Key, true);
                if (top.Count > 0)
                {
                    return true;
                }

                top = dimensionData.getPointsToDimension(x.Key, false);
                if (top.Count > 0)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
