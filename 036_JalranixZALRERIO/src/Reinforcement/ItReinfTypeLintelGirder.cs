/*
 * Builds lintel girder family instances along a wall opening, and stores this reinforcement type's
 * settings in config nodes and through DataContract serialization. createReinforcement runs the
 * base checks, switches the host to a wall-hole strategy and deletes girders already associated
 * with the opening. It then takes horizontal segments offset by distToOpening from the opening
 * extents, projects them onto a face of the inner shell part and places one girder per segment of
 * at least 0.5 m. Each new girder gets its cover offset, length, assembly membership, marker
 * parameters and serialized ItReinforcementLintelGirder data. Overlaps with reinforcement
 * instances already hosted in the wall are posted as warnings.
 */
using Jalranix.ZALRERIO.Config;
using Jalranix.ZALRERIO.Exceptions;
using Jalranix.ZALRERIO.Geometry;
using Jalranix.ZALRERIO.Reinforcement.HostStrategy;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace Jalranix.ZALRERIO.Reinforcement
{
    /// <summary>
    /// Only the [DataMember] properties below are serialized; onDeserializing calls init before
    /// members are read, so any member absent from the data keeps its init default.
    /// </summary>
    [DataContract]
    public class ItReinfTypeLintelGirder : ItReinfType
    {
        // private constants
        private const string _nodeDistanceToOpening = "DistanceToOpening";

        private const string _nodeFamilyName = "FamilyName";

        private const string _nodeFamilyType = "FamilyType";

        // the direction of the iron, wich we need a girder for
        private const IronDirection GirderDirection = IronDirection.Horizontal;

        // constructors
        public ItReinfTypeLintelGirder() { init(); }

        /// <summary>
        /// Unlike the other constructors this one skips init, so all three girder settings come
        /// straight from the arguments.
        /// </summary>
        public ItReinfTypeLintelGirder(string sReinfTypeName, string sFamilyName, string sFamilyTypeName, double distanceToOpening, Document doc) : base(sReinfTypeName, doc)
        {
            family = sFamilyName;
            familyType = sFamilyTypeName;
            distToOpening = distanceToOpening;
        }

        /// <summary>
        /// init runs after the base constructor returns, so the three girder settings end up at
        /// their init defaults.
        /// </summary>
        public ItReinfTypeLintelGirder(ItCfgNode node, Document doc) : base(node, doc) { init(); }

        // public members
        [DataMember]
        public string family { get; set; }

        [DataMember]
        public string familyType { get; set; }

        /// <summary>
        /// Vertical gap, in feet, between the opening edge and the girder line;
        /// getOpeningExtentsInWallEcs adds it above the top edge and subtracts it below the bottom
        /// edge.
        /// </summary>
        [DataMember]
        public double distToOpening { get; set; }

        private void init()
        {
            family = ItConfig._lclStrDBWHorizontalGirderFamilyName;
            familyType = ItConfig._lclStrDBWHorizontalGirderFamilyType;
            // Default gap of 0.1 m, converted to feet (about 0.328 ft) because all geometry here
            // is in feet.
            distToOpening = 0.1.MeterToFeet();
        }

        // (de)serialization
        public override bool readFromConfig(ItCfgNode node, ReinforcementType reinfType = ReinforcementType.NotDefined)
        {
            // The base part of the node must read successfully first; its failure is passed on as
            // false without touching the girder settings.
            if (!base.readFromConfig(node, reinfType))
                return false;

            if (node.isNull()) return false;

            // Family name and type are overwritten whenever the node is read, but the distance
            // below is only replaced when its child node exists, otherwise the current value
            // stays.
            family = node[_nodeFamilyName].value;
            familyType = node[_nodeFamilyType].value;
            
            ItCfgNode nodeDtc = node[_nodeDistanceToOpening];
            if (nodeDtc.isNotNull())
                distToOpening = nodeDtc.valueAsDouble;
            
            return true;
        }

        public override ItCfgNode writeToConfig(ItCfgNode nodeReinfTypes)
        {
            // The base call appends the reinforcement type node under this parent, so without a
            // parent nothing can be written.
            if (nodeReinfTypes.isNull())
                return null;

            ItCfgNode nodeReinfType = base.writeToConfig(nodeReinfTypes);
            if (nodeReinfType.isNull())
                return null;

            nodeReinfType.appendChild(_nodeFamilyName).value = family;
            nodeReinfType.appendChild(_nodeFamilyType).value = familyType;
            // Stored with toStringCfg so that valueAsDouble in readFromConfig parses it back.
            nodeReinfType.appendChild(_nodeDistanceToOpening).value = distToOpening.toStringCfg();

            return nodeReinfType;
        }

        public override bool copyFrom(ItReinfType reinfType)
        {
            bool ok = false;
            // ok stays false on every path except a successful copy from another lintel girder
            // type.
            if (!base.copyFrom(reinfType))
                return ok;

            // A null source resets the girder settings to their defaults but still reports false.
            if (reinfType == null)
            {
                init();
                return ok;
            }

            // A source of any other reinforcement type leaves family, familyType and distToOpening
            // unchanged and returns false.
            if (reinfType is ItReinfTypeLintelGirder ritg) // take this type
            {
                family = ritg.family;
                familyType = ritg.familyType;
                distToOpening = ritg.distToOpening;

                ok = true;
            }

            return ok;
        }

        public override IEnumerable<ElementId> createReinforcement(Element opening, Element parent, AssemblyInstance assembly = null, Element elem2 = null, List<ItReinfLayer> forLayers = null)
        {
            // An InvalidOperationException from the base means the element is not suitable, so no
            // girders are made and an empty sequence is returned.
            try
            {
                base.createReinforcement(opening, parent, assembly, elem2);
            }
            catch (System.InvalidOperationException)
            {
                return Enumerable.Empty<ElementId>();
            }

            // ChangeHost sets reinfHost, which the next two lines read to get the inner shell part
            // and the owning wall.
            ChangeHost(opening, parent, new WallHoleReinfHostStrategy());

            Part rebarHost = reinfHost.GetRebarHost(ShellType.Inner);
            Wall wall = reinfHost.StructuralElementOwner as Wall;
            // The wall is null when the structural owner is not a Wall; the opening and rebar host
            // are checked here as well.
            if(wall.isNull() || opening.isNull() || rebarHost.isNull())
                return Enumerable.Empty<ElementId>();
            
            Document document = opening.Document;

            // Remove old girders to create new ones
            RemoveExistingGirders(opening, document);

            // Get wall side covers
            double dCoverMinY; double dCoverMaxY;
            // Only dCoverMinY is used later, as the side offset of each girder; dCoverMaxY is
            // filled but unused.
            getWallSideCovers(wall, out dCoverMinY, out dCoverMaxY);

            // Get global extents in wall ECS
            ItGeMatrix3d matOpenToWcs; List<ItGeLineSeg3d> arrSegments;
            // Gives the girder segments in the opening's local system plus the matrix that moves
            // them to world coordinates.
            ItReinfType.Result res = getOpeningExtentsInWallEcs(opening, out matOpenToWcs, out arrSegments);
            if (res != ItReinfType.Result.Ok)
                return Enumerable.Empty<ElementId>();

            // Get family symbol
            FamilySymbol symbol = GetGirderFamily(wall, document);

            // Get wall face
            Face face = GetPlacementFace(rebarHost);

            // Any missing input asserts in debug builds and ends without creating girders.
            if (symbol.isNull() || face.isNull() || matOpenToWcs.isNull())
            {
                ItDebug.assert(false, $"symbol isNull:{symbol.isNull()} face isNull:{face.isNull()} matOpenToWcs isNull:{matOpenToWcs.isNull()}");
                return Enumerable.Empty<ElementId>();
            }

            // get existing girders to prevent collisions
            List<System.Tuple<ItGeBoundBlock3d, ElementId>> girdersExtAndIds = getExistingLintelExtents(wall);

            // Create and dimension girders
            IEnumerable<ElementId> newlyCreatedGirders
                = CreateLintelGirders(rebarHost, opening, arrSegments, matOpenToWcs, face, symbol, wall, girdersExtAndIds, dCoverMinY);
            //none girders were created
            if (newlyCreatedGirders.none())
                throw new LintelToShortException(); 
            // An empty result above throws LintelToShortException, for instance when every segment
            // was under 0.5 m or no projection hit the face.
            return newlyCreatedGirders;
        }

        private IEnumerable<ElementId> CreateLintelGirders
            (Part rebarHost
            , Element opening
            , List<ItGeLineSeg3d> arrSegments
            , ItGeMatrix3d matOpenToWcs
            , Face face
            , FamilySymbol symbol
            , Wall wall
            , List<System.Tuple<ItGeBoundBlock3d, ElementId>> girdersExtAndIds
            , double dCoverMinY)
        {
            // Silently skips parameters that do not exist or are read-only, so a family lacking
            // them still yields a placed girder.
            System.Action<Parameter, double> setParam = (parameter, value) =>
            {
                if (parameter.isNotNull() && !parameter.IsReadOnly)
                    parameter.Set(value);
            };

            Document doc = rebarHost.Document;
            List<ElementId> setOfGirders = new List<ElementId>();

            foreach (ItGeLineSeg3d ls in arrSegments)
            {
                // we don't need to create a really small girders, because we can run into problems with length setting,
                // but have to create error message to obtain neighbouring lintel girders
                if (ls.len.FeetToMeter().Lt(0.5))
                {
                    // Example: a 1.4 ft segment is about 0.43 m, below 0.5 m, so a warning is
                    // posted on the rebar host and no girder is placed for it.
                    ItFailures.PostFailure(ItFailures.GirderLengthTooShortWarning, rebarHost.Id);
                    continue;
                }

                // go to opening (host) ecs
                ls.transformBy(matOpenToWcs);

                // project by points to avoid exceptions
                IntersectionResult startProj = face.Project(ls.startPoint.asXYZ());
                // Both ends are projected on their own; if either misses the face, the segment is
                // dropped without a warning.
                IntersectionResult endProj = face.Project(ls.endPoint.asXYZ());

                if (startProj != null && endProj != null)
                {
                    // The bound line between the two projected points sets where and how long the
                    // face-based instance is placed.
                    FamilyInstance newFamilyInstance = doc.createNewFamilyInstance(face, Line.CreateBound(startProj.XYZPoint, endProj.XYZPoint), symbol);
                    // run regenerate to avoid element on fail in the middle of transaction
                    doc.Regenerate();                    
                    // post message, if collision was found
                    findAndReportCollisions(wall, newFamilyInstance, girdersExtAndIds);
                    // move location to negative half, when exterior side is negative
                    // also adjust length
                    if (!newFamilyInstance.isNull())
                    {
                        // The id is recorded before any parameter is set, so the girder is
                        // returned even if the later settings have no effect.
                        setOfGirders.Add(newFamilyInstance.Id);
                        // Offsets the girder by the negative cover of the wall's minimum-Y side,
                        // as chosen in getWallSideCovers.
                        Parameter paramDisplASide = newFamilyInstance.get_Parameter(BuiltInParameter.DISPLAY_ARROW_AT_A_SIDE__PSET);
                        setParam(paramDisplASide, -dCoverMinY);
                        // Length is the segment length, which comes from the opening's local X
                        // extent.
                        Parameter paramLength = ItParameter.getParameter(newFamilyInstance, ItGlobals.LENGTHOFINSTANCEPARAM, true, true);
                        setParam(paramLength, ls.len);

                        // add to the assembly
                        AddToAssembly(rebarHost, newFamilyInstance);

                        // set necessary parameters to the family instance
                        newFamilyInstance.setPrecastElementType(PrecastElementType.Girder);
                        // Shell type is taken from the rebar host part so the girder matches the
                        // shell it sits on.
                        newFamilyInstance.setShellType(rebarHost);
                        
                        newFamilyInstance.setMountingPartSide();

                        // attach, set C# representation of this reinforcement element
                        // into extended data of family instance
                        atachExtendedDataToGirder(opening, newFamilyInstance);
                    }
                }
            }
            return setOfGirders;
        }

        /// <summary>
        /// Picks the +Y face normal, or -Y when the exterior side is Negativ, and returns the face
        /// of the part's solid with that normal; null when there is no solid or no such face.
        /// </summary>
        private static Face GetPlacementFace(RevitElement<Part> firstShellPart)
        {
            Position position = firstShellPart.exteriorSide();
            ItGeVector3d normal = ItGeVector3d.kYAxis;

            if (position == Position.Negativ)
                normal.negate();

            ItSolid solid = firstShellPart.getSolid(false);
            if (solid is null)
            {
                return null;
            }
            ItFace itFace = solid.findFace(normal);
            if (itFace is null)
            {
                return null;
            }
            return itFace.Face;
        }

        /// <summary>
        /// The configured names are only start values: getAppropriateGirderType may replace them by
        /// reference from the wall, here with no layers given.
        /// </summary>
        private FamilySymbol GetGirderFamily(Wall wall, Document document)
        {
            string familyName = family;
            string familyTypeName = familyType;

            List<ItReinfLayer> layers = null;

            wall.getAppropriateGirderType(layers, GirderDirection, ref familyName, ref familyTypeName);

            // The symbol is looked up among mounting-part families for the wall's product type.
            return document.getSymbol(wall.getProductType(), FamilyGroup.MountingParts, familyName, familyTypeName, LoadBehaviour.OverwriteWithParam);
        }

        /// <summary>
        /// Deleting the girders already tied to the opening keeps repeated runs from stacking
        /// duplicates.
        /// </summary>
        private static void RemoveExistingGirders(Element elem, Document document)
        {
            System.Collections.Generic.List<ElementId> existingGirderIds = ItOpeningBase.getAssociatedGirders(elem);
            if (existingGirderIds.any())
                document.Delete(existingGirderIds);
        }

        /// <summary>
        /// Girders join an assembly only when the host part already belongs to one; otherwise
        /// nothing happens.
        /// </summary>
        private void AddToAssembly(Element host, FamilyInstance familyInstance)
        {
            if (host is null || familyInstance is null)
            {
                return;
            }

            ElementId assemblyId = host.AssemblyInstanceId;
            AssemblyInstance assemblyInst = host.Document.GetElement(assemblyId) as AssemblyInstance;

            if (assemblyInst is null)
            {
                return;
            }

            assemblyInst.AddMemberIds(new List<ElementId>() { familyInstance.Id });
        }

        /// <summary>
        /// Maps the wall's interior and exterior covers to its minimum-Y and maximum-Y sides; both
        /// outputs stay zero and null is returned when the wall is null.
        /// </summary>
        private ItRebarCover getWallSideCovers(Wall wall, out double coverMinY, out double coverMaxY)
        {
            coverMinY =0; coverMaxY=0;
            if (wall.isNull()) return null;

            ItRebarCover cover = new ItRebarCover();
            wall.getRebarCovers(cover);

            Position side = wall.exteriorSide();
            coverMinY = cover.dIntCover;
            coverMaxY = cover.dExtCover;
            // With the exterior side Positiv the defaults are swapped, so coverMinY gets the
            // exterior cover and coverMaxY the interior one.
            if (side == Position.Positiv)
            {
                coverMinY = cover.dExtCover;
                coverMaxY = cover.dIntCover;
            }

            return cover;
        }


        // Get list of line segments within opening in wall ECS
        private ItReinfType.Result getOpeningExtentsInWallEcs(Element elem, out ItGeMatrix3d matOpenToWcs, out List<ItGeLineSeg3d> arrSegments)
        {
            // matOpenToWcs stays null when the element is neither an Opening nor a FamilyInstance,
            // which leads to InvalidElement below.
            matOpenToWcs = null;
            ItGeBoundBlock3d extent = null;
            arrSegments = new List<ItGeLineSeg3d>();

            if (elem is Opening)
            {
                Opening opening = elem as Opening;
                extent = opening.getLocalExtents();
                matOpenToWcs = opening.matEcsToWcs();

                // v is half the local height and h half the local width, so each segment spans the
                // full opening width centered on its midpoint.
                ItGeVector3d v = ItGeVector3d.kZAxis * (extent.maxPoint.z - extent.minPoint.z) / 2;
                ItGeVector3d h = ItGeVector3d.kXAxis * (extent.maxPoint.x - extent.minPoint.x) / 2;
                ItGePoint3d center = extent.midPoint;

                // Example: midpoint z 5.0, height 2.0, distToOpening 0.328 gives an upper segment
                // at z 6.328; the lower one below sits at z 3.672.
                ItGePoint3d center1 = center + v + ItGeVector3d.kZAxis * distToOpening;
                arrSegments.Add(new ItGeLineSeg3d(center1 - h, center1 + h));

                center1 = center - v - ItGeVector3d.kZAxis * distToOpening;
                arrSegments.Add(new ItGeLineSeg3d(center1 - h, center1 + h));
            }
            else if (elem is FamilyInstance)
            {
                // For family instances the top segment is always made, and a bottom segment only
                // when the category name equals that of duct terminals.
                FamilyInstance fi = elem as FamilyInstance;
                extent = fi.getLocalExtents();
                matOpenToWcs = fi.ecs();

                ItGeVector3d v = ItGeVector3d.kZAxis * (extent.maxPoint.z - extent.minPoint.z) / 2;
                ItGeVector3d h = ItGeVector3d.kXAxis * (extent.maxPoint.x - extent.minPoint.x) / 2;
                ItGePoint3d center = extent.midPoint;

                ItGePoint3d center1 = center + v + ItGeVector3d.kZAxis * distToOpening;
                arrSegments.Add(new ItGeLineSeg3d(center1 - h, center1 + h));
                Category category = elem.Document.Settings.Categories[BuiltInCategory.OST_DuctTerminal];
                if (fi.Category.Name == category.Name)
                {
                    center1 = center - v - ItGeVector3d.kZAxis * distToOpening;
                    arrSegments.Add(new ItGeLineSeg3d(center1 - h, center1 + h));
                }

            }

            // Fails when no matrix was set or no segment was produced, so the caller places
            // nothing.
            if (!matOpenToWcs.isNotNull() || !arrSegments.any())
            {
                return ItReinfType.Result.InvalidElement;
            }

            return ItReinfType.Result.Ok;
        }

        /// <summary>
        /// Stores an ItReinforcementLintelGirder record under ItBase.guid on the girder, linking it
        /// to the opening by both UniqueId and numeric Id.
        /// </summary>
        private void atachExtendedDataToGirder(Element opening, FamilyInstance girder)
        {
            // generate C# representation of created reinforcement element 
            // and save it into family instance extended data
            ItReinforcement newReinforcement = new ItReinforcementLintelGirder();

            // let's initialize new lintel girder class
            newReinforcement.uniqueOwner = opening.UniqueId;
            newReinforcement.owner = opening.Id.Value;
            newReinforcement.reinforcementType = ReinforcementType.LintelReinf;
            newReinforcement.hostMayNotBeNull = true;
            newReinforcement.isIdatCreated = true;
            newReinforcement.resetWithPart = true;

            // now serialize it into family instance 
            girder.save(newReinforcement, ItBase.guid, false);
        }

        /// <summary>
        /// Collects world-independent boxes, in wall coordinates, of every hosted family instance
        /// that carries ItReinforcement data under ItBase.guid; girders deleted earlier in
        /// createReinforcement are no longer among them.
        /// </summary>
        private System.Collections.Generic.List<System.Tuple<ItGeBoundBlock3d, ElementId>> getExistingLintelExtents(Wall wall)
        {
            System.Collections.Generic.List<System.Tuple<ItGeBoundBlock3d, ElementId>> extents
                = new System.Collections.Generic.List<System.Tuple<ItGeBoundBlock3d, ElementId>>();
            if (wall.isNull()) return extents;

            // The filter loads each instance's stored data, and the loop below fetches the element
            // again to measure it.
            IEnumerable<ElementId> hostes = wall.getHostedElementIds().Where(hostee =>
            {
                FamilyInstance inst = wall.Document.GetElement(hostee) as FamilyInstance;
                return inst.isNotNull() && inst.load<ItReinforcement>(ItBase.guid, false).isNotNull();
            });

            foreach (ElementId hostee in hostes)
            {
                FamilyInstance fi = wall.Document.GetElement(hostee) as FamilyInstance;
                if(fi.isNull()) continue;

                // Extents are taken in the wall's coordinate system so they can be compared with
                // the new girder's box in findAndReportCollisions.
                BoundingBoxXYZ extentsInHost = fi.getExtentsIn(wall.ecsInverse());
                if (extentsInHost.isNotNull())
                {
                    extents.Add(new System.Tuple<ItGeBoundBlock3d, ElementId>(new ItGeBoundBlock3d((extentsInHost.Min).asPoint(), (extentsInHost.Max).asPoint()), fi.Id));
                }
            }

            return extents;
        }

        /// <summary>
        /// Does nothing when the wall or girder is null or there are no existing boxes to compare
        /// against.
        /// </summary>
        private void findAndReportCollisions(Wall wall, FamilyInstance newCreatedGirder, System.Collections.Generic.List<System.Tuple<ItGeBoundBlock3d, ElementId>> existingGirdersExt)
        {
            if (wall.isNull() || newCreatedGirder.isNull() || existingGirdersExt.none()) return;

            // find the extent of the new girder
            BoundingBoxXYZ extentsInHost = newCreatedGirder.getExtentsIn(wall.ecsInverse());
            if (extentsInHost.isNotNull())
            {
                ItGeBoundBlock3d thisGirderBb = new ItGeBoundBlock3d((extentsInHost.Min).asPoint(), (extentsInHost.Max).asPoint());
                List<ElementId> collidingElements = existingGirdersExt.Where(extent =>
                {
                    // Any box that is not disjoint from the new girder's box, touching included,
                    // counts as a collision.
                    return !(extent.Item1.isDisjoint(thisGirderBb));
                })
                    .Select(extId => extId.Item2)
                    .ToList();

                if(collidingElements.any())
                {
                    // The new girder is added to the list so the warning names it together with
                    // every existing element it overlaps.
                    collidingElements.Add(newCreatedGirder.Id);
                    ItFailures.postFailure(ItFailures.LintelGirderCollisionWarning, collidingElements);
                }
            }
        }

        /// <summary>
        /// Runs before the serializer fills members, giving each property its init default first.
        /// </summary>
        [OnDeserializing]
        private void onDeserializing(StreamingContext context) { init(); }
    }
}
