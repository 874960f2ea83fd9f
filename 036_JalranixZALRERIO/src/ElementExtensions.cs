using System;
using System.Collections.Generic;
using System.Linq;
using Jalranix.ZALRERIO.Config;
using Jalranix.ZALRERIO.Geometry;
using Jalranix.ZALRERIO.Reinforcement;
using Autodesk.Revit;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;

namespace Jalranix.ZALRERIO
{
    using AssemblyInstance = Autodesk.Revit.DB.AssemblyInstance;
    using Document = Autodesk.Revit.DB.Document;
    using Element = Autodesk.Revit.DB.Element;
    using ElementId = Autodesk.Revit.DB.ElementId;
    using Floor = Autodesk.Revit.DB.Floor;
    using Options = Autodesk.Revit.DB.Options;
    using Part = Autodesk.Revit.DB.Part;
    using Solid = Autodesk.Revit.DB.Solid;
    using UnitUtils = Autodesk.Revit.DB.UnitUtils;
    using View = Autodesk.Revit.DB.View;


    public static class ElementExtensions
    {
        /// <summary>
        /// Returns all the hosted FamilyInstances, Openings and Rebar
        /// </summary>
        public static List<ElementId> getHostedElementIds(this Element host)
        {
            var elementClassFilter = new ElementClassFilter(typeof(FamilyInstance));

            var OpeningClassFilter = new ElementClassFilter(typeof(Opening));

            var rebarFilter = new ElementClassFilter(typeof(Rebar));

            var openingsAndRebarsFilter = new LogicalOrFilter(rebarFilter, OpeningClassFilter);

            var filter = new LogicalOrFilter(elementClassFilter, openingsAndRebarsFilter);

                // All instances, openings and rebar in the document are scanned and the host match
                // is done in memory, so cost grows with the document size.
                var collector = new FilteredElementCollector(host.Document);
                ICollection<Element> fis = collector.WherePasses(filter).ToElements();

            var hostedElements = new List<ElementId>();

            foreach (Element elem in fis)
            {
                FamilyInstance fi = elem as FamilyInstance;
                // An element matching one type still falls through to the next checks only when it
                // did not match the first; the continue stops a family instance from being tested
                // further.
                if (fi != null && fi.Host != null && fi.Host.Id == host.Id)
                {
                    hostedElements.Add(elem.Id);
                    continue;
                }

                Opening opening = elem as Opening;
                if (opening != null && opening.Host != null && opening.Host.Id == host.Id)
                {
                    hostedElements.Add(elem.Id);
                }

                Rebar rebar = elem as Rebar;
                // Rebar is matched by host id rather than by a Host element.
                if (rebar != null && rebar.GetHostId() == host.Id)
                {
                    hostedElements.Add(elem.Id);
                }

            }

            return hostedElements;
        }

        /// <summary>
        /// partutils.deleteassociatedparts delete only the parts in the original document,
        /// this function delete recursively all associated parts
        /// </summary>
        public static void deleteParts(this Element elem)
        {
            // A part is left untouched; only original elements have their parts removed.
            if (elem is Part)
            {
                return;
            }

            // Both recursion flags are set so parts of parts are deleted along with the direct
            // ones.
            ICollection<ElementId> parts = PartUtils.GetAssociatedParts(elem.Document, elem.Id, true, true);
            if (parts.Count > 0)
            {
                elem.Document.Delete(parts);
            }
        }

        /// <summary>
        /// Checks whether the supplied element ID is valid and usable.
        /// elementIDs can be invalid if the element was deleted, or unusable if the revit file did not dump them
        /// </summary>
        /// <param name="idElem">ID to check</param>
        /// <returns>TRUE if OK, FALSE</returns>
        public static bool isValid(this ElementId idElem)
        {
            return idElem != null
                && idElem != ElementId.InvalidElementId
                && idElem.Value != 0
                   ;
        }

        /// <summary>
        /// Checks whether the supplied element ID is valid and usable.
        /// elementIDs can be invalid if the element was deleted,
        /// or unusable if the revit file did not dump them
        /// </summary>
        /// <param name="idElem">ID to check</param>
        /// <returns>TRUE if Not OK, FALSE</returns>
        public static bool isInvalid(this ElementId idElem)
        {
            return !isValid(idElem);
        }

        /// <summary>
        /// Checks whether the supplied element ID is valid and usable.
        /// elements can be invalid and unusable if the revit file did not dump them
        /// </summary>
        /// <param name="element">Element to check</param>
        /// <returns>TRUE if OK, FALSE</returns>
        public static bool isValid(this Element element)
        {
            return element != null && element.IsValidObject;
        }

        public static bool isInvalid(this Element element)
        {
            return element == null || !element.IsValidObject;
        }

        /// <summary>
        /// Returns the product type stored in the element data
        /// </summary>
        public static ProductType productType(this Element element)
        {
            ItBase data = element.load<ItBase>(ItBase.guid, false);
            if (data != null)
            {
                return data.productType;
            }

            return ProductType.None;
        }

        /// <summary>
        /// The the elements from all the associated parts
        /// of the elements that are part of an assembly
        /// </summary>
        public static IEnumerable<AssemblyInstance> getPartAssemblies(this Element element)
        {
            // Assemblies are reached through the element's parts, not through the element itself.
            ICollection<ElementId> idParts = PartUtils.GetAssociatedParts(element.Document, element.Id, true, true);

            IEnumerable<Element> parts = idParts.Select(element.Document.GetElement);

            IEnumerable<Element> p1 = parts.Where(p => p.AssemblyInstanceId != ElementId.InvalidElementId);

            IEnumerable<Element> p2 = p1.Select(p => element.Document.GetElement(p.AssemblyInstanceId));

            // Several parts can share an assembly, so duplicates are removed with the element
            // comparer before filtering to assemblies.
            IEnumerable<AssemblyInstance> p3 = p2.Distinct(RvtComparer.ElementEqualityComparer)
                                                 .OfType<AssemblyInstance>();
            return p3;
        }

        public static Autodesk.Revit.DB.Element getHost(this Autodesk.Revit.DB.Element elem)
        {
            ElementId idHost = elem.getHostId();
            var hostElem = elem.Document.GetElement(idHost);

            return hostElem;
        }

        public static ElementId getHostId(this Autodesk.Revit.DB.Element elem)
        {
            if (elem.isInvalid())
            {
                return ElementId.InvalidElementId;
            }

            // dynamic lets the different element types share one variable; Host, GetHostId and
            // HostId are resolved at run time.
            dynamic dynElem = elem as FamilyInstance;
            if (dynElem != null)
            {
                return dynElem.Host != null
                           ? dynElem.Host.Id
                           : ElementId.InvalidElementId;
            }

            dynElem = elem as Opening;
            if (dynElem != null)
            {
                return dynElem.Host != null
                           ? dynElem.Host.Id
                           : ElementId.InvalidElementId;
            }

            // Rebar, rebar in system and area reinforcement all expose GetHostId, so one call
            // serves all three.
            dynElem = elem as Rebar;
            if (dynElem == null)
            {
                dynElem = elem as RebarInSystem;
                if (dynElem == null)
                {
                    dynElem = elem as AreaReinforcement;
                }
            }

            if (dynElem != null)
            {
                return dynElem.GetHostId();
            }

            dynElem = elem as FabricArea;
            if (dynElem != null)
            {
                return dynElem.HostId;
            }

            dynElem = elem as FabricSheet;
            if (dynElem != null)
            {
                return dynElem.HostId;
            }

            ItDebug.assert(true,
                           "If you are sure that this object should have a host,\n implement this method appropriately");

            return ElementId.InvalidElementId;
        }

        public static List<Part> GetDividedParts(this Autodesk.Revit.DB.Element elem)
        {
            var rvtparts = new List<Part>();
            if (elem.isInvalid())
            {
                return rvtparts;
            }

            Document doc = elem.Document;
            // Only direct parts are returned here, without recursing into divided parts.
            ICollection<ElementId> partIds = PartUtils.GetAssociatedParts(doc, elem.Id, false, true);

            rvtparts.AddRange(
                partIds.Select(doc.GetElement)
                       .OfType<Part>());
            return rvtparts;
        }

        public static bool isStructural(this Autodesk.Revit.DB.Element element)
        {
            var floor = element as Floor;
            var wall = element as Wall;

            bool structural = floor.isStructural() || wall.isStructural();

            return structural;
        }

        /// <summary>
        /// Update the sh_type parameter of the element taking its host shell type
        /// </summary>
        /// <param name="part">The element host</param>
        /// <returns>True if the parameter value changed, False otherwise</returns>
        public static bool setShellType(this Element element, RevitElement<Part> part)
        {
            if (part == null || element == null)
            {
                return false;
            }

            // The parameter is written even when the value is unchanged; the return only tells
            // whether it differed.
            Parameter param = element.getParameter(ItGlobals.SHELLPARAM);
            bool changed = false;
            if (param.isNotNull() && !param.IsReadOnly)
            {
                ShellType shellType = part.shellType();
                // Any shell type other than wall maps to the floor annotation.
                AnnotationType vType = shellType
                                       == ShellType.ShellWall
                                           ? AnnotationType.ShellWall
                                           : AnnotationType.ShellFloor;
                var config = DocumentExtensions.getConfig(element.Document);
                string new_value = ItConfig.getAnnotationString(config.rootNode, vType);
                string old_value = param.AsString();
                param.Set(new_value);
                changed = new_value != old_value;
            }

            return changed;
        }

        /// <summary>
        /// Update the sh_type parameter for all the elements
        /// taking the host shell type
        /// </summary>
        /// <param name="elementIds">The elements to update</param>
        /// <param name="doc">The document holding the elements</param>
        public static void setShellType(this List<ElementId> elementIds, Document doc)
        {
            if (elementIds.none())
            {
                return;
            }

            if (doc == null)
            {
                return;
            }

            // Ids that do not resolve give null entries, which are dropped before the element
            // overload is called.
            List<Element> elements = elementIds.Select(doc.GetElement).Where(e => e != null).ToList();
            setShellType(elements);
        }

        /// <summary>
        /// Update the sh_type parameter for all the elements
        /// taking the host shell type
        /// </summary>
        /// <param name="elements">The elements to update</param>
        public static void setShellType(this List<Element> elements)
        {
            if (elements.none())
            {
                return;
            }

            foreach (var element in elements)
            {
                var hostingPart = element.getHostingPart();
                element.setShellType((RevitElement<Part>)hostingPart);
            }
        }

        public static Part getHostingPart(this Element element)
        {
            // When there is no part host, an adjacent part is used only if exactly one exists;
            // zero or several give null.
            var part = element.getHost() as Part;
            if (part == null)
            {
                List<Part> adjacentParts =
                    GetAdjacentParts(element);
                if (adjacentParts.Count == 1)
                {
                    part = adjacentParts[0];
                }
            }

            return part;
        }

        /// <summary>
        /// Return if the element is a door, and what type if it is
        /// </summary>
        public static OpeningType getOpeningType(this Element elem)
        {
            var fi = elem as FamilyInstance;
            if (fi != null)
            {
                // Doors and windows are recognised only as family instances; other family
                // instances fall through to Undefined.
                if (elem.Category.isBuiltInCategory(BuiltInCategory.OST_Doors))
                {
                    return OpeningType.Door;
                }

                if (elem.Category.isBuiltInCategory(BuiltInCategory.OST_Windows))
                {
                    return OpeningType.Window;
                }
            }
            else
            {
                var opening = elem as Opening;
                if (opening != null)
                {
                    return OpeningType.HoleRect;
                }
            }

            return OpeningType.Undefined;
        }


        public static bool IsOpeningType(this Element elem)
        {
            if (elem.isNull())
            {
                return false;
            }

            // Unlike getOpeningType, this test goes by category only and also accepts wall and
            // floor openings.
            bool isOpening =
                (elem.Category.isBuiltInCategory(BuiltInCategory.OST_Doors)
                 || elem.Category.isBuiltInCategory(BuiltInCategory.OST_Windows)
                 || elem.Category.isBuiltInCategory(BuiltInCategory.OST_SWallRectOpening)
                 || elem.Category.isBuiltInCategory(BuiltInCategory.OST_FloorOpening));

            return isOpening;
        }

        /// <summary>
        /// Returns the data object for the openingtype
        /// null if the type is not a door, window or rectangular hole
        /// </summary>
        public static ItOpeningBase getOpeningDataInstance(this OpeningType openingType)
        {
            switch (openingType)
            {
                case OpeningType.Door:
                    return new ItDoor();
                case OpeningType.HoleRect:
                    return new ItOpening();
                case OpeningType.Window:
                    return new ItWindow();
                default:
                    return null;
            }
        }

        public static Wall getWallOrMainElementAsWall(this Autodesk.Revit.DB.Element elem)
        {
            var wall = elem as Wall;

            if (wall == null)
            {
                // A part is resolved to its wall through the part wrapper; other element types
                // give null.
                RevitElement<Part> part = (RevitElement<Part>)(elem as Part);
                if (part != null)
                {
                    wall = part.getWall();
                }
            }

            return wall;
        }

        /// <summary>
        /// Returns the assembly the element belongs to
        /// </summary>
        public static AssemblyInstance getAssembly(this Autodesk.Revit.DB.Element element)
        {
            if (element == null)
            {
                return null;
            }

            Document doc = element.Document;
            // An element outside an assembly has an invalid assembly id, which gives null here.
            return doc.GetElement(element.AssemblyInstanceId) as AssemblyInstance;
        }



        public static IEnumerable<ElementId> ToElementIds(this IEnumerable<Element> elements)
        {
            // An empty or null input gives null rather than an empty list, so callers must check
            // for null.
            if (elements.none())
            {
                return null;
            }

            var elementIds = new List<ElementId>();

            foreach (Element element in elements)
            {
                elementIds.Add(element.Id);
            }

            return elementIds;
        }

        public static IEnumerable<Element> ToElements(this IEnumerable<ElementId> ids, Document doc)
        {
            if (ids.none())
            {
                return null;
            }

            var elements = new List<Element>();

            foreach (ElementId id in ids)
            {
                Element element;
                // Ids that do not resolve to an element are skipped, so the result can be shorter
                // than the input.
                if (doc.GetElement(id, out element))
                {
                    elements.Add(element);
                }
            }

            return elements;
        }

        public static IEnumerable<ElementId> ToEnumerable(
            this Dictionary<ItReinfLayerBars.IronsPositionInLayer, IEnumerable<ElementId>> rebarAreas)
        {
            if (rebarAreas.none())
            {
                return null;
            }

            var elementIds = new List<ElementId>();

            foreach (KeyValuePair<ItReinfLayerBars.IronsPositionInLayer, IEnumerable<ElementId>> pair in rebarAreas)
            {
                // Ids from all layer positions are merged in dictionary order; duplicates are
                // kept.
                elementIds.AddRange(pair.Value);
            }

            return elementIds;
        }

        public static IEnumerable<Element> ToElements(
            this Dictionary<ItReinfLayerBars.IronsPositionInLayer, IEnumerable<ElementId>> rebarAreas, Document doc)
        {
            if (rebarAreas.none())
            {
                return null;
            }

            var elements = new List<Element>();

            foreach (ElementId id in rebarAreas.ToEnumerable())
            {
                Element element;
                if (doc.GetElement(id, out element))
                {
                    elements.Add(element);
                }
            }

            return elements;
        }


        /// <summary>
        /// Returns the point associated to this element
        /// ej for Rebar the start of the curve
        /// </summary>
        public static ItGePoint3d getLocation(this Element instance)
        {
            if (instance == null)
            {
                return null;
            }

            // The document is regenerated first so the location read reflects pending changes.
            instance.Document.regenerate();

            var pointLocation = instance.Location as LocationPoint;
            var curveLocation = instance.Location as LocationCurve;

            ItGePoint3d location = null;
            if (pointLocation != null)
            {
                location = pointLocation.Point.asPoint();
            }
            else if (curveLocation != null)
            {
                // For a curve location the start point is used, for example the start of a rebar
                // curve.
                location = curveLocation.Curve.GetEndPoint(0).asPoint();
            }

            return location;
        }



        /// <summary>
        /// Returns all the parts a given element is intersecting with. The element has to belong to a Part.
        /// An element belongs to a part if it is created from a new wall part or an element which is part already,
        /// </summary>
        /// <param name="element">The while must belong to a part</param>
        /// <returns>A list of all other parts that are intersecting with the host</returns>
        public static List<Part> GetAdjacentParts(this Element element)
        {
            var returnValue = new List<Part>();

            // The search runs over the parts of the element's host, so an element without a host
            // yields an empty list.
            Element host = element.isNotNull() ? element.getHost() : null;

            if (host.isNull())
            {
                return returnValue;
            }

            ICollection<ElementId> parts = PartUtils.GetAssociatedParts(host.Document, host.Id, true, true);
            if (parts.any())
            {
                BoundingBoxXYZ bb = element.get_BoundingBox(null);
                // The box is grown by 1e-8 m on every side so parts that only touch the element's
                // bounding box still pass the intersects filter.
                double delta = ItBaseExtensions.MeterToFeet(0.00000001);
                var minPoint = new XYZ(bb.Min.X - delta, bb.Min.Y - delta, bb.Min.Z - delta);
                var maxPoint = new XYZ(bb.Max.X + delta, bb.Max.Y + delta, bb.Max.Z + delta);
                var outline = new Outline(minPoint, maxPoint);

                // A degenerate box cannot be used by the filter, so a failure is posted and the
                // empty list returned.
                if (outline.IsEmpty)
                {
                    ItFailures.PostFailure(ItFailures.ElementHasEmptyOutline, element.Id);
                    return returnValue;
                }
                var intersectsFilter = new BoundingBoxIntersectsFilter(outline);

                var collectorPart = new FilteredElementCollector(host.Document, parts);
                returnValue = collectorPart
                    .WherePasses(intersectsFilter)
                    .OfType<Part>()
                    .Where(part => PartUtils.HasAssociatedParts(part.Document, part.Id) == false)
                    .ToList();
            }

                return returnValue;
            }

        /// <summary>
        /// Returns true if the element has at least one slanted face relative to the target normal vector.
        /// If PostFailures is true also report a ItFailure 
        /// </summary>
        /// <returns>True if the wall has at least one slanted face</returns>
        public static bool HasAtLeastOneSlantedFace(this Element elem, ItGeVector3d vectToCompare, bool postFailure)
        {
            var faces = elem.allFaces();
            bool foundSlantedFace = false;
            foreach (ItFace face in faces)
            {
                if (face.WorldNormal != null)
                {
                    ItGeVector3d faceNormalVector = face.WorldNormal.normal();
                    var faceVectIsParallel = faceNormalVector.isParallelTo(vectToCompare, null);
                    var faceVectIsPerpendicular = faceNormalVector.isPerpendicularTo(vectToCompare, null);

                    // A face counts as slanted only when its normal is neither parallel nor
                    // perpendicular to the compared vector.
                    if (!faceVectIsParallel && !faceVectIsPerpendicular)
                    {
                        foundSlantedFace = true;
                    }
                }

                // The failure is posted at most once, on the first slanted face, and only with
                // postFailure; the method returns true as soon as a slanted face is found.
                if (foundSlantedFace)
                {
                    if (postFailure)
                        ItFailures.PostFailure(ItFailures.UnsupportedElementGeometry, elem.Id);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// compute the world bounding box of the element -> implemented only for Part, Wall and Floor elements
        /// </summary>
        public static ItGeBoundBlock3d GetWorldExtents(this Element elem)
        {
            // Elements other than part, wall and floor give null.
            if (elem.isNull())
            {
                return null;
            }

            var part = elem as Part;
            var wall = elem as Wall;
            var floor = elem as Floor;
            ItGeBoundBlock3d boundBlock3d = null;
            if (part != null)
            {
                boundBlock3d = ((RevitElement<Part>)part).getWorldExtents(false);
            }
            else if (wall != null)
            {
                boundBlock3d = wall.getWorldExtents(false);
            }
            else if (floor != null)
            {
                boundBlock3d = floor.getWorldExtents(false);
            }

            return boundBlock3d;
        }

        public static Autodesk.Revit.DB.BoundingBoxXYZ GetBoundingBox(this
            Element elem, View view, bool ignoreCache = false)
        {
            // The cache is consulted per element and view; a miss or ignoreCache reads the box
            // from Revit and stores it, even when that box is null.
            if (!ignoreCache)
            {
                BoundingBoxXYZ cachedBBox =
                    ItGeometryCache.GetBoundingBox(elem, view);
                if (cachedBBox != null)
                {
                    return cachedBBox;
                }
            }
            BoundingBoxXYZ bBox = elem.get_BoundingBox(view);
            ItGeometryCache.SetBoundingBox(elem, view, bBox);
            return bBox;
        }

        public static Solid getSolidFromPart(this RevitElement<Element> element, RevitElement<Part> part)
        {
            // An invalid object is reported with the same exception as a null one.
            if (element == null
                || element.IsInvalid())
            {
                throw new System.ArgumentNullException("element");
            }

            if (part == null
                || part.IsInvalid())
            {
                throw new System.ArgumentNullException("part");
            }

            Document doc = part.Document;

            Solid solidPart = part.getSolid(false, Transform.Identity, false, true).Solid;
            // Clone first because the part's geometry changes once the element is deleted and the
            // document regenerated; the copy keeps the shape with the element's cut applied.
            solidPart = SolidUtils.Clone(solidPart);

            Solid returnSolid;
            // The delete happens only inside this transaction and is rolled back, so the element
            // survives; the returned solid is computed from the temporary regenerated state.
            using (ItTransaction tr = ItTransactionManager.Instance.start(doc,"rollback transaction", null))
            {
                // Regenerate after the delete so the part geometry read next reflects the removal.
                doc.Delete(element.Id);
                doc.Regenerate();

                Solid solidParWithoutOpening = part.getSolid(false, Transform.Identity, false, true).Solid;

                // Subtracting the part with the element from the part without it leaves the volume
                // the element removed, for example the void of an opening.
                returnSolid = BooleanOperationsUtils.ExecuteBooleanOperation(
                    solidParWithoutOpening,
                    solidPart,
                    BooleanOperationsType.Difference);

                tr.rollback();
            }
            return returnSolid;

        }



        public static List<ItFace> allFaces(this Element element,bool computeReferences = true)
        {
            // Faces are collected in model coordinates from every solid of the element.
            List<ItSolid> solidList = ItSolid.getSolids(element, ItGeMatrix3d.kIdentity, computeReferences);
            return solidList.allFaces();
        }

        /// <summary>
        /// Element is frozen for updates if it referenced
        /// in a Revit assembly and it is not a shell type
        /// </summary>
        public static bool isFrozenForUpdate(this Element elem)
        {
            // Shell products are always reported as frozen, before any assembly check.
            if (productType(elem) == ProductType.Shell )
            {
                return true;
            }
            // An assembly is checked directly; any other element is checked through the assembly
            // it belongs to.
            AssemblyInstance assINst = elem as AssemblyInstance;
            if (assINst.isNull())
            {
                assINst = elem.getAssembly();
            }

            // Only an assembly whose locked parameter reads 0 unfreezes the element; no assembly,
            // a missing parameter or any other value gives true.
            if (assINst.isNotNull())
            {
                Parameter paramAssemblyLocked = assINst.get_Parameter(BuiltInParameter.ASSEMBLY_VIEW_ASSEMBLY_LOCKED);
                if (paramAssemblyLocked.isNotNull()
                    && paramAssemblyLocked.AsInteger() == 0)
                {
                    return false;
                }
            }
            return true;
        }
    }
}
