using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace Jalranix.ZALRERIO.Geometry
{
    public class ItSolid
    {
        private List<ItFace> _faces;

        private List<ItEdge> _edges;
        private List<ItGePolyline2d> _localPolylines;
        private ItGePoint3d m_CentroidWorld;
        private ItGePoint3d m_CentroidLocal;

        public Solid Solid { get; private set; }

        public Document Document { get; private set; }

        public ElementId ElementId { get; private set; }

        public List<ItFace> Faces
        {
            get
            {
                // Faces are built on first access. With no Solid the list stays null, so every
                // access retries the fill and hands out a fresh empty list.
                if (_faces.isNull()) fillFaces();

                return _faces ?? new List<ItFace>();
            }
        }

        public List<ItEdge> Edges
        {
            get
            {
                // Same lazy pattern as Faces: a null Solid or a solid with no faces yields a new
                // empty list on every access.
                if (_edges.isNull()) fillEdges();


                return _edges ?? new List<ItEdge>();
            }
        }

        internal readonly Transform m_ecsToWcs;
        internal readonly Transform m_internToWcs;
        internal readonly Transform m_internToEcs;

        public ItGePoint3d LocalCentroid
        {
            get
            {
                // Both centroids are set together, so a null check on either one decides whether
                // the solid's centroid is computed.
                if (m_CentroidLocal == null)
                    computeCentroid();
                return m_CentroidLocal;
            }
        }
        public ItGePoint3d WorldCentroid
        {
            get
            {
                if (m_CentroidWorld == null)
                    computeCentroid();
                return m_CentroidWorld;
            }
        }

        /// <summary>
        /// Create an ItSolid from a Revit Element.
        /// The passed in transform is used to transform the solid from interal Revit units to World units.
        /// </summary>
        /// <param name="solid">Solid to convert to World coordinates</param>
        /// <param name="ecsToWcs">Transform from ECS coordinates to Revit World coordinates</param>
        /// <param name="internToWcs">Transform from Internal Revit Geometry coordinates to Revit World coordinates</param>
        public ItSolid(Solid solid, Transform ecsToWcs, Transform internToWcs, Document doc, ElementId elementId)
        {
            m_ecsToWcs = ecsToWcs;
            m_internToWcs = internToWcs;

            // Maps internal geometry to ECS by going internal to world, then world back to ECS.
            // For example, if ecsToWcs only shifts by (10,0,0) and internToWcs is identity, an
            // internal point (12,0,0) becomes local (2,0,0).
            m_internToEcs = ecsToWcs.Inverse * m_internToWcs;

            Document = doc;
            Solid = solid;
            ElementId = elementId;
        }

        private void fillEdges()
        {
            if (Solid.isNull()) return;
            // Edges come from the faces' edge arrays, so faces must be filled first. With no faces
            // there are no edges, and _edges stays null.
            if (_faces.none()) fillFaces();
            if (_faces.none()) return;
            if (_edges.isNull()) _edges = new List<ItEdge>();
            _edges.Clear();
            // An edge bordering two faces is taken from each face that lists it, and nothing
            // removes repeats. getLocalExtents only grows a box, so repeated points do not change
            // its result.
            _edges.AddRange(_faces.SelectMany(face => face.EdgeArrays.SelectMany(array => array.Edges)));
        }

        private void fillFaces()
        {
            if (Solid.isNull()) return;
            if (_faces.isNull()) _faces = new List<ItFace>();
            _faces.Clear();
            foreach (var faceObj in Solid.Faces)
            {
                _faces.Add(new ItFace((Face)faceObj, this));
            }


        }

        private void computeCentroid()
        {
            XYZ centroid = null;
            centroid = Solid.ComputeCentroid();
            //Note that this is relative to the (possibly non-identify) transform from Revit given in the construtor
            m_CentroidLocal = m_internToEcs.OfPoint(centroid).asPoint(); //translate to children
            m_CentroidWorld = m_internToWcs.OfPoint(centroid).asPoint(); // translate to ancestors, all the way to document
        }



        public ItFace findFace(ItGeVector3d faceNormal, bool local = true, bool findMaxFace = false)
        {
            var newNormal = new ItGeVector3d(faceNormal);
            ItFace face = null;
            if (!local)
            {
                // A world-space normal is brought into the element's local frame by the inverse
                // ECS transform, because face matching below uses LocalNormal.
                newNormal = newNormal.transformBy(m_ecsToWcs.Inverse.asMatrix());
            }
            // Both sides of the comparison are normalized, so the length of the given normal does
            // not matter.
            newNormal = newNormal.normal();

            // With findMaxFace false, every match overwrites the result, so the last matching face
            // in Faces order is returned. With findMaxFace true, the largest-area match wins.
            // Returns null when no planar face has this normal.
            double maxArea = double.MinValue;
            foreach (var itFace in Faces)
            {
                if (itFace.IsPlanar && itFace.LocalNormal.normal() == newNormal)
                {
                    var area = itFace.Face.Area;
                    if (!findMaxFace || ItBaseExtensions.Lt(maxArea, area))
                    {
                        maxArea = area;
                        face = itFace;
                    }
                }
            }
            return face;
        }

        /// <summary>
        /// Finds a face with the same reference id.
        /// </summary>
        /// <param name="reference"></param>
        /// <returns></returns>
        public ItFace findFace(string reference)
        {
            // Iterates a copy of Faces. The first face in face order that passes the reference
            // test is returned.
            var faceList = new List<ItFace>(Faces);
            foreach (var f in faceList)
            {
                // A match is either an exact equal, or one reference contained in the other with
                // spaces padded around the outer string.
                if (f.Reference.Equals(reference) ||
                    (" " + reference + " ").Contains(f.Reference) ||
                    (" " + f.Reference + " ").Contains(reference))
                {
                    return f;
                }
            }
            return null;
        }

        /// <summary>
        /// Finds all faces with a given normal that contains a point
        /// </summary>
        /// <param name="faceNormal">Normal of the face(s) to look for</param>
        /// <param name="pointInPlane">point that needs to be part of the plane containing the face(s)</param>
        /// <returns>A list of faces in the solid that match the given normal and point</returns>
        public List<ItFace> findFaces(ItGeVector3d faceNormal, ItGePoint3d pointInPlane)
        {
            // A face qualifies only if its normal points the same way as faceNormal and its origin
            // lies on the plane through pointInPlane. Non-planar faces are never returned. The
            // result is empty, not null, when nothing matches.
            ItGePlane faceSearchPlane = new ItGePlane(pointInPlane, faceNormal);

            List<ItFace> facesFoundList = new List<ItFace>(Faces);
            List<ItFace> result = new List<ItFace>();
            foreach (var itFace in facesFoundList)
            {
                PlanarFace planarFace = itFace.Face as PlanarFace;
                if (planarFace != null)
                {
                    if (planarFace.normal().asVector().isCodirectionalTo(faceNormal) && faceSearchPlane.isOn(planarFace.Origin.asPoint()))
                    {
                        result.Add(itFace);
                    }
                }

            }
            return result;
        }
        public ItFace findFace(ItFace searchFace)
        {
            string reference = searchFace.Reference;
            var searchFaceNormal = searchFace.WorldNormal.normal();
            ItGePoint3d faceWorldCenter = searchFace.WorldCenter;
            // This is the component of the face centre along its normal, which is the plane's
            // offset from the world origin times the normal. For example, normal (0,0,1) and
            // centre (3,4,5) give (0,0,5), so any face in the plane z = 5 with that normal gives
            // the same value.
            var searchProjectedPoint = faceWorldCenter.asVector().dotProduct(searchFaceNormal) * searchFaceNormal;

            var faceList = new List<ItFace>(Faces);
            foreach (var f in faceList)
            {
                // A reference match is checked first for each face, before the geometric test, so
                // a face can be returned on reference alone.
                if (f.Reference.Equals(reference) ||
                    (" " + reference + " ").Contains(f.Reference) ||
                    (" " + f.Reference + " ").Contains(reference))
                {
                    return f;
                }

                var thisFaceNormal = f.WorldNormal.normal();
                ItGePoint3d thisFaceWorldCenter = f.WorldCenter;
                var thisProjectedPoint = thisFaceWorldCenter.asVector().dotProduct(thisFaceNormal) * thisFaceNormal;

                // The geometric fallback requires the same world normal and the same projected
                // plane point, which means the two faces are coplanar and face the same way.
                if (f.WorldNormal.Equals(searchFace.WorldNormal) && thisProjectedPoint.Equals(searchProjectedPoint))
                {
                    return f;
                }
            }
            return null;
        }


        /// <summary>
        /// Find a set of faces on a solid that are planar and whose normals point to a certain direction.
        /// </summary>
        /// <param name="side">Position to find faces facing</param>
        /// <returns></returns>
        public List<ItFace> getFaces(Position side)
        {
            // Each side maps to the outward normal of the face on that side of the local box. An
            // unrecognised Position returns null rather than an empty list.
            ItGeVector3d normal = null;
            switch (side)
            {
                case Position.XNeg:
                    normal = -ItGeVector3d.kXAxis;
                    break;
                case Position.XPos:
                    normal = ItGeVector3d.kXAxis;
                    break;
                case Position.YNeg:
                    normal = -ItGeVector3d.kYAxis;
                    break;
                case Position.TOP:
                    normal = ItGeVector3d.kYAxis;
                    break;
                case Position.ZNeg:
                    normal = -ItGeVector3d.kZAxis;
                    break;
                case Position.ZPos:
                    normal = ItGeVector3d.kZAxis;
                    break;
                default:
                    return null;
            }

            // Extents are taken from the edge vertices in local coordinates, so both the face
            // normals and the centres below are compared in the local frame.
            ItGeBoundBlock3d box = getLocalExtents();

            List<ItFace> faces = new List<ItFace>();
            for (int i = 0; i < Faces.Count; i++)
            {
                ItFace face = Faces[i];
                if (face.IsPlanar)
                {
                    ItGePoint3d center = face.LocalCenter;

                    if (face.LocalNormal.isEqualTo(normal))
                    {
                        // A face counts only if its centre lies on the extreme plane of the box
                        // for that side. For example, with box x in [0, 3], an XPos face needs
                        // centre.x equal to 3 within tolerance, so inner steps facing +X are
                        // excluded.
                        if ((side == Position.XNeg && ItBaseExtensions.Eq(center.x, box.minPoint.x))
                            || (side == Position.XPos && ItBaseExtensions.Eq(center.x, box.maxPoint.x))
                            || (side == Position.YNeg && ItBaseExtensions.Eq(center.y, box.minPoint.y))
                            || (side == Position.TOP && ItBaseExtensions.Eq(center.y, box.maxPoint.y))
                            || (side == Position.ZNeg && ItBaseExtensions.Eq(center.z, box.minPoint.z))
                            || (side == Position.ZPos && ItBaseExtensions.Eq(center.z, box.maxPoint.z)))
                        {
                            faces.Add(face);
                        }
                    }
                }
            }
            return faces;
        }

        /// <summary>
        /// Visible faces from a direction
        /// </summary>
        /// <param name="viewDir">Direction of view</param>
        /// <param name="bSlantedFaces">if false we limit the view direction to the closed sasrrouding cube otherwise we allow the library to compute the extremes of the vidible face set</param>
        public List<ItFace> getVisibleFaces(ItGeVector3d viewDir, bool bSlantedFaces = false)
        {
            List<ItFace> faces = new List<ItFace>();
            for (int index = 0; index < Faces.Count; index++)
            {
                ItFace face = Faces[index];

                BoundingBoxUV bbox = face.Face.GetBoundingBox();
                var centerUV = (bbox.Max + bbox.Min) * 0.5;
                // Curved faces have no single normal, so the normal at the centre of their UV
                // bounding box stands in for the whole face.
                ItGeVector3d faceNormal = face.IsPlanar ? face.LocalNormal : m_internToEcs.OfVector(face.Face.ComputeNormal(centerUV)).asVector();
                double dotNormalWithViewDir = faceNormal.dotProduct(viewDir);
                // Without slanted faces, only faces whose normal points exactly against the view
                // direction pass; a dot product of -1 assumes both vectors have unit length. With
                // slanted faces, any face turned toward the viewer, meaning a negative dot
                // product, passes.
                if ((bSlantedFaces && ItBaseExtensions.Lt(dotNormalWithViewDir, 0.0)) || (ItBaseExtensions.Eq(dotNormalWithViewDir, -1.0) && !bSlantedFaces))
                {
                    faces.Add(face);
                }
            }

            // convert to polygon list
            var polys = asPolyList();

            // A solid that yields no polylines gives null, not an empty list.
            if (polys == null || polys.Count <= 0)
            {
                return null;
            }
            // Now begin checking if any rays intersect a polygon in the poly volume closer. Remove the original view face from the poly volume too. Thus
            // the polygon volume will be devoid of visible faces
            for (int i = faces.Count - 1; i >= 0; i--)// remove any face that has a ray intersect
            {
                BoundingBoxUV bbox = faces[i].Face.GetBoundingBox();
                var centerUV = (bbox.Max + bbox.Min) * 0.5;
                var faceCenter = faces[i].IsPlanar ? faces[i].WorldCenter : m_internToWcs.OfPoint(faces[i].Face.Evaluate(centerUV)).asPoint();
                // The ray is cast from the face centre back toward the viewer. Any polygon it
                // crosses away from the centre lies in front of the face and hides it. The
                // polygons are in world coordinates, so the local view direction is turned too.
                var backRay = new ItGeRay3d(faceCenter, -m_ecsToWcs.OfVector(viewDir.asXYZ()).asVector());

                for (int j = 0; j < polys.Count; j++)
                {
                    ItGePoint3d intPoint;
                    if (backRay.intersectWith(polys[j].plane, out intPoint))
                    {
                        // The hit at the face centre itself is the face's own polygon, so it is
                        // ignored. Otherwise a face would always hide itself.
                        if (!intPoint.isEqualTo(faceCenter) && polys[j].isInside(intPoint))
                        {
                            faces.RemoveAt(i);
                            break; // break out of j loop, check next i
                        }
                    }
                }
            }

            return faces;
        }
        /// <summary>
        /// Visible faces from a direction
        /// </summary>
        /// <param name="side">Predetermined sides if interest</param>
        /// <param name="bSlantedFaces">if false we limit the view direction to the closed sasrrouding cube otherwise we allow the library to compute the extremes of the vidible face set</param>
        public List<ItFace> getVisibleFaces(Position side, bool bSlantedFaces = false)
        {
            // The view direction is opposite to the side's outward normal. For example, looking
            // from XNeg travels along +X and sees faces whose normal is -X.
            ItGeVector3d viewDir = null;
            switch (side)
            {
                case Position.XNeg:
                    viewDir = ItGeVector3d.kXAxis;
                    break;
                case Position.XPos:
                    viewDir = -ItGeVector3d.kXAxis;
                    break;
                case Position.YNeg:
                    viewDir = ItGeVector3d.kYAxis;
                    break;
                case Position.TOP:
                    viewDir = -ItGeVector3d.kYAxis;
                    break;
                case Position.ZNeg:
                    viewDir = ItGeVector3d.kZAxis;
                    break;
                case Position.ZPos:
                    viewDir = -ItGeVector3d.kZAxis;
                    break;
                default:
                    return null;
            }
            return getVisibleFaces(viewDir, bSlantedFaces);
        }

        /// <summary>
        /// Convert the solid's faces to a list of itmg polylines
        /// </summary>
        /// <param name="doc"></param>
        /// <returns></returns>
        public List<ItGePolyline2d> asPolyList(Document doc = null)
        {
            // The point tolerance is the looser one used for less accurate points, so vertices
            // that nearly coincide count as equal when the polylines are built.
            ItGeTol pTol = new ItGeTol()
            {
                equalPoint = ItConstants.EpsilonForLessAccuratePoints
            };
            // The cache is used only when no document is given. A copy of the list is returned, so
            // callers cannot change the cached list.
            if (_localPolylines.isNotNull() && doc.isNull())
            {
                return new List<ItGePolyline2d>(_localPolylines);
            }

            var polyList = new List<ItGePolyline2d>();
            var itFaceList = Faces.ToList();
            foreach (ItFace itFace in itFaceList)
            {
                //Grab the polyline
                polyList.AddRange(itFace.asPolyList(doc, pTol));
            }
            if (_localPolylines.isNull())
            {
                _localPolylines = new List<ItGePolyline2d>().copyFrom(polyList);
            }
            return polyList;
        }

        /// <summary>
        /// Construct an itmg local bounding box of this solid.
        /// The bounding box is nomally sized to the element that this solid is from.
        /// </summary>
        /// <returns></returns>
        public ItGeBoundBlock3d getLocalExtents()
        {
            // The box is created from the first vertex found. A solid with no edges therefore
            // gives null.
            ItGeBoundBlock3d bbox = null;
            foreach (ItEdge edge in Edges)
            {
                var vertices = edge.LocalPoints;
                foreach (ItGePoint3d point in vertices)
                {
                    if (bbox == null)
                    {
                        bbox = new ItGeBoundBlock3d();
                        bbox.set(point, point, true);
                    }
                    else
                    {
                        bbox.extend(point);
                    }
                }
            }

            return bbox;
        }

        #region static Conversion methods

        /// <summary>
        /// Get a Solid from an element.  The solid(s) may be returned with the given transform, or in world coordinates, as specified.
        /// </summary>
        /// <param name="element">Revit element to get the Solid from</param>
        /// <param name="matEcsToWcs">Transform to move solid to global coordinates</param>
        /// <param name="computeReferences">Flag to specify option to defer references limit element geometry retreival performance </param>
        /// <returns>The first element in a list of solids for the given Revit element</returns>
        public static ItSolid getSolid(Element element, Transform matEcsToWcs, bool computeReferences = true)
        {
            // A null element gives null here, while getSolids throws for null. Only the first
            // solid is kept, and null is returned when the element has none.
            if (element == null)
            {
                return null;
            }
            List<ItSolid> solids = getSolids(element, matEcsToWcs.asMatrix(), computeReferences);
            return solids.FirstOrDefault();
        }


        public static ItSolid getSolid(Element element, ItGeMatrix3d matEcsToWcs, bool computeReferences = true)
        {
            return getSolid(element, matEcsToWcs.asTransform(), computeReferences);
        }

        private static void fixInteralTransformForColumns(FamilyInstance familyInstance, Transform internalToWcs)
        {
            // Only structural columns are adjusted. The passed transform is changed in place, so
            // the caller's internalToWcs object moves too.
            if (familyInstance.Category.BuiltInCategory == BuiltInCategory.OST_StructuralColumns)
            {
                //if this is a level based column with an endpoint offset
                var p = familyInstance.get_Parameter(BuiltInParameter.FAMILY_LEVEL_PARAM);
                if (p != null && p.AsInteger() == 0)
                {
                    var topElevation = 0.0;
                    var botElevation = 0.0;

                    //get appropriate values for level and level offset
                    var lvl = ItVersionUpdateHelper.getLevel(familyInstance);
                    if (lvl != null)
                        topElevation = lvl.Elevation;

                    var pp = familyInstance.get_Parameter(BuiltInParameter.FAMILY_BASE_LEVEL_OFFSET_PARAM);
                    if (pp != null)
                        botElevation = pp.AsDouble();

                    //adjust the transform origin.
                    var tempVec = new ItGeVector3d(0.0, 0.0, topElevation + botElevation);
                    var origin = internalToWcs.Origin.asPoint();
                    origin += tempVec;
                    internalToWcs.Origin = origin.asXYZ();
                }
            }
        }

        /// <summary>
        /// Get a list of solids from an element (usually a FamilyInstance).
        /// The solids are returned with the given transform if it is preferable to get a local copy of the solid.
        /// or in world coordinates, if that transformation is used.
        /// If there are more than one solid for the element give, they are returned in a list.
        /// </summary>
        /// <param name="element">Revit element to get the solids from</param>
        /// <param name="ecsToWcs">Transform to move solids into world coordinates</param>
        /// <returns>List of ItSolid</returns>
        public static List<ItSolid> getSolids(Element element, ItGeMatrix3d ecsToWcs, bool computeReferences = true)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }
            if (element is Wall)
            {
                return getSolidListFromWall(element as Wall, ecsToWcs, computeReferences);
            }
            if (element is FamilyInstance)
            {
                return getSolidListFromFamilyInstance(element as FamilyInstance, ecsToWcs, computeReferences: computeReferences);
            }

            return getSolidListFromOther(element, ecsToWcs, computeReferences);
        }

        /// <summary>
        /// Get a list of solids from a FamilyInstance.
        /// The solids can be returned in their original coordinate system, or in world coordinates, as specified.
        /// </summary>
        /// <param name="familyInstance"></param>
        /// <param name="ecsToWcs"></param>
        /// <returns></returns>
        public static List<ItSolid> getSolidListFromFamilyInstance(FamilyInstance familyInstance, ItGeMatrix3d ecsToWcs, bool bSymbolGeometry = false, Options options = null, bool computeReferences = true)
        {
            List<ItSolid> solidsList = new List<ItSolid>();

            // Caller-supplied options are used as given, so computeReferences and the detail level
            // are applied only when options is null.
            if (options == null)
            {
                options = new Options();
                options.ComputeReferences = computeReferences;
                options.DetailLevel = ViewDetailLevel.Fine; // set detail level to fine to ensure we aren't getting a low LOD representation of the element.  
            }

            GeometryElement geomElement = familyInstance.get_Geometry(options);

            Transform internalToWcs = null;
            // The first GeometryInstance's transform is used as internal-to-world. If there is
            // none, the instance's own transform is used, then identity.
            GeometryInstance firstGeometryInstance = geomElement.isNotNull() ? geomElement.OfType<GeometryInstance>().FirstOrDefault() : null;
            if (firstGeometryInstance != null)
            {
                internalToWcs = firstGeometryInstance.Transform;
            }

            if (internalToWcs == null)
            {
                internalToWcs = familyInstance.GetTransform();
            }
            if (internalToWcs == null)
            {
                internalToWcs = Transform.Identity;
            }

            // The column correction runs before any ItSolid is built, because the symbol-geometry
            // branch passes this same transform object to each solid.
            fixInteralTransformForColumns(familyInstance, internalToWcs);
            if (geomElement.isNotNull())
            {
                foreach (GeometryObject geomObj in geomElement)
                {
                    var geomInst = geomObj as GeometryInstance;
                    var solid = geomObj as Solid;

                    if (geomInst != null)
                    {
                        // Symbol geometry is in family coordinates and needs internalToWcs to be
                        // placed. Instance geometry is already placed, so it gets identity.
                        var tempGomElement = bSymbolGeometry ? geomInst.GetSymbolGeometry() : geomInst.GetInstanceGeometry();
                        foreach (GeometryObject instGeomObj in tempGomElement)
                        {
                            solid = instGeomObj as Solid;
                            // Solids with zero volume within tolerance are skipped. Abs lets
                            // solids that report a negative volume through.
                            if (solid != null && ItBaseExtensions.Gt(Math.Abs(solid.Volume), 0.0))
                            {
                                ItSolid tempItSolid = new ItSolid(solid, ecsToWcs.asTransform(), bSymbolGeometry ? internalToWcs : Transform.Identity, familyInstance.Document, familyInstance.Id);
                                solidsList.Add(tempItSolid);
                            }
                        }
                        // Once a GeometryInstance has been expanded, the loop moves to the next
                        // object, so it is never also treated as a solid.
                        continue;
                    }

                    if (solid != null && ItBaseExtensions.Gt(Math.Abs(solid.Volume), 0.0))
                    {
                        ItSolid tempItSolid = new ItSolid(solid, ecsToWcs.asTransform(), Transform.Identity, familyInstance.Document, familyInstance.Id);
                        solidsList.Add(tempItSolid);
                    }
                }
            }

            //This recrussion is added to handle recursion on subcomponents.
            var subCompIdList = familyInstance.GetSubComponentIds();
            foreach (ElementId subInstID in subCompIdList)
            {
                var element = familyInstance.Document.GetElement(subInstID);
                var subSolids = getSolids(element, ecsToWcs, computeReferences);
                solidsList.AddRange(subSolids);
            }

            return solidsList;
        }

        /// <summary>
        /// Basic catch all function that will get the base geometry object of an element and cast it to its base geometry class or default
        /// </summary>
        /// <param name="element">RevitElement type</param>
        /// <param name="ecsToWcs"> transformation matrix of the element to the global WCS</param>
        /// <returns>A list of solids of the element.</returns>
        private static List<ItSolid> getSolidListFromOther(Element element, ItGeMatrix3d ecsToWcs, bool computeReferences = true)
        {
            List<ItSolid> solidsList = new List<ItSolid>();
            // Attempt to extract geometry independent of the element type and create
            // a list of solids that best represent the current element in 3D space.
            Options op = new Options();
            op.ComputeReferences = computeReferences;
            op.DetailLevel = ViewDetailLevel.Fine; // set detail level to fine to ensure we aren't getting a low LOD representation of the element.  
            GeometryElement ge = element.get_Geometry(op);
            if (ge == null)
            {
                return solidsList;
            }

            Transform trans = null;
            // If several GeometryInstances exist, the last one's transform wins. That one
            // transform is then given to every solid from this element, including top-level
            // solids.
            foreach (var geomObj in ge)
            {
                if (geomObj is GeometryInstance)
                {
                    var NestedGeometryObj = geomObj as GeometryInstance;
                    trans = NestedGeometryObj.Transform; // transform from the parent geometry instance for nested instances
                }
            }
            if (trans == null)
            {
                trans = Transform.Identity;
            }

            foreach (var geomObj in ge)
            {
                var geomInst = geomObj as GeometryInstance;
                var solid = geomObj as Solid;

                if (geomInst.isNotNull())
                {
                    var ttGeomElem = geomInst;
                    var instanceGeomElement = ttGeomElem.GetInstanceGeometry();
                    foreach (var instGeoObj in instanceGeomElement)
                    {
                        if (instGeoObj is Solid)
                        {
                            solid = instGeoObj as Solid;
                            // Unlike the family-instance path there is no Abs here, so solids with
                            // negative reported volume are dropped.
                            if (ItBaseExtensions.Gt(solid.Volume, 0.0))
                            {
                                ItSolid tempItSolid = new ItSolid(solid, ecsToWcs.asTransform(), trans, element.Document, element.Id);
                                solidsList.Add(tempItSolid);
                            }
                        }
                    }
                    continue;
                }
                if (solid.isNotNull() && ItBaseExtensions.Gt(solid.Volume, 0.0))
                {
                    ItSolid tempItSolid = new ItSolid(solid, ecsToWcs.asTransform(), trans, element.Document, element.Id);
                    solidsList.Add(tempItSolid);
                }
            }

            return solidsList;
        }

        private static List<ItSolid> getSolidListFromWall(Wall wall, ItGeMatrix3d ecsToWcs, bool computeReferences = true)
        {
            List<ItSolid> solidsList = new List<ItSolid>();
            Options op = new Options();
            op.ComputeReferences = computeReferences;
            op.DetailLevel = ViewDetailLevel.Fine; // set detail level to fine to ensure we aren't getting a low LOD representation of the element.  
            GeometryElement ge = wall.get_Geometry(op);

            // Only top-level solids are read. A wall's GeometryInstances are not expanded. Solids
            // below EpsilonForVolumes are dropped.
            foreach (var geomObj in ge)
            {
                if (geomObj is Solid)
                {
                    var solid = geomObj as Solid;

                    if (solid.Volume >= ItConstants.EpsilonForVolumes)
                    {
                        var tempItSolid = new ItSolid(solid, ecsToWcs.asTransform(), Transform.Identity, wall.Document, wall.Id);
                        solidsList.Add(tempItSolid);
                    }
                }
            }

            return solidsList;
        }


        public ItSolid DeepClone()
        {
            // Only the Revit solid is cloned. The transforms, document and element id are passed
            // as the same objects the original holds.
            var newRevitSolid = SolidUtils.Clone(Solid);
            ItSolid newSolid = new ItSolid(newRevitSolid, m_ecsToWcs, m_internToWcs, Document, ElementId);
            return newSolid;
        }
        #endregion
    }
}
