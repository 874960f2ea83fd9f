/*
 * Collects Revit elements and element ids by view, selection or class, and resolves an analytical
 * element to one face or curve plus the reference Revit needs to attach display data to it.
 * Boundary conditions are repeatedly redirected to their host element's id, so result lookups
 * keyed on analytical elements find them. GetSpanDirection samples a face's parameter-space
 * perimeter to place a label point and size. The nested Units class turns the document's display
 * unit settings into short unit labels and accuracy values. It also keeps a lock-guarded cache,
 * keyed by document path, of conversion factors between units of the same spec, built through a
 * temporary extensible storage schema that is erased once the factors are read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;

internal static class RevitHelpers
{
    /// <summary>
    /// With a null view the collector scans the whole document; otherwise only elements visible in
    /// that view are considered. Each requested class gets its own ElementClassFilter and the
    /// filters are OR-combined, so passing two classes returns elements of either class in one
    /// pass.
    /// </summary>
    internal static List<Element> GetElements(Document doc, View view, params Type[] types)
    {
        FilteredElementCollector collector = view == null ? new FilteredElementCollector(doc) : new FilteredElementCollector(doc, view.Id);
        // With no classes requested, no filter is applied and every element the collector yields
        // is returned.
        if (types.IsNullOrEmpty()) return collector.ToElements().ToList();
        IList<ElementFilter> filters = new List<ElementFilter>();
        foreach (Type type in types)
        {
            filters.Add(new ElementClassFilter(type));
        }
        LogicalOrFilter logicalFilter = new LogicalOrFilter(filters);
        return collector.WherePasses(logicalFilter).ToElements().ToList();
    }
    /// <summary>
    /// Succeeds only when both a geometry object and a reference were found. Elements that are not
    /// analytical cast to null at the next line, and the overload below then returns null, so they
    /// always yield false.
    /// </summary>
    internal static bool GetGeometryObject(Element element, out GeometryObject geomObject, out Reference geomObjectReference)
    {
        geomObject = null;
        geomObjectReference = null;

        if (element != null)
        {
            Autodesk.Revit.DB.Structure.AnalyticalElement analyticalElement = element as Autodesk.Revit.DB.Structure.AnalyticalElement;
            // True asks Revit to compute references, which is what lets the face branch below read
            // a usable Face.Reference.
            geomObject = GetGeometryObject(analyticalElement, true);
            if (geomObject is Face)
            {
                geomObjectReference = (geomObject as Face).Reference;
            }
            if (geomObject is Curve)
            {
                Curve geomCurve = geomObject as Curve;
                // A curve taken straight from an analytical member can come back without a
                // reference, so a selector covering the whole curve is used to ask the element
                // itself for one.
                if (geomCurve.Reference == null)
                {
                    var aSelector = new Autodesk.Revit.DB.Structure.AnalyticalModelSelector(geomCurve, Autodesk.Revit.DB.Structure.AnalyticalCurveSelector.WholeCurve);
                    geomObjectReference = analyticalElement.GetReference(aSelector);
                }
                else
                {
                    geomObjectReference = geomCurve.Reference;
                }
            }
        }
        return geomObject != null && geomObjectReference != null;
    }
    /// <summary>
    /// A face from the element's first Solid takes priority; only when the geometry holds no Solid
    /// does an analytical member fall back to its model curve. Any other analytical element without
    /// a Solid yields null.
    /// </summary>
    internal static GeometryObject GetGeometryObject(Autodesk.Revit.DB.Structure.AnalyticalElement analyticalElement, bool addReference)
    {
        if (analyticalElement == null) return null;
        Options options = new Options();
        options.ComputeReferences = addReference;
        GeometryElement geomElem = analyticalElement.get_Geometry(options);
        bool retrivedFromSolid = false;
        GeometryObject geomObject = null;
        // The scan stops at the first Solid. If none is found, geomObject ends up holding the last
        // enumerated object, but the flag stays false, so that object is never returned.
        var geo = geomElem.GetEnumerator();
        geo.Reset();
        while (geo.MoveNext())
        {
            geomObject = geo.Current;
            if (geomObject is Solid)
            {
                retrivedFromSolid = true;
                break;
            }
        }
        if (retrivedFromSolid)
        {
            Solid geomSolid = (Solid)geomObject;
            // The first non-null face of the solid is returned; a solid whose faces are all null
            // falls through to the final null.
            for (int j = 0; j < geomSolid.Faces.Size; j++)
            {
                Face geomFace = geomSolid.Faces[j];
                if (null != geomFace)
                {
                    return geomFace;
                }
            }
        }
        else
        {
            Curve geomCurve = null;
            if (analyticalElement is AnalyticalMember)
            {
                geomCurve = (analyticalElement as AnalyticalMember).GetCurve();
            }
            return geomCurve;
        }
        return null;
    }
    /// <summary>
    /// Maps each requested id to the id of the analytical element that carries results for it.
    /// Analytical elements map to themselves, boundary conditions map to their host, 0 maps to 0,
    /// and missing or other elements map to -1. For example [0, 5 analytical, 7 boundary hosted on
    /// 5, 9 other] gives {0:0, 5:5, 7:5, 9:-1}. Null arguments return null, and an empty list
    /// returns an empty map.
    /// </summary>
    internal static Dictionary<long, long> GetElementAnalyticalModelIds(Document document, List<long> elementIds)
    {
        if (elementIds == null || document == null) return null;

        if (elementIds.Count == 0) return new Dictionary<long, long>();

        Dictionary<long, long> elementMap = new Dictionary<long, long>(elementIds.Count);

        foreach (var analyticalElementId in elementIds)
        {
            // -1 is kept for ids that cannot be resolved: ids absent from the document, or
            // elements that are neither analytical nor boundary conditions.
            long analyticalId = -1;
            long elementId = analyticalElementId;

            // Zero is passed through as 0 without any document lookup.
            if (analyticalElementId == 0)
            {
                analyticalId = 0;
            }
            else if (TryGetElement(document, analyticalElementId, out var element))
            {
                if (element is AnalyticalElement)
                {
                    analyticalId = analyticalElementId;
                }
                else if (element is BoundaryConditions)
                {
                    analyticalId = (element as BoundaryConditions).HostElementId.Value;
                }
            }

            // The indexer is used rather than Add, so a repeated input id overwrites its own entry
            // instead of throwing.
            elementMap[elementId] = analyticalId;
        }

        return elementMap;
    }
    /// <summary>
    /// Returns false on a null document or when the document has no element with that id; element
    /// is then null.
    /// </summary>
    internal static bool TryGetElement(Document document, long elementId, out Element element)
    {
        element = null;

        if (document == null) return false;

        var eId = new ElementId(elementId);
        element = document.GetElement(eId);

        return element != null;
    }

    /// <summary>
    /// Keeps only selected boundary conditions and analytical elements, each under its own id
    /// (boundary conditions are not redirected to their host here). Ids stay in first-seen order,
    /// and repeats are dropped with a linear Contains check. Returns false when nothing in the
    /// selection qualifies.
    /// </summary>
    internal static bool GetSelectedAnalyticalAndPhysicalModelElementId(Document doc, ICollection<ElementId> elements, out List<ElementId> ids)
    {
        ids = new List<ElementId>();
        foreach (ElementId id in elements)
        {
            Element element = doc.GetElement(id);
            if (element is BoundaryConditions)
            {
                ElementId bcId = (element as BoundaryConditions).Id;
                if (!ids.Contains(bcId)) ids.Add(bcId);
                continue;
            }
            if (element is AnalyticalElement)
            {
                ElementId aId = element.Id;
                if (!ids.Contains(aId)) ids.Add(aId);
                continue;
            }
        }
        return ids.Count > 0;
    }
    /// <summary>
    /// Unlike the ElementId variant above, every selected id is kept: boundary conditions become
    /// their host's id, while analytical and all other elements keep their own. For a selection {12
    /// boundary on host 40, 40 analytical, 55 other} the result is [40, 55], because the second 40
    /// is dropped as a repeat. An empty selection returns false before any lookup.
    /// </summary>
    internal static bool GetSelectedModelElementId(Document doc, ICollection<ElementId> elements, out List<long> ids)
    {
        ids = new List<long>();
        if (elements.Count == 0) return false;
        foreach (var id in elements)
        {
            Element element = doc.GetElement(id);
            // The raw id is the default, so elements the document cannot find are still reported
            // under their own id.
            long val = id.Value;
            if (element is BoundaryConditions)
            {
                val = (element as BoundaryConditions).HostElementId.Value;
            }
            else if (element is AnalyticalElement)
            {
                val = element.Id.Value;
            }
            if (!ids.Contains(val)) ids.Add(val);
        }
        return ids.Count > 0;
    }
    /// <summary>
    /// Returns the ids of elements of the given class that are visible in the view; false when
    /// there are none.
    /// </summary>
    internal static bool GetVisibleModelElementId(View view, Type type, out List<ElementId> ids)
    {
        ids = new List<ElementId>();
        FilteredElementCollector newCollector = new FilteredElementCollector(view.Document, view.Id);
        ElementClassFilter newFilter = new ElementClassFilter(type);
        ICollection<ElementId> elementIds = newCollector.WherePasses(newFilter).ToElementIds();
        foreach (var item in elementIds)
        {
            ids.Add(item);
        }
        return ids.Count > 0;
    }
    /// <summary>
    /// Same view query as above, but elements of either class pass the OR filter and the ids are
    /// returned as long values.
    /// </summary>
    internal static bool GetVisibleModelElementIdNEW(View view, Type type1, Type type2, out List<long> ids)
    {
        ids = new List<long>();
        FilteredElementCollector newCollector = new FilteredElementCollector(view.Document, view.Id);
        ElementClassFilter newFilter1 = new ElementClassFilter(type1);
        ElementClassFilter newFilter2 = new ElementClassFilter(type2);
        LogicalOrFilter log = new LogicalOrFilter(newFilter1, newFilter2);
        ICollection<ElementId> elementIds = newCollector.WherePasses(log).ToElementIds();
        foreach (var item in elementIds)
        {
            ids.Add(item.Value);
        }
        return ids.Count > 0;
    }
    /// <summary>
    /// Besides the elements of the requested class, this collects the host ids of boundary
    /// conditions visible in the view, so hosts of supports are included even when results exist
    /// only for them.
    /// </summary>
    internal static bool GetVisibleModelElementId(View view, Type type, out List<long> ids)
    {
        ids = new List<long>();
        FilteredElementCollector newCollector = new FilteredElementCollector(view.Document, view.Id);
        ElementClassFilter newFilter = new ElementClassFilter(type);
        ICollection<ElementId> elementIds = newCollector.WherePasses(newFilter).ToElementIds();
        foreach (var item in elementIds)
        {
            ids.Add(item.Value);
        }
        //Добавление элементов типа Bounds, которых в результатах нет
        FilteredElementCollector boundsCollector = new FilteredElementCollector(view.Document, view.Id);
        newFilter = new ElementClassFilter(typeof(Autodesk.Revit.DB.Structure.BoundaryConditions));
        var bounds = boundsCollector.WherePasses(newFilter).ToElements();
        foreach (var item in bounds)
        {
            var bound = item as Autodesk.Revit.DB.Structure.BoundaryConditions;
            ElementId hostEID = bound.HostElementId;
            // -1 is the value of Revit's invalid element id, meaning the boundary condition has no
            // host; such entries are skipped.
            if (hostEID.Value == -1) continue;
            ids.Add(hostEID.Value);
        }

        return ids.Count > 0;
    }


    /// <summary>
    /// Finds a label position and size on a face by casting lines along vector from points on the
    /// face's UV box perimeter and measuring the chords where those lines cross the face's edges.
    /// Midpoints of the longest chords, grouped in runs of consecutive samples, are averaged into
    /// point, and length becomes a quarter of the longest chord. Returns false only for a null
    /// face. When no chord is found, or the face is a single four-edge loop, the defaults set below
    /// are returned.
    /// </summary>
    internal static bool GetSpanDirection(Face face, XYZ vector, int divNum, out XYZ point, out double length)
    {
        point = null;
        length = 0.0;

        if (null == face) return false;

        XYZ normalvec = vector.Normalize();

        // The bounding box is in the face's UV parameter space, so every corner must be run
        // through Evaluate to get a model-space point.
        BoundingBoxUV bb_uv = face.GetBoundingBox();
        XYZ midpoint = face.Evaluate(0.5 * (bb_uv.Min + bb_uv.Max));
        XYZ bb_min = face.Evaluate(bb_uv.Min);
        XYZ bb_max = face.Evaluate(bb_uv.Max);
        double diagLength = bb_uv.Min.DistanceTo(bb_uv.Max);
        // shortLength is the straight model-space distance between the points at UV min and UV
        // max. It sets both the half-length of every test line and the default label length.
        double shortLength = face.Evaluate(bb_uv.Min).DistanceTo(face.Evaluate(bb_uv.Max));
        double tempLenght = double.NegativeInfinity;

        // These defaults are what callers receive when the chord search is skipped or finds
        // nothing. For example, shortLength 10 gives length 2 at the face's UV centre.
        point = new XYZ(midpoint.X, midpoint.Y, midpoint.Z);
        length = 0.2 * shortLength;

        //Нахождение процедуры прерывания
        List<List<XYZ>> list_points = null;
        // The four cases walk the UV box perimeter in order: top edge at V max, right edge at U
        // max, bottom edge at V min, then left edge at U min. Each side ends where the next one
        // starts.
        for (int j = 0; j < 4; j++)
        {
            // Reset for each side, so runs of equal-length chords never continue across a corner
            // of the box.
            bool isBreakRecord = false;
            XYZ pion;
            XYZ point2;
            switch (j)
            {
                case 0:
                    pion = face.Evaluate(new UV(bb_uv.Min.U, bb_uv.Max.V));
                    point2 = face.Evaluate(bb_uv.Max);
                    break;

                case 1:
                    pion = face.Evaluate(bb_uv.Max);
                    point2 = face.Evaluate(new UV(bb_uv.Max.U, bb_uv.Min.V));
                    break;

                case 2:
                    pion = face.Evaluate(new UV(bb_uv.Max.U, bb_uv.Min.V));
                    point2 = face.Evaluate(bb_uv.Min);
                    break;

                default:
                    pion = face.Evaluate(bb_uv.Min);
                    point2 = face.Evaluate(new UV(bb_uv.Min.U, bb_uv.Max.V));
                    break;
            }
            // Samples move along the straight model-space segment between the two corner points,
            // not along the surface. With divNum 4 the loop visits 0, 1/4, 1/2 and 3/4 of the
            // side; the end point is left to the next side. The 0.00001 tolerance keeps the 3/4
            // sample from being lost to rounding.
            var currDiv = (point2 - pion) / divNum;
            var currLimit = currDiv.GetLength() - 0.00001;
            while (pion.DistanceTo(point2) > currLimit)
            {
                bool isBreak = false;
                // The test line is centred on the sample point and is 2 * shortLength long along
                // the normalised direction, so it can reach across the whole face from any
                // perimeter point.
                Line testLine = Line.CreateBound(pion - normalvec * shortLength, pion + normalvec * shortLength);
                // Intersection points are keyed by their distance from the sample point, so the
                // list comes out ordered nearest-first.
                SortedList<double, XYZ> signatures = new SortedList<double, XYZ>();
                EdgeArrayArrayIterator enumerator = face.EdgeLoops.ForwardIterator();

                while (enumerator.MoveNext() && !isBreak)
                {
                    EdgeArray loop = enumerator.Current as EdgeArray;

                    //Если единственная и 4-х вершинная грань
                    if (face.EdgeLoops.Size == 1 && loop.Size == 4)
                    {
                        // The check runs on the first loop of the very first sample, so such faces
                        // leave immediately with the default point and length.
                        return true;
                    }

                    if (null != loop)
                    {
                        //список вершин
                        foreach (Edge edge in loop)
                        {
                            Curve edgeCurve = edge.AsCurve();
                            SetComparisonResult result = edgeCurve.Intersect(testLine, out IntersectionResultArray resultArray);
                            // Equal means an edge coincides with the test line. No useful crossing
                            // can be measured then, so the remaining edges are skipped for this
                            // sample.
                            if (result == SetComparisonResult.Equal)
                            {
                                isBreak = true;
                            }
                            else if (result == SetComparisonResult.Overlap)
                            {
                                IntersectionResultArrayIterator itr = resultArray.ForwardIterator();

                                while (itr.MoveNext())
                                {
                                    IntersectionResult ir = itr.Current as IntersectionResult;

                                    if (null != ir)
                                    {
                                        XYZ p = ir.XYZPoint;
                                        double signature = p.DistanceTo(pion);
                                        // SortedList.Add throws on a repeated key. A second point
                                        // at the same distance, such as a vertex shared by two
                                        // edges that both report it, stops collection for this
                                        // sample instead. The points gathered so far are still
                                        // paired below.
                                        if (signatures.Keys.Contains(signature))
                                        {
                                            isBreak = true;
                                            break;
                                        }
                                        signatures.Add(signature, p);
                                    }
                                }
                            }

                            if (isBreak) { break; }
                        }
                    }
                }

                if (!signatures.IsNullOrEmpty())
                {
                    // Points are paired in distance order (first with second, third with fourth),
                    // and each pair is treated as one chord across the face. With an odd count the
                    // last point has no partner and is ignored; 5 points give chords 0-1 and 2-3.
                    for (int i = 0, count = signatures.Count(); i < count - 1; i += 2)
                    {
                        var point1 = signatures[signatures.Keys.ElementAt(i)];
                        var point3 = signatures[signatures.Keys.ElementAt(i + 1)];
                        double currLength = (point3 - point1).GetLength();
                        XYZ chordMidpoint = 0.5 * (point1 + point3);
                        bool logList = false;
                        // A strictly longer chord discards every group found so far and starts a
                        // new group containing only its midpoint. Because tempLenght starts at
                        // negative infinity, the first chord always takes this branch.
                        if (currLength > tempLenght)
                        {
                            list_points = new List<List<XYZ>>();
                            list_points.Add(new List<XYZ>());
                            logList = true;
                        }
                        else if (!double.IsInfinity(tempLenght) && Math.Abs(currLength - tempLenght) < 1e-10)
                        {
                            if (!isBreakRecord)
                            {
                                list_points.Add(new List<XYZ>());
                            }
                            logList = true;
                        }
                        else
                        {
                            // A shorter chord ends the current run, so the next equal-length chord
                            // will start a new group.
                            isBreakRecord = false;
                            logList = false;
                        }
                        if (logList)
                        {
                            list_points.Last().Add(chordMidpoint);
                            tempLenght = currLength;
                            isBreakRecord = true;
                        }
                    }

                }
                pion = pion + currDiv;
            }
        }

        // The group with the most midpoints wins; on a tie the first group found is kept. For
        // midpoints (0,0,0), (2,0,0), (4,0,0) and a longest chord of 8, point becomes (2,0,0) and
        // length becomes 2.
        if (!list_points.IsNullOrEmpty())
        {
            int count = 0;
            List<XYZ> list_test = null;
            foreach (List<XYZ> list in list_points)
            {
                if (!list.IsNullOrEmpty())
                {
                    if (list.Count > count)
                    {
                        count = list.Count;
                        list_test = list;
                    }
                }
            }
            point = new XYZ();
            foreach (XYZ pnt in list_test)
            {
                point += pnt;
            }
            point = point / list_test.Count;
            length = 0.25 * tempLenght;
        }

        return true;
    }

    /// <summary>
    /// Converts Revit display unit settings into label strings and accuracy values, and caches
    /// per-document conversion factors.
    /// </summary>
    internal static class Units
    {
        /// <summary>
        /// Guards every read and rebuild of unitCache, so two threads cannot build entries for the
        /// same document at once.
        /// </summary>
        static object syncUnitCache = new object();
        /// <summary>
        /// Outer key is the document's PathName, middle key is the spec, and the inner map gives
        /// each compatible unit's factor relative to the first compatible unit of that spec.
        /// </summary>
        static Dictionary<string, Dictionary<ForgeTypeId, Dictionary<ForgeTypeId, double>>> unitCache;

        /// <summary>
        /// Only these specs get schema fields and cached factors. Specs such as Displacement or
        /// Stress are labelled by the readers below but have no factors in the cache.
        /// </summary>
        static readonly List<ForgeTypeId> definedUnitType = new List<ForgeTypeId>()
        {
            SpecTypeId.Length, SpecTypeId.Force, SpecTypeId.Moment,
            SpecTypeId.LinearForce, SpecTypeId.LinearMoment, SpecTypeId.Stress,
        };

        /// <summary>
        /// Null documents get an empty string; imperial display systems get "in", and everything
        /// else gets "mm".
        /// </summary>
        internal static string GetScaleUnit(Document doc)
        {
            if (doc == null) return string.Empty;
            else if (doc.DisplayUnitSystem == DisplayUnit.IMPERIAL) return "in";
            return "mm";
        }

        /// <summary>
        /// Maps an external result-type name to a Revit spec. Several names share one spec; for
        /// example, the plain and reaction force names both give Force. The I_UT_OTHER_BAR name
        /// returns the caller's resUnitType unchanged, and unknown names return null.
        /// </summary>
        internal static ForgeTypeId GetUnitType(string externalUnitType, ForgeTypeId resUnitType)
        {
            switch (externalUnitType)
            {
                case "I_UT_FORCE":
                    return SpecTypeId.Force;
                case "I_UT_MOMENT":
                    return SpecTypeId.Moment;
                case "I_UT_STRESS":
                case "I_UT_LINEAR_STRESS":
                    return SpecTypeId.Stress;
                case "I_UT_DISPLACEMENT":
                case "I_UT_DEFORMATION":
                case "I_UT_BAR_DISPLACEMENT":
                case "I_UT_SURFACE_NODE_DISPLACEMENT":
                    return SpecTypeId.Displacement;
                case "I_UT_ROTATION":
                    return SpecTypeId.Rotation;
                case "I_UT_LINEAR_FORCE":
                    return SpecTypeId.LinearForce;
                case "I_UT_LINEAR_MOMENT":
                    return SpecTypeId.LinearMoment;
                case "I_UT_REACTION_FORCE":
                    return SpecTypeId.Force;
                case "I_UT_REACTION_MOMENT":
                    return SpecTypeId.Moment;
                case "I_UT_REINF_AREA_BAR":
                    return SpecTypeId.ReinforcementArea;
                case "I_UT_REINF_AREA_SURFACE":
                case "I_UT_REINF_TRANS_DENSITY":
                    return SpecTypeId.ReinforcementAreaPerUnitLength;
                case "I_UT_OTHER_BAR":
                    return resUnitType;
                case "I_UT_LTD_LINEAR_BAR":
                    return SpecTypeId.LinearForce;
                case "I_UT_LTD_CONCENTRATED_BAR":
                    return SpecTypeId.Force;
                case "I_UT_LTD_LINEAR_SURFACE":
                    return SpecTypeId.LinearForce;
                case "I_UT_LTD_CONCENTRATED_SURFACE":
                    return SpecTypeId.Force;
                case "I_UT_LTD_LINEAR_REACTIONS":
                    return SpecTypeId.LinearForce;
                case "I_UT_LTD_CONCENTRATED_REACTIONS":
                    return SpecTypeId.Force;
                case "I_UT_LTD_REDUCTION_FACTOR":
                    return SpecTypeId.Currency;
            }

            return null;
        }
        /// <summary>
        /// Dispatches on the spec to the reader for that spec. A null document or a spec with no
        /// reader returns false with an empty unit and zero rounding.
        /// </summary>
        internal static bool GetUnitExternal(Document doc, ForgeTypeId unitType, out string unit, out double rounding)
        {
            unit = string.Empty;
            rounding = 0.0;

            if (doc == null) { return false; }
            else if (unitType == SpecTypeId.Length) return GetUnitLength(doc, out unit, out rounding);
            else if (unitType == SpecTypeId.Force) return GetUnitForce(doc, out unit, out rounding);
            else if (unitType == SpecTypeId.LinearForce) return GetUnitLinearForce(doc, out unit, out rounding);
            else if (unitType == SpecTypeId.Moment) return GetUnitMoment(doc, out unit, out rounding);
            else if (unitType == SpecTypeId.LinearMoment) return GetUnitLinearMoment(doc, out unit, out rounding);
            else if (unitType == SpecTypeId.Stress) return GetUnitStress(doc, out unit, out rounding);
            else if (unitType == SpecTypeId.Displacement) return GetUnitDisplacementDeflection(doc, out unit, out rounding);
            else if (unitType == SpecTypeId.Rotation) return GetUnitRotation(doc, out unit, out rounding);
            else if (unitType == SpecTypeId.ReinforcementArea) return GetUnitReinfArea(doc, out unit, out rounding);
            else if (unitType == SpecTypeId.ReinforcementAreaPerUnitLength) return GetUnitLinearReinfArea(doc, out unit, out rounding);
            else if (unitType == SpecTypeId.Currency) return GetUnitCurrency(doc, out unit, out rounding);
            return false;
        }
        /// <summary>
        /// Like every reader below, this checks the document's unit for the spec against a chain of
        /// independent ifs, of which at most one matches. Rounding is taken from the format's
        /// Accuracy even when no label matched, and the result is true only if a label was set.
        /// </summary>
        private static bool GetUnitReinfArea(Document doc, out string unit, out double rounding)
        {
            unit = string.Empty;
            rounding = 0.0;

            if (doc == null) { return false; }

            var reinfArea = doc.GetUnits().GetFormatOptions(SpecTypeId.ReinforcementArea);
            // A document showing reinforcement area in square centimetres yields "cm²" with its
            // accuracy and returns true; a unit not listed leaves the label empty and returns
            // false.
            if (reinfArea.GetUnitTypeId() == UnitTypeId.SquareFeet) unit = "SF";
            if (reinfArea.GetUnitTypeId() == UnitTypeId.SquareMeters) unit = "m²";
            if (reinfArea.GetUnitTypeId() == UnitTypeId.SquareInches) unit = "in²";
            if (reinfArea.GetUnitTypeId() == UnitTypeId.SquareCentimeters) unit = "cm²";
            if (reinfArea.GetUnitTypeId() == UnitTypeId.SquareMillimeters) unit = "mm²";

            rounding = reinfArea.Accuracy;
            return !string.IsNullOrEmpty(unit);
        }
        private static bool GetUnitLinearReinfArea(Document doc, out string unit, out double rounding)
        {
            unit = string.Empty;
            rounding = 0.0;

            if (doc == null) { return false; }

            var linearArea = doc.GetUnits().GetFormatOptions(SpecTypeId.ReinforcementAreaPerUnitLength);
            if (linearArea.GetUnitTypeId() == UnitTypeId.SquareFeetPerFoot) unit = "ft²/ft";
            if (linearArea.GetUnitTypeId() == UnitTypeId.SquareInchesPerFoot) unit = "in²/ft";
            if (linearArea.GetUnitTypeId() == UnitTypeId.SquareMillimetersPerMeter) unit = "mm²/m";
            if (linearArea.GetUnitTypeId() == UnitTypeId.SquareCentimetersPerMeter) unit = "cm²/m";
            if (linearArea.GetUnitTypeId() == UnitTypeId.SquareMetersPerMeter) unit = "m²/m";

            rounding = linearArea.Accuracy;
            return !string.IsNullOrEmpty(unit);
        }
        private static bool GetUnitStress(Document doc, out string unit, out double rounding)
        {
            unit = string.Empty;
            rounding = 0.0;

            if (doc == null) { return false; }

            // For example, a document displaying stress in kilopascals with accuracy 0.01 yields
            // "kPa" and 0.01.
            var stress = doc.GetUnits().GetFormatOptions(SpecTypeId.Stress);
            if (stress.GetUnitTypeId() == UnitTypeId.Pascals) unit = "Pa";
            if (stress.GetUnitTypeId() == UnitTypeId.Kilopascals) unit = "kPa";
            if (stress.GetUnitTypeId() == UnitTypeId.Megapascals) unit = "MPa";
            if (stress.GetUnitTypeId() == UnitTypeId.PoundsForcePerSquareInch) unit = "psi";
            if (stress.GetUnitTypeId() == UnitTypeId.Bars) unit = "bar";
            if (stress.GetUnitTypeId() == UnitTypeId.NewtonsPerSquareMeter) unit = "N/m²";
            if (stress.GetUnitTypeId() == UnitTypeId.DekanewtonsPerSquareMeter) unit = "daN/m²";
            if (stress.GetUnitTypeId() == UnitTypeId.KilonewtonsPerSquareMeter) unit = "kN/m²";
            if (stress.GetUnitTypeId() == UnitTypeId.MeganewtonsPerSquareMeter) unit = "MN/m²";
            if (stress.GetUnitTypeId() == UnitTypeId.KilonewtonsPerSquareCentimeter) unit = "kN/cm²";
            if (stress.GetUnitTypeId() == UnitTypeId.NewtonsPerSquareMillimeter) unit = "N/mm²";
            if (stress.GetUnitTypeId() == UnitTypeId.KilonewtonsPerSquareMillimeter) unit = "kN/mm²";
            if (stress.GetUnitTypeId() == UnitTypeId.KipsPerSquareFoot) unit = "ksf";
            if (stress.GetUnitTypeId() == UnitTypeId.KilogramsForcePerSquareMeter) unit = "kgf/m²";
            if (stress.GetUnitTypeId() == UnitTypeId.TonnesForcePerSquareMeter) unit = "Tf/m²";
            if (stress.GetUnitTypeId() == UnitTypeId.PoundsForcePerSquareFoot) unit = "psf";
            if (stress.GetUnitTypeId() == UnitTypeId.KipsPerSquareInch) unit = "ksi";

            rounding = stress.Accuracy;
            return !string.IsNullOrEmpty(unit);
        }
        private static bool GetUnitMoment(Document doc, out string unit, out double rounding)
        {
            unit = string.Empty;
            rounding = 0.0;

            if (doc == null) { return false; }

            var moment = doc.GetUnits().GetFormatOptions(SpecTypeId.Moment);
            if (moment.GetUnitTypeId() == UnitTypeId.NewtonMeters) unit = "N-m";
            if (moment.GetUnitTypeId() == UnitTypeId.DekanewtonMeters) unit = "daN-m";
            if (moment.GetUnitTypeId() == UnitTypeId.KilonewtonMeters) unit = "kN-m";
            if (moment.GetUnitTypeId() == UnitTypeId.MeganewtonMeters) unit = "MN-m";
            if (moment.GetUnitTypeId() == UnitTypeId.KipFeet) unit = "kip-ft";
            if (moment.GetUnitTypeId() == UnitTypeId.KilogramForceMeters) unit = "kgf-m";
            if (moment.GetUnitTypeId() == UnitTypeId.TonneForceMeters) unit = "Tf-m";
            if (moment.GetUnitTypeId() == UnitTypeId.PoundForceFeet) unit = "lb-ft";

            rounding = moment.Accuracy;
            return !string.IsNullOrEmpty(unit);
        }
        private static bool GetUnitLinearMoment(Document doc, out string unit, out double rounding)
        {
            unit = string.Empty;
            rounding = 0.0;

            if (doc == null) { return false; }

            var moment = doc.GetUnits().GetFormatOptions(SpecTypeId.LinearMoment);
            if (moment.GetUnitTypeId() == UnitTypeId.NewtonMetersPerMeter) unit = "N-m/m";
            if (moment.GetUnitTypeId() == UnitTypeId.DekanewtonMetersPerMeter) unit = "daN-m/m";
            if (moment.GetUnitTypeId() == UnitTypeId.KilonewtonMetersPerMeter) unit = "kN-m/m";
            if (moment.GetUnitTypeId() == UnitTypeId.MeganewtonMetersPerMeter) unit = "MN-m/m";
            if (moment.GetUnitTypeId() == UnitTypeId.KipFeetPerFoot) unit = "kip-ft/ft";
            if (moment.GetUnitTypeId() == UnitTypeId.KilogramForceMetersPerMeter) unit = "kgf-m/m";
            if (moment.GetUnitTypeId() == UnitTypeId.TonneForceMetersPerMeter) unit = "Tf-m/m";
            if (moment.GetUnitTypeId() == UnitTypeId.PoundForceFeetPerFoot) unit = "lb-ft/ft";

            rounding = moment.Accuracy;
            return !string.IsNullOrEmpty(unit);
        }
        private static bool GetUnitLinearForce(Document doc, out string unit, out double rounding)
        {
            unit = string.Empty;
            rounding = 0.0;

            if (doc == null) { return false; }

            var force = doc.GetUnits().GetFormatOptions(SpecTypeId.LinearForce);
            if (force.GetUnitTypeId() == UnitTypeId.NewtonsPerMeter) unit = "N/m";
            if (force.GetUnitTypeId() == UnitTypeId.DekanewtonsPerMeter) unit = "daN/m";
            if (force.GetUnitTypeId() == UnitTypeId.KilonewtonsPerMeter) unit = "kN/m";
            if (force.GetUnitTypeId() == UnitTypeId.MeganewtonsPerMeter) unit = "MN/m";
            if (force.GetUnitTypeId() == UnitTypeId.KipsPerFoot) unit = "kip/ft";
            if (force.GetUnitTypeId() == UnitTypeId.KilogramsForcePerMeter) unit = "kgf/m";
            if (force.GetUnitTypeId() == UnitTypeId.TonnesForcePerMeter) unit = "Tf/m";
            if (force.GetUnitTypeId() == UnitTypeId.PoundsForcePerFoot) unit = "lb/ft";
            if (force.GetUnitTypeId() == UnitTypeId.KipsPerInch) unit = "kip/in";

            rounding = force.Accuracy;
            return !string.IsNullOrEmpty(unit);
        }
        private static bool GetUnitForce(Document doc, out string unit, out double rounding)
        {
            unit = string.Empty;
            rounding = 0.0;

            if (doc == null) { return false; }

            var force = doc.GetUnits().GetFormatOptions(SpecTypeId.Force);
            if (force.GetUnitTypeId() == UnitTypeId.Newtons) unit = "N";
            if (force.GetUnitTypeId() == UnitTypeId.Dekanewtons) unit = "daN";
            if (force.GetUnitTypeId() == UnitTypeId.Kilonewtons) unit = "kN";
            if (force.GetUnitTypeId() == UnitTypeId.Meganewtons) unit = "MN";
            if (force.GetUnitTypeId() == UnitTypeId.Kips) unit = "kip";
            if (force.GetUnitTypeId() == UnitTypeId.KilogramsForce) unit = "kgf";
            if (force.GetUnitTypeId() == UnitTypeId.TonnesForce) unit = "Tf";
            if (force.GetUnitTypeId() == UnitTypeId.PoundsForce) unit = "lb";

            rounding = force.Accuracy;
            return !string.IsNullOrEmpty(unit);
        }
        private static bool GetUnitCurrency(Document doc, out string unit, out double rounding)
        {
            unit = string.Empty;
            rounding = 0.0;

            if (doc == null) { return false; }

            var currency = doc.GetUnits().GetFormatOptions(SpecTypeId.Currency);
            // Currency is the spec that GetUnitType assigns to the reduction factor name, and "-"
            // marks it as unitless.
            if (currency.GetUnitTypeId() == UnitTypeId.Currency) unit = "-";

            rounding = currency.Accuracy;
            return !string.IsNullOrEmpty(unit);
        }
        private static bool GetUnitDisplacementDeflection(Document doc, out string unit, out double rounding)
        {
            unit = string.Empty;
            rounding = 0.0;

            if (doc == null) { return false; }

            var displacement = doc.GetUnits().GetFormatOptions(SpecTypeId.Displacement);
            if (displacement.GetUnitTypeId() == UnitTypeId.Feet) unit = "ft";
            // Feet-and-fractional-inches formatting is labelled "ft", and fractional inches are
            // labelled "in", the same as their decimal forms.
            if (displacement.GetUnitTypeId() == UnitTypeId.FeetFractionalInches) unit = "ft";
            if (displacement.GetUnitTypeId() == UnitTypeId.Inches) unit = "in";
            if (displacement.GetUnitTypeId() == UnitTypeId.FractionalInches) unit = "in";
            if (displacement.GetUnitTypeId() == UnitTypeId.Meters) unit = "m";
            if (displacement.GetUnitTypeId() == UnitTypeId.Centimeters) unit = "cm";
            if (displacement.GetUnitTypeId() == UnitTypeId.Millimeters) unit = "mm";
            if (displacement.GetUnitTypeId() == UnitTypeId.MetersCentimeters) unit = "m";

            rounding = displacement.Accuracy;
            return !string.IsNullOrEmpty(unit);
        }
        private static bool GetUnitRotation(Document doc, out string unit, out double rounding)
        {
            unit = string.Empty;
            rounding = 0.0;

            if (doc == null) { return false; }

            var rotation = doc.GetUnits().GetFormatOptions(SpecTypeId.Rotation);
            if (rotation.GetUnitTypeId() == UnitTypeId.Radians) unit = "rad";
            if (rotation.GetUnitTypeId() == UnitTypeId.Gradians) unit = "grad";
            if (rotation.GetUnitTypeId() == UnitTypeId.Degrees) unit = "°";
            // Degrees-minutes deliberately receives an empty label, so the method returns false
            // for it while rounding still carries the accuracy.
            if (rotation.GetUnitTypeId() == UnitTypeId.DegreesMinutes) unit = "";

            rounding = rotation.Accuracy;
            return !string.IsNullOrEmpty(unit);
        }
        private static bool GetUnitLength(Document doc, out string unit, out double rounding)
        {
            unit = string.Empty;
            rounding = 0.0;

            if (doc == null) { return false; }
            var length = doc.GetUnits().GetFormatOptions(SpecTypeId.Length);
            if (length.GetUnitTypeId() == UnitTypeId.Millimeters) unit = "mm";
            if (length.GetUnitTypeId() == UnitTypeId.Centimeters) unit = "cm";
            if (length.GetUnitTypeId() == UnitTypeId.Decimeters) unit = "dm";
            if (length.GetUnitTypeId() == UnitTypeId.Meters) unit = "m";
            // Metres-and-centimetres formatting is labelled "m".
            if (length.GetUnitTypeId() == UnitTypeId.MetersCentimeters) unit = "m";
            if (length.GetUnitTypeId() == UnitTypeId.FeetFractionalInches) unit = "ft";
            if (length.GetUnitTypeId() == UnitTypeId.Feet) unit = "ft";
            if (length.GetUnitTypeId() == UnitTypeId.Inches) unit = "in";
            if (length.GetUnitTypeId() == UnitTypeId.FractionalInches) unit = "in";

            rounding = length.Accuracy;
            return !string.IsNullOrEmpty(unit);
        }
        /// <summary>
        /// Looks up the cached factors for one spec of the document, building the document's cache
        /// entry on first use. Returns false when the spec has no factors, for example any spec not
        /// in definedUnitType.
        /// </summary>
        private static bool GetUnits(Document doc, ForgeTypeId unitType, out Dictionary<ForgeTypeId, double> units)
        {
            units = null;

            if (doc == null) { return false; }

            var unitCash = GetDocumentUnits(doc);
            if (!unitCash.IsNullOrEmpty())
            {
                unitCash.TryGetValue(unitType, out units);
            }

            return !units.IsNullOrEmpty();
        }
        /// <summary>
        /// The existence check and the rebuild happen under the same lock, so the entry read at the
        /// end is the one just built or an earlier one for the same path.
        /// </summary>
        private static Dictionary<ForgeTypeId, Dictionary<ForgeTypeId, double>> GetDocumentUnits(Document doc)
        {
            lock (syncUnitCache)
            {
                if (unitCache.IsNullOrEmpty() || !unitCache.ContainsKey(doc.PathName))
                {
                    SetDocumentUnits(doc);
                }
                return unitCache[doc.PathName];
            }
        }
        /// <summary>
        /// Builds the factor table for one document. A throwaway schema gets one double field per
        /// spec, and an in-memory entity of it is used for the conversions. For each spec, the
        /// first compatible candidate unit becomes the base with factor 1. Every later unit's
        /// factor comes from storing 1.0 in the base unit and reading it back in that unit. For
        /// Length, Millimetres is the base, so Centimetres gets 0.1 and Metres 0.001. The schema
        /// and its entities are erased from the document at the end.
        /// </summary>
        private static void SetDocumentUnits(Document doc)
        {
            if (doc == null) { return; }
            if (unitCache == null) { unitCache = new Dictionary<string, Dictionary<ForgeTypeId, Dictionary<ForgeTypeId, double>>>(); }
            // Removing an existing entry first lets the Add below succeed when the cache is
            // rebuilt for a document path already present.
            if (unitCache.ContainsKey(doc.PathName)) { unitCache.Remove(doc.PathName); }

            unitCache.Add(doc.PathName, new Dictionary<ForgeTypeId, Dictionary<ForgeTypeId, double>>());

            // A fresh Guid on each build gives the schema an identity that cannot clash with any
            // schema already registered.
            var builder = new Autodesk.Revit.DB.ExtensibleStorage.SchemaBuilder(Guid.NewGuid());
            builder.SetSchemaName("DummySchema");
            foreach (var ut in definedUnitType)
            {
                if (ut != null)
                {
                    // The spec's string form is used as the field name. The same string later
                    // finds the field and addresses it in the Set and Get calls.
                    builder.AddSimpleField(ut.ToString(), typeof(double)).SetSpec(ut);
                }
            }
            var schema = builder.Finish();
            var entity = new Autodesk.Revit.DB.ExtensibleStorage.Entity(schema);
            foreach (var ut in definedUnitType)
            {
                Autodesk.Revit.DB.ExtensibleStorage.Field field = schema.GetField(ut.ToString());
                if (field != null)
                {
                    var resultUnit = new Dictionary<ForgeTypeId, double>();

                    ForgeTypeId unitType_base = UnitTypeId.RatioTo1;
                    List<ForgeTypeId> unitsAll = new List<ForgeTypeId>();

                    if (ut == SpecTypeId.Length)
                    {
                        unitsAll.Add(UnitTypeId.Millimeters);
                        unitsAll.Add(UnitTypeId.Centimeters);
                        unitsAll.Add(UnitTypeId.Decimeters);
                        unitsAll.Add(UnitTypeId.Meters);
                        unitsAll.Add(UnitTypeId.MetersCentimeters);
                        unitsAll.Add(UnitTypeId.FeetFractionalInches);
                        unitsAll.Add(UnitTypeId.Feet);
                        unitsAll.Add(UnitTypeId.Inches);
                        unitsAll.Add(UnitTypeId.FractionalInches);
                    }
                    if (ut == SpecTypeId.Force)
                    {
                        unitsAll.Add(UnitTypeId.Newtons);
                        unitsAll.Add(UnitTypeId.Dekanewtons);
                        unitsAll.Add(UnitTypeId.Kilonewtons);
                        unitsAll.Add(UnitTypeId.Meganewtons);
                        unitsAll.Add(UnitTypeId.Kips);
                        unitsAll.Add(UnitTypeId.KilogramsForce);
                        unitsAll.Add(UnitTypeId.TonnesForce);
                        unitsAll.Add(UnitTypeId.PoundsForce);
                    }
                    if (ut == SpecTypeId.Moment)
                    {
                        unitsAll.Add(UnitTypeId.NewtonMeters);
                        unitsAll.Add(UnitTypeId.DekanewtonMeters);
                        unitsAll.Add(UnitTypeId.KilonewtonMeters);
                        unitsAll.Add(UnitTypeId.MeganewtonMeters);
                        unitsAll.Add(UnitTypeId.KipFeet);
                        unitsAll.Add(UnitTypeId.KilogramForceMeters);
                        unitsAll.Add(UnitTypeId.TonneForceMeters);
                        unitsAll.Add(UnitTypeId.PoundForceFeet);
                    }
                    if (ut == SpecTypeId.LinearForce)
                    {
                        unitsAll.Add(UnitTypeId.NewtonsPerMeter);
                        unitsAll.Add(UnitTypeId.DekanewtonsPerMeter);
                        unitsAll.Add(UnitTypeId.KilonewtonsPerMeter);
                        unitsAll.Add(UnitTypeId.MeganewtonsPerMeter);
                        unitsAll.Add(UnitTypeId.KipsPerFoot);
                        unitsAll.Add(UnitTypeId.KilogramsForcePerMeter);
                        unitsAll.Add(UnitTypeId.TonnesForcePerMeter);
                        unitsAll.Add(UnitTypeId.PoundsForcePerFoot);
                        unitsAll.Add(UnitTypeId.KipsPerInch);
                    }
                    if (ut == SpecTypeId.LinearMoment)
                    {
                        unitsAll.Add(UnitTypeId.NewtonMetersPerMeter);
                        unitsAll.Add(UnitTypeId.DekanewtonMetersPerMeter);
                        unitsAll.Add(UnitTypeId.KilonewtonMetersPerMeter);
                        unitsAll.Add(UnitTypeId.MeganewtonMetersPerMeter);
                        unitsAll.Add(UnitTypeId.KipFeetPerFoot);
                        unitsAll.Add(UnitTypeId.KilogramForceMetersPerMeter);
                        unitsAll.Add(UnitTypeId.TonneForceMetersPerMeter);
                        unitsAll.Add(UnitTypeId.PoundForceFeetPerFoot);
                    }
                    if (ut == SpecTypeId.Stress)
                    {
                        unitsAll.Add(UnitTypeId.Pascals);
                        unitsAll.Add(UnitTypeId.Kilopascals);
                        unitsAll.Add(UnitTypeId.Megapascals);
                        unitsAll.Add(UnitTypeId.PoundsForcePerSquareInch);
                        unitsAll.Add(UnitTypeId.Bars);
                        unitsAll.Add(UnitTypeId.NewtonsPerSquareMeter);
                        unitsAll.Add(UnitTypeId.DekanewtonsPerSquareMeter);
                        unitsAll.Add(UnitTypeId.KilonewtonsPerSquareMeter);
                        unitsAll.Add(UnitTypeId.MeganewtonsPerSquareMeter);
                        unitsAll.Add(UnitTypeId.KilonewtonsPerSquareCentimeter);
                        unitsAll.Add(UnitTypeId.NewtonsPerSquareMillimeter);
                        unitsAll.Add(UnitTypeId.KilonewtonsPerSquareMillimeter);
                        unitsAll.Add(UnitTypeId.KipsPerSquareFoot);
                        unitsAll.Add(UnitTypeId.KilogramsForcePerSquareMeter);
                        unitsAll.Add(UnitTypeId.TonnesForcePerSquareMeter);
                        unitsAll.Add(UnitTypeId.PoundsForcePerSquareFoot);
                        unitsAll.Add(UnitTypeId.KipsPerSquareInch);
                    }

                    // Candidates the field rejects are skipped. Units whose TypeId contains "Per"
                    // are dropped for force and length specs. The check at the next line also
                    // drops units without "Per" for LinearMoment, so each spec keeps only units of
                    // the right shape.
                    foreach (var unitsAll_item in unitsAll)
                    {
                        //IsCompatibleUnitTypeId - старый метод, на данный момент не работает корректно
                        if (!field.CompatibleUnit(unitsAll_item)) { continue; }
                        //Кострыль для KIP/FT и KIP/IN
                        if (unitsAll_item.TypeId.Contains("Per"))
                        {
                            //Кострыль для Force и Length
                            if (ut == SpecTypeId.Force || ut == SpecTypeId.Length || ut == SpecTypeId.Displacement) continue;
                        }
                        else
                        {
                            if (ut == SpecTypeId.LinearMoment) continue;
                        }

                        double value = 1.0;

                        // Whichever unit is accepted first becomes the base for the rest of this
                        // spec, because the list order decides which factor equals 1.
                        if (resultUnit.Count == 0)
                        {
                            unitType_base = unitsAll_item;
                            value = 1.0;
                        }
                        else
                        {
                            // Set stores 1.0 expressed in the base unit, and Get returns the same
                            // stored quantity expressed in the candidate unit, which gives the
                            // candidate's factor.
                            entity.Set<double>(ut.ToString(), 1.0, unitType_base);
                            value = entity.Get<double>(ut.ToString(), unitsAll_item);
                        }

                        resultUnit.Add(unitsAll_item, value);
                    }

                    // The spec is added to this document's entry only after all of its units have
                    // been processed.
                    unitCache[doc.PathName].Add(ut, resultUnit);
                }
            }
            //Удаление dummy-схемы из модели
            doc.EraseSchemaAndAllEntities(schema);
        }

        public static string GetUnitSymbol(ForgeTypeId symbol)
        {
            try
            {

            }
            catch
            {
                return string.Empty;
            }

            return "***";
        }

        /// <summary>
        /// Returns a fresh list of fixed candidate display units for the given spec, independent of
        /// any document's settings. A spec not listed here returns an empty list.
        /// </summary>
        public static List<ForgeTypeId> GetDisplayUnits(ForgeTypeId unitType)
        {
            List<ForgeTypeId> unitTypeIds = new List<ForgeTypeId>();

            if (unitType == SpecTypeId.Length)
            {
                unitTypeIds.Add(UnitTypeId.Meters);
                unitTypeIds.Add(UnitTypeId.Centimeters);
                unitTypeIds.Add(UnitTypeId.Millimeters);
                unitTypeIds.Add(UnitTypeId.Feet);
                unitTypeIds.Add(UnitTypeId.FeetFractionalInches);
            }

            if (unitType == SpecTypeId.Area)
            {
                unitTypeIds.Add(UnitTypeId.Acres);
                unitTypeIds.Add(UnitTypeId.Hectares);
                unitTypeIds.Add(UnitTypeId.SquareFeet);
                unitTypeIds.Add(UnitTypeId.SquareMeters);
                unitTypeIds.Add(UnitTypeId.SquareInches);
                unitTypeIds.Add(UnitTypeId.SquareCentimeters);
                unitTypeIds.Add(UnitTypeId.SquareMillimeters);
            }

            if (unitType == SpecTypeId.Volume)
            {
                unitTypeIds.Add(UnitTypeId.CubicYards);
                unitTypeIds.Add(UnitTypeId.CubicFeet);
                unitTypeIds.Add(UnitTypeId.CubicMeters);
                unitTypeIds.Add(UnitTypeId.CubicInches);
                unitTypeIds.Add(UnitTypeId.CubicCentimeters);
                unitTypeIds.Add(UnitTypeId.CubicMillimeters);
                unitTypeIds.Add(UnitTypeId.Liters);
                unitTypeIds.Add(UnitTypeId.UsGallons);
            }

            if (unitType == SpecTypeId.Force)
            {
                unitTypeIds.Add(UnitTypeId.Newtons);
                unitTypeIds.Add(UnitTypeId.Dekanewtons);
                unitTypeIds.Add(UnitTypeId.Kilonewtons);
                unitTypeIds.Add(UnitTypeId.Meganewtons);
                unitTypeIds.Add(UnitTypeId.Kips);
            }

            if (unitType == SpecTypeId.LinearForce)
            {
                unitTypeIds.Add(UnitTypeId.NewtonsPerMeter);
                unitTypeIds.Add(UnitTypeId.DekanewtonsPerMeter);
                unitTypeIds.Add(UnitTypeId.KilonewtonsPerMeter);
                unitTypeIds.Add(UnitTypeId.MeganewtonsPerMeter);
            }

            // For AreaForce the candidates are pressure-type units, including water- and
            // mercury-column units and atmospheres alongside the pascal and newton families.
            if (unitType == SpecTypeId.AreaForce)
            {
                unitTypeIds.Add(UnitTypeId.InchesOfWater60DegreesFahrenheitPer100Feet);
                unitTypeIds.Add(UnitTypeId.Pascals);
                unitTypeIds.Add(UnitTypeId.Kilopascals);
                unitTypeIds.Add(UnitTypeId.Megapascals);
                unitTypeIds.Add(UnitTypeId.PoundsForcePerSquareInch);
                unitTypeIds.Add(UnitTypeId.InchesOfMercury32DegreesFahrenheit);
                unitTypeIds.Add(UnitTypeId.MillimetersOfMercury);
                unitTypeIds.Add(UnitTypeId.Atmospheres);
                unitTypeIds.Add(UnitTypeId.Bars);
                unitTypeIds.Add(UnitTypeId.NewtonsPerSquareMeter);
                unitTypeIds.Add(UnitTypeId.DekanewtonsPerSquareMeter);
                unitTypeIds.Add(UnitTypeId.KilonewtonsPerSquareMeter);
                unitTypeIds.Add(UnitTypeId.MeganewtonsPerSquareMeter);
                unitTypeIds.Add(UnitTypeId.KipsPerSquareFoot);
            }

            if (unitType == SpecTypeId.Moment)
            {
                unitTypeIds.Add(UnitTypeId.NewtonMeters);
                unitTypeIds.Add(UnitTypeId.DekanewtonMeters);
                unitTypeIds.Add(UnitTypeId.KilonewtonMeters);
                unitTypeIds.Add(UnitTypeId.MeganewtonMeters);
            }

            return unitTypeIds;
        }
    }
}
