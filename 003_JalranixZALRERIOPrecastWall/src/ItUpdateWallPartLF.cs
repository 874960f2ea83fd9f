using Jalranix.ZALRERIO.Config;
using Jalranix.ZALRERIO.Geometry;
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Jalranix.ZALRERIO.PrecastWall
{
    ///
    /// <summary>
    /// Updating the parts of Light Framed walls.
    /// </summary>
    ///

    public class ItUpdateWallPartLF : ItUpdateWallPart
    {
        #region Properties

        /// <summary>
        /// Extended data of the part being processed, taken from elemInfo.data in createGaps.
        /// createGaps writes the computed gapStart and gapEnd into this object and saves it back
        /// onto the part, so later overlap searches on the same part read those values.
        /// </summary>
        ItWallElementLF wallElemLF { get; set; }
        protected Wall wall { get; set; }
        /// <summary>
        /// Part currently being processed, set by createGaps, updateNewElement,
        /// updateModifiedElement and determineNeighbours. Several helpers use this property instead
        /// of a parameter: createConnections, GenerateZValue, isFaceOfOpening, createAssembly and
        /// addAssembliesForPositioning. They therefore always work on whichever part the last entry
        /// point stored.
        /// </summary>
        protected RevitElement<Part> part { get; set; }
        public ConnectionPriority connectionTypeStart { get; set; }
        /// <summary>
        /// Connection priority at the wall end. It is the counterpart of connectionTypeStart and is
        /// used only for the last part of a layer.
        /// </summary>
        public ConnectionPriority connectionTypeEnd { get; set; }
        protected List<KeyValuePair<ItGeLineSeg3d, bool>> arrayNeighbor { get; set; }

        /// <summary>
        /// Gap depth applied to the bottom face of parts that sit on the wall floor line. Only a
        /// value greater than zero creates a gap, so a zero leaves bottom faces unchanged.
        /// </summary>
        protected double gapInHeight { get; set; }
        /// <summary>
        /// Gap width between parts along the wall. It sets the face offsets in createGapsOnEdge and
        /// the stored gapStart/gapEnd. It also widens the search and merge tolerance, which is 0.03
        /// m plus this value, in GetAllNeigborParts and mergeEdgesForTConnection.
        /// </summary>
        protected double gapInWidth { get; set; }

        /// <summary>
        /// Localised display names of the two shared parameters. They only appear in the exception
        /// message that the numeric setParameter throws when the parameter is read-only.
        /// </summary>
        private static string _HeightOfInstanceParamName = RalraNia.Localisation.Localise("HeightOfInstanceParamName");

        private static string _LengthOutsideParamName = RalraNia.Localisation.Localise("LengthOutsideParamName");

        #endregion

        #region Create and Initialise Methods

        /// <summary>
        /// Forwards the document and product type to the base class and does nothing else. All
        /// other state is filled in by the entry points before use.
        /// </summary>
        public ItUpdateWallPartLF(Document doc, ProductType productType) : base(doc, productType){}

        #endregion

        #region create Gaps

        /// <summary>
        /// Create Gaps for along wall edges from part and wall.
        /// </summary>
        ///
        /// <param name="wall"> wall for search gapInHeight in wall Layer Structure</param>
        /// <param name="part"> part at wall for create gaps on top, bottom, start and end </param>

        protected void createGapsOnEdge(Wall wall, Part part)
        {
            // These are defaults only: positionPart overwrites all five flags through its out
            // parameters before any of them is read.
            bool bPartAtWallStart = false;
            bool bPartAtWallEnd = false;
            bool bPartAtWallFloorLine = false;
            bool bFirstPartInLayer = false;
            bool bLastPartInLayer = false;

            // Classifies the part within the wall using a tolerance of 0.05 m converted to feet.
            // Only the floor-line test uses that tolerance; the start, end and layer flags use the
            // exact comparison helpers on extents.
            positionPart(wall, new RevitElement<Part>(part), out bPartAtWallStart, out bPartAtWallEnd, out bPartAtWallFloorLine, out bFirstPartInLayer, out bLastPartInLayer, 0.05.MeterToFeet());

            // The start face is offset only on the first part of its layer. Use_corner_connection
            // always applies the full gap, Use_profil_connection applies it only when the part
            // does not reach the wall start, and Cut_half_of_profil_with_wall_to_cut applies half.
            // The offset is negative, so the face moves inward: with gapInWidth 0.02, the half
            // case sets -0.01.
            if (bFirstPartInLayer && gapInWidth.Gt(0.0))
            {
                if (connectionTypeStart == ConnectionPriority.Use_corner_connection || connectionTypeStart == ConnectionPriority.Use_profil_connection && !bPartAtWallStart)
                {
                    createGapsOnEdge(new RevitElement<Part>(part), -ItGeVector3d.kXAxis, -gapInWidth, Position.Start);
                }
                else if (connectionTypeStart == ConnectionPriority.Cut_half_of_profil_with_wall_to_cut)
                {
                    createGapsOnEdge(new RevitElement<Part>(part), -ItGeVector3d.kXAxis, -gapInWidth / 2.0, Position.Start);
                }
            }

            // Mirror of the start case for the last part in its layer, using the +X face at the
            // wall end and connectionTypeEnd.
            if (bLastPartInLayer && gapInWidth.Gt(0.0))
            {
                if (connectionTypeEnd == ConnectionPriority.Use_corner_connection || connectionTypeEnd == ConnectionPriority.Use_profil_connection && !bPartAtWallEnd)
                {
                    createGapsOnEdge(new RevitElement<Part>(part), ItGeVector3d.kXAxis, -gapInWidth, Position.End);
                }
                else if (connectionTypeEnd == ConnectionPriority.Cut_half_of_profil_with_wall_to_cut)
                {
                    createGapsOnEdge(new RevitElement<Part>(part), ItGeVector3d.kXAxis, -gapInWidth / 2.0, Position.End);
                }
            }

            // The bottom gap is applied only when the part sits on the wall floor line. This
            // method has no matching top gap.
            if (bPartAtWallFloorLine && gapInHeight.Gt(0.0))
            {
                createGapsOnEdge(new RevitElement<Part>(part), -ItGeVector3d.kZAxis, -gapInHeight, Position.Bottom);
            }
        }

        /// <summary>
        /// Sets the face offset for one side of the part. Faces are first looked up by Position.
        /// Only when that returns none does the method fall back to the face whose normal matches
        /// normalToFace, then to the planar face with the largest positive cosine to it. A face
        /// that belongs to a wall opening is left alone. The document is regenerated after the
        /// offsets are set, so later geometry queries see them.
        /// </summary>
        protected void createGapsOnEdge(RevitElement<Part> part, ItGeVector3d normalToFace, double dGap, Position pos)
        {
            // Null or invalid parts are skipped silently; the caller gets no signal that no gap
            // was made.
            if (part.isNull() || part.IsInvalid())
            {
                return;
            }

            // The solid is taken with the part's ecs transform. Its faces carry both local and
            // world normals, and the fallback search below compares LocalNormal with the axis
            // vectors the callers pass (-X, +X, -Z).
            ItSolid solidPart = part.getSolid(false, part.ecs().asTransform(), true, true);

            if (solidPart.isNull())
            {
                return;
            }

            // Helper to apply gap to a face
            Action<Autodesk.Revit.DB.Face> applyGapToFace = revitFace =>
            {
                // Only faces that Revit allows to offset are changed. An offset that already
                // equals dGap is left as it is, so running the pass again with the same gap
                // changes nothing. A different non-zero offset is reset before the new value is
                // set.
                if (revitFace != null && part.Element.CanOffsetFace(revitFace))
                {
                    // The comparisons use the tolerant Ne helper, so tiny floating differences
                    // from an earlier run do not trigger a reset.
                    double currentOffset = part.Element.GetFaceOffset(revitFace);
                    if (currentOffset.Ne(dGap))
                    {
                        if (currentOffset.Ne(0.0))
                        {
                            part.Element.ResetFaceOffset(revitFace);
                        }
                        part.Element.SetFaceOffset(revitFace, dGap);
                    }
                }
            };

            // The lookup by Position (Start, End, Bottom) is preferred. When it finds faces, all
            // of them get the gap and the normal-based search below is skipped.
            List<ItFace> faces = solidPart.getFaces(pos);

            if (faces != null && faces.Count > 0)
            {
                foreach (ItFace face in faces)
                {
                    Autodesk.Revit.DB.Face revitFace = face.FaceForRevitFunctions;
                    applyGapToFace(revitFace);
                }
                // One regenerate after all faces are offset, rather than one per face.
                part.Document.Regenerate();
                return;
            }

            //check if normalToFace is a Axis

            ItFace foundFace = solidPart.findFace(normalToFace);

            // No face matched the normal directly, so the planar face most aligned with
            // normalToFace is taken. maxCosAngle starts at 0, so faces at 90° or more from the
            // vector are never chosen and foundFace can stay null. Example: faces with cosines 0.3
            // and 0.95 to -X give the 0.95 face.
            if (foundFace == null)
            {
                double maxCosAngle = 0;

                // Non-planar faces are ignored, because only planar faces have a single normal to
                // compare.
                for (Int32 iface = 0; iface < solidPart.Faces.Count; iface++)
                {
                    ItFace itTestFace = solidPart.Faces[iface];

                    if (itTestFace.IsPlanar)
                    {
                        double cosAngle = itTestFace.LocalNormal.dotProduct(normalToFace);

                        if (cosAngle.Gt(maxCosAngle))
                        {
                            maxCosAngle = cosAngle;
                            foundFace = itTestFace;
                        }
                    }
                }
            }
            
            // isFaceOfOpening returns false for null, so a missing face passes this test and is
            // caught by the null check below.
            if (isFaceOfOpening(foundFace))
            {
                return;
            }

            if (foundFace != null)
            {
                Autodesk.Revit.DB.Face revitFace = foundFace.FaceForRevitFunctions;
                applyGapToFace(revitFace);
                part.Document.Regenerate();
            }
        }

        /// <summary>
        /// Locates a part within its wall by comparing extents in the wall's coordinate system. The
        /// part's local extents, and those of every other associated part with positive volume that
        /// is not excluded, are mapped through that part's ecs and the wall's inverse. Start/End
        /// become false when any part reaches further in -X/+X. First/Last in layer become false
        /// only for parts with the same Y range that lie further out. The floor-line flag uses
        /// dTolerance on the minimum Z.
        /// </summary>
        protected void positionPart(Wall wall, RevitElement<Part> part, out bool bPartAtWallStart, out bool bPartAtWallEnd, out bool bPartAtWallFloorLine, out bool bFirstPartInLayer, out bool bLastPartInLayer, double dTolerance)
        {
            // it safe to set all to true
            bPartAtWallStart = true;
            bPartAtWallEnd = true;
            bPartAtWallFloorLine = true;
            bFirstPartInLayer = true;
            bLastPartInLayer = true;

            // get extends of part
            ItGeBoundBlock3d extentsPart = part.getLocalExtents();

            // ecsPart maps part-local points to world, and inv maps world to wall-local.
            ItGeMatrix3d ecsPart = part.ecs();
            ItGeMatrix3d inv = wall.ecsInverse();

            // inv * ecsPart maps part-local extents into wall-local ones. The code below treats X
            // as the run of the wall, Y as the layer position and Z as height.
            extentsPart.transformBy(inv * ecsPart);

            // get extends of wall for floorline
            ItGeBoundBlock3d extentsWall = wall.getLocalExtents();

            // Example: wall minimum z 0.0 and part minimum z 0.03 m; with the 0.05 m tolerance the
            // part counts as being on the floor line.
            bPartAtWallFloorLine = Math.Abs(extentsWall.minPoint.z - extentsPart.minPoint.z).Le(dTolerance);

            // analyse all other parts of wall
            ICollection<ElementId> partIds = PartUtils.GetAssociatedParts(wall.Document, wall.Id, true, true);

            // The loop also meets the part itself. Its extents equal the reference, so the strict
            // Lt/Gt tests leave all flags unchanged for it.
            foreach (ElementId itPartId in partIds)
            {
                // The cast works through the conversion from Part that RevitElement provides; a
                // non-Part element becomes null and is skipped below.
                RevitElement<Autodesk.Revit.DB.Part> itPart = (RevitElement<Autodesk.Revit.DB.Part>)(wall.Document.GetElement(itPartId) as Part);

                // Parts with zero volume or flagged Excluded are ignored, so they cannot hide a
                // part's position at the wall start or end.
                if (itPart == null || itPart.volume().Le(0.0) || itPart.Element.Excluded)
                {
                    continue;
                }

                ItGeMatrix3d ecsItPart = itPart.ecs();
                ItGeBoundBlock3d extentsItPart = itPart.getLocalExtents();
                extentsItPart.transformBy(inv * ecsItPart);

                // Any part, whatever its layer, that starts further along -X means this part does
                // not reach the wall start.
                if (extentsItPart.minPoint.x.Lt(extentsPart.minPoint.x))
                {
                    bPartAtWallStart = false;
                }

                if (extentsItPart.maxPoint.x.Gt(extentsPart.maxPoint.x))
                {
                    bPartAtWallEnd = false;
                }

                // An equal Y range on both sides marks a part of the same layer. Only these decide
                // first/last in layer, while any part at all decides wall start/end.
                if (extentsItPart.minPoint.y.Eq(extentsPart.minPoint.y) && extentsItPart.maxPoint.y.Eq(extentsPart.maxPoint.y))
                {
                    if (extentsItPart.minPoint.x.Lt(extentsPart.minPoint.x))
                    {
                        bFirstPartInLayer = false;
                    }

                    if (extentsItPart.maxPoint.x.Gt(extentsPart.maxPoint.x))
                    {
                        bLastPartInLayer = false;
                    }

                }
            }
        }

        #endregion

        #region Update Methods

        #region Private methods

        #region Connections methods

        /// <summary>
        /// Maps a connection priority to the gap for a part at one wall end; bPlacingPart receives
        /// whether the part reaches that wall end. Example with gapInWidth 0.02:
        /// Use_corner_connection gives 0.02, and Use_profil_connection gives 0.02 when the part
        /// does not reach the end and 0.0 when it does. Cut_half_of_profil_with_wall_to_cut gives
        /// 0.01, and any other priority gives 0.0.
        /// </summary>
        private double getGapForConnectionType(ConnectionPriority connType, bool bPlacingPart)
        {

            // The logic matches the face offsets chosen in createGapsOnEdge, so the stored gap
            // agrees with the geometry that was actually offset.
            switch(connType)
            {
                case ConnectionPriority.Use_corner_connection:
                    return gapInWidth;
                case ConnectionPriority.Use_profil_connection:
                    if (!bPlacingPart)
                        return gapInWidth;
                    break;
                case ConnectionPriority.Cut_half_of_profil_with_wall_to_cut:
                    return gapInWidth/2.0;
            }
            return 0.0;
        }
        
        // Gap sizes at T-connections
        protected double calculateGapWidth(Wall wall, Part part, bool bAtStart)
        {
            // Works out the gap to store for one end of a new part. Ends that are not first or
            // last in their layer share a joint with a neighbour, so they take half of gapInWidth.
            // The outermost ends follow the connection priority through getGapForConnectionType.
            // Example: gapInWidth 0.02 at an inner joint gives 0.01.
            bool bPartAtWallStart, bPartAtWallEnd, bPartAtWallFloorLine, bFirstPartInLayer, bLastPartInLayer;

            positionPart(wall, new RevitElement<Part>(part), out bPartAtWallStart, out bPartAtWallEnd, out bPartAtWallFloorLine, out bFirstPartInLayer, out bLastPartInLayer, 0.05.MeterToFeet());

            if (bAtStart)
            {
                if(bFirstPartInLayer)
                {
                    return getGapForConnectionType(connectionTypeStart, bPartAtWallStart);
                }
            }
            else
            {
                if(bLastPartInLayer)
                {
                    return getGapForConnectionType(connectionTypeEnd, bPartAtWallEnd);
                }
            }

            // Falling to double gap
            return gapInWidth / 2.0;
        }

        /// <summary>
        /// Collects, for one part, the planar faces that already host a family instance carrying
        /// ItConnectionData, each paired with the connection edge stored in that data. Instances
        /// are skipped when they are hosted elsewhere, have no data, have a host face that does not
        /// resolve to this part or to a planar face, or lack edge points. When several instances
        /// sit on one face, only the first edge is kept.
        /// </summary>
        private Dictionary<Autodesk.Revit.DB.Face, ItGeLineSeg3d> getFacesWithConnections(Part partToProcess, List<FamilyInstance> elements)
        {
            Dictionary<Autodesk.Revit.DB.Face, ItGeLineSeg3d> facesWithConnections = new Dictionary<Autodesk.Revit.DB.Face, ItGeLineSeg3d>();

            // Returns an empty dictionary for a null part or no instances, so callers can test the
            // result with none() alone.
            if (partToProcess == null || elements.none())
            {
                return facesWithConnections;
            }

            // A first, cheap filter by host id; the host face is checked more precisely below.
            IEnumerable<FamilyInstance> elementsToCheck = elements.Where(elem => elem.getHostId() == partToProcess.Id);

            foreach (FamilyInstance elem in elementsToCheck)
            {
                // Only instances that carry ItConnectionData under ItBase.guid count as existing
                // connections.
                ItConnectionData connectionData = elem.load<ItConnectionData>(ItBase.guid);

                if (connectionData == null)
                {
                    continue;
                }

                Reference referenceHostFace = elem.HostFace;

                // The face reference is resolved again to confirm it points into this part before
                // its geometry is read from it.
                Element elemHostElem = part.Document.GetElement(referenceHostFace);

                if (elemHostElem.Id != partToProcess.Id)
                {
                    continue;
                }

                // The as-cast to PlanarFace makes curved host faces come back as null, and they
                // are skipped.
                Autodesk.Revit.DB.Face hostFace = partToProcess.GetGeometryObjectFromReference(referenceHostFace) as PlanarFace;

                if (hostFace == null)
                {
                    continue;
                }

                // The stored start and end points of the connection edge become the segment that
                // EdgeShouldBeRemoved later compares with new edges.
                ItGePoint3d startPoint = connectionData.StartPointConnEdge;
                ItGePoint3d endPoint = connectionData.EndPointConnEdge;

                if (startPoint == null || endPoint == null)
                {
                    continue;
                }

                ItGeLineSeg3d edge = new ItGeLineSeg3d(startPoint, endPoint);

                // The first edge per face wins; later instances on the same face do not replace
                // it.
                if (!facesWithConnections.ContainsKey(hostFace))
                {
                    facesWithConnections.Add(hostFace, edge);
                }
            }

            return facesWithConnections;
        }

        /// <summary>
        /// Finds candidate neighbour parts with a bounding-box query around the part. The box grows
        /// horizontally by 0.03 m plus gapInWidth, so parts across a gap are found. It shrinks
        /// vertically by minProfileHeightForChords except where the part reaches the wall bottom or
        /// top. Returns null when the resulting outline is empty; the part itself is included, and
        /// callers skip it by id.
        /// </summary>
        private IList<Element> GetAllNeigborParts(Part part)
        {
            // Optional configured minimum height from the splitting settings. When the node is
            // missing the value stays 0, and only the computed value below counts.
            ItCfgNode cfgOverlappingHeight = ItConfig.getSplittingNode(part.Document, part.productType(), "OverlappingHeightProfile");

            double minHeightForChordsFromCfg = 0.0;
            if (cfgOverlappingHeight != null)
            {
                minHeightForChordsFromCfg = cfgOverlappingHeight.value.asDoubleCfg();
            }


            // World-aligned bounding boxes, so the query box is axis-aligned in world X and Y
            // whatever the wall direction.
            BoundingBoxXYZ partBbox = part.get_BoundingBox(null);
            BoundingBoxXYZ wallBbox = wall.get_BoundingBox(null);
            // Horizontal growth equals the T-merge tolerance used in mergeEdgesForTConnection, so
            // the neighbours found and the edges merged use the same reach.
            double extendBy = 0.03.MeterToFeet() + gapInWidth;
            // The vertical shrink is the larger of the configured minimum and min(0.2 m, 0.49 ×
            // part height). Example: a 3 m part gives min(0.2, 1.47) = 0.2 m, and a 0.3 m part
            // gives 0.147 m. Shrinking both ends by 0.49 of the height still leaves 2% of it, so
            // this term alone cannot invert the box.
            double minProfileHeightForChords = Math.Max(minHeightForChordsFromCfg, Math.Min(0.2.MeterToFeet(), 0.49 * (partBbox.Max.Z - partBbox.Min.Z)));

            // The bottom bound stays at the part's own bottom when it coincides with the wall
            // bottom, so parts on the floor line still find neighbours down there. The top bound
            // in the next line works the same way at the wall top.
            XYZ maxPoint = new XYZ(partBbox.Min.X - extendBy, partBbox.Min.Y - extendBy, partBbox.Min.Z.Eq(wallBbox.Min.Z) ? partBbox.Min.Z : partBbox.Min.Z + minProfileHeightForChords);
            XYZ minPoint = new XYZ(partBbox.Max.X + extendBy, partBbox.Max.Y + extendBy, partBbox.Max.Z.Eq(wallBbox.Max.Z) ? partBbox.Max.Z : partBbox.Max.Z - minProfileHeightForChords);

            Outline boundingBoxExtended = new Outline(maxPoint, minPoint);

            // An empty outline would make the filter meaningless, so null is returned and the
            // callers stop their search.
            if (boundingBoxExtended.isNull() || boundingBoxExtended.IsEmpty)
            {
                return null;
            }

            // The Part class filter is combined with the box intersection test, so only Part
            // elements are returned.
            BoundingBoxIntersectsFilter bfilter = new BoundingBoxIntersectsFilter(boundingBoxExtended);
            ElementClassFilter cfilter = new ElementClassFilter(typeof(Autodesk.Revit.DB.Part));
            LogicalAndFilter allFilter = new LogicalAndFilter(cfilter, bfilter);

            FilteredElementCollector fCollector = new FilteredElementCollector(part.Document);
            IList<Element> wantedElements = fCollector.WherePasses(allFilter).ToElements();
            return wantedElements;
        }

        /// <summary>
        /// Builds ItConnectionEdge entries for every stretch where an edge of this part overlaps,
        /// in plan, an edge of a neighbouring load-bearing part. Each edge is first moved by the
        /// part's stored gap (correctPartSegment), so parts separated by a gap still meet. The
        /// overlap found is then shifted back by the same amount, so the stored edge lies on the
        /// real geometry. findFace supplies the face and height range on both parts, and only pairs
        /// where both lookups succeed are added.
        /// </summary>
        protected bool searchOverlappingEdges(RevitElement<Part> part, ItWallElement partData, List<Tuple<string, string>> listConnections, ref List<ItConnectionEdge> edges)
        {
            // Anchor-plate mode is on when the CastInPlates node names a family other than the
            // localised no-selection entry. In that mode findFace uses the oblique-edge rules.
            bool bCreateAnchorPlate = false;

            // is AnchorPlate existing
            ItConfig config = new ItConfig(this.doc);
            ItXmlConfig outputConfig = config.GetOrCreate();
            ItCfgNode undoCfgNode = outputConfig.rootNode;
            // The node path is built from the product's base path plus
            // Element/Connections/CastInPlates, so each product type has its own setting.
            ItCfgNode nodeConnections = undoCfgNode[ItConfig.getBasePathForProduct(this.productType) + ItConfig.formatConfigNodePath("Element", "Connections", "CastInPlates")];

            if (nodeConnections != null)
            {
                string sFamilyName = nodeConnections["FamilyName"].value;
                string sFamilyType = nodeConnections["FamilyType"].value;
                if (sFamilyName != null && sFamilyName.Length > 0 && sFamilyName != RalraNia.Localisation.Localise("cfgNoSelection"))
                {
                    bCreateAnchorPlate = true;
                }
            }

            // consider VECTORS of edges pointing in inward direction
            ItGeVector3d normal = -part.normal();
            // ecs maps part-local to world. inv is its inverse, used to bring an overlap back into
            // local X for the gap correction.
            ItGeMatrix3d ecs = part.ecs();
            ItSolid solid = part.getSolid(false, ecs.asTransform(), false, false);
            ItGeBoundBlock3d extents = solid.getLocalExtents();
            ItGeMatrix3d inv = ecs.inverse();

            // Candidates come from the bounding-box query. Null means the query box was empty, and
            // the whole search then reports failure.
            IList<Element> wantedElements = GetAllNeigborParts(part);

            if (wantedElements.isNull())
            {
                return false;
            }

            // iterate over all part Layers
            foreach (Element itAllPartElem in wantedElements)
            {
                // Non-Part elements become null through the cast and are skipped with the part
                // itself.
                RevitElement<Part> elemNeighbor = (RevitElement<Part>)(itAllPartElem as Part);

                if (elemNeighbor == null || elemNeighbor.Id == part.Id)
                {
                    continue;
                }

                // Only load-bearing neighbours are ever paired with this part.
                if (!elemNeighbor.isLoadBearingLayer())
                {
                    continue;
                }

                // Neighbours without ItWallElement data are skipped, because their gapStart and
                // gapEnd are needed for the edge correction.
                ItBase itDataAllPart = elemNeighbor.load<ItBase>(ItBase.guid);
                ItWallElement partAllData = itDataAllPart as ItWallElement;
                if (partAllData == null)
                {
                    continue;
                }

                // Connection already handled. No need to check again with parts in between.
                if (connectionsCreated(listConnections, part, elemNeighbor))
                {
                    continue;
                }

                Wall wallPartAll = elemNeighbor.getMainElement() as Wall;      // necessary for mountings 

                ItGeMatrix3d ecsPartAll = elemNeighbor.ecs();

                ItSolid solidPartAll = elemNeighbor.getSolid(false, ecsPartAll.asTransform(), false, false);

                // Neighbours without a solid or extents are skipped rather than failing the whole
                // search.
                if (solidPartAll.isNull())
                {
                    continue;
                }

                ItGeBoundBlock3d extentsPartAll = solidPartAll.getLocalExtents();
                if (extentsPartAll.isNull())
                {
                    continue;
                }

                // invAll brings the neighbour's overlap back into the neighbour's local X for its
                // own gap correction.
                ItGeMatrix3d invAll = ecsPartAll.inverse();

                // check all edges of all possible faces of both solids
                for (Int32 ifaceShorter = 0; ifaceShorter < solid.Faces.Count; ifaceShorter++)
                {
                    // The outer loops walk every planar face of this part whose local normal has a
                    // negative dot product with normal (the negated part normal), and every edge
                    // of those faces.
                    ItFace itLocalTestFace = solid.Faces[ifaceShorter];

                    if (!itLocalTestFace.IsPlanar)
                    {
                        continue;
                    }

                    // The test is !Ge(0), so the cosine must be below zero beyond the tolerance;
                    // faces perpendicular to the normal are excluded as well.
                    double cosAngle = itLocalTestFace.LocalNormal.dotProduct(normal);

                    if (!cosAngle.Ge(0.0))
                    {
                        for (Int32 iOuters = 0; iOuters < itLocalTestFace.EdgeArrays.Count; iOuters++)
                        {
                            ItEdgeArray itEdgeArray = itLocalTestFace.EdgeArrays[iOuters];

                            for (Int32 iEdges = 0; iEdges < itEdgeArray.Edges.Count; iEdges++)
                            {
                                ItEdge itEdge = itEdgeArray.Edges[iEdges];

                                ReadOnlyCollection<ItGePoint3d> points = itEdge.LocalPoints;

                                // Only the first two points of each edge are used, so a curved
                                // edge is treated as the chord between them.
                                if (points.Count < 2)
                                {
                                    continue;
                                }

                                // These point objects come straight from LocalPoints; the segments
                                // built from them are what the code changes below.
                                ItGePoint3d pnt1 = points[0];
                                ItGePoint3d pnt2 = points[1];

                                ItGeLineSeg3d lineLocalTestEdge = new ItGeLineSeg3d(pnt1, pnt2);
                                // An uncorrected copy is kept for findFace, which matches against
                                // the solid's real local edges.
                                ItGeLineSeg3d lineLocalTestEdgeSave = new ItGeLineSeg3d(lineLocalTestEdge);

                                // Moves the edge by the part's start or end gap when it lies on
                                // the part's min or max X. The returned shift is undone on the
                                // overlap below.
                                double dgapLocalTestShift = correctPartSegment(ref lineLocalTestEdge, partData.gapStart, partData.gapEnd, extents);

                                // output edge info
                                lineLocalTestEdge.transformBy(ecs);


                                // The inner loops repeat the same face and edge filter on the
                                // neighbour's solid, using this part's normal vector for both.
                                for (Int32 ifaceLonger = 0; ifaceLonger < solidPartAll.Faces.Count; ifaceLonger++)
                                {
                                    ItFace itTestFaceLonger = solidPartAll.Faces[ifaceLonger];

                                    if (!itTestFaceLonger.IsPlanar)
                                    {
                                        continue;
                                    }

                                    double cosAngleAll = itTestFaceLonger.LocalNormal.dotProduct(normal);

                                    // The same sign rule as above, so both sides contribute faces
                                    // oriented the same way relative to this part's normal.
                                    if (!cosAngleAll.Ge(0.0))
                                    {
                                        for (Int32 ioutersAll = 0; ioutersAll < itTestFaceLonger.EdgeArrays.Count; ioutersAll++)
                                        {
                                            ItEdgeArray itEdgeArrayAll = itTestFaceLonger.EdgeArrays[ioutersAll];

                                            for (Int32 iEdgesAll = 0; iEdgesAll < itEdgeArrayAll.Edges.Count; iEdgesAll++)
                                            {
                                                ItEdge itEdgeAll = itEdgeArrayAll.Edges[iEdgesAll];

                                                ReadOnlyCollection<ItGePoint3d> pointsAll = itEdgeAll.LocalPoints;

                                                if (pointsAll.Count < 2)
                                                {
                                                    continue;
                                                }

                                                ItGePoint3d pntAll1 = pointsAll[0];
                                                ItGePoint3d pntAll2 = pointsAll[1];

                                                // This is the neighbour's counterpart of
                                                // lineLocalTestEdge; the next line keeps an
                                                // uncorrected copy for findFace.
                                                ItGeLineSeg3d lineEdgeAll = new ItGeLineSeg3d(pntAll1, pntAll2);
                                                ItGeLineSeg3d lineEdgeAllSave = new ItGeLineSeg3d(lineEdgeAll);

                                                // correct the physical edge in the same way, that will be applied at the later insertion of the physical mounting part
                                                double dgapLocalTestAllShift = correctPartSegment(ref lineEdgeAll, partAllData.gapStart, partAllData.gapEnd, extentsPartAll);

                                                // output edge info
                                                lineEdgeAll.transformBy(ecsPartAll);

                                                ItGeLineSeg3d sectionOfLine1;
                                                ItGeLineSeg3d sectionOfLine2;

                                                // overlap2D compares the world edges in plan only.
                                                // sectionOfLine1 and sectionOfLine2 are the
                                                // overlapping pieces on this edge and on the
                                                // neighbour edge.
                                                if (!lineLocalTestEdge.overlap2D(lineEdgeAll, out sectionOfLine1, out sectionOfLine2))
                                                {
                                                    continue;
                                                }
                                                    

                                                ///////// create connection edge
                                                // add Part
                                                ItGeLineSeg3d sectionOfLine = new ItGeLineSeg3d(sectionOfLine1);
                                                // Undo the gap shift: go to local coordinates,
                                                // subtract the shift from X, return to world.
                                                // Example: an edge at the start with gapStart 0.05
                                                // was moved by -0.05 and -0.05 was returned, so
                                                // subtracting it moves the overlap +0.05 back onto
                                                // the part face.
                                                sectionOfLine.transformBy(inv);
                                                // Only X is changed, because correctPartSegment only
                                                // moves edges along local X.
                                                ItGePoint3d startPoint = sectionOfLine.startPoint;
                                                ItGePoint3d endPoint = sectionOfLine.endPoint;
                                                startPoint.x -= dgapLocalTestShift;
                                                endPoint.x -= dgapLocalTestShift;
                                                sectionOfLine.set(startPoint, endPoint);
                                                sectionOfLine.transformBy(ecs);

                                                // add AllPart
                                                ItGeLineSeg3d sectionOfLine2Transformed = new ItGeLineSeg3d(sectionOfLine2);
                                                // The same undo for the neighbour's piece, in the
                                                // neighbour's own coordinates with its own shift.
                                                sectionOfLine2Transformed.transformBy(invAll);
                                                startPoint = sectionOfLine2Transformed.startPoint;
                                                endPoint = sectionOfLine2Transformed.endPoint;
                                                startPoint.x -= dgapLocalTestAllShift;
                                                endPoint.x -= dgapLocalTestAllShift;
                                                sectionOfLine2Transformed.set(startPoint, endPoint);
                                                sectionOfLine2Transformed.transformBy(ecsPartAll);

                                                // add IntersectionEdgeData
                                                ItConnectionEdge edge = new ItConnectionEdge(sectionOfLine1, part, elemNeighbor);
                                                // The constructor receives the overlap of the
                                                // gap-moved edges. edge and edgeNeighbor receive
                                                // each part's piece moved back onto its own
                                                // geometry, and later family placement uses those
                                                // two.
                                                edge.edge = sectionOfLine;
                                                edge.edgeNeighbor = sectionOfLine2Transformed;

                                                // find the Part faces and Neighbor

                                                ItFace solidTestFace;
                                                double edgeLocalTestStartHeight;
                                                double edgeLocalTestEndHeight;
                                                // findFace receives the uncorrected local edge in
                                                // plan (x, y), so it can match the solid's own face
                                                // edges.
                                                ItGeLineSeg2d edgeLocalTest = new ItGeLineSeg2d(new ItGePoint2d(lineLocalTestEdgeSave.startPoint.x, lineLocalTestEdgeSave.startPoint.y), new ItGePoint2d(lineLocalTestEdgeSave.endPoint.x, lineLocalTestEdgeSave.endPoint.y));

                                                // Face and heights are looked up on this part first.
                                                // The neighbour is tried only when that succeeds,
                                                // and the edge is added only when both succeed.
                                                if (findFace(part, elemNeighbor, solid, edgeLocalTest, normal, bCreateAnchorPlate, out solidTestFace, out edgeLocalTestStartHeight, out edgeLocalTestEndHeight))
                                                {
                                                    // These values are what CreateNooses and
                                                    // CreateConnections later use to host families and
                                                    // size their height.
                                                    edge.face = solidTestFace;
                                                    edge.solid = solid;
                                                    edge.heightStart = edgeLocalTestStartHeight;
                                                    edge.heightEnd = edgeLocalTestEndHeight;

                                                    edgeLocalTest = new ItGeLineSeg2d(new ItGePoint2d(lineEdgeAllSave.startPoint.x, lineEdgeAllSave.startPoint.y), new ItGePoint2d(lineEdgeAllSave.endPoint.x, lineEdgeAllSave.endPoint.y));

                                                    // The roles are swapped for the neighbour side, so
                                                    // its corner type and heights are measured from the
                                                    // neighbour.
                                                    if (findFace(elemNeighbor, part, solidPartAll, edgeLocalTest, normal, bCreateAnchorPlate, out solidTestFace, out edgeLocalTestStartHeight, out edgeLocalTestEndHeight))
                                                    {
                                                        edge.faceNeighbor = solidTestFace;
                                                        edge.solidNeighbor = solidPartAll;
                                                        edge.heightStartNeighbor = edgeLocalTestStartHeight;
                                                        edge.heigthEndNeighbor = edgeLocalTestEndHeight;

                                                        edges.add(edge);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // Returns true even when no edge was found; false is reserved for a failed neighbour
            // query.
            return true;
        }

        //find the Face for Creation of the Connection in 3d space / Height
        protected bool findFace(RevitElement<Part> part, RevitElement<Part> neighborPart, ItSolid solid, ItGeLineSeg2d edge, ItGeVector3d viewDir, bool bAnchorPlate, out ItFace connectionFace, out double dStartAtHeight, out double dEndAtHeight)
        {
            // Looks for the face of the solid that carries the connection and returns its height
            // range. Only planar faces perpendicular to viewDir are tested. Normally a face
            // qualifies when one of its edges overlaps the plan edge. For an oblique edge in
            // anchor-plate mode it qualifies when its world normal points along the chosen wall
            // side-face normal and an edge endpoint lies on its edges. The first qualifying face
            // wins.
            connectionFace = null;
            dStartAtHeight = 0.0;
            dEndAtHeight = 0.0;

            //worldextents for Height of intersection
            ItGeBoundBlock3d worldbb = part.getWorldExtents(true);
            // Fallback heights come from the part's world extents. They are kept when the face's
            // points do not give a rising z range.
            dStartAtHeight = worldbb.minPoint.z;
            dEndAtHeight = worldbb.maxPoint.z;

            // The wall normal below only matters when both bEdgesAreOblique and bAnchorPlate are
            // true; otherwise the default is never compared.
            bool bEdgesAreOblique = edge.direction.isOblique();
            ItGeVector3d wallNormal = -ItGeVector3d.kYAxis;
            
            if (bEdgesAreOblique)  // create a second line from left wall at height 
            {
                // Points are taken into the part's local frame, so their X can be compared with
                // the edge, which is already local.
                ItGeMatrix3d ecsInverse = part.ecsInverse();
                // Midpoint of the part's start and end points, taken into local coordinates.
                // Comparing the edge midpoint's X with it tells on which half of the part the edge
                // lies, and that result is passed to cornerType as its start flag.
                ItGePoint3d pointCutBetweenWalls = (part.startPoint() + part.endPoint().asVector()) / 2.0;
                pointCutBetweenWalls.transformBy(ecsInverse);
                bool leftChord = edge.midPoint.x.Lt(pointCutBetweenWalls.x);
                // Parts without a host wall cannot supply side faces, so the search fails for
                // oblique edges.
                Wall partWall = part.getMainElement() as Wall;

                if (partWall == null)
                {
                    return false;
                }

                // cornerType decides which side face of the wall to use: Exterior for
                // left_wall_right_chord and Interior for right_wall_right_chord. A straight result
                // gets no side face, and the method returns false.
                CornerTypeWall cornerType = this.cornerType(part, neighborPart, leftChord);

                IList<Reference> faceReferences = null;
                if (cornerType == CornerTypeWall.left_wall_right_chord)
                {
                    faceReferences = HostObjectUtils.GetSideFaces(partWall, ShellLayerType.Exterior);
                }
                else if (cornerType == CornerTypeWall.right_wall_right_chord)
                {
                    faceReferences = HostObjectUtils.GetSideFaces(partWall, ShellLayerType.Interior);
                }

                // A wall without side faces of the requested kind ends the search with false.
                if (faceReferences == null || faceReferences.Count <= 0)
                {
                    return false;
                }
                // Only the first side face is used, and a non-planar one ends the search with
                // false.
                Reference firstFaceReference = faceReferences.FirstOrDefault();

                Autodesk.Revit.DB.Face referenceFace = partWall.GetGeometryObjectFromReference(firstFaceReference) as Autodesk.Revit.DB.Face;

                if (referenceFace == null || !(referenceFace is PlanarFace))
                {
                    return false;
                }

                PlanarFace referencePlanarFace = referenceFace as PlanarFace;

                // The normal of that planar side face becomes the direction that candidate faces
                // must share in anchor-plate mode.
                wallNormal = referencePlanarFace.normal().asVector();
            }

            // iterate over all faces
            for (Int32 iface = 0; iface < solid.Faces.Count; iface++)
            {
                // Faces are scanned in solid order, so when several faces qualify, the earliest
                // one is returned.
                ItFace itTestFace = solid.Faces[iface];

                if (!itTestFace.IsPlanar)
                {
                    continue;
                }

                double cosAngle = itTestFace.LocalNormal.dotProduct(viewDir);

                if (!cosAngle.Ne(0.0))   // can it ne 0.0 ? - this condition is necessary, we need the face that have the normal perpendicular to the viewDirection
                {
                    // In oblique anchor-plate mode only faces whose world normal runs along the
                    // side-face normal are kept. In every other case this test lets all faces
                    // through.
                    if (!(bEdgesAreOblique && bAnchorPlate && !itTestFace.WorldNormal.isCodirectionalTo(wallNormal)))
                    {
                        bool edgePntStartIsOnEdge = false;
                        bool edgePntEndIsOnEdge = false;
                        bool overlap = false;

                        // iterate over the edges
                        for (Int32 ioutersAll = 0; ioutersAll < itTestFace.EdgeArrays.Count; ioutersAll++)
                        {
                            ItEdgeArray itEdgeArrayAll = itTestFace.EdgeArrays[ioutersAll];

                            // iterate over one edge arrays
                            for (Int32 iEdgesAll = 0; iEdgesAll < itEdgeArrayAll.Edges.Count; iEdgesAll++)
                            {
                                ItEdge itEdgeAll = itEdgeArrayAll.Edges[iEdgesAll];

                                ReadOnlyCollection<ItGePoint3d> pointsAll = itEdgeAll.LocalPoints;

                                if (pointsAll.Count < 2)
                                {
                                    continue;
                                }

                                // Edge points are flattened to plan (x, y) to match the 2D search
                                // edge.
                                ItGePoint2d pntAll1 = new ItGePoint2d(pointsAll[0].x, pointsAll[0].y);
                                ItGePoint2d pntAll2 = new ItGePoint2d(pointsAll[1].x, pointsAll[1].y);

                                // Degenerate edges whose two plan points coincide would make an
                                // empty segment, so they are skipped.
                                if (pntAll1.isEqualTo(pntAll2))
                                {
                                    continue;
                                }

                                ItGeLineSeg2d lineEdgeAll = new ItGeLineSeg2d(pntAll1, pntAll2);

                                // In oblique anchor-plate mode a face qualifies if either endpoint
                                // of the search edge lies on any of its edges. The flags collect
                                // that over all edge arrays.
                                if (bEdgesAreOblique && bAnchorPlate)
                                {
                                    if (lineEdgeAll.isOn(edge.startPoint))
                                    {
                                        edgePntStartIsOnEdge = true;
                                    }
                                    if (lineEdgeAll.isOn(edge.endPoint))
                                    {
                                        edgePntEndIsOnEdge = true;
                                    }
                                }
                                else // or if the two edges overlaps we have found our face
                                {
                                    ItGeLinearEnt2d sectionOfLine;
                                    // In the normal mode any overlap of a face edge with the
                                    // search edge is enough.
                                    if (lineEdgeAll.overlap(edge, out sectionOfLine))
                                    {
                                        overlap = true;
                                        // Stops scanning the current edge array. Later arrays are
                                        // still scanned, but they cannot reset overlap.
                                        break;
                                    }
                                }
                            }
                        }
                        // Detection by overlap - parts are parallel
                        if ((!(bEdgesAreOblique && bAnchorPlate) && overlap) || (bEdgesAreOblique && bAnchorPlate && (edgePntStartIsOnEdge || edgePntEndIsOnEdge)))
                        {
                            // The height range comes from the lowest and highest local z among all
                            // points of the face, transformed by the part's ecs into world. When
                            // the two are equal or reversed, the fallback heights from the extents
                            // stay.
                            connectionFace = itTestFace;
                            ItGePoint3d startPoint = null;
                            ItGePoint3d endPoint = null;
                            foreach (ItEdgeArray itEdgeArrayAll in itTestFace.EdgeArrays)
                            {
                                foreach (ItEdge itEdgeAll in itEdgeArrayAll.Edges)
                                {
                                    foreach (ItGePoint3d itLocalPointAllEdge in itEdgeAll.LocalPoints)
                                    {
                                        if (startPoint == null)
                                        {
                                            startPoint = new ItGePoint3d(itLocalPointAllEdge);
                                        }
                                        else if (itLocalPointAllEdge.z.Lt(startPoint.z))
                                        {
                                            startPoint = new ItGePoint3d(itLocalPointAllEdge);
                                        }

                                        if (endPoint == null)
                                        {
                                            endPoint = new ItGePoint3d(itLocalPointAllEdge);
                                        }
                                        else if (itLocalPointAllEdge.z.Gt(endPoint.z))
                                        {
                                            endPoint = new ItGePoint3d(itLocalPointAllEdge);
                                        }
                                    }
                                }
                            }

                            // A face with no points, or with a flat z range, keeps the extents
                            // heights and still counts as found.
                            if (startPoint != null && endPoint != null && startPoint.z.Lt(endPoint.z))
                            {
                                ItGeMatrix3d transformFromWorld = part.ecs();

                                startPoint.transformBy(transformFromWorld);
                                endPoint.transformBy(transformFromWorld);

                                dStartAtHeight = startPoint.z;
                                dEndAtHeight = endPoint.z;
                            }

                            // Returns true for the first qualifying face, even when the heights
                            // fell back to the extents.
                            return true;
                        }
                    }

                }
            }
            return false;
        }

        //finding first overlapping face and calculate the shift in local position
        protected double correctPartSegment(ref ItGeLineSeg3d line, double dGapAtStart, double dGapAtEnd, ItGeBoundBlock3d extentsPart)
        {
            // Moves an edge that sits on the part's min or max X outward by the start or end gap
            // and returns the signed shift. Other edges stay put and return 0, and edges running
            // along X are never moved. The gap is divided by the cosine of the edge's angle to Y,
            // so a slanted end edge moves far enough in X to cover the gap measured square to it.
            // Example: gapStart 0.05 on an edge 60° from Y gives 0.05 / 0.5 = 0.1, moved by -0.1.
            if (line.direction().isParallelTo(ItGeVector3d.kXAxis))
            {
                return 0.0;
            }

            // Either endpoint on min X is enough. The start check runs first, so an edge touching
            // both min and max X takes the start gap.
            if (line.startPoint.x.Eq(extentsPart.minPoint.x) || line.endPoint.x.Eq(extentsPart.minPoint.x))
            {
                double dgap = dGapAtStart;
                // A vertical edge is 90° from Y, so its cosine is 0 and the gap below is used
                // unscaled.
                double angle = Math.Abs(Math.Cos(line.direction().angleTo(ItGeVector3d.kYAxis)));
                if (angle.Ne(0.0))
                {
                    dgap = dGapAtStart / angle;
                }

                ItGePoint3d startPoint = line.startPoint;
                ItGePoint3d endPoint = line.endPoint;
                startPoint.x -= dgap;
                endPoint.x -= dgap;
                line.set(startPoint, endPoint);

                // The negative return tells callers the edge moved toward -X; they subtract it
                // later to move the overlap back.
                return -dgap;
            }

            // End edges move toward +X by the end gap, scaled the same way.
            if (line.startPoint.x.Eq(extentsPart.maxPoint.x) || line.endPoint.x.Eq(extentsPart.maxPoint.x))
            {
                double dgap = dGapAtEnd;
                double angle = Math.Abs(Math.Cos(line.direction().angleTo(ItGeVector3d.kYAxis)));
                if (angle.Ne(0.0))
                {
                    dgap = dGapAtEnd / angle;
                }

                ItGePoint3d startPoint = line.startPoint;
                ItGePoint3d endPoint = line.endPoint;
                startPoint.x += dgap;
                endPoint.x += dgap;
                line.set(startPoint, endPoint);

                return dgap;
            }

            // Edges away from both ends, such as top and bottom edges across the part, are
            // returned unchanged.
            return 0.0;
        }

        #region Functions to help with T-Connection edges

        /// <summary>
        /// True when any endpoint of one edge lies within dMaxDistance of any endpoint of the
        /// other, so edges meeting end to end count in either orientation. Null edges give false.
        /// </summary>
        private bool EdgesAreCloserThan(ItConnectionEdge connectionEdgeAtIIndex, ItConnectionEdge connectionEdgeAtJIndex, double dMaxDistance)
        {
            if (connectionEdgeAtIIndex == null || connectionEdgeAtJIndex == null) return false;

            // Check distances between the edges

            double distBetweenStartI_StartJ = connectionEdgeAtIIndex.startPoint.distanceTo(connectionEdgeAtJIndex.startPoint);
            double distBetweenStartI_EndJ = connectionEdgeAtIIndex.startPoint.distanceTo(connectionEdgeAtJIndex.endPoint);
            double distBetweenEndI_StartJ = connectionEdgeAtIIndex.endPoint.distanceTo(connectionEdgeAtJIndex.startPoint);
            double distBetweenEndI_EndJ = connectionEdgeAtIIndex.endPoint.distanceTo(connectionEdgeAtJIndex.endPoint);

            // All four endpoint pairings are checked, because the two edges may point in opposite
            // directions.
            return distBetweenStartI_StartJ.Le(dMaxDistance) ||
                   distBetweenStartI_EndJ.Le(dMaxDistance) ||
                   distBetweenEndI_StartJ.Le(dMaxDistance) ||
                   distBetweenEndI_EndJ.Le(dMaxDistance);
        }

        private void ComputeEdgeInfo
                ( ItConnectionEdge connectionEdgeAtIIndex, ItConnectionEdge connectionEdgeAtJIndex
                , out bool bEndPointIsInTheMiddle, out ItGePoint2d ptMiddlePoint)
        {
            bEndPointIsInTheMiddle = false;
            ptMiddlePoint = null;

            if (connectionEdgeAtIIndex == null || connectionEdgeAtJIndex == null) return;

            // Compute the middle point

            double distBetweenStartI_StartJ = connectionEdgeAtIIndex.startPoint.distanceTo(connectionEdgeAtJIndex.startPoint);
            double distBetweenEndI_StartJ = connectionEdgeAtIIndex.endPoint.distanceTo(connectionEdgeAtJIndex.startPoint);

            // This is a plain comparison without tolerance, so equal distances fall through to the
            // end point.
            if (distBetweenStartI_StartJ < distBetweenEndI_StartJ)
            {
                // distBetweenStartI_StartJ < distBetweenEndI_StartJ
                bEndPointIsInTheMiddle = false;
                ptMiddlePoint = connectionEdgeAtIIndex.startPoint;
            }
            else
            {
                // distBetweenEndI_StartJ <= distBetweenStartI_StartJ
                bEndPointIsInTheMiddle = true;
                ptMiddlePoint = connectionEdgeAtIIndex.endPoint;
            }
        }

        private void MergeParallelEdges(ItConnectionEdge connectionEdgeAtIIndex, ItConnectionEdge connectionEdgeAtJIndex, bool bEndPointIsInTheMiddle, ItGePoint2d ptMiddlePoint)
        {
            if (connectionEdgeAtIIndex == null || connectionEdgeAtJIndex == null) return;

            // Propage correction to edge.
            double distance = connectionEdgeAtJIndex.startPoint.distanceTo(ptMiddlePoint);
            double distanceTmp = connectionEdgeAtJIndex.endPoint.distanceTo(ptMiddlePoint);

            ItGePoint2d startEdge = connectionEdgeAtIIndex.startPoint; 
            ItGePoint3d startLineEdge = connectionEdgeAtIIndex.edge.startPoint;
            ItGePoint3d startLineEdgeNeigbourg = connectionEdgeAtIIndex.edgeNeighbor.startPoint;

            ItGePoint2d endEdge = connectionEdgeAtIIndex.endPoint;
            ItGePoint3d endLineEdge = connectionEdgeAtIIndex.edge.endPoint;
            ItGePoint3d endLineEdgeNeigbourg = connectionEdgeAtIIndex.edgeNeighbor.endPoint;

            // Update of the merged edge

            if(!bEndPointIsInTheMiddle)  // => distance < distanceTmp
            {

                if (distance < distanceTmp)
                {
                    startEdge = connectionEdgeAtJIndex.endPoint;
                    startLineEdge = connectionEdgeAtJIndex.edge.endPoint;
                    startLineEdgeNeigbourg = connectionEdgeAtJIndex.edgeNeighbor.endPoint;
                }
                else
                {
                    startEdge = connectionEdgeAtJIndex.startPoint;
                    startLineEdge = connectionEdgeAtJIndex.edge.startPoint;
                    startLineEdgeNeigbourg = connectionEdgeAtJIndex.edgeNeighbor.startPoint;
                }
            }
            else // => distance >= distanceTmp
            {
                if (distance < distanceTmp)
                {
                    endEdge = connectionEdgeAtJIndex.endPoint;
                    endLineEdge = connectionEdgeAtJIndex.edge.endPoint;
                    endLineEdgeNeigbourg = connectionEdgeAtJIndex.edgeNeighbor.endPoint;
                }
                else
                {
                    endEdge = connectionEdgeAtJIndex.startPoint;
                    endLineEdge = connectionEdgeAtJIndex.edge.startPoint;
                    endLineEdgeNeigbourg = connectionEdgeAtJIndex.edgeNeighbor.startPoint;
                }
            }

            // The merged end takes the start's z, so both 3D lines stay level even if J's piece
            // lay at a different height.
            endLineEdge.z = startLineEdge.z;                      // compatibility
            endLineEdgeNeigbourg.z = startLineEdgeNeigbourg.z;    // compatibility

            connectionEdgeAtIIndex.set(startEdge, endEdge);
            connectionEdgeAtIIndex.edge.set(startLineEdge, endLineEdge);
            connectionEdgeAtIIndex.edgeNeighbor.set(startLineEdgeNeigbourg, endLineEdgeNeigbourg);
        }

        private void GatherPartsWithWarnings(ItConnectionEdge connectionEdgeAtIIndex, ItConnectionEdge connectionEdgeAtJIndex, List<Part> warningParts)
        {
            double lengthFirst = connectionEdgeAtIIndex.length();
            double lengthSecond = connectionEdgeAtJIndex.length();

            // Lengths equal within 1e-3 raise no warning. Example: 2.0004 and 2.0 are equal
            // enough; 2.0 and 1.5 are not.
            if (lengthFirst.Eq(lengthSecond, 1e-3))
            {
                return;
            }

            ElementId idPartFirst = connectionEdgeAtIIndex.part?.Id;
            ElementId idNeighborFirst = connectionEdgeAtIIndex.neighborPart?.Id;
            ElementId idPartSecond = connectionEdgeAtJIndex.part?.Id;
            ElementId idNeighborSecond = connectionEdgeAtJIndex.neighborPart?.Id;

            // A match on I's part records I's part; otherwise a match on I's neighbour records the
            // neighbour.
            if (idPartFirst == idPartSecond || idPartFirst == idNeighborSecond)
            {
                warningParts.Add(connectionEdgeAtIIndex.part);
            }
            else if (idNeighborFirst == idPartSecond || idNeighborFirst == idNeighborSecond)
            {
                warningParts.Add(connectionEdgeAtIIndex.neighborPart);
            }
        }

        //method search reservere other Profiles for entire intersection edge of one Profile
        protected void mergeEdgesForTConnection(List<ItConnectionEdge> connectionsEdges, Wall wall, List<Part> warningParts)
        {
            //compare all edges
            double offset = 0.03.MeterToFeet() + gapInWidth;

            for (Int32 indexI = 0; indexI < connectionsEdges.Count; indexI++)
            {
                // Only End_end edges can start a merge, so edges already turned into Middle types
                // are never merged again.
                if (connectionsEdges[indexI].connectionType != ConnectionType.End_end) // only search edges with type end_end
                {
                    continue;
                }
                
                // Starting at indexI + 1 tests each unordered pair once.
                for (Int32 indexJ = indexI + 1; indexJ < connectionsEdges.Count; indexJ++)
                {
                    // Connection :                              indexI -----------------
                    // Candidate : ------------ indexJ
                    //                         ^
                    //                         offset for the gap and a small offset for joining
                    if (ItConnectionEdge.compareConnectionParts(connectionsEdges[indexI], connectionsEdges[indexJ]) == ItConnectionEdge.ConnPartCompare.OneCommonPart
                        && connectionsEdges[indexI].isParallelTo(connectionsEdges[indexJ]) 
                        && EdgesAreCloserThan(connectionsEdges[indexI], connectionsEdges[indexJ], offset))
                    {
                        bool bEndPointIsInTheMiddle;
                        ItGePoint2d ptMiddlePoint;

                        // The middle point is computed once per pair and then tested against every
                        // candidate stem K.
                        ComputeEdgeInfo(connectionsEdges[indexI], connectionsEdges[indexJ], out bEndPointIsInTheMiddle, out ptMiddlePoint);

                        // Look for connection that satisfies the conditions
                        for (Int32 indexK = 0; indexK < connectionsEdges.Count; indexK++)
                        {
                            if (!connectionsEdges[indexK].isParallelTo(connectionsEdges[indexI]))
                            {
                                // Both ends of K are measured, because the stem may touch the
                                // middle point with either end.
                                double distanceTmp = connectionsEdges[indexK].startPoint.distanceTo(ptMiddlePoint);
                                double distance = connectionsEdges[indexK].endPoint.distanceTo(ptMiddlePoint);

                                // Conditions are satisfied. Edges are merged
                                // Warning exists

                                if (distanceTmp.Le(offset) || distance.Le(offset))
                                {
                                    // Choose connection type
                                    if (distanceTmp < distance)
                                    {
                                        // K's start touches the middle point, so CreateConnections
                                        // later places the T profile at K's start; Middle_second
                                        // below means its end.
                                        connectionsEdges[indexK].connectionType = ConnectionType.Middle_first;
                                    }
                                    else
                                    {
                                        connectionsEdges[indexK].connectionType = ConnectionType.Middle_second;
                                    }

                                    // Find Parts That Cause Errors
                                    GatherPartsWithWarnings(connectionsEdges[indexI], connectionsEdges[indexJ], warningParts);

                                    // Merge Edges
                                    MergeParallelEdges(connectionsEdges[indexI], connectionsEdges[indexJ], bEndPointIsInTheMiddle, ptMiddlePoint);

                                    // Remove One Non Common Part
                                    connectionsEdges[indexI].connectionType = ConnectionType.Middle_profil;
                                    if (connectionsEdges[indexI].part != null && connectionsEdges[indexJ].part != null && connectionsEdges[indexI].part.Id == connectionsEdges[indexJ].part.Id)
                                    {
                                        connectionsEdges[indexI].neighborPart = null;
                                    }
                                    else
                                    {
                                        connectionsEdges[indexI].part = null;
                                    }

                                    // J is removed after its geometry has been merged into I. The
                                    // recursive call starts over from index 0 because the indices
                                    // after J have shifted, and return ends this loop, whose
                                    // indices are now out of date.
                                    connectionsEdges.RemoveAt(indexJ);

                                    // Restart search for T Connections
                                    mergeEdgesForTConnection(connectionsEdges, wall, warningParts);

                                    return;
                                }
                            }
                        }

                        // If the compiler reaches this line, we have a T connection and no intermediate profile.

                        //Create Corner Connection
                        if (createEdgeForCornerConnection(connectionsEdges[indexI], connectionsEdges[indexJ], ref connectionsEdges))
                        {
                            // An added corner edge changes the list, so the search restarts;
                            // afterwards the loops of this call continue with their current
                            // indices.
                            mergeEdgesForTConnection(connectionsEdges, wall, warningParts);
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Tries to add an edge directly between the neighbour parts of two edges that met without
        /// a stem. This needs two different neighbour parts with data and a host wall, and their
        /// height ranges must overlap by at least 0.2 m. It then runs the same face-and-edge
        /// overlap search as searchOverlappingEdges, except that end edges parallel to local Y are
        /// stretched across the full part thickness. It returns true as soon as one edge has been
        /// added.
        /// </summary>
        protected bool createEdgeForCornerConnection(ItConnectionEdge connectingEdge1, ItConnectionEdge connectingEdge2, ref List<ItConnectionEdge> edges)
        {

            // Without two distinct neighbours there is no third pair to connect.
            if (connectingEdge1.neighborPart == null || connectingEdge2.neighborPart == null || connectingEdge1.neighborPart.Id == connectingEdge2.neighborPart.Id)
                return false;


            double dOffset = 0.2.MeterToFeet();
            // Example: neighbour 1 spans 0.0 to 2.5 m and neighbour 2 starts at 2.4 m. Since 2.5 <
            // 2.4 + 0.2, the overlap is too short and no edge is made.
            if (connectingEdge1.heigthEndNeighbor.Lt(connectingEdge2.heightStartNeighbor + dOffset) ||
                connectingEdge2.heigthEndNeighbor.Lt(connectingEdge1.heightStartNeighbor + dOffset))
                return false;


            // The same anchor-plate flag as in searchOverlappingEdges, passed on to findFace.
            bool bCreateAnchorPlate = false;

            // is AnchorPlate existing
            ItConfig config = new ItConfig(this.doc);
            ItXmlConfig outputConfig = config.GetOrCreate();
            ItCfgNode undoCfgNode = outputConfig.rootNode;
            ItCfgNode nodeConnections = undoCfgNode[ItConfig.getBasePathForProduct(this.productType) + ItConfig.formatConfigNodePath("Element", "Connections", "CastInPlates")];

            if (nodeConnections != null)
            {
                string sFamilyName = nodeConnections["FamilyName"].value;
                string sFamilyType = nodeConnections["FamilyType"].value;
                if (sFamilyName != null && sFamilyName.Length > 0 && sFamilyName != RalraNia.Localisation.Localise("cfgNoSelection"))
                {
                    bCreateAnchorPlate = true;
                }
            }

            // The two neighbour parts take the roles of part and neighbour in the new edge.
            RevitElement<Part> part = connectingEdge1.neighborPart;
            RevitElement<Part> partNeighbor = connectingEdge2.neighborPart;

            // Both sides need ItWallElement data for their gapStart and gapEnd.
            ItWallElement partData = part.load<ItWallElement>(ItBase.guid);

            if (partData == null)
                return false;

            ItWallElement partDataNeighbor = partNeighbor.load<ItWallElement>(ItBase.guid);

            if (partDataNeighbor == null)
                return false;


            var WallLF = part.getMainElement() as Wall;      // necessary for mountings 

            if (WallLF == null)
                return false;


            // VECTORS of edges pointing in inward direction
            ItGeVector3d normal = -part.normal();
            ItGeMatrix3d ecs = part.ecs();
            ItSolid solid = part.getSolid(false, ecs.asTransform(), false, false);
            ItGeBoundBlock3d extents = solid.getLocalExtents();
            ItGeMatrix3d inv = ecs.inverse();

            ItGeMatrix3d ecsPartAll = partNeighbor.ecs();

            ItSolid solidPartAll = partNeighbor.getSolid(false, ecsPartAll.asTransform(), false, false);

            ItGeBoundBlock3d extentsPartAll = solidPartAll.getLocalExtents();

            ItGeMatrix3d invAll = ecsPartAll.inverse();

            // check all edges of all possible faces of both solids
            // iterate over all faces of the first part
            for (Int32 ifaceShorter = 0; ifaceShorter < solid.Faces.Count; ifaceShorter++)
            {
                ItFace itLocalTestFace = solid.Faces[ifaceShorter];

                if (!itLocalTestFace.IsPlanar)
                    continue;

                // The same face filter as searchOverlappingEdges: only faces with a negative
                // cosine to the negated part normal.
                double cosAngle = itLocalTestFace.LocalNormal.dotProduct(normal);

                if (cosAngle.Ge(0.0))
                    continue;

                // iterate over all edges of this face
                for (Int32 iOuters = 0; iOuters < itLocalTestFace.EdgeArrays.Count; iOuters++)
                {
                    ItEdgeArray itEdgeArray = itLocalTestFace.EdgeArrays[iOuters];

                    for (Int32 iEdges = 0; iEdges < itEdgeArray.Edges.Count; iEdges++)
                    {
                        ItEdge itEdge = itEdgeArray.Edges[iEdges];

                        ReadOnlyCollection<ItGePoint3d> points = itEdge.LocalPoints;

                        if (points.Count < 2)
                            continue;

                        ItGePoint3d pnt1 = points[0];
                        ItGePoint3d pnt2 = points[1];

                        ItGeLineSeg3d lineLocalTestEdge = new ItGeLineSeg3d(pnt1, pnt2);
                        ItGeLineSeg3d lineLocalTestEdgeSave = new ItGeLineSeg3d(lineLocalTestEdge);

                        // Gap correction is applied before the stretch below, so the stretched
                        // line keeps the corrected X.
                        double dgapLocalTestShift = correctPartSegment(ref lineLocalTestEdge, partData.gapStart, partData.gapEnd, extents);

                        // stretch the edges at the part ends over the whole thickness
                        if (lineLocalTestEdgeSave.direction().isParallelTo(ItGeVector3d.kYAxis))
                        {
                            // Only end edges that start on the part's min or max X are stretched.
                            // The stretched line runs from the minimum to the maximum local Y at
                            // the corrected X, so the whole end of the part is tested in plan
                            // rather than a single edge's span.
                            if (lineLocalTestEdgeSave.startPoint.x.Eq(extents.minPoint.x) || lineLocalTestEdgeSave.startPoint.x.Eq(extents.maxPoint.x))
                            {
                                lineLocalTestEdge.set(new ItGePoint3d(lineLocalTestEdge.startPoint.x, extents.minPoint.y, lineLocalTestEdge.startPoint.z), new ItGePoint3d(lineLocalTestEdge.endPoint.x, extents.maxPoint.y, lineLocalTestEdge.endPoint.z));
                            }
                        }

                        // output edge info
                        lineLocalTestEdge.transformBy(ecs);

                        // iterate over all faces of the second part
                        for (Int32 ifaceLonger = 0; ifaceLonger < solidPartAll.Faces.Count; ifaceLonger++)
                        {
                            ItFace itTestFaceLonger = solidPartAll.Faces[ifaceLonger];

                            if (!itTestFaceLonger.IsPlanar)
                                continue;

                            double cosAngleAll = itTestFaceLonger.LocalNormal.dotProduct(normal);

                            if (cosAngleAll.Ge(0.0))
                                continue;

                            // iterate over all edges of this face
                            for (Int32 ioutersAll = 0; ioutersAll < itTestFaceLonger.EdgeArrays.Count; ioutersAll++)
                            {
                                ItEdgeArray itEdgeArrayAll = itTestFaceLonger.EdgeArrays[ioutersAll];

                                for (Int32 iEdgesAll = 0; iEdgesAll < itEdgeArrayAll.Edges.Count; iEdgesAll++)
                                {
                                    ItEdge itEdgeAll = itEdgeArrayAll.Edges[iEdgesAll];

                                    ReadOnlyCollection<ItGePoint3d> pointsAll = itEdgeAll.LocalPoints;

                                    if (pointsAll.Count < 2)
                                        continue;

                                    ItGePoint3d pntAll1 = pointsAll[0];
                                    ItGePoint3d pntAll2 = pointsAll[1];

                                    ItGeLineSeg3d lineEdgeAll = new ItGeLineSeg3d(pntAll1, pntAll2);
                                    ItGeLineSeg3d lineEdgeAllSave = new ItGeLineSeg3d(lineEdgeAll);

                                    // correct the physical edge in the same way, that will be applied at the later insertion of the physical mounting part
                                    double dgapLocalTestAllShift = correctPartSegment(ref lineEdgeAll, partDataNeighbor.gapStart, partDataNeighbor.gapEnd, extentsPartAll);

                                    // stretch the edges at the part ends over the whole thickness
                                    if (lineEdgeAllSave.direction().isParallelTo(ItGeVector3d.kYAxis))
                                    {
                                        if (lineEdgeAllSave.startPoint.x.Eq(extentsPartAll.minPoint.x) || lineEdgeAllSave.startPoint.x.Eq(extentsPartAll.maxPoint.x))
                                        {
                                            lineEdgeAll.set(new ItGePoint3d(lineEdgeAll.startPoint.x, extentsPartAll.minPoint.y, lineEdgeAll.startPoint.z), new ItGePoint3d(lineEdgeAll.endPoint.x, extentsPartAll.maxPoint.y, lineEdgeAll.endPoint.z));
                                        }
                                    }

                                    // output edge info
                                    lineEdgeAll.transformBy(ecsPartAll);


                                    ItGeLineSeg3d sectionOfLine1;
                                    ItGeLineSeg3d sectionOfLine2;

                                    // As in searchOverlappingEdges, overlap is tested in plan on
                                    // the gap-corrected world lines.
                                    if (!lineLocalTestEdge.overlap2D(lineEdgeAll, out sectionOfLine1, out sectionOfLine2))
                                        continue;

                                    // add Part
                                    ItGeLineSeg3d sectionOfLine = new ItGeLineSeg3d(sectionOfLine1);
                                    sectionOfLine.transformBy(inv);
                                    ItGePoint3d startPoint = sectionOfLine.startPoint;
                                    ItGePoint3d endPoint = sectionOfLine.endPoint;
                                    startPoint.x -= dgapLocalTestShift;
                                    endPoint.x -= dgapLocalTestShift;
                                    sectionOfLine.set(startPoint, endPoint);
                                    sectionOfLine.transformBy(ecs);

                                    // add AllPart
                                    ItGeLineSeg3d sectionOfLine2Transformed = new ItGeLineSeg3d(sectionOfLine2);
                                    sectionOfLine2Transformed.transformBy(invAll);
                                    startPoint = sectionOfLine2Transformed.startPoint;
                                    endPoint = sectionOfLine2Transformed.endPoint;
                                    startPoint.x -= dgapLocalTestAllShift;
                                    endPoint.x -= dgapLocalTestAllShift;
                                    sectionOfLine2Transformed.set(startPoint, endPoint);
                                    sectionOfLine2Transformed.transformBy(ecsPartAll);

                                    // add IntersectionEdgeData
                                    ItConnectionEdge edge = new ItConnectionEdge(sectionOfLine1, part, partNeighbor);
                                    edge.edge = sectionOfLine;
                                    edge.edgeNeighbor = sectionOfLine2Transformed;

                                    ItGeVector2d gapEdgeLocalTest2D = new ItGeVector2d(-dgapLocalTestShift * WallLF.direction().x, -dgapLocalTestShift * WallLF.direction().y);
                                    

                                    ItFace solidTestFace;
                                    double edgeLocalTestStartHeight;
                                    double edgeLocalTestEndHeight;
                                    ItGeLineSeg2d edgeLocalTest = new ItGeLineSeg2d(new ItGePoint2d(lineLocalTestEdgeSave.startPoint.x, lineLocalTestEdgeSave.startPoint.y), new ItGePoint2d(lineLocalTestEdgeSave.endPoint.x, lineLocalTestEdgeSave.endPoint.y));

                                    // findFace gets the unstretched, uncorrected edge, so it
                                    // matches the solid's real face edges.
                                    if (findFace(part, partNeighbor, solid, edgeLocalTest, normal, bCreateAnchorPlate, out solidTestFace, out edgeLocalTestStartHeight, out edgeLocalTestEndHeight))
                                    {
                                        edge.face = solidTestFace;
                                        edge.solid = solid;
                                        edge.heightStart = edgeLocalTestStartHeight;
                                        edge.heightEnd = edgeLocalTestEndHeight;

                                        gapEdgeLocalTest2D = new ItGeVector2d(-dgapLocalTestAllShift * WallLF.direction().x, -dgapLocalTestAllShift * WallLF.direction().y);
                                        edgeLocalTest = new ItGeLineSeg2d(new ItGePoint2d(lineEdgeAllSave.startPoint.x, lineEdgeAllSave.startPoint.y), new ItGePoint2d(lineEdgeAllSave.endPoint.x, lineEdgeAllSave.endPoint.y));

                                        if (findFace(partNeighbor, part, solidPartAll, edgeLocalTest, normal, bCreateAnchorPlate, out solidTestFace, out edgeLocalTestStartHeight, out edgeLocalTestEndHeight))
                                        {
                                            edge.faceNeighbor = solidTestFace;
                                            edge.solidNeighbor = solidPartAll;
                                            edge.heightStartNeighbor = edgeLocalTestStartHeight;
                                            edge.heigthEndNeighbor = edgeLocalTestEndHeight;

                                            Int32 oldSize = edges.Count;

                                            edges.add(edge);

                                            // Success is judged by the list growing rather than
                                            // assumed from the call, and the first growth ends the
                                            // search.
                                            if (edges.Count > oldSize)
                                            {
                                                return true;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // No overlapping face pair produced an edge, so the caller does not restart its merge
            // search.
            return false;
        }

        #endregion

        #endregion

        #region Anchoring methods
        //Generate the faceWorldnormal in Insertpoint for Nooses
        private ItGeVector3d GenerateFamilyYDirection(ItGeVector3d faceNormal, ItGeVector3d xVectorDirection)
        {
            // Null input gives null output. Otherwise the result is faceNormal × xVectorDirection,
            // a vector perpendicular to both whose sense follows the right-hand rule. Example:
            // normal +X and axis +Y give +Z.
            if(faceNormal == null || xVectorDirection == null)
            {
                return null;
            }
            
            ItGeVector3d yAxis = faceNormal.crossProduct(xVectorDirection);
            
            return yAxis;
        }
        //Generate Inserpoint for Nooses
        private ItGePoint3d GenerateInsertionPointForNooses(ItGeLineSeg3d edge, ConnectionType connType, double heightStart)
        {
            // The family is placed at the edge midpoint in plan, at height heightStart.
            if(edge == null)
            {
                return null;
            }
            
            ItGePoint3d pos = new ItGePoint3d(edge.midPoint.x, edge.midPoint.y, heightStart);
            
            return pos;
        }

        //Create Nooses for Anchor prefab over midpoint to lateral faces - Called from update wallLF
        private void CreateNooses(ItGeLineSeg3d edge, Part part, ConnectionType connType, ItCfgNode nodeConnections, double heightStart, double heightEnd, ItFace face, Part neighborPart, ref FamilyInstance fiMountingPart)
        {
            // Inserts the mounting family configured under Nooses at the edge midpoint on the
            // given face. It then sets the instance height to heightEnd − heightStart, tags the
            // instance as a connection element with this part's shell type and mounting side, and
            // gives the same shell type and side to every sub-component. fiMountingPart stays
            // untouched when no family is configured or the insertion fails.
            if(edge == null || part == null || nodeConnections == null)
            {
                return;
            }
            
            ItGePoint3d pos = GenerateInsertionPointForNooses(edge, connType, heightStart);

            // Missing config nodes yield null names, which CreateFamily treats as nothing to
            // insert.
            String sFamilyMount = nodeConnections[ItConfig.formatConfigNodePath("Nooses", "FamilyName")] == null ? null : nodeConnections[ItConfig.formatConfigNodePath("Nooses", "FamilyName")].value;
            String sSymbolMount = nodeConnections[ItConfig.formatConfigNodePath("Nooses", "FamilyType")] == null ? null : nodeConnections[ItConfig.formatConfigNodePath("Nooses", "FamilyType")].value;

            // bProfil false places the noose in the armatures family group in insertFamily.
            CreateFamily(sFamilyMount, sSymbolMount, part, face, pos, null, false, ref fiMountingPart);

            // if the mounting part has been created
            if (fiMountingPart != null)
            {
                // recalculate extents
                part.Document.Regenerate();

                // set parameters
                setParameter(fiMountingPart, ItGlobals.HEIGHTOFINSTANCEPARAM, heightEnd - heightStart, _HeightOfInstanceParamName);
                // The comments parameter receives a fixed marker string. This overload of
                // setParameter skips a missing or read-only parameter without error.
                setParameter(fiMountingPart, BuiltInParameter.ALL_MODEL_INSTANCE_COMMENTS, "ZALRERIOIgnore");
                fiMountingPart.setPrecastElementType(PrecastElementType.connection_element);
                // The cast uses the conversion from Part to RevitElement<Part>, so the shell type
                // is taken from this part.
                fiMountingPart.setShellType((RevitElement<Part>)part);

                fiMountingPart.setMountingPartSide();

                if (neighborPart == null)
                {
                    // An outside length is set only when there is no neighbour part, at 40% of the
                    // edge: a 10-unit edge gives 4.
                    setParameter(fiMountingPart, ItGlobals.LENGTHOUTSIDEPARAM, 0.4 * edge.length(), _LengthOutsideParamName);
                }

                // Nested components get the same shell type and side, so they are treated like
                // their parent instance.
                ICollection<ElementId> subFamilyIds = fiMountingPart.GetSubComponentIds();

                foreach (var subFamilyId in subFamilyIds)
                {
                    FamilyInstance subElement = part.Document.GetElement(subFamilyId) as FamilyInstance;
                    if (subElement.isNotNull())
                    {
                        subElement.setShellType((RevitElement<Part>)part);
                        subElement.setMountingPartSide();
                    }
                }
            }
        }
        
        //Create Family for Connection
        private void CreateFamily(string sFamilyName, String sSymbolName, Part partToProcess, ItFace face, ItGePoint3d pos, ItGeVector3d vect, bool bProfil, ref FamilyInstance fiConnectionPart)
        {
            // Nothing happens for an empty family name or the localised no-selection entry, and a
            // missing type falls back to the family name. bProfil chooses the family group in
            // insertFamily.
            if (!string.IsNullOrEmpty(sFamilyName) && sFamilyName != RalraNia.Localisation.Localise("cfgNoSelection"))
            {
                if (string.IsNullOrEmpty(sSymbolName) || sSymbolName == RalraNia.Localisation.Localise("cfgNoSelection")) // no type?
                {
                    sSymbolName = sFamilyName;
                }

                fiConnectionPart = insertFamily(partToProcess, sFamilyName, sSymbolName, face, pos, vect, bProfil);
            }
        }
        //Generate z-Value for the insertion point in automatically connection
        private double GenerateZValue(ItGeVector3d WorldNormal, ItGeVector3d xAxis, double heightStart, double heightEnd)
        {
            // Chooses which end of the height range a T-connection profile starts from. y = face
            // normal × profile axis is compared with the part's Z axis in world: y along Z gives
            // heightStart and y against Z gives heightEnd. When they are not parallel, ItGeomUtil
            // decides whether they point roughly the same way. The ecs is read from the part
            // property.
            double z = heightEnd;

            ItGeVector3d yAxis = GenerateFamilyYDirection(WorldNormal, xAxis);

            ItGeMatrix3d ecs = part.ecs();
            ItGeVector3d zAxis = ItGeVector3d.kZAxis;
            zAxis.transformBy(ecs);

            // The exact parallel test handles the plain cases; the approximate test below covers
            // tilted faces.
            bool yIsParallelToZ = yAxis.isParallelTo(zAxis);

            if (yIsParallelToZ)
            {
                z = yAxis.isCodirectionalTo(zAxis) ? heightStart : heightEnd;
            }
            else
            {
                z = ItGeomUtil.VectorsHaveApproxSameDirection(yAxis, zAxis) ? heightStart : heightEnd;
            }
            
            return z;
        }
        //Create Connections after Anchoring - depends on connectionType over midpoint Axis
        private void CreateConnections(ItGeLineSeg3d edge, ItCfgNode nodeConnections, ConnectionType connType, double heightStart, double heightEnd, Part part, ItFace face, bool lateral, ref FamilyInstance fiConnectionPart)
        {
            // Inserts the connection profile for one side of an edge. Middle_first and
            // Middle_second get the ProfileTConnection family at the edge start or end, along or
            // against the edge, at the height from GenerateZValue. All other types get
            // ProfileSideConnection (when lateral) or ProfileFrontalConnection at the edge
            // midpoint and heightStart. The instance height is the larger of the face height range
            // and the length from GetInstanceLengthWithOffSet.
            if(edge == null || part == null || nodeConnections == null)
            {
                return;
            }
            
            // Default placement for the side and frontal profiles; the T branch below replaces it.
            ItGePoint3d pos = new ItGePoint3d(edge.midPoint.x, edge.midPoint.y, heightStart);
            ItGeVector3d faceAxis = edge.direction();

            // These two types were set on the stem edge of a T in mergeEdgesForTConnection.
            if(connType == ConnectionType.Middle_first || connType == ConnectionType.Middle_second)
            {
                faceAxis = edge.direction();

                if (connType == ConnectionType.Middle_second)
                {
                    faceAxis = -edge.direction();
                }

                // The z value depends on the reversed axis for Middle_second, so the profile is
                // oriented from the end it starts at.
                double z = GenerateZValue(face.WorldNormal, faceAxis, heightStart, heightEnd);

                pos = new ItGePoint3d(edge.startPoint.x, edge.startPoint.y, z);
                
                if (connType == ConnectionType.Middle_second)
                {
                    pos = new ItGePoint3d(edge.endPoint.x, edge.endPoint.y, z);
                }

                String sFamilyProfileTConnection = nodeConnections[ItConfig.formatConfigNodePath("ProfileTConnection", "FamilyName")] == null ? null : nodeConnections[ItConfig.formatConfigNodePath("ProfileTConnection", "FamilyName")].value;
                String sSymbolProfileTConnection = nodeConnections[ItConfig.formatConfigNodePath("ProfileTConnection", "FamilyType")] == null ? null : nodeConnections[ItConfig.formatConfigNodePath("ProfileTConnection", "FamilyType")].value;

                CreateFamily(sFamilyProfileTConnection, sSymbolProfileTConnection, part, face, pos, faceAxis, true, ref fiConnectionPart);
            }
            else
            {
                // The lateral flag of this side of the edge picks the config entry.
                string configParameterName = lateral ? "ProfileSideConnection" : "ProfileFrontalConnection";

                String sFamilyProfileSideFrontal = nodeConnections[ItConfig.formatConfigNodePath(configParameterName, "FamilyName")] == null ? null : nodeConnections[ItConfig.formatConfigNodePath(configParameterName, "FamilyName")].value;
                String sSymbolProfileSideFrontal = nodeConnections[ItConfig.formatConfigNodePath(configParameterName, "FamilyType")] == null ? null : nodeConnections[ItConfig.formatConfigNodePath(configParameterName, "FamilyType")].value;


                CreateFamily(sFamilyProfileSideFrontal, sSymbolProfileSideFrontal, part, face, pos, null, true, ref fiConnectionPart);

            }

            // if the connection element has been created
            if (fiConnectionPart != null)
            {
                // set parameters
                double dHeightPierceParameter = heightEnd - heightStart;
                // The regenerate comes first, so the new instance's geometry exists before
                // GetInstanceLengthWithOffSet reads its bounding box.
                doc.Regenerate();       // recalculate extents
                double dHeightPierceWithOffset = GetInstanceLengthWithOffSet(part, fiConnectionPart, face);
                // GetInstanceLengthWithOffSet returns double.MinValue when it cannot measure, so
                // the face height is kept in that case. Example: heights 0 to 8 with a measured 9
                // give 9; a measured 7 or MinValue gives 8.
                if (dHeightPierceWithOffset.Gt(dHeightPierceParameter))
                {
                    dHeightPierceParameter = dHeightPierceWithOffset;
                }

                // set the parameter
                setParameter(fiConnectionPart, ItGlobals.HEIGHTOFINSTANCEPARAM, dHeightPierceParameter, _HeightOfInstanceParamName);
                setParameter(fiConnectionPart, BuiltInParameter.ALL_MODEL_INSTANCE_COMMENTS, "ZALRERIOIgnore");
                fiConnectionPart.setPrecastElementType(PrecastElementType.connection_element);
                fiConnectionPart.setShellType((RevitElement<Part>)part);
                // The same tagging as the mountings in CreateNooses, applied below to
                // sub-components as well.
                fiConnectionPart.setMountingPartSide();

                ICollection<ElementId> subFamilyIds = fiConnectionPart.GetSubComponentIds();

                foreach (var subFamilyId in subFamilyIds)
                {
                    FamilyInstance subElement = part.Document.GetElement(subFamilyId) as FamilyInstance;
                    if (subElement.isNotNull())
                    {
                        subElement.setShellType((RevitElement<Part>)part);
                        subElement.setMountingPartSide();
                    }
                }
            }
        }

        /// <summary>
        /// Measures how long the host part's cross-section is along a line one instance-width
        /// inside the face. The part solid becomes outline polylines via getContour along the wall
        /// Y axis. The line where the face plane meets a plane through the first outline point with
        /// normal wall Y is moved inward by the instance size, and the distances between pairs of
        /// hits on each polyline are summed.
        /// </summary>
        private double GetInstanceLengthWithOffSet(Part hostingPart, FamilyInstance connection, ItFace hostFace)
        {
            // double.MinValue signals no result to the caller, which then never prefers it over a
            // real height.
            double returnedLength = double.MinValue;
            if (connection.isNull() || hostFace.isNull() || !hostFace.IsPlanar)
            {
                return returnedLength;
            }

            // Coarse geometry without references is enough, because only the bounding box is read.
            GeometryElement geomElem = connection.get_Geometry(new Options() { ComputeReferences = false, DetailLevel = ViewDetailLevel.Coarse });

            if (geomElem.isNull())
            {
                return returnedLength;
            }

            BoundingBoxXYZ revitConnectionBb = geomElem.GetBoundingBox();

            ItGeBoundBlock3d connectionBb = new ItGeBoundBlock3d(revitConnectionBb.Min.asPoint(), revitConnectionBb.Max.asPoint());


            double widthToCheck = double.NaN;
            // Faces within 45° of the X axis (|cos| ≥ √2/2 ≈ 0.707) use the box length; all others
            // use its width.
            if (Math.Abs(hostFace.WorldNormal.dotProduct(ItGeVector3d.kXAxis)).Ge(Math.Sqrt(2) / 2.0))
            {
                widthToCheck = connectionBb.length;
            }
            else
            {
                widthToCheck = connectionBb.width;
            }

            // The wall supplies the Y axis used both for the contour and for the cutting plane.
            Wall wallHostPart = hostingPart.getWallOrMainElementAsWall();

            if (wallHostPart.isNull())
            {
                return returnedLength;
            }

            // The solid is taken with the identity transform, so its outline is in world
            // coordinates like the face data.
            ItSolid solidHostingPart = ItSolid.getSolid(hostingPart, ItGeMatrix3d.kIdentity, true);
            if (solidHostingPart.isNull())
            {
                return returnedLength;
            }

            List<ItGePolyline2d> geometry = solidHostingPart.asPolyList(null);

            // Round edge detection
            geometry = geometry.getContour(wallHostPart.yAxis());

            // Retrieve the movement vector
            ItGeVector3d movingVector = hostFace.WorldNormal.negative().normalize() * widthToCheck;

            ItGeLine3d line = null;    // Line from the planar part face to the revit wall face - if any
            // The part plane passes through the face center with the face normal.
            ItGePlane partPlane = new ItGePlane(hostFace.WorldCenter, hostFace.WorldNormal);
            // The wall plane passes through the first outline point with normal wall Y.
            ItGePlane wallPlane = new ItGePlane(geometry.First().startPoint3d, wallHostPart.yAxis());

            // When the two planes are parallel no line exists and MinValue is returned. Otherwise
            // the result starts at 0, so a line missing every polyline gives 0.
            if (partPlane.intersectWith(wallPlane, out line))
            {
                // Create a line from the moved point in the profile and the line direction
                line = new ItGeLine3d(line.pointOnLine() + movingVector, line.direction());

                // Intersect the line with the polylines on the elevation. The intersection lines will describe where we can add the length.
                returnedLength = 0.0;
                foreach (var polyline in geometry)
                {
                    List<ItGePoint3d> intersections = null;
                    // Only polylines hit exactly twice contribute, with the distance between the
                    // two hits.
                    if (polyline.intersectWith(line, out intersections) && intersections.Count == 2)
                    {
                        returnedLength += (intersections[1] - intersections[0]).length();
                    }
                }

                return returnedLength;
            }

            return double.MinValue;
        }
        #endregion
        #region other create methods
        #region createConnection
        /// <summary>
        /// Turns each pending connection edge into family instances. Before each edge, listeners of
        /// OnCreatingConnections get the part ids and connection type. The default creation
        /// (connection and mountings, then anchor plates) runs only when the returned flag is
        /// false, while a temporary handler collects the ids raised through insertFamily. Each edge
        /// is then marked and OnCreatedConnections reports the ids; afterwards triple-connection
        /// links are written and each connection cuts its part.
        /// </summary>
        protected void createConnections(ref List<ItConnectionInfo> connections, List<ItConnectionEdge> connectingEdges)
        {
            // Uses the part property, so non-load-bearing parts get no connections at all.
            if (!part.isLoadBearingLayer())
            {
                return;
            }

            // The list is changed in place, so edges removed here are also gone from the list the
            // caller passed in.
            removeTConnectionEdges(connectingEdges);

            foreach (ItConnectionEdge connectingEdge in connectingEdges)
            {
                // The flag keeps an edge that was already built from being built again on a later
                // call with the same list.
                if (connectingEdge.connectionCreated)
                {
                    continue;
                }

                // The part ids are materialised once and passed to both the before and after
                // events.
                IEnumerable<ElementId> partIds = connectingEdge.GetPartIds().ToList();

                bool bDefaultIsUnchanged;
                // The out flag from the listeners decides whether the default creation below runs.
                Jalranix.ZALRERIO.Events.SplitIntEvents.OnCreatingConnections(this.doc, partIds, productType, connectingEdge.connectionType, out bDefaultIsUnchanged);

                List<ElementId> createdElementIds = new List<ElementId>();

                if (!bDefaultIsUnchanged)
                {
                    // The handler is subscribed just before createConnection and removed right
                    // after, so only ids raised while building this edge are collected.
                    EventHandler<ElementId> handler = (sender, id) =>
                    {
                        createdElementIds.Add(id);
                    };

                    // we want to get back the new elements
                    Jalranix.ZALRERIO.Events.SplitIntEvents.InternalConnectionElementCreated += handler;

                    // Connection and mounting families come first; anchor plates follow and
                    // overwrite the edge's stored mounting ids.
                    createConnection(connectingEdge, ref connections);
                    createAnchorPlates(connectingEdge);

                    // stop listening for new elements
                    Jalranix.ZALRERIO.Events.SplitIntEvents.InternalConnectionElementCreated -= handler;
                }

                // The edge is marked even when the default creation was skipped, so it is not
                // offered to the listeners again.
                connectingEdge.connectionCreated = true;

                Jalranix.ZALRERIO.Events.SplitIntEvents.OnCreatedConnections(this.doc, partIds, productType, connectingEdge.connectionType, createdElementIds);
            }

            // Runs after every edge is built, because it needs the unique ids stored on all edges.
            setIdsAtTripleConnection(connectingEdges);

            foreach (ItConnectionInfo connectionInfo in connections)
            {
                try
                {
                    // A failed void cut is written to the journal and the loop continues, so one
                    // bad cut does not stop the others.
                    InstanceVoidCutUtils.AddInstanceVoidCut(connectionInfo.part.Document, connectionInfo.part, connectionInfo.connection);
                }
                catch (Exception ex)
                {
                    ItGlobals.WriteToJournal(ex.Message, connectionInfo.part.Document);
                }
            }
        }

        /// <summary>
        /// Builds the families for one edge. For each side that exists (part, then neighbour) it
        /// inserts the noose mounting and the connection profile with that side's edge, face,
        /// heights and lateral flag, and records their unique ids on the edge. When both sides got
        /// an instance, each side's extended data lists the other's unique id, so the pair can be
        /// found without a search. A missing Connections config skips everything.
        /// </summary>
        protected void createConnection(ItConnectionEdge connectionEdge, ref List<ItConnectionInfo> connections)
        {
            ItConfig config = new ItConfig(this.doc);
            ItXmlConfig outputConfig = config.GetOrCreate();
            ItCfgNode undoCfgNode = outputConfig.rootNode;
            // This node is the parent of the Nooses and Profile… entries that CreateNooses and
            // CreateConnections read.
            ItCfgNode nodeConnections = undoCfgNode[ItConfig.getBasePathForProduct(this.productType) + ItConfig.formatConfigNodePath("Element", "Connections")];

            if (nodeConnections == null)
            {
                return;
            }


            FamilyInstance fiConnectionPart = null;     // the insert part
            FamilyInstance fiMountingPart = null;        // the Mounting for the PhysicalModels Sketches and SPC

            // part
            ItConnectionElementData dataMountings = null;

            ItConnectionData dataConnections = null;

            // A merged Middle_profil edge has one side cleared, so only the remaining side gets
            // families.
            if (connectionEdge.part != null)
            {
                ItGeVector3d directionLine = connectionEdge.edge.direction();

                // create mountings
                CreateNooses(connectionEdge.edge, connectionEdge.part, connectionEdge.connectionType, nodeConnections, connectionEdge.heightStart, connectionEdge.heightEnd, connectionEdge.face, connectionEdge.neighborPart, ref fiMountingPart); 

                if (fiMountingPart != null)
                {
                    connectionEdge.uniqueIdMountingPart = fiMountingPart.UniqueId;

                    // The mounting data is prepared here but saved only at the end, after the
                    // neighbour's unique id may have been added.
                    dataMountings = ItConnectionElementData.Initialise();              // init extended data instance
                    dataMountings.IgnoreInUnitechnik = false;       // test - Unitechnik oder Addin sollen das Mounting nicht berücksichtigen
                    dataMountings.uniqueOwner = connectionEdge.part.UniqueId;
                }

                // create connections
                CreateConnections(connectionEdge.edge, nodeConnections, connectionEdge.connectionType, connectionEdge.heightStart, connectionEdge.heightEnd, connectionEdge.part, connectionEdge.face, connectionEdge.lateral, ref fiConnectionPart);

                if (fiConnectionPart != null)
                {
                    connectionEdge.part.Document.Regenerate();
                    connectionEdge.uniqueIdConnection = fiConnectionPart.UniqueId;

                    // Each created connection is queued with its host part; createConnections adds
                    // the void cuts after all edges are done.
                    ItConnectionInfo connectionInfo = new ItConnectionInfo(fiConnectionPart, connectionEdge.part);

                    connections.Add(connectionInfo);

                    dataConnections = ItConnectionData.Initialise(connectionEdge.edge);   // init extended data instance
                    dataConnections.uniqueOwner = connectionEdge.part.UniqueId;
                }
            }

            FamilyInstance fiConnectionPartNeighbor = null;     // the insert part 
            FamilyInstance fiMountingPartNeighbor = null;        // the Mounting for the PhysicalModels Sketches and SPC

            // neighbor
            ItConnectionElementData dataMountingsNeighbor = null;

            ItConnectionData dataConnectionsNeighbor = null;

            // The neighbour side uses edgeNeighbor and the neighbour heights, so its families sit
            // on the neighbour's own corrected geometry.
            if (connectionEdge.neighborPart != null)
            {
                ItGeVector3d directionLineNeighbor = connectionEdge.edge.direction();

                // create mountings
                CreateNooses(connectionEdge.edgeNeighbor, connectionEdge.neighborPart, connectionEdge.connectionType, nodeConnections, connectionEdge.heightStartNeighbor, connectionEdge.heigthEndNeighbor, connectionEdge.faceNeighbor, connectionEdge.part, ref fiMountingPartNeighbor);

                if (fiMountingPartNeighbor != null)
                {
                    connectionEdge.uniqueIdMountingPartNeighbor = fiMountingPartNeighbor.UniqueId;

                    dataMountingsNeighbor = ItConnectionElementData.Initialise();              // init extended data instance
                    dataMountingsNeighbor.IgnoreInUnitechnik = false;       // test - Unitechnik oder Addin sollen das Mounting nicht berücksichtigen
                    dataMountingsNeighbor.uniqueOwner = connectionEdge.neighborPart.UniqueId;
                }

                // create connections
                CreateConnections(connectionEdge.edgeNeighbor, nodeConnections, connectionEdge.connectionType, connectionEdge.heightStartNeighbor, connectionEdge.heigthEndNeighbor, connectionEdge.neighborPart, connectionEdge.faceNeighbor, connectionEdge.lateralNeighbor, ref fiConnectionPartNeighbor);

                if (fiConnectionPartNeighbor != null)
                {
                    connectionEdge.neighborPart.Document.Regenerate();
                    connectionEdge.uniqueIdConnectionNeighbor = fiConnectionPartNeighbor.UniqueId;

                    ItConnectionInfo connectionInfo = new ItConnectionInfo(fiConnectionPartNeighbor, connectionEdge.neighborPart);

                    connections.Add(connectionInfo);

                    // The neighbour's connection data is built from edgeNeighbor, the piece
                    // corrected in the neighbour's coordinates.
                    dataConnectionsNeighbor = ItConnectionData.Initialise(connectionEdge.edgeNeighbor);   // init extended data instance
                    dataConnectionsNeighbor.uniqueOwner = connectionEdge.neighborPart.UniqueId;
                }
            }

            // Tiny details - just to be sure every thing is right
            // Add neighbouring connections to metadata - so we don't need to search for them.

            if (fiConnectionPart != null && fiConnectionPartNeighbor != null)
            {
                // Both data objects are non-null here, because each is created exactly when its
                // instance is.
                dataConnections.neighboringConnection.Add(fiConnectionPartNeighbor.UniqueId);
                dataConnectionsNeighbor.neighboringConnection.Add(fiConnectionPart.UniqueId);
            }

            // Saving happens after the cross-links, so the stored data already contains the
            // partner's id.
            if(fiConnectionPart != null)
            {
                fiConnectionPart.save(dataConnections, ItBase.guid);
            }

            if(fiConnectionPartNeighbor != null)
            {
                fiConnectionPartNeighbor.save(dataConnectionsNeighbor, ItBase.guid);
            }

            // Add mounting connection to metadata - so we don't need to search for them.

            if (fiMountingPart != null && fiMountingPartNeighbor != null)
            {
                dataMountings.neighbourBuiltInParts.Add(fiMountingPartNeighbor.UniqueId);
                dataMountingsNeighbor.neighbourBuiltInParts.Add(fiMountingPart.UniqueId);
            }

            // save into part
            if (fiMountingPart != null)
            {
                fiMountingPart.save(dataMountings, ItBase.guid);
            }

            if(fiMountingPartNeighbor != null)
            {
                fiMountingPartNeighbor.save(dataMountingsNeighbor, ItBase.guid);
            }

        }

        /// <summary>
        /// Sets a numeric shared parameter by GUID. A missing parameter is ignored, but a read-only
        /// one throws ItSharedParameterIsTypeInsteadOfInstanceParam with sParamName in the
        /// localised message, and that exception propagates out of the calling method.
        /// </summary>
        protected void setParameter(FamilyInstance element, Guid idParam, double dValue, string sParamName)
        {
            if (element.isNull())
            {
                return;
            }

            Parameter Param = element.get_Parameter(idParam);
            if (Param != null)
            {
                if (Param.IsReadOnly)
                {
                    throw new Exceptions.ItSharedParameterIsTypeInsteadOfInstanceParam(RalraNia.Localisation.LocaliseFormat("errormessage_is_type_param", sParamName));
                }

                Param.Set(dValue);
            }
        }

        /// <summary>
        /// Sets a built-in text parameter. Unlike the numeric overload, a missing or read-only
        /// parameter is skipped without error.
        /// </summary>
        protected void setParameter(FamilyInstance element, Autodesk.Revit.DB.BuiltInParameter paramName, string sValue)
        {
            if (element.isNull())
            {
                return;
            }

            Parameter param = element.get_Parameter(paramName);
            if (param != null && !param.IsReadOnly)
            {
                param.Set(sValue);
            }
        }

        protected Autodesk.Revit.DB.FamilyInstance insertFamily(Autodesk.Revit.DB.Part part, String sFamilyName, String sSymbolName, ItFace face, ItGePoint3d ptInsert, ItGeVector3d vecXAxis = null, bool bProfil = true)
        {
            // Profiles go into the profile family group; everything else, such as noose mountings
            // and anchor plates, goes into armatures.
            FamilyGroup familyGroup = FamilyGroup.armatures;
            if (bProfil)
            {
                familyGroup = FamilyGroup.profile;
            }
            FamilyInstance fi = doc.addFamilyToPart((RevitElement<Part>)part, sFamilyName, sSymbolName, face, ptInsert, vecXAxis, familyGroup);
            if (fi != null)
            {
                // Each successful insertion raises this event with the new id, which is how
                // createConnections learns which elements it created.
                Jalranix.ZALRERIO.Events.SplitIntEvents.OnInternalConnectionElementCreated(fi.Id);
            }

            return fi;
        }

        #endregion

        #region setIdsAtTripleConnetion
        //method witch set the new Id in connections and mountings for connections above the end of a profile in a three way connection
        protected void setIdsAtTripleConnection(List<ItConnectionEdge> connectionEdges)
        {
            // For each Middle_first or Middle_second edge with both parts, the T point is its
            // start or end. Any other edge missing one part, such as a merged Middle_profil edge,
            // that passes through that point gets cross-linked. Both connection instances of the T
            // edge list the profile edge's instance, and that instance lists both of them; the
            // mountings are linked the same way.
            for (Int32 indexI = 0; indexI < connectionEdges.Count; indexI++)
            {
                if ((connectionEdges[indexI].part != null) && (connectionEdges[indexI].neighborPart != null))
                {
                    if ((connectionEdges[indexI].connectionType == ConnectionType.Middle_first) || (connectionEdges[indexI].connectionType == ConnectionType.Middle_second))
                    {
                        Document partDoc = connectionEdges[indexI].part.Document;
                        ItGePoint2d middlePoint = connectionEdges[indexI].endPoint;

                        if (connectionEdges[indexI].connectionType == ConnectionType.Middle_first)
                        {
                            middlePoint = connectionEdges[indexI].startPoint;
                        }


                        // Every other edge is tested, so one T point can link to more than one
                        // profile edge.
                        for (Int32 indexJ = 0; indexJ < connectionEdges.Count; indexJ++)
                        {
                            if (indexJ != indexI)
                            {
                                // Only edges with a cleared side qualify, which
                                // mergeEdgesForTConnection produces when it merges two pieces.
                                if ((connectionEdges[indexJ].part == null) || (connectionEdges[indexJ].neighborPart == null))
                                {
                                    if (connectionEdges[indexJ].isOn(middlePoint))
                                    {
                                        // Instances are looked up by the unique ids stored during
                                        // createConnection; edges whose families were not built
                                        // resolve to null and are skipped.
                                        FamilyInstance fiTest = partDoc.GetElement(connectionEdges[indexI].uniqueIdConnection) as FamilyInstance;              // Test - Stecker
                                        FamilyInstance fiTestNeighbor = partDoc.GetElement(connectionEdges[indexI].uniqueIdConnectionNeighbor) as FamilyInstance;  // Test - Buchse

                                        // The profile edge's instance is taken from its part side
                                        // or, when that is missing, from its neighbour side.
                                        FamilyInstance fiTest2 = partDoc.GetElement(connectionEdges[indexJ].uniqueIdConnection) as FamilyInstance                       // Test2 - Stecker
                                                            ?? partDoc.GetElement(connectionEdges[indexJ].uniqueIdConnectionNeighbor) as FamilyInstance; // Test2- Buchse

                                        if (fiTest != null && fiTestNeighbor != null && fiTest2 != null)
                                        {
                                            ItConnectionData extdataTest = fiTest.load<ItConnectionData>(ItBase.guid);                      // Test - Stecker
                                            ItConnectionData extdataTestNeighbor = fiTestNeighbor.load<ItConnectionData>(ItBase.guid);      // Test - Buchse

                                            ItConnectionData extdataTest2 = fiTest2.load<ItConnectionData>(ItBase.guid);                    // Test2 - Stecker


                                            // All three data objects must load before anything is
                                            // written, so a partial link is never saved.
                                            if (extdataTest != null && extdataTestNeighbor != null && extdataTest2 != null) // write the new uniqueIds in metadata for theconnections at the end of the edge
                                            {
                                                extdataTest.neighboringConnection.Add(fiTest2.UniqueId);
                                                extdataTestNeighbor.neighboringConnection.Add(fiTest2.UniqueId);
                                                extdataTest2.neighboringConnection.Add(fiTest.UniqueId);
                                                extdataTest2.neighboringConnection.Add(fiTestNeighbor.UniqueId);

                                                fiTest.save(extdataTest, ItBase.guid);
                                                fiTestNeighbor.save(extdataTestNeighbor, ItBase.guid);
                                                fiTest2.save(extdataTest2, ItBase.guid);
                                            }
                                        }

                                        // Mounting links are handled separately, so a missing
                                        // connection instance does not stop the mountings from
                                        // being linked.
                                        FamilyInstance fiMountingTest = partDoc.GetElement(connectionEdges[indexI].uniqueIdMountingPart) as FamilyInstance;                                         // Test - Stecker
                                        FamilyInstance fiMountingTestNeighbor = partDoc.GetElement(connectionEdges[indexI].uniqueIdMountingPartNeighbor) as FamilyInstance;                         // Test - Buchse


                                        FamilyInstance fiMountingTest2 = partDoc.GetElement(connectionEdges[indexJ].uniqueIdMountingPart) as FamilyInstance                                          // Test2 - Stecker
                                                                    ?? partDoc.GetElement(connectionEdges[indexJ].uniqueIdMountingPartNeighbor) as FamilyInstance;   // Test2- Buchse

                                        if (fiMountingTest != null && fiMountingTestNeighbor != null && fiMountingTest2 != null)
                                        {
                                            ItConnectionElementData extdataMountingTest = fiMountingTest.load<ItConnectionElementData>(ItBase.guid);                   // Test - Stecker
                                            ItConnectionElementData extdataMountingTestNeighbor = fiMountingTestNeighbor.load<ItConnectionElementData>(ItBase.guid);   // Test - Buchse

                                            ItConnectionElementData extdataMountingTest2 = fiMountingTest2.load<ItConnectionElementData>(ItBase.guid);                 // Test2 - Stecker


                                            if (extdataMountingTest != null && extdataMountingTestNeighbor != null && extdataMountingTest2 != null) // write the new uniqueIds in metadata for theconnections at the end of the edge
                                            {
                                                extdataMountingTest.neighbourBuiltInParts.Add(fiMountingTest2.UniqueId);
                                                extdataMountingTestNeighbor.neighbourBuiltInParts.Add(fiMountingTest2.UniqueId);
                                                extdataMountingTest2.neighbourBuiltInParts.Add(fiMountingTest.UniqueId);
                                                extdataMountingTest2.neighbourBuiltInParts.Add(fiMountingTestNeighbor.UniqueId);

                                                fiMountingTest.save(extdataMountingTest, ItBase.guid);
                                                fiMountingTestNeighbor.save(extdataMountingTestNeighbor, ItBase.guid);
                                                fiMountingTest2.save(extdataMountingTest2, ItBase.guid);
                                            }
                                        }


                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        #endregion

        #region remove T-Connections
        /// <summary>
        /// Drops End_end edges that run across their part's wall and touch a neighbour line from
        /// arrayNeighbor that they do not run along. The loop goes backwards so RemoveAt does not
        /// shift entries not yet visited, and break leaves the inner loop once the edge is gone.
        /// </summary>
        protected void removeTConnectionEdges(List<ItConnectionEdge> connectingEdges)
        {
            // Neighbour line directions and endpoints are transformed by the wall's ecs before the
            // comparison; the edge's own plan points are used as they are.
            ItGeMatrix3d invert = this.wall.ecs();

            for (Int32 indexI = connectingEdges.Count - 1; indexI >= 0; indexI--)
            {
                if (!(connectingEdges[indexI].connectionType == ConnectionType.End_end))
                {
                    continue;
                }

                // Edges parallel to their part's wall direction are always kept.
                if (connectingEdges[indexI].edge.direction().isParallelTo(PartExtensions.getWall(connectingEdges[indexI].part).direction()))
                {
                    continue;
                }

                foreach (var (possibleConnectLine, _) in arrayNeighbor)
                {
                    ItGeLineSeg3d possibleConnectLineLocal = possibleConnectLine; 
                    ItGeVector3d vectLocal = possibleConnectLineLocal.direction();
                    vectLocal.transformBy(invert);

                    // Neighbour lines parallel to the edge are skipped; only crossing lines can
                    // remove it.
                    if (!connectingEdges[indexI].edge.direction().isParallelTo(vectLocal))
                    {
                        ItGePoint3d startPointOfPossibleConnect = possibleConnectLineLocal.startPoint;
                        ItGePoint3d endPointOfPossibleConnect = possibleConnectLineLocal.endPoint;
                        startPointOfPossibleConnect.transformBy(invert);
                        endPointOfPossibleConnect.transformBy(invert);
                        ItGeLineSeg2d possibleConnectLine2d = new ItGeLineSeg2d(new ItGePoint2d(startPointOfPossibleConnect.x, startPointOfPossibleConnect.y), new ItGePoint2d(endPointOfPossibleConnect.x, endPointOfPossibleConnect.y));

                        // The edge is dropped if either of its plan endpoints lies on the
                        // neighbour line.
                        if (possibleConnectLine2d.isOn(connectingEdges[indexI].startPoint) || possibleConnectLine2d.isOn(connectingEdges[indexI].endPoint))
                        {
                            connectingEdges.RemoveAt(indexI);
                            break;
                        }
                    }

                }

            }
        }
        #endregion

        #region create Parts

        /// <summary>
        /// Creates the assembly for the current part from its elements in other shell layers plus
        /// the overlapping parts that addParts finds. If anything throws, it retries with the
        /// External search option, and a null assembly returns false. The assembly data, from the
        /// caller or createElementData, gets mainElementUid set before it is saved. The assembly is
        /// then unfrozen, registered in the container, and the geometry of its parts stored.
        /// </summary>
        protected bool createAssembly(AssembliesContainer containerAssemblies, ItAssembly assemblyData)
        {
            List<ElementId> elementsToAdd = part.getPartElements(wall, PartExtensions.SearchOptions.OtherShellLayers);

            AssemblyInstance assembly = null;
            try
            {
                addParts(part, wall, elementsToAdd);

                // The current part is the assembly's main element, and elementsToAdd are its
                // members.
                assembly = ItAssemblyUtils.createAssembly(part.Element, elementsToAdd);
            }
            catch
            {
                // The catch takes any exception from the first attempt; an exception in the retry
                // propagates.
                elementsToAdd = part.getPartElements(wall, PartExtensions.SearchOptions.External);

                addParts(part, wall, elementsToAdd);

                assembly = ItAssemblyUtils.createAssembly(part.Element, elementsToAdd);

                if (assembly == null)
                {
                    return false;
                }
            }

            if (assembly == null)
            {
                return false;
            }
            
            // Listeners are told about the assembly before its data is written.
            Jalranix.ZALRERIO.Events.SplitIntEvents.OnInternalAssemblyInstanceCreated(assembly.Id);

            // createElementData returns null in this class, so without assembly data from the
            // caller the method stops after creating the assembly; subclasses can override it.
            if (assemblyData == null)
            {
                assemblyData = createElementData();

                if (assemblyData == null)
                {
                    return false;
                }
            }

            if(assemblyData is ItWallAssemblyLF)
            {
                (assemblyData as ItWallAssemblyLF).setReinforcementTypes(wall);
            }

            // save data
            assemblyData.mainElementUid = part.UniqueId;     // preset right id before other id's are added
            // mainElementUid is set before saving, so the stored data points at this part.
            assembly.save(assemblyData, ItBase.guid);

            // set selectable
            assembly.setUpdaterFrozen(false);

            // add to global assembly container
            containerAssemblies.addAssembly(assembly, false);

            // Each part's geometry is stored after the assembly exists, so later modification
            // checks compare against this state.
            List<RevitElement<Part>> assemblyParts = assembly.getParts();

            // set extents
            ItGeMatrix3d ecs = assembly.ecsInverse();

            if (assemblyParts.any())
            {
                foreach (var assemblyPart in assemblyParts)
                {
                    assemblyPart.storeGeometry();
                }
            }
            return true;
        }

        /// <summary>
        /// Works only for the SandwichWall and DoubleWall product types. It adds every other wall
        /// part whose inner area overlaps this part's inner area in the wall's X and Z. The inner
        /// area trims 20% of this part's size from each side, and the same absolute trim is applied
        /// to the other parts. Example: this part spans x 0–5, so the trim is 1 and its interval is
        /// 1–4; a part at 4.5–9 shrinks to 5.5–8 and is not added.
        /// </summary>
        private void addParts(RevitElement<Part> part, Wall wall, List<ElementId> elementsToAdd)
        {
            if (wall == null)
            {
                return;
            }

            ProductType productTypeOfWall = wall.productType();

            // For other product types the list stays as the caller built it.
            if (productTypeOfWall == ProductType.SandwichWall || productTypeOfWall == ProductType.DoubleWall)
            {
                // All extents are compared in the wall's frame, like in positionPart.
                ItGeMatrix3d inv = wall.ecsInverse();
                ItGeMatrix3d ecsPart = part.ecs();
                ItGeBoundBlock3d extentsPart = part.getLocalExtents();
                extentsPart.transformBy(inv * ecsPart);

                // only the inner area of the part is compared
                double dOffsetX = 0.2 * (extentsPart.maxPoint.x - extentsPart.minPoint.x);
                double dOffsetZ = 0.2 * (extentsPart.maxPoint.z - extentsPart.minPoint.z);

                ItGeInterval intervalPartX = new ItGeInterval(extentsPart.minPoint.x + dOffsetX, extentsPart.maxPoint.x - dOffsetX);
                ItGeInterval intervalPartZ = new ItGeInterval(extentsPart.minPoint.z + dOffsetZ, extentsPart.maxPoint.z - dOffsetZ);

                // Every associated part of the wall is a candidate, whatever its layer.
                ICollection<ElementId> partIds = PartUtils.GetAssociatedParts(wall.Document, wall.Id, true, true);

                IEnumerable<RevitElement<Part>> wallParts = partIds.Select(id => wall.Document.GetElement(id)).OfType<Part>().Select(p => new RevitElement<Part>(p));

                foreach (RevitElement<Part> wallPart in wallParts)
                {
                    // The part itself and zero-volume parts are skipped.
                    if (wallPart.Id == part.Id || wallPart.volume().Le(0.0))
                    {
                        continue;
                    }

                    // Parts without ItWallElement data are not added.
                    ItWallElement wallPartData = wallPart.load<ItWallElement>(ItBase.guid);

                    if (wallPartData == null)
                    {
                        continue;
                    }

                    ItGeMatrix3d ecsWallPart = wallPart.ecs();
                    ItGeBoundBlock3d extentsWallPart = wallPart.getLocalExtents();

                    if (extentsWallPart.isNull())
                    {
                        continue;
                    }

                    extentsWallPart.transformBy(inv * ecsWallPart);

                    ItGeInterval intervalWallPartX = new ItGeInterval(extentsWallPart.minPoint.x + dOffsetX, extentsWallPart.maxPoint.x - dOffsetX);
                    ItGeInterval intervalWallPartZ = new ItGeInterval(extentsWallPart.minPoint.z + dOffsetZ, extentsWallPart.maxPoint.z - dOffsetZ);

                    ItGeInterval intersection;

                    // Both the X and the Z intervals must intersect.
                    if (intervalPartX.intersectWith(intervalWallPartX, out intersection) && intervalPartZ.intersectWith(intervalWallPartZ, out intersection))
                    {
                        elementsToAdd.Add(wallPart.Id);

                        // Matching structural and facing layers also bring their own part elements
                        // into the assembly.
                        PartType partType = wallPart.getType();

                        if (partType == PartType.StructuralLayer || partType == PartType.FacingLayer)
                        {
                            List<ElementId> partElements = wallPart.getPartElements(wall, PartExtensions.SearchOptions.OtherShellLayers);
                            elementsToAdd.AddRange(partElements);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Places a pair of anchor plates, one on each part of the edge, when a CastInPlates family
        /// is configured. For oblique edges each plate sits at one end of that part's edge piece
        /// and points along the part, away from the part end the edge lies nearest. For square
        /// edges the lateral flags decide; both lateral gives no plates. The plates are then
        /// tagged, moved by half their local X size along their direction and cross-linked, and the
        /// neighbour's plate joins the neighbour's assembly.
        /// </summary>
        protected void createAnchorPlates(ItConnectionEdge connectingEdge)
        {
            ItConfig config = new ItConfig(doc);
            ItXmlConfig outputConfig = config.GetOrCreate();
            ItCfgNode undoCfgNode = outputConfig.rootNode;
            // The same config node as the anchor-plate flag in searchOverlappingEdges and
            // createAnchorPlate.
            ItCfgNode nodeConnections = undoCfgNode[ItConfig.getBasePathForProduct(productType) + ItConfig.formatConfigNodePath("Element", "Connections", "CastInPlates")];

            if (nodeConnections == null)
            {
                return;
            }

            String sFamilyName = nodeConnections["FamilyName"].value;
            String sFamilyType = nodeConnections["FamilyType"].value;

            // Both parts are required, because each side gets its own plate; a merged edge with a
            // cleared side gets none.
            if (sFamilyName == null || sFamilyName.Length <= 0 || sFamilyName == RalraNia.Localisation.Localise("cfgNoSelection") || connectingEdge.part.isNull() || connectingEdge.neighborPart.isNull())
                return;


            // The part's start and end points decide the direction each plate points in.
            ItGePoint3d pointONE = connectingEdge.part.startPoint();
            ItGePoint3d pointTWO = connectingEdge.part.endPoint();
            ItGePoint3d pointEdgeMidpointOfOne = connectingEdge.edge.midPoint;
            
            ItGePoint3d pointTHREE = connectingEdge.neighborPart.startPoint();
            ItGePoint3d pointFOUR = connectingEdge.neighborPart.endPoint();
            ItGePoint3d pointEdgeMidpointOfTwo = connectingEdge.edgeNeighbor.midPoint;

            ItGeMatrix3d ecsLocalTest = connectingEdge.part.ecs();
            ItGeMatrix3d ecsLocalTestInverted = connectingEdge.part.ecsInverse();
            ItGeMatrix3d ecsLocalTestNeighbor = connectingEdge.neighborPart.ecs();
            ItGeMatrix3d ecsLocalTestNeighborInverted = connectingEdge.neighborPart.ecsInverse();

            // True when the edge midpoint lies nearer the part's start point. This decides the
            // plate direction and which edge end is used.
            bool edgeOnePointOneHasSmallerDist = pointEdgeMidpointOfOne.distanceTo(pointONE).Lt(pointEdgeMidpointOfOne.distanceTo(pointTWO));
            bool edgeTwoPointOneHasSmallerDist = pointEdgeMidpointOfTwo.distanceTo(pointTHREE).Lt(pointEdgeMidpointOfTwo.distanceTo(pointFOUR));

            //create Anchorplates for LWFrame
            ItGeVector3d normal = connectingEdge.part.normal();
            // The edge direction is flattened to plan and taken into the part's frame to decide
            // whether it is oblique there.
            ItGeVector3d normalLocalTest = new ItGeVector3d(connectingEdge.direction.x, connectingEdge.direction.y, 0.0);
            normalLocalTest.transformBy(ecsLocalTestInverted);
            ItGeVector2d normalLocalTest2d = new ItGeVector2d(normalLocalTest.x, normalLocalTest.y);
            bool obliqueEdge = normalLocalTest2d.isOblique();
            ItGePoint3d posEdgeOne = null;
            ItGePoint3d posEdgeTwo = null;
            ItGeVector3d plateDirectionEdgeOne = null;
            ItGeVector3d plateDirectionEdgeTwo = null;

            // Oblique case: both plates sit at an end of their edge piece, and faces are kept from
            // the edge.
            if (obliqueEdge)
            {
                if(edgeTwoPointOneHasSmallerDist)
                {
                    plateDirectionEdgeTwo = (pointFOUR - pointTHREE).normalize();
                }
                else
                {
                    plateDirectionEdgeTwo = (pointTHREE - pointFOUR).normalize();
                }

                ItGePoint3d ptEdgeNeighborStart = new ItGePoint3d(connectingEdge.edgeNeighbor.startPoint);
                ItGePoint3d ptEdgeNeighborEnd = new ItGePoint3d(connectingEdge.edgeNeighbor.endPoint);

                ptEdgeNeighborStart.transformBy(ecsLocalTestNeighborInverted);
                ptEdgeNeighborEnd.transformBy(ecsLocalTestNeighborInverted);

                // Near the neighbour's start the end with the larger local X is taken, otherwise
                // the smaller. The point is set to heightStart and then taken back to world.
                if (edgeTwoPointOneHasSmallerDist)
                {
                    if (ptEdgeNeighborStart.x.Gt(ptEdgeNeighborEnd.x))
                    {
                        posEdgeTwo = new ItGePoint3d(ptEdgeNeighborStart.x, ptEdgeNeighborStart.y, connectingEdge.heightStart);
                    }
                    else
                    {
                        posEdgeTwo = new ItGePoint3d(ptEdgeNeighborEnd.x, ptEdgeNeighborEnd.y, connectingEdge.heightStart);
                    }
                }
                else
                {
                    if (ptEdgeNeighborStart.x.Lt(ptEdgeNeighborEnd.x))
                    {
                        posEdgeTwo = new ItGePoint3d(ptEdgeNeighborStart.x, ptEdgeNeighborStart.y, connectingEdge.heightStart);
                    }
                    else
                    {
                        posEdgeTwo = new ItGePoint3d(ptEdgeNeighborEnd.x, ptEdgeNeighborEnd.y, connectingEdge.heightStart);
                    }
                }
                
                // The position is built in the neighbour's local frame and taken back to world
                // here.
                posEdgeTwo.transformBy(ecsLocalTestNeighbor);

                if (edgeOnePointOneHasSmallerDist)
                {
                    plateDirectionEdgeOne = (pointTWO - pointONE).normalize();
                }
                else
                {
                    plateDirectionEdgeOne = (pointONE - pointTWO).normalize();
                }

                ItGePoint3d ptEdgeStart = new ItGePoint3d(connectingEdge.edge.startPoint);
                ItGePoint3d ptEdgeEnd = new ItGePoint3d(connectingEdge.edge.endPoint);

                ptEdgeStart.transformBy(ecsLocalTestInverted);
                ptEdgeEnd.transformBy(ecsLocalTestInverted);

                // This part uses the same rule as the neighbour above, in its own frame.
                if (edgeOnePointOneHasSmallerDist)
                {
                    if (ptEdgeStart.x.Gt(ptEdgeEnd.x))
                    {
                        posEdgeOne = new ItGePoint3d(ptEdgeStart.x, ptEdgeStart.y, connectingEdge.heightStart);
                    }
                    else
                    {
                        posEdgeOne = new ItGePoint3d(ptEdgeEnd.x, ptEdgeEnd.y, connectingEdge.heightStart);
                    }
                }
                else
                {
                    if (ptEdgeStart.x.Lt(ptEdgeEnd.x))
                    {
                        posEdgeOne = new ItGePoint3d(ptEdgeStart.x, ptEdgeStart.y, connectingEdge.heightStart);
                    }
                    else
                    {
                        posEdgeOne = new ItGePoint3d(ptEdgeEnd.x, ptEdgeEnd.y, connectingEdge.heightStart);
                    }
                }
                
                posEdgeOne.transformBy(ecsLocalTest);
            }
            else
            {
                // When both sides are lateral, no anchor plates are placed for this edge.
                if (connectingEdge.lateral == true && connectingEdge.lateralNeighbor == true)
                {
                    return;
                }
                else if(connectingEdge.lateral == false && connectingEdge.lateralNeighbor == true)
                {
                    // Only the neighbour side is lateral. The plate directions are taken as in the
                    // oblique case, and findFace runs in anchor-plate mode on a short test edge
                    // starting at this part's plate position to replace this part's face.
                    if (edgeTwoPointOneHasSmallerDist)
                    {
                        plateDirectionEdgeTwo = (pointFOUR - pointTHREE).normalize();
                    }
                    else
                    {
                        plateDirectionEdgeTwo = (pointTHREE - pointFOUR).normalize();
                    }

                    posEdgeTwo = new ItGePoint3d(pointEdgeMidpointOfTwo.x, pointEdgeMidpointOfTwo.y, connectingEdge.heightStart) + (plateDirectionEdgeTwo * (connectingEdge.length() / 2.0));
                    posEdgeOne = new ItGePoint3d(pointEdgeMidpointOfOne.x, pointEdgeMidpointOfOne.y, connectingEdge.heightStart) + (plateDirectionEdgeTwo * (connectingEdge.length() / 2.0));

                    if (edgeOnePointOneHasSmallerDist)
                    {
                        plateDirectionEdgeOne = (pointTWO - pointONE).normalize();
                    }
                    else
                    {
                        plateDirectionEdgeOne = (pointONE - pointTWO).normalize();
                    }


                    ItGePoint3d posEdgeOneLocalTest = new ItGePoint3d(posEdgeOne);
                    ItGeVector3d plateDirectionEdgeOneLocalTest = new ItGeVector3d(plateDirectionEdgeOne);
                    posEdgeOneLocalTest.transformBy(ecsLocalTestInverted);
                    plateDirectionEdgeOneLocalTest.transformBy(ecsLocalTestInverted);
                    // The test edge runs half the edge length from the plate position along the
                    // plate direction, in plan.
                    ItGeLineSeg2d testEdgeLocalTest = new ItGeLineSeg2d(new ItGePoint2d(posEdgeOneLocalTest.x, posEdgeOneLocalTest.y), new ItGePoint2d((posEdgeOneLocalTest + (plateDirectionEdgeOneLocalTest * (connectingEdge.length() / 2.0))).x, (posEdgeOneLocalTest + (plateDirectionEdgeOneLocalTest * (connectingEdge.length() / 2.0))).y));
                    
                    ItFace testFaceLocalTest;
                    double testHeightStartLocalTest, testHeightEndLocalTest;
                    
                    // Only the face is taken from the result; the heights found are not used.
                    if (findFace(connectingEdge.part, connectingEdge.neighborPart, connectingEdge.solid, testEdgeLocalTest, normal, true, out testFaceLocalTest, out testHeightStartLocalTest, out testHeightEndLocalTest))
                    {
                        connectingEdge.face = testFaceLocalTest;
                    }
                }
                else if(connectingEdge.lateral == true && connectingEdge.lateralNeighbor == false)
                {
                    // Mirror case: only this part is lateral, so the test edge starts at the
                    // neighbour's plate position and may replace faceNeighbor.
                    if (edgeOnePointOneHasSmallerDist)
                    {
                        plateDirectionEdgeOne = (pointTWO - pointONE).normalize();
                    }
                    else
                    {
                        plateDirectionEdgeOne = (pointONE - pointTWO).normalize();
                    }
                    
                    posEdgeOne = new ItGePoint3d(pointEdgeMidpointOfOne.x, pointEdgeMidpointOfOne.y, connectingEdge.heightStart) + (plateDirectionEdgeOne * (connectingEdge.length() / 2.0));

                    if (edgeTwoPointOneHasSmallerDist)
                    {
                        plateDirectionEdgeTwo = (pointFOUR - pointTHREE).normalize();
                    }
                    else
                    {
                        plateDirectionEdgeTwo = (pointTHREE - pointFOUR).normalize();
                    }

                    posEdgeTwo = new ItGePoint3d(pointEdgeMidpointOfTwo.x, pointEdgeMidpointOfTwo.y, connectingEdge.heightStart) + (plateDirectionEdgeOne * (connectingEdge.length() / 2.0));


                    ItGePoint3d posEdgeTwoLocalTest = new ItGePoint3d(posEdgeTwo);
                    ItGeVector3d plateDirectionEdgeTwoLocalTest = new ItGeVector3d(plateDirectionEdgeTwo);
                    posEdgeTwoLocalTest.transformBy(ecsLocalTestNeighborInverted);
                    plateDirectionEdgeTwoLocalTest.transformBy(ecsLocalTestNeighborInverted);
                    ItGeLineSeg2d testEdgeLocalTestNeighbor = new ItGeLineSeg2d(new ItGePoint2d(posEdgeTwoLocalTest.x, posEdgeTwoLocalTest.y), new ItGePoint2d((posEdgeTwoLocalTest + (plateDirectionEdgeTwoLocalTest * (connectingEdge.length() / 2.0))).x, (posEdgeTwoLocalTest + (plateDirectionEdgeTwoLocalTest * (connectingEdge.length() / 2.0))).y));


                    ItFace testFaceLocalTestNeighbor;
                    double testHeightStartLocalTestNeighbor, testHeightEndLocalTestNeighbor;

                    if (findFace(connectingEdge.neighborPart, connectingEdge.part, connectingEdge.solidNeighbor, testEdgeLocalTestNeighbor, normal, true, out testFaceLocalTestNeighbor, out testHeightStartLocalTestNeighbor, out testHeightEndLocalTestNeighbor))
                    {
                        connectingEdge.faceNeighbor = testFaceLocalTestNeighbor;
                    }

                }
                else
                {
                      //unhappy flow for a better configuration
                      Position sidePositionEdgeOne = connectingEdge.part.exteriorSide();
                      // Neither side is lateral. Each plate starts at its edge midpoint, is moved
                      // in the part's local Y by half the edge length toward the side given by
                      // exteriorSide (minus Y for Left), and is taken back to world at
                      // heightStart. findFace in anchor-plate mode then picks the face for each
                      // side.
                      ItGePoint3d posEdgeOneLocalTest = new ItGePoint3d(pointEdgeMidpointOfOne);
                      posEdgeOneLocalTest.transformBy(ecsLocalTestInverted);

                      if(sidePositionEdgeOne == Position.Left)
                      {
                          // Example: edge length 2 on a part whose exterior is Left moves the
                          // point 1 toward -Y.
                          posEdgeOneLocalTest = posEdgeOneLocalTest - (ItGeVector3d.kYAxis * connectingEdge.length()/2.0);
                      }
                      else
                      {
                          posEdgeOneLocalTest = posEdgeOneLocalTest + (ItGeVector3d.kYAxis * connectingEdge.length() / 2.0);
                      }
                    
                      if(edgeOnePointOneHasSmallerDist)
                      {
                           plateDirectionEdgeOne = (pointTWO - pointONE).normalize();
                      }
                      else
                      {
                           plateDirectionEdgeOne = (pointONE - pointTWO).normalize();
                      }
                    
                      // ecsLocalTestInverted.inverse() is the part's ecs, so this returns the
                      // shifted point to world coordinates.
                      posEdgeOneLocalTest.transformBy(ecsLocalTestInverted.inverse());
                      posEdgeOne = new ItGePoint3d(posEdgeOneLocalTest.x, posEdgeOneLocalTest.y, connectingEdge.heightStart);
                    
                      ItGePoint3d posEdgeOneLocalTestTrans = new ItGePoint3d(posEdgeOne);
                      ItGeVector3d plateDirectionEdgeOneLocalTestTrans = new ItGeVector3d(plateDirectionEdgeOne);
                      posEdgeOneLocalTestTrans.transformBy(ecsLocalTestInverted);
                      plateDirectionEdgeOneLocalTestTrans.transformBy(ecsLocalTestInverted);

                      // A test edge from the new position along the plate direction, half the edge
                      // length long.
                      ItGeLineSeg2d testEdgeLocalTest = new ItGeLineSeg2d(new ItGePoint2d(posEdgeOneLocalTestTrans.x, posEdgeOneLocalTestTrans.y), new ItGePoint2d((posEdgeOneLocalTestTrans + (plateDirectionEdgeOneLocalTestTrans * (connectingEdge.length() / 2.0))).x, (posEdgeOneLocalTestTrans + (plateDirectionEdgeOneLocalTestTrans * (connectingEdge.length() / 2.0))).y));
                    
                      ItFace testFaceLocalTest;
                      double testHeightStartLocalTest, testHeightEndLocalTest;
                    
                      if (findFace(connectingEdge.part, connectingEdge.neighborPart, connectingEdge.solid, testEdgeLocalTest, normal, true, out testFaceLocalTest, out testHeightStartLocalTest, out testHeightEndLocalTest))
                      {
                           connectingEdge.face = testFaceLocalTest;
                      }  

                      //-----------------------------------------------------------

                      Position sidePositionEdgeTwo = connectingEdge.neighborPart.exteriorSide();
                      ItGePoint3d posEdgeTwoLocalTest = new ItGePoint3d(pointEdgeMidpointOfTwo);
                      posEdgeTwoLocalTest.transformBy(ecsLocalTestNeighborInverted);

                      if(sidePositionEdgeTwo == Position.Left)
                      {
                          posEdgeTwoLocalTest = posEdgeTwoLocalTest - (ItGeVector3d.kYAxis * connectingEdge.length()/2.0);
                      }
                      else
                      {
                          posEdgeTwoLocalTest = posEdgeTwoLocalTest + (ItGeVector3d.kYAxis * connectingEdge.length() / 2.0);
                      }
                    
                      if(edgeTwoPointOneHasSmallerDist)
                      {
                          plateDirectionEdgeTwo = (pointFOUR - pointTHREE).normalize();
                      }
                      else
                      {
                          plateDirectionEdgeTwo = (pointTHREE - pointFOUR).normalize();
                      }
                    
                      posEdgeTwoLocalTest.transformBy(ecsLocalTestNeighborInverted.inverse());
                      posEdgeTwo = new ItGePoint3d(posEdgeTwoLocalTest.x, posEdgeTwoLocalTest.y, connectingEdge.heightStart);

                      ItGePoint3d posEdgeTwoLocalTestTrans = new ItGePoint3d(posEdgeTwo);
                      ItGeVector3d plateDirectionEdgeTwoLocalTestTrans = new ItGeVector3d(plateDirectionEdgeTwo);
                      posEdgeTwoLocalTestTrans.transformBy(ecsLocalTestNeighborInverted);
                      plateDirectionEdgeTwoLocalTestTrans.transformBy(ecsLocalTestNeighborInverted);

                      ItGeLineSeg2d testEdgeLocalTestNeighbor = new ItGeLineSeg2d(new ItGePoint2d(posEdgeTwoLocalTestTrans.x, posEdgeTwoLocalTestTrans.y), new ItGePoint2d((posEdgeTwoLocalTestTrans + (plateDirectionEdgeTwoLocalTestTrans * (connectingEdge.length() / 2.0))).x, (posEdgeTwoLocalTestTrans + (plateDirectionEdgeTwoLocalTestTrans * (connectingEdge.length() / 2.0))).y));


                      ItFace testFaceLocalTestNeighbor;
                    
                      if (findFace(connectingEdge.neighborPart, connectingEdge.part, connectingEdge.solidNeighbor, testEdgeLocalTestNeighbor, normal, true, out testFaceLocalTestNeighbor, out testHeightStartLocalTest, out testHeightEndLocalTest))
                      {
                          connectingEdge.faceNeighbor = testFaceLocalTestNeighbor;
                      }

                }
            }

            // posEdgeOne and posEdgeTwo stay null on any path that did not set them, and then no
            // plates are inserted.
            if (!string.IsNullOrEmpty(sFamilyName) && sFamilyName != RalraNia.Localisation.Localise("cfgNoSelection") && posEdgeOne != null && posEdgeTwo != null)
            {
                // A missing type falls back to the family name, as in CreateFamily.
                if (string.IsNullOrEmpty(sFamilyType) || sFamilyType == RalraNia.Localisation.Localise("cfgNoSelection")) // no type?
                {
                    sFamilyType = sFamilyName;
                }

                FamilyInstance fiAnchorPlate = null;
                FamilyInstance fiAnchorPlateNeighbor = null;

                // The plates go into the armatures group, hosted on the face chosen above for each
                // side.
                fiAnchorPlate = insertFamily(connectingEdge.part, sFamilyName, sFamilyType, connectingEdge.face, posEdgeOne, null, false);

                // The method stops when either insertion returns null.
                if (fiAnchorPlate.isNull())
                {
                    return;
                }

                fiAnchorPlateNeighbor = insertFamily(connectingEdge.neighborPart, sFamilyName, sFamilyType, connectingEdge.faceNeighbor, posEdgeTwo, null, false);

                if (fiAnchorPlateNeighbor.isNull())
                {
                    return;
                }

                // recalculate extents
                connectingEdge.part.Document.Regenerate();

                // height of intersection
                double dHeightOfInstance = getHeightOfIntersection(connectingEdge.part, connectingEdge.neighborPart);

                // set parameters
                setParameter(fiAnchorPlate, ItGlobals.HEIGHTOFINSTANCEPARAM, dHeightOfInstance, _HeightOfInstanceParamName);
                setParameter(fiAnchorPlate, BuiltInParameter.ALL_MODEL_INSTANCE_COMMENTS, "ZALRERIOIgnore");
                fiAnchorPlate.setPrecastElementType(PrecastElementType.connection_element);
                fiAnchorPlate.setShellType(connectingEdge.part);
                fiAnchorPlate.setMountingPartSide();
                // Storing the plate's unique id as the edge's mounting id means
                // setIdsAtTripleConnection, run later in createConnections, links the plate rather
                // than the noose mounting.
                connectingEdge.uniqueIdMountingPart = fiAnchorPlate.UniqueId;


                ItGeBoundBlock3d anchorPlateExtens = fiAnchorPlate.getLocalExtents();
                if (fiAnchorPlate != null && plateDirectionEdgeOne != null)
                {
                    // Shifts the plate by half its local X size along its direction. Example:
                    // local X extents 0.4 wide move the plate 0.2 along the direction.
                    XYZ movePointOne = ((anchorPlateExtens.maxPoint.x - anchorPlateExtens.minPoint.x) / 2.0 * plateDirectionEdgeOne).asXYZ();
                    fiAnchorPlate.Location.Move(movePointOne);
                }

                ItConnectionElementData dataAnchorPlate = null;
                dataAnchorPlate = new ItConnectionElementData();
                dataAnchorPlate.hostMayNotBeNull = true;       // it is a hosting hot
                dataAnchorPlate.isIdatCreated = true;
                dataAnchorPlate.resetWithPart = true;
                dataAnchorPlate.uniqueOwner = connectingEdge.part.UniqueId;


                // recalculate extents
                connectingEdge.neighborPart.Document.Regenerate();

                // set parameters
                setParameter(fiAnchorPlateNeighbor, ItGlobals.HEIGHTOFINSTANCEPARAM, dHeightOfInstance, _HeightOfInstanceParamName);
                setParameter(fiAnchorPlateNeighbor, BuiltInParameter.ALL_MODEL_INSTANCE_COMMENTS, "ZALRERIOIgnore");
                fiAnchorPlateNeighbor.setPrecastElementType(PrecastElementType.connection_element);
                fiAnchorPlateNeighbor.setShellType(connectingEdge.neighborPart);
                fiAnchorPlateNeighbor.setMountingPartSide();
                connectingEdge.uniqueIdMountingPartNeighbor = fiAnchorPlateNeighbor.UniqueId;

                ItGeBoundBlock3d anchorPlateNeighborExtens = fiAnchorPlateNeighbor.getLocalExtents();
                if (fiAnchorPlateNeighbor != null && plateDirectionEdgeTwo != null)
                {
                    XYZ movePointTwo = ((anchorPlateNeighborExtens.maxPoint.x - anchorPlateNeighborExtens.minPoint.x) / 2.0 * plateDirectionEdgeTwo).asXYZ();
                    fiAnchorPlateNeighbor.Location.Move(movePointTwo);
                }

                ItConnectionElementData dataAnchorPlateNeighbor = null;
                dataAnchorPlateNeighbor = new ItConnectionElementData();
                dataAnchorPlateNeighbor.hostMayNotBeNull = true;       // it is a hosting host
                dataAnchorPlateNeighbor.isIdatCreated = true;
                dataAnchorPlateNeighbor.resetWithPart = true;
                dataAnchorPlateNeighbor.uniqueOwner = connectingEdge.neighborPart.UniqueId;


                // set neighbourBuildInParts on both built in parts
                if (fiAnchorPlate != null && fiAnchorPlateNeighbor != null)
                {
                    dataAnchorPlate.neighbourBuiltInParts.Add(fiAnchorPlateNeighbor.UniqueId);
                    dataAnchorPlateNeighbor.neighbourBuiltInParts.Add(fiAnchorPlate.UniqueId);
                }

                // save the extended data
                if (fiAnchorPlate != null)
                {
                    fiAnchorPlate.save(dataAnchorPlate, ItBase.guid);
                }

                if (fiAnchorPlateNeighbor != null)
                {
                    fiAnchorPlateNeighbor.save(dataAnchorPlateNeighbor, ItBase.guid);
                }

                // add generated anchorPlate to generated main-assembly
                if (fiAnchorPlateNeighbor != null && connectingEdge.neighborPart.AssemblyInstanceId.isValid())
                {
                    // Only the neighbour's plate is added here, and only when the neighbour
                    // already has a valid assembly.
                    AssemblyInstance assemblyInstanceOfNeighbor = doc.GetElement(connectingEdge.neighborPart.AssemblyInstanceId) as AssemblyInstance;

                    if (assemblyInstanceOfNeighbor != null)
                    {
                        assemblyInstanceOfNeighbor.AddMemberIds(new List<ElementId>() { fiAnchorPlateNeighbor.Id });     // op_PlusEquals of List<ElementId> is not exists in API 2017
                    }
                }

            }
        }

        //Height - calcuate the Height of pierce of the connection elements
        private double getHeightOfIntersection(RevitElement<Part> part1, RevitElement<Part> part2)
        {
            // Height of the shared vertical range of both parts in world Z, or 0 when they do not
            // overlap. Example: ranges 0–3 and 1–4 give min(3,4) − max(0,1) = 2; ranges 0–1 and
            // 2–3 give −1, which is returned as 0.
            ItGeBoundBlock3d partWorldExtens = part1.getWorldExtents();
            ItGeBoundBlock3d neighborWorldExtens = part2.getWorldExtents();

            double maxheightStart = Math.Max(partWorldExtens.minPoint.z, neighborWorldExtens.minPoint.z);
            double maxheightEnd = Math.Min(partWorldExtens.maxPoint.z, neighborWorldExtens.maxPoint.z);

            double dheight = maxheightEnd - maxheightStart;

            if(dheight.Le(0.0))
            {
                return 0.0;
            }
            
            return dheight;
        }

        protected bool createAnchorPlate()
        {
            // The same test as the anchor-plate flag elsewhere: a CastInPlates family name that is
            // set and is not the no-selection entry. searchForOverlappingEdges skips T-connection
            // merging when this returns true.
            ItConfig config = new ItConfig(doc);
            ItXmlConfig outputConfig = config.GetOrCreate();
            ItCfgNode undoCfgNode = outputConfig.rootNode;
            ItCfgNode nodeConnections = undoCfgNode[ItConfig.getBasePathForProduct(productType) + ItConfig.formatConfigNodePath("Element", "Connections", "CastInPlates")];

            if (nodeConnections == null)
            {
                return false;
            }

            String sFamilyName = nodeConnections["FamilyName"].value;

            return !string.IsNullOrEmpty(sFamilyName) && sFamilyName != RalraNia.Localisation.Localise("cfgNoSelection");
        }

        #endregion

        #region add AssemblyData to AssemblyContainer

        /// <summary>
        /// Registers, for positioning, the assemblies of the other parts that received a connection
        /// from this part. The current part's own entries are skipped, as is any part without a
        /// valid assembly.
        /// </summary>
        protected void addAssembliesForPositioning(AssembliesContainer containerAssebmlies, List<ItConnectionInfo> connections)
        {
            if (containerAssebmlies == null)
            {
                return;
            }

            if (connections.none())
            {
                return;
            }

            foreach (ItConnectionInfo itConnection in connections)
            {
                if(itConnection == null)
                {
                    continue;
                }
                
                if (itConnection.part != null && itConnection.part != part.Element && itConnection.part.AssemblyInstanceId.isValid())
                {
                    containerAssebmlies.addAssembly(doc.GetElement(itConnection.part.AssemblyInstanceId) as AssemblyInstance);
                }
            }
        }

        #endregion

        #endregion

        #endregion

        public ItUpdate.Result createGaps(ItElemInfo elemInfo, ItToDoWallLF todo)
        {
            // only create new elements
            if(!((elemInfo.status.HasFlag(ElementStatus.New)) || (elemInfo.status.HasFlag(ElementStatus.Modified))))
            {
                return ItUpdate.Result.Ok;
            }

            // get part and data
            this.part = (RevitElement<Part>)(elemInfo.elem.Element as Part);

            ItBase itData = part.load<ItBase>(ItBase.guid);

            ItWallElement wallData = itData as ItWallElement;

            // Parts without ItWallElement data are left alone, and Ok is returned.
            if (wallData == null)
            {
                return ItUpdate.Result.Ok;
            }

            wallElemLF = elemInfo.data as ItWallElementLF;

            wall = todo.wall;

            gapInHeight = todo.gapInHeight;
            gapInWidth = todo.gapInWidth;

            createGapsOnEdge(wall, part);

            // The regenerate makes the extents read by calculateGapWidth reflect the offsets just
            // set.
            this.doc.Regenerate();

            if (elemInfo.status.HasFlag(ElementStatus.New))
            {
                // gapStart and gapEnd are what correctPartSegment later uses to move this part's
                // end edges during the overlap search.
                wallElemLF.gapStart = calculateGapWidth(wall, part, true);
                wallElemLF.gapEnd = calculateGapWidth(wall, part, false);
                part.save(wallElemLF, ItBase.guid);
            }

            return ItUpdate.Result.Ok;
        }

        public ItUpdate.Result searchForOverlappingEdges(ItElemInfo elemInfo, ItToDoWallLF todo)
        {
            if (!elemInfo.status.HasFlag(ElementStatus.New))
            {
                return ItUpdate.Result.Ok;
            }

            // Set before the search, because GetAllNeigborParts reads the wall property.
            wall = todo.wall;

            RevitElement<Part> part = elemInfo.elem.To<Part>();
            ItWallElementLF partLFData = elemInfo.data as ItWallElementLF;

            if (part == null || partLFData == null)
            {
                return ItUpdate.Result.Failed;
            }
            
            if (!part.isLoadBearingLayer())
            {
                return ItUpdate.Result.Ok;
            }
            
            List<ItConnectionEdge> edges = todo.connectionEdges;

            if (!searchOverlappingEdges(part, partLFData, todo.listConnections, ref edges))
            {
                return ItUpdate.Result.Failed;
            }

            List<Part> warningParts = new List<Part>();
            // Merging is skipped when anchor plates are configured. A merged edge has one part
            // cleared, and createAnchorPlates places nothing for such an edge.
            bool hasAnchorPlate = createAnchorPlate();

            if (!hasAnchorPlate)
            {
                mergeEdgesForTConnection(edges, this.wall, warningParts);
            }

            // Runs after merging, so merged edges are also checked against existing families.
            RemoveEdgesThatContainsFamilies(edges, part);

            CreateWarningsOnParts(warningParts);

            return ItUpdate.Result.Ok;
        }
        
        private void CreateWarningsOnParts(List<Part> warningParts)
        {
            foreach (var warningPart in warningParts)
            {
                // One failure is posted per collected part, so a part collected twice gets two
                // warnings.
                ItFailures.PostFailure(ItFailures.TConnNotCreatedInTheMiddle, warningPart.Id);
            }
        }

        /// <summary>
        /// Returns every family instance in the document that is not an element type, or null for a
        /// null document.
        /// </summary>
        private IList<Element> getAllFamilyInstances(Document document)
        {
            if (document == null)
            {
                return null;
            }

            var collector = new FilteredElementCollector(document);
            collector.WhereElementIsNotElementType();
            collector.OfClass(typeof(FamilyInstance));
            IList<Element> elements = collector.ToElements();
            return elements;
        }

        /// <summary>
        /// True when the face already has a stored connection edge that overlaps the computed one.
        /// Faces are looked up as dictionary keys, and null inputs or an empty dictionary give
        /// false.
        /// </summary>
        private bool EdgeShouldBeRemoved(Dictionary<Autodesk.Revit.DB.Face, ItGeLineSeg3d> connectionFaces, Autodesk.Revit.DB.Face face, ItGeLineSeg3d computedEdge)
        {
            if (connectionFaces.none() || face == null || computedEdge == null)
            {
                return false;
            }

            ItGeLineSeg3d storedEdge;
            if (connectionFaces.TryGetValue(face, out storedEdge))
            {
                if (storedEdge != null)
                {
                    ItGeLinearEnt3d overlapSector = null;
                    if (storedEdge.overlap(computedEdge, out overlapSector))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Removes edges whose face on either part already hosts a connection family with an
        /// overlapping stored edge. The faces come from the neighbour parts found by
        /// GetAllNeigborParts. Removals are collected first and done once at the end, so the list
        /// is not changed while it is enumerated.
        /// </summary>
        private void RemoveEdgesThatContainsFamilies(List<ItConnectionEdge> edges, Part part)
        {
            if (edges.none() || part == null)
            {
                return;
            }

            // All family instances are loaded once and then filtered per neighbour in
            // getFacesWithConnections.
            List<FamilyInstance> elementsInModel = getAllFamilyInstances(part.Document).OfType<FamilyInstance>().ToList();

            if (elementsInModel.none())
            {
                return;
            }

            List<ItConnectionEdge> edgesToBeRemoved = new List<ItConnectionEdge>();

            IList<Element> wantedElements = GetAllNeigborParts(part);

            if (wantedElements.isNull())
            {
                return;
            }

            foreach (Element wantedElement in wantedElements)
            {
                Autodesk.Revit.DB.Part neighborPart = wantedElement as Autodesk.Revit.DB.Part;

                if (neighborPart == null || neighborPart.Id == part.Id)
                {
                    continue;
                }

                // Only the neighbour's faces are indexed, but both faces of each edge are checked
                // against them.
                Dictionary<Autodesk.Revit.DB.Face, ItGeLineSeg3d> connectionFaces = getFacesWithConnections(neighborPart, elementsInModel);

                if (connectionFaces.none())
                {
                    continue;
                }

                foreach (ItConnectionEdge edge in edges)
                {
                    bool bRemoveEdge = EdgeShouldBeRemoved(connectionFaces, edge.face.Face, edge.edge);
                    
                    if (bRemoveEdge)
                    {
                        edgesToBeRemoved.Add(edge);
                        continue;
                    }

                    bRemoveEdge = EdgeShouldBeRemoved(connectionFaces, edge.faceNeighbor.Face, edge.edgeNeighbor);
                    
                    if (bRemoveEdge)
                    {
                        edgesToBeRemoved.Add(edge);
                    }
                }
            }

            edges.RemoveAll(x => edgesToBeRemoved.Contains(x));
        }

        /// <summary>
        /// Creates reinforcement for a new part of Full shell type through its assembly. The types
        /// come from the part data; when no area type is stored and the status is AddedByUser, both
        /// types are taken from the wall's data. Listeners of OnCreatingReinforcementForAssembly
        /// see the options first. The default creation runs only when the returned flag is false,
        /// and OnCreatedReinforcementForAssembly reports the new rebar ids in every case.
        /// </summary>
        public ItUpdate.Result createReinforcement(ItElemInfo elemInfo, ItToDoWallLF todo)
        {
            if (!elemInfo.status.HasFlag(ElementStatus.New))
            {
                return ItUpdate.Result.Ok;
            }

            wall = todo.wall;

            var part = elemInfo.elem.To<Part>();

            if (part == null)
            {
                return ItUpdate.Result.Failed;
            }

            if(part.shellType() != ShellType.Full)
            {
                return ItUpdate.Result.Ok;
            }

            // The structured layer part of the same assembly is passed on to area and edge
            // creation; a missing assembly gives null for both.
            Autodesk.Revit.DB.AssemblyInstance assembly = doc.GetElement(part.AssemblyInstanceId) as Autodesk.Revit.DB.AssemblyInstance;
            Autodesk.Revit.DB.Part structuredLayerPart = assembly?.getPartOfShellType(ShellType.Structured);

            Jalranix.ZALRERIO.Reinforcement.ItReinfTypeAreaWall reinfTypeArea = null;
            Jalranix.ZALRERIO.Reinforcement.ItReinfTypeWallEdge reinfTypeEdge = null;

            var status = ReinforcementStatus.None;
            var partData = part.load<ItWallElement>(ItBase.guid);
            if (partData != null)
            {
                reinfTypeArea = partData.reinfTypeArea as Jalranix.ZALRERIO.Reinforcement.ItReinfTypeAreaWall;
                reinfTypeEdge = partData.reinfTypeEdge;
                status = partData.reinfStatus;
            }

            if (reinfTypeArea == null && status == ReinforcementStatus.AddedByUser)
            {
                var wallLF = wall.load<ItWallLF>(ItBase.guid);
                if (wallLF != null)
                {
                    reinfTypeArea = wallLF.reinfTypeArea;
                    reinfTypeEdge = wallLF.reinfTypeEdge;
                }
            }

            // The assembly is registered in the container even when no reinforcement gets created.
            todo.assembliesContainer.addAssembly(assembly);

            Jalranix.ZALRERIO.Reinforcement.IReinforcementApiOptions options = Jalranix.ZALRERIO.Reinforcement.WallReinforcementOptions.Create(reinfTypeArea, reinfTypeEdge);

            var createdElementIds = new List<ElementId>();

            bool bDefaultIsUnchanged;
            Jalranix.ZALRERIO.Reinforcement.Events.ReinforcementIntEvents.OnCreatingReinforcementForAssembly(doc, part.AssemblyInstanceId, options, productType, Jalranix.ZALRERIO.Reinforcement.ReinforcementMode.CreateNormal, out bDefaultIsUnchanged);

            if (!bDefaultIsUnchanged)
            {
                if (reinfTypeArea != null)
                {
                    // Area rebars are created first and regenerated before the edge rebars are
                    // created.
                    var rebars = reinfTypeArea.createReinforcement(part, wall, assembly, structuredLayerPart);

		            doc.Regenerate();

		            createdElementIds.AddRange(rebars);
                }

                if (reinfTypeEdge != null)
                {
                    var rebars = reinfTypeEdge.createReinforcement(part, wall, assembly, structuredLayerPart);
                    createdElementIds.AddRange(rebars);
                }

                doc.Regenerate();
            }

            Jalranix.ZALRERIO.Reinforcement.Events.ReinforcementIntEvents.OnCreatedReinforcementForAssembly(
                doc, part.AssemblyInstanceId, options, productType, Jalranix.ZALRERIO.Reinforcement.ReinforcementMode.CreateNormal, createdElementIds);

            return ItUpdate.Result.Ok;
        }

        /// <summary>
        /// Rebuilds reinforcement for a part whose size or geometry changed. Stored extents are
        /// compared with the current ones, and a Modified part with unchanged extents and
        /// unmodified geometry is skipped. For parts that are not new, edge and area reinforcement
        /// are deleted and recreated. New Full parts of double-wall type that have an area type get
        /// their girders recreated. Extents are saved after the default work, so the next call
        /// compares against them.
        /// </summary>
        public ItUpdate.Result updateReinforcement(ItElemInfo elemInfo, ItToDoWallLF todo)
        {
            var part = elemInfo.elem.To<Part>();
            if (part == null)
            {
                return ItUpdate.Result.Failed;
            }

            // The reinforcement data is refreshed before anything is compared or rebuilt.
            UpdateReinfExtendedData(part);

            var wallPartLF = part.load<ItWallElementLF>(ItBase.guid);
            if (wallPartLF == null)
            {
                return ItUpdate.Result.Failed;
            }

            wall = todo.wall;

            var newPartExtents = part.extentsInParent();

            // Local helper that saves the current extents into the LF data and stores the part
            // geometry. It is used both on the first run and at the end of the update.
            void StorePartExtents()
            {
                wallPartLF.partExtents = newPartExtents;
                part.save(wallPartLF, ItBase.guid);
                part.storeGeometry();
            };

	        if (wallPartLF.partExtents == null)
	        {
		        // On the first run the extents are stored before the comparison, so the comparison
		        // then sees equal extents.
		        StorePartExtents();
	        }

            // New parts are never skipped, because the test below also needs the Modified status.
            bool bSkipReinforcement = wallPartLF.partExtents == newPartExtents && !part.hasModifiedGeometry(true);

            if (bSkipReinforcement && elemInfo.hasStatus(ElementStatus.Modified))
            {
                return ItUpdate.Result.Ok;
            }

            Autodesk.Revit.DB.AssemblyInstance assembly = doc.GetElement(part.AssemblyInstanceId) as Autodesk.Revit.DB.AssemblyInstance;

            var partData = part.load<ItWallElement>(ItBase.guid);
            if (partData == null)
            {
                return ItUpdate.Result.Failed;
            }

            var reinfTypeEdge = partData.reinfTypeEdge;
            var reinfTypeArea = partData.reinfTypeArea as Jalranix.ZALRERIO.Reinforcement.ItReinfTypeAreaWall;

            Jalranix.ZALRERIO.Reinforcement.IReinforcementApiOptions options = Jalranix.ZALRERIO.Reinforcement.WallReinforcementOptions.Create(reinfTypeArea, reinfTypeEdge);

            var createdElementIds = new List<ElementId>();

            bool bDefaultIsUnchanged;
            Jalranix.ZALRERIO.Reinforcement.Events.ReinforcementIntEvents.OnCreatingReinforcementForAssembly(doc, part.AssemblyInstanceId, options, productType, Jalranix.ZALRERIO.Reinforcement.ReinforcementMode.UpdateModified, out bDefaultIsUnchanged);

            if (!bDefaultIsUnchanged)
            {
                //delete old system edge reinforcement
                if (!elemInfo.hasStatus(ElementStatus.New))
                {
                    // Old rebars are deleted before recreation, so only the new set remains.
                    RemoveEdgeReinforcement(part, null);

                    //recreate system edge reinforcement
                    if (reinfTypeEdge is not null)
                    {
                        var reinforcement = reinfTypeEdge.createReinforcement(part, wall, assembly);
                        createdElementIds.AddRange(reinforcement);
                    }

                    //delete old system area reinforcement
                    RemoveRebars(part, null);
                    //recreate system area reinforcement
                    if (reinfTypeArea is not null)
                    {
                        var reinforcement = reinfTypeArea.createReinforcement(part, wall, assembly);
                        createdElementIds.AddRange(reinforcement);
                    }
                }

                // Girders are recreated only for new Full parts in a double-wall type that have an
                // area type.
                if (reinfTypeArea is not null && wall.WallType.isDoubleWall() && elemInfo.hasStatus(ElementStatus.New) && part.shellType() == ShellType.Full)
                {
                    Autodesk.Revit.DB.Part structuredLayerPartOfComp = assembly?.getPartOfShellType(ShellType.Structured);
                    var rebars = reinfTypeArea.recreateGirders(doc, part, wall, assembly, structuredLayerPartOfComp);
                    createdElementIds.AddRange(rebars);
                }

                StorePartExtents();
	        }
            
	        Jalranix.ZALRERIO.Reinforcement.Events.ReinforcementIntEvents.OnCreatedReinforcementForAssembly(
                doc, part.AssemblyInstanceId, options, productType, Jalranix.ZALRERIO.Reinforcement.ReinforcementMode.UpdateModified, createdElementIds);
	        
	        return ItUpdate.Result.Ok;
        }

        /// <summary>
        /// Refreshes the stored reinforcement data for the three panel kinds: area, edge and window
        /// edge.
        /// </summary>
        protected void UpdateReinfExtendedData(RevitElement<Part> part)
        {
            part.UpdateReinfExtendedData(Jalranix.ZALRERIO.Reinforcement.ReinforcementKind.PanelArea);
            part.UpdateReinfExtendedData(Jalranix.ZALRERIO.Reinforcement.ReinforcementKind.PanelEdge);
            part.UpdateReinfExtendedData(Jalranix.ZALRERIO.Reinforcement.ReinforcementKind.PanelEdgeWindow);
        }

        /// <summary>
        /// Deletes PanelArea and Edge rebars for both parts; the callers in this class pass null as
        /// the second part.
        /// </summary>
        protected virtual void RemoveRebars(Part part, Part part2)
        {
            Jalranix.ZALRERIO.Reinforcement.ItReinfType.deleteRebars(doc, part, Jalranix.ZALRERIO.Reinforcement.ReinforcementType.PanelArea, Jalranix.ZALRERIO.Reinforcement.ReinforcementType.Edge);
            Jalranix.ZALRERIO.Reinforcement.ItReinfType.deleteRebars(doc, part2, Jalranix.ZALRERIO.Reinforcement.ReinforcementType.PanelArea, Jalranix.ZALRERIO.Reinforcement.ReinforcementType.Edge);
        }

        /// <summary>
        /// Deletes Edge and EdgeWindow rebars for both parts.
        /// </summary>
        protected void RemoveEdgeReinforcement(Part part, Part part2)
        {
            Jalranix.ZALRERIO.Reinforcement.ItReinfType.deleteRebars(doc, part, Jalranix.ZALRERIO.Reinforcement.ReinforcementType.Edge, Jalranix.ZALRERIO.Reinforcement.ReinforcementType.EdgeWindow);
            Jalranix.ZALRERIO.Reinforcement.ItReinfType.deleteRebars(doc, part2, Jalranix.ZALRERIO.Reinforcement.ReinforcementType.Edge, Jalranix.ZALRERIO.Reinforcement.ReinforcementType.EdgeWindow);
        }

        public ItUpdate.Result updateNewElement(ItElemInfo elemInfo, ItToDoWallLF todo)
        {
            if(!elemInfo.status.HasFlag(ElementStatus.New))
            {
                return ItUpdate.Result.Ok;
            }

            // shall not stress computer - place before regenerate
            connectionTypeStart = todo.connectionTypeStart;
            connectionTypeEnd = todo.connectionTypeEnd;
            arrayNeighbor = todo.arrayNeighbours;

            gapInHeight = todo.gapInHeight;
            gapInWidth = todo.gapInWidth;

            // get wall of part
            wall = todo.wall;

            // refresh
            this.part = (RevitElement<Part>)(elemInfo.elem.Element as Part);

            List<ItConnectionInfo> connections = new List<ItConnectionInfo>();

            // createConnections reads part, wall and arrayNeighbor from properties, so all of them
            // are set above first.
            createConnections(ref connections, todo.connectionEdges);

            this.doc.Regenerate();

            if (part.isLoadBearingLayer())
            {
                // Other parts' assemblies are queued before this part's own assembly is created.
                addAssembliesForPositioning(todo.assembliesContainer, connections);

                createAssembly(todo.assembliesContainer, elemInfo.assemblyData);

                // The assembly is fetched again from the part, since createAssembly reports only
                // success.
                elemInfo.assembly = doc.GetElement(elemInfo.elem.AssemblyInstanceId) as AssemblyInstance;

                if (elemInfo.assembly != null)
                {
                    Jalranix.ZALRERIO.Events.SplitIntEvents.OnCreatingLifterBracing(this.doc, elemInfo.elem.AssemblyInstanceId, productType);
                }
                
                List<ElementId> createdElementIds = new List<ElementId>();
                EventHandler<ElementId> handler = (sender, id) =>
                {
                    createdElementIds.Add(id);
                };

                // we want to get back the new elements
                Jalranix.ZALRERIO.Events.SplitIntEvents.InternalLifterBracingCreated += handler;

                // do the work
                createLiftersForNewElement(elemInfo);

                // The regenerate between lifters and bracings means bracing creation runs on
                // updated geometry.
                this.doc.Regenerate();
                    
                createBracingsForNewElement(elemInfo);

                // stop listening for new elements
                Jalranix.ZALRERIO.Events.SplitIntEvents.InternalLifterBracingCreated -= handler;

                if (elemInfo.assembly != null)
                {
                    Jalranix.ZALRERIO.Events.SplitIntEvents.OnCreatedLifterBracing(this.doc, elemInfo.elem.AssemblyInstanceId, productType, createdElementIds);
                }
            }

            // save extends after all elements are created
            ItGeRectangle extentOfPart = part.extentsInParent();
            // Extents are saved after every family has been created, so later updateReinforcement
            // and updateModifiedElement calls compare against the finished state.
            ItWallElementLF partLFData = part.load<ItWallElementLF>(ItBase.guid);
            partLFData.partExtents = extentOfPart;
            part.save(partLFData, ItBase.guid);

            part.storeGeometry();
            
            if (elemInfo.elem.AssemblyInstanceId != ElementId.InvalidElementId)
            {
                // Fires only when the part ended up in an assembly.
                Jalranix.ZALRERIO.Events.SplitIntEvents.OnAssemblyCreated(this.doc, elemInfo.elem.AssemblyInstanceId);
            }

            return ItUpdate.Result.Ok;
        }

        protected virtual void createBracingsForNewElement(ItElemInfo elemInfo)
        {
            // Virtual hook, so subclasses can change or skip bracing creation.
            createBracings(elemInfo);
        }

        protected void createBracings(ItElemInfo elemInfo)
        {
            // Nothing happens when getBracingCreator returns null.
            var creator = getBracingCreator(elemInfo);
            if (creator is null)
            {
	            return;
            }

            creator.run();

            doc.Regenerate();
        }

        protected virtual ItBracingInserts getBracingCreator(ItElemInfo elemInfo)
        {
            return ItBracingInserts.Create(elemInfo);
        }
        
        protected virtual ItLifters.Result createLiftersForNewElement(ItElemInfo elemInfo)
        {
	        return createLifters(elemInfo);
        }

        /// <summary>
        /// lifterWall returns null in this class, so createLifters reports Failed unless a subclass
        /// overrides lifterWall.
        /// </summary>
        protected ItLifters.Result createLifters(ItElemInfo elemInfo)
        { 
            ItLiftersWall lifters = lifterWall((Part)(elemInfo.elem), elemInfo.assemblyData as ItWallAssembly);
            var result = (lifters != null) ? lifters.create() : ItLifters.Result.Failed;

            Part part = (Part)(elemInfo.elem);
            return result;
        }

        /// <summary>
        /// Recomputes lifters and bracings when a modified Full part changed size or geometry. It
        /// only runs when elemInfo.RecreateFamilies is set. Extents are taken in wall coordinates
        /// as an X by Z rectangle, stored on first use, and compared with the saved ones. The
        /// result returned is NoAction on every path.
        /// </summary>
        public ItUpdate.Result updateModifiedElement(ItElemInfo elemInfo, ItToDo todo)
        {
            this.part = (RevitElement<Part>)(elemInfo.elem.Element as Part);
            
            // get data
            ItWallElementLF partData = elemInfo.data as ItWallElementLF;
            ItDebug.assert(todo is ItToDoWallLF, "todo in wallLf must be ItToDoWallLF");
            wall = (todo as ItToDoWallLF).wall;

            ItUpdate.Result result = ItUpdate.Result.NoAction;

            if (!elemInfo.RecreateFamilies)
            {
                return result;
            }

            if (elemInfo.status.HasFlag(ElementStatus.Modified))
            {
                ItGeBoundBlock3d extentsPart = part.getLocalExtents(true);

                ItGeMatrix3d ecsPart = part.ecs();
                ItGeMatrix3d inv = wall.ecsInverse();

                // The same part-to-wall mapping as positionPart, so X is along the wall and Z is
                // height.
                extentsPart.transformBy(inv * ecsPart);

                // convert extends
                ItGeRectangle extents = new ItGeRectangle(extentsPart.minPoint.x, extentsPart.maxPoint.x, extentsPart.minPoint.z, extentsPart.maxPoint.z);

                // if first time need to saved extends.
                if (partData.partExtents == null)
                {
                    partData.partExtents = extents;

                    part.save(partData, ItBase.guid);
                    part.storeGeometry(); // store geometry in current state
                }

                // check whether modification change overall size
                bool bChange = partData.partExtents != extents || part.hasModifiedGeometry(true);

                if (bChange && part.shellType() == ShellType.Full)
                {
                    // in this approche all dependt part families are deleted and resetted
                    computeLiftersAndBracings(elemInfo);
                }
            }
            return result;
        }

        /// <summary>
        /// Deletes the existing lifters and bracings, then creates lifters, regenerates, and runs
        /// bracings followed by another regenerate. Deleting both first means only the recreated
        /// set remains. Nothing happens without an assembly or a lifter object.
        /// </summary>
        private void computeLiftersAndBracings(ItElemInfo elemInfo)
        {
            if (elemInfo is null || elemInfo.assembly is null)
            {
                return;
            }

            ItLiftersWall lifters = lifterWall(part, elemInfo.assemblyData as ItWallAssembly);
            if (lifters == null)
            {
                return;
            }

            lifters.delete();

            ItBracingInserts bracingInserts = getBracingCreator(elemInfo);
            if (bracingInserts != null)
            {
                bracingInserts.delete();
            }

            lifters.create();

            this.doc.Regenerate();

            if (bracingInserts != null) // it is null if the wall doens't have st pan edges
            {
                bracingInserts.run();

                this.doc.Regenerate();
            }
        }

        #region common methods

        /// <summary>
        /// Creates extended wall data for the product type; returns false when the result is not
        /// ItWallLF.
        /// </summary>
        protected bool addWallData(Wall wall, out ItWallLF wallLF)
        {
            wallLF = wall.createExtendedData(productType) as ItWallLF;

            return wallLF != null;
        }

        /// <summary>
        /// Classifies how part2 meets part1: part2's shifting direction is taken into part1's frame
        /// and its plan angle read. 0 or π means straight. With bStart, angles strictly between 0
        /// and π give left_wall_right_chord; without it, angles strictly between π and 2π do;
        /// anything else gives right_wall_right_chord. Example: π/2 gives left_wall_right_chord
        /// with bStart and right_wall_right_chord without it.
        /// </summary>
        protected CornerTypeWall cornerType(RevitElement<Autodesk.Revit.DB.Part> part1, RevitElement<Autodesk.Revit.DB.Part> part2, bool bStart)
        {
            ItGeVector3d direction = part2.shiftingDirection();

            ItGeMatrix3d inv = part1.ecsInverse();
            direction.transformBy(inv);

            ItGeVector2d planDirection = new ItGeVector2d(direction.x, direction.y);

            double angleOneTwo = planDirection.angle();

            if (angleOneTwo.Eq(0) || angleOneTwo.Eq(Math.PI))
            {
                return CornerTypeWall.straight;
            }

            if (bStart && angleOneTwo.Gt(0) && angleOneTwo.Lt(Math.PI) || !bStart && angleOneTwo.Gt(Math.PI) && angleOneTwo.Lt(2 * Math.PI))
            {
                return CornerTypeWall.left_wall_right_chord;
            }

            return CornerTypeWall.right_wall_right_chord;
        }
        
        /// <summary>
        /// True when the face's world center and normal equal those of one of the current part's
        /// opening faces. createGapsOnEdge uses this to leave opening faces without a gap. It reads
        /// the part property.
        /// </summary>
        private bool isFaceOfOpening(ItFace partFace)
        {
            if (partFace.isNull())
            {
                return false;
            }

            List<Autodesk.Revit.DB.Face> planarFaces;
            part.GetWallOpeningFromPlanarFaces(out planarFaces);

            foreach (var planarFace in planarFaces)
            {
                if (planarFace.center().Equals(partFace.WorldCenter, null) && planarFace.normal().asVector().Equals(partFace.WorldNormal, null))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Base version returns null, which makes createLifters report Failed and
        /// computeLiftersAndBracings do nothing.
        /// </summary>
        protected virtual ItLiftersWall lifterWall(Part part, ItWallAssembly elemData)
        {
            return null;
        }
        
        /// <summary>
        /// Base version returns null, so createAssembly stops unless assembly data comes from the
        /// caller or a subclass supplies it.
        /// </summary>
        protected virtual ItWallAssembly createElementData()
        {
            return null;
        }
        
        public ItUpdate.Result determineNeighbours(ItElemInfo elemInfo, ItToDoWallLF todo)
        {
            this.part = (RevitElement<Part>)(elemInfo.elem.Element as Part);

            ItBase itData = this.part.load<ItBase>(ItBase.guid);

            ItWallElement wallData = itData as ItWallElement;

            if (wallData == null)
            {
                return ItUpdate.Result.Ok;
            }

            this.connectionTypeStart = todo.connectionTypeStart;
            this.connectionTypeEnd = todo.connectionTypeEnd;
            this.arrayNeighbor = todo.arrayNeighbours;

            return ItUpdate.Result.Ok;
        }
        #endregion
        #endregion
    }
}
