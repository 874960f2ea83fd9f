/*
 * Extension methods on RevitElement<Part> read a Revit part's source chain, local geometry, layer
 * membership, contained elements, weight and rebar cover. Most geometric queries follow one
 * pattern: OR the ignoreCache flag with the debug GeometryCacheOff switch, return a value from
 * ItGeometryCache if one is present, otherwise derive it and write it back. The local frame (ecs)
 * is assembled from normal, shifting and stressing direction and origin, and local extents, end
 * points, layer index and contours all build on that frame. Per-part values such as the layer
 * index are loaded from and saved to the part's ItBase record.
 */
#region Includes
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using RalraNia;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.Exceptions;
using Jalranix.ZALRERIO;
using Jalranix.ZALRERIO.Exceptions;
using Jalranix.ZALRERIO.Geometry;
using Jalranix.ZALRERIO.Reinforcement;
using MivoVel;
#endregion
namespace Jalranix.ZALRERIO
{
    /// <summary>
    /// Holds no mutable state of its own: cached geometry lives in ItGeometryCache and persistent
    /// values in the ItBase, ItBasePart and ItGeometryStorage records loaded from and saved to each
    /// part.
    /// </summary>
    public static class PartExtensions
    {
        /// <summary>
        /// Transaction name used by getSolid for the transaction in which openings are deleted and
        /// then rolled back.
        /// </summary>
        private const string strRollBackTransaction = "rollbackTransaction";
        private const string strTempTransaction = "temp";
        /// <summary>
        /// Name of the boolean ItBase property read by InvertStressingDirection to decide whether
        /// the stressing direction is negated.
        /// </summary>
        private const string strShiftDir = "shiftingDirectionSwitched";

        /// <summary>
        /// Built-in parameter ids kept as raw integers and cast to BuiltInParameter at each use;
        /// volumeInFeet, thickness, PartLength, PartWidth and the rebar cover readers look values
        /// up through these constants.
        /// </summary>
        private const int PartVolumeParameterId = -1001129;
        private const int PartThicknessParameterId = -1001134;
        private const int PartWidthParameterId = -1001135;
        private const int PartLengthParameterId = -1001136;
        private const int RebarCoverExteriorParameterId = -1013435;
        private const int RebarCoverInteriorParameterId = -1013436;
        private const int RebarCoverOtherParameterId = -1013437;
        private const int RebarCoverBottomParameterId = -1013438;
        private const int RebarCoverTopParameterId = -1013439;

        #region Reinforcement related methods
        /// <summary>
        /// Returns null for a null wrapper; otherwise the lookup is left to DbUtils on the
        /// underlying Part element.
        /// </summary>
        public static List<Element> getOriginalElements(this RevitElement<Part> part)
        {
            if (part == null) return null;
            return DbUtils.GetOriginalElements(part.Element);
        }
        public static Element getMainElement(this RevitElement<Part> part)
        {
            if (part == null) return null;

            return DbUtils.GetMainElement(part.Element);
        }
        /// <summary>
        /// Walks up the source chain, following only the first source id at each level, until it
        /// reaches a part whose source is not a Part; that part is returned. Example: part C split
        /// from part B, which was made from a wall, returns B. Null is returned when the starting
        /// part has no source ids, and also when an intermediate part in the chain has none.
        /// </summary>
        public static Part getMainPart(this RevitElement<Part> part)
        {
            if (part == null) return null;
            ICollection<LinkElementId> sourceIds = part.Element.GetSourceElementIds();
            if (sourceIds.Count>0)
            {
                Element sourceElement = part.Document.GetElement(sourceIds.ElementAt(0).HostElementId);
                RevitElement<Part> partParent = sourceElement as Part;
                if (partParent == null)
                {
                    return part;
                }
                else
                {
                    return partParent.getMainPart();
                }
            }
            return null;
        }
        /// <summary>
        /// A component id stored in the part's ItBasePart record takes precedence; only without one
        /// does the method fall back to the UniqueId of the main element, and it yields null when
        /// neither exists.
        /// </summary>
        public static string getMainElementUId(this RevitElement<Part> part)
        {
            ItBasePart basePart = part.load<ItBase>(ItBase.guid) as ItBasePart;
            if (basePart != null && basePart.precastComponentUId != null)
            {
                return basePart.precastComponentUId;
            }

            Element mainElement = part.getMainElement();
            if (mainElement == null) return null;

            return mainElement.UniqueId;
        }

        /// <summary>
        /// Return the main floor element of this part
        /// </summary>
        /// <param name="part"></param>
        /// <returns>Floor or null if not a floor</returns>
        public static Floor getFloor(this RevitElement<Part> part)
        {
            return part.getMainElement() as Floor;
        }

        /// <summary>
        /// Return the main wall element of this part
        /// </summary>
        /// <param name="part"></param>
        /// <returns>Wall or null if not a wall</returns>
        public static Wall getWall(this RevitElement<Part> part)
        {
            return part.getMainElement() as Wall;
        }
        /// <summary>
        /// Looks only one level up, unlike getMainPart: the element the first source id points to,
        /// or null when that element is not a Part or the part has no sources.
        /// </summary>
        public static Part getParentPart(this RevitElement<Part> part)
        {
            ICollection<LinkElementId> sourceIds = part.Element.GetSourceElementIds();
            if (sourceIds.Count > 0)
            {
                Element sourceElement = part.Document.GetElement(sourceIds.ElementAt(0).HostElementId);
                return sourceElement as Part;

            }
            return null;
        }
        /// <summary>
        /// Same lookup as getParentPart but without the Part cast, so for a first-level part the
        /// wall or floor it was created from is returned.
        /// </summary>
        public static Element getParent(this RevitElement<Part> part)
        {
            ICollection<LinkElementId> sourceIds = part.Element.GetSourceElementIds();
            if (sourceIds.Count > 0)
            {
                Element sourceElement = part.Document.GetElement(sourceIds.ElementAt(0).HostElementId);
                return sourceElement;

            }
            return null;
        }

        #endregion
        #region Geometry related methods
        /// <summary>
        /// Returns the normal of the part 
        /// </summary>
        /// <param name="part"></param>
        /// <param name="ignoreCache">if true: always recalculate, default=false</param>
        /// <returns>normal of the part or <c>null</c> if none</returns>
        static public ItGeVector3d normal(this RevitElement<Part> part, Boolean ignoreCache = false)
        {
            if (part == null) return null;
            // The global debug switch can force recalculation regardless of the argument; every
            // cached method in this class ORs it in the same way before touching the cache.
            ignoreCache |= DbgModesContainer.Instance().GeometryCacheOff;

            if (!ignoreCache)
            {
                ItGeVector3d normal = ItGeometryCache.getNormal(part);

                // A cached null counts as a miss, so a part without a normal is recomputed on
                // every call even though setNormal below stores the null.
                if (normal != null) return normal;

            }

            ItGeVector3d res = null;
            // Only floors and walls produce a normal; any other main element, or no main element,
            // leaves the result null. An element cannot be both a Floor and a Wall, so at most one
            // of the two assignments happens.
            Element mainElem = part.getMainElement();
            if (mainElem != null)
            {
                Floor floor = mainElem as Floor;
                if (floor != null) res = floor.normal(ignoreCache);
                Wall wall = mainElem as Wall;
                if (wall != null) res = wall.normal(ignoreCache);
            }
            ItGeometryCache.setNormal(part, res);

            return res;
        }
        /// <summary>
        /// returns the stressingDirection of the part 
        /// returns <c>null</c> if none
        /// </summary>
        /// <param name="part"></param>
        /// <param name="ignoreCache">if true: always recalculate, default=false</param>
        /// <returns>stressingDirection of the part or <c>null</c> if none</returns>
        static public ItGeVector3d stressingDirection(this RevitElement<Part> part, Boolean ignoreCache = false)
        {
            if (part == null) return null;
            ignoreCache |= DbgModesContainer.Instance().GeometryCacheOff;

            if (!ignoreCache)
            {
                ItGeVector3d stressingDirection = ItGeometryCache.getStressingDirection(part);

                if (stressingDirection != null) return stressingDirection;

            }

            ItGeVector3d res = null;
            // Walls short-circuit to the wall's normal, called without ignoreCache, so the wall's
            // own cached normal may be used even when this part's value is being recalculated.
            Wall wall = part.getMainElement() as Wall;
            if (wall != null)
            {
                res = wall.normal();
            }
            else
            {
                // For non-wall parts the ItBase record is loaded here and handed to the overload,
                // which callers that already hold the record can use directly.
                ItBase itBase = part.load<ItBase>(ItBase.guid);
                res = stressingDirection(part,itBase, ignoreCache);
            }
            ItGeometryCache.setStressingDirection(part, res);
            return res;

        }
        /// <summary>
        /// For walls the result is the wall normal, with the wall direction used only when that
        /// normal is null; for floors it is the floor's stressing direction; other main elements
        /// give null. The value goes into the same cache slot as the parameterless overload, so
        /// both overloads return whichever was computed first until the cache is bypassed.
        /// </summary>
        static public ItGeVector3d stressingDirection(this RevitElement<Part> part,ItBase baseObj, Boolean ignoreCache = false)
        {
            if (part == null) return null;
            ignoreCache |= DbgModesContainer.Instance().GeometryCacheOff;

            if (!ignoreCache)
            {
                ItGeVector3d stressingDirection = ItGeometryCache.getStressingDirection(part);

                if (stressingDirection != null) return stressingDirection;

            }

            ItGeVector3d res = null;
            Wall wall = part.getMainElement() as Wall;
            if (wall != null)
            {
                res = wall.normal();
            }
            // Reached for walls only when wall.normal() returned null, and always for floors and
            // other main elements.
            if (res == null)
            {
                Element mainElem = part.getMainElement();
                if (mainElem != null)
                {
                    if (wall != null)
                    {
                        res = wall.direction(ignoreCache);
                    }

                    // getFloor repeats the main-element lookup; it returns null for a wall, so a
                    // wall result set just above is never overwritten here.
                    Floor floor = part.getFloor();
                    if (floor != null)
                    {
                        res = floor.stressingDirection(ignoreCache);
                    }
                }

            }
            ItGeometryCache.setStressingDirection(part, res);


            return res;
        }

        /// <summary>
        /// Reads the shiftingDirectionSwitched flag from the given ItBase, loading the part's own
        /// record when none is passed, and falls back to the parent part's record when the part has
        /// none; the factor applied to result is -1 when the flag is set and 1 otherwise.
        /// </summary>
        static private void InvertStressingDirection(ItBase baseObj, RevitElement<Part> part, ItGeVector3d result)
        {
            if (baseObj == null)
            {
                baseObj = part.load<ItBase>(ItBase.guid);
            }

            if (baseObj != null)
            {

                baseObj.getPropertyValue(strShiftDir, out bool invertDir);
                result *= invertDir ? -1 : 1;
            }
            else
            {
                Part parentPart = part.getParentPart();
                if (parentPart != null)
                {
                    ItBase parentBasePart = parentPart.load<ItBase>(ItBase.guid);

                    if (parentBasePart != null)
                    {
                        parentBasePart.getPropertyValue(strShiftDir, out bool parentInvertDir);
                        result *= parentInvertDir ? -1 : 1;
                    }
                }

            }
        }

        /// <summary>
        /// shiftingDirection is stressingDirection * normal, for walls the wall direction
        /// </summary>
        /// <param name="part"></param>
        /// <param name="ignoreCache">if true: always recalculate, default=false</param>
        /// <returns>vector perpendicular to normal and stressingDirection</returns>
        static public ItGeVector3d shiftingDirection(this RevitElement<Part> part, Boolean ignoreCache = false)
        {
            if (part == null) return null;
            ignoreCache |= DbgModesContainer.Instance().GeometryCacheOff;

            if (!ignoreCache)
            {
                ItGeVector3d shiftingDirection = ItGeometryCache.getShiftingDirection(part);

                if (shiftingDirection != null) return shiftingDirection;
            }

            ItGeVector3d result = null;

            // calling .normal is expesive so only call if really needed
            Wall wall = part.getMainElement() as Wall;

            // For a wall the shifting direction is simply the wall direction, with ignoreCache
            // passed through to it.
            if (wall != null)
            {
                result = wall.direction(ignoreCache);
            }
            else
            {
                ItBase itBase = part.load<ItBase>(ItBase.guid);
                result = shiftingDirection(part,itBase, ignoreCache);
            }

            ItGeometryCache.setShiftingDirection(part, result);
            
            return result;
        }
        /// <summary>
        /// Non-wall parts get stressingDirection × normal. Example: stressing direction (1,0,0) and
        /// normal (0,0,1) give (0,-1,0). If either input is null the result stays null and that
        /// null is cached. Unlike the parameterless overload, the wall branch here calls
        /// wall.direction() without ignoreCache.
        /// </summary>
        static public ItGeVector3d shiftingDirection(this RevitElement<Part> part,ItBase baseObj, Boolean ignoreCache = false)
        {
            ignoreCache |= DbgModesContainer.Instance().GeometryCacheOff;

            if (!ignoreCache)
            {
                ItGeVector3d shiftingDirection = ItGeometryCache.getShiftingDirection(part);

                if (shiftingDirection != null) return shiftingDirection;
            }

            ItGeVector3d result = null;

            // calling .normal is expesive so only call if really needed
            Wall wall = part.getMainElement() as Wall;

            if (wall != null)
            {
                result = wall.direction();
            }
            else
            {
                ItGeVector3d normal = part.normal(ignoreCache);
                ItGeVector3d stressingDirection = part.stressingDirection(baseObj,ignoreCache);
                if (stressingDirection != null && normal != null)
                {
                    result = stressingDirection.crossProduct(normal);
                }
            }

            ItGeometryCache.setShiftingDirection(part, result);
            
            return result;
        }

        /// <summary>
        /// Return origin of the part
        /// </summary>
        /// <param name="part">Part to get the origin from</param>
        /// <param name="ignoreCache">if true: always recalculate, default=false</param>
        /// <returns>origin in world coordinates or <c>null</c> if none</returns>
        static public ItGePoint3d origin(this RevitElement<Part> part, Boolean ignoreCache = false)
        {
            ignoreCache |= DbgModesContainer.Instance().GeometryCacheOff;

            if (!ignoreCache)
            {
                ItGePoint3d origin = ItGeometryCache.getOrigin(part);

                if (origin != null) return origin;

            }

            // Floors use the centre of the part's world bounding box; walls use the minimum corner
            // of the part's box in the wall's local frame, taken back to world; any other main
            // element gives null.
            ItGePoint3d res = null;
            Floor floor = part.getFloor();
            if (floor != null)
            {
                // Example: world extents (0,0,0)–(4,2,0.2) give ((0,0,0)+(4,2,0.2))/2 = (2,1,0.1).
                // A null box returns null before anything is cached.
                ItGeBoundBlock3d boundingBoxc = part.getWorldExtents(ignoreCache);
                if (boundingBoxc.isNull()) return null;

                res =  (boundingBoxc.minPoint + boundingBoxc.maxPoint.asVector()) / 2.0;
            }
            else
            {
                Wall wall = part.getWall();

                if (wall != null)
                {
                    // The box is measured in the wall's frame so its minimum corner is a
                    // wall-aligned corner of the part; transforming that corner by the wall's ecs
                    // places it in world coordinates.
                    var bb = part.getLocalExtents(wall.ecsInverse(ignoreCache));
                    if (bb.isNull()) return null;
                    res = bb.minPoint;

                    res.transformBy(wall.ecs(ignoreCache));
                }
                
            }
            ItGeometryCache.setOrigin(part, res);
           

            
            return res; 
        }
        /// <summary>
        /// Creates and Returns localToWcs of the part
        /// </summary>
        static public ItGeMatrix3d ecs(this RevitElement<Part> part, Boolean ignoreCache = false)
        {
            if (part == null) return null;
            ignoreCache |= DbgModesContainer.Instance().GeometryCacheOff;

            if (!ignoreCache)
            {
                ItGeMatrix3d ecs1 = ItGeometryCache.getEcs(part);

                if (ecs1 != null) return ecs1;

            }

            ItGeMatrix3d res = null;
            // Frame selection: a wall main element goes through the overload with a null ItBase, a
            // family instance main element supplies its own frame, and any other main element has
            // its ItBase record loaded first.
            var mainElement = part.getMainElement();
            var wall = mainElement as Wall;
            var famInstanceWall = mainElement as FamilyInstance;
            if (wall != null)
            {
                res = ecs(part,null, ignoreCache);
            }
            else if (famInstanceWall != null)
            {
                res = famInstanceWall.ecs();
            }
            else
            {
                ItBase itBase = part.load<ItBase>(ItBase.guid);
                res = ecs(part,itBase, ignoreCache);
            }
            ItGeometryCache.setEcs(part, res);
            return res;
        }
        /// <summary>
        /// Axes come from the direction methods: the first axis passed to setCoordSystem is the
        /// part's shiftingDirection (held in stressingDir), the last is the normal, and the middle
        /// one is normal × shifting direction for walls or the stressingDirection for other parts.
        /// Example for a wall with shifting direction (1,0,0) and normal (0,1,0): the middle axis
        /// is (0,1,0)×(1,0,0) = (0,0,-1).
        /// </summary>
        static public ItGeMatrix3d ecs(this RevitElement<Part> part,ItBase baseObj, Boolean ignoreCache = false)
        {
            ignoreCache |= DbgModesContainer.Instance().GeometryCacheOff;

            if (!ignoreCache)
            {
                ItGeMatrix3d ecs1 = ItGeometryCache.getEcs(part);

                if (ecs1 != null) return ecs1;

            }

            // Starts as the identity, so when any axis or the origin is missing the identity frame
            // is returned, and it is cached like a real frame.
            ItGeMatrix3d res = ItGeMatrix3d.kIdentity;
            Wall wall = part.getMainElement() as Wall;
            ItGeVector3d normal = part.normal(ignoreCache);
            ItGeVector3d stressingDir = part.shiftingDirection(baseObj, ignoreCache);
            ItGeVector3d shiftingDir = null;
            if (wall != null)
            {
                shiftingDir = normal.crossProduct(stressingDir);
                
            }
            else
            {
                shiftingDir = part.stressingDirection(baseObj,ignoreCache);

            }
            var origin = part.origin(ignoreCache);
            if (!CheckHelper.isNull(stressingDir, shiftingDir, normal, origin))
            {
                res = new ItGeMatrix3d();
                res.setCoordSystem(origin, stressingDir, shiftingDir, normal);
            }
            ItGeometryCache.setEcs(part, res);
            
            return res;
        }

        /// <summary>
        /// Create and return wcsToLocal of the part. 
        /// </summary>
        static public ItGeMatrix3d ecsInverse(this RevitElement<Part> part, Boolean ignoreCache = false)
        {
            if (part == null) return null;
            ignoreCache |= DbgModesContainer.Instance().GeometryCacheOff;
            // The inverse is computed from ecs on every call; only the frame itself goes through
            // the cache.
            return part.ecs(ignoreCache).inverse();
        }

        static public ItGeMatrix3d ecsInverse(this RevitElement<Part> part, ItBase baseObj,Boolean ignoreCache = false)
        {
            ignoreCache |= DbgModesContainer.Instance().GeometryCacheOff;
            return part.ecs(baseObj,ignoreCache).inverse();
        }

        /// <summary>
        /// get the extents of the solid in local coordinates (e.g. the dimensions of the part)
        /// </summary>
        /// <param name="part"></param>
        /// <param name="ignoreCache"></param>
        /// <returns>The local extents of the part</returns>
        static public ItGeBoundBlock3d getLocalExtents(this RevitElement<Part> part, Boolean ignoreCache = false)
        {
            ignoreCache |= DbgModesContainer.Instance().GeometryCacheOff;

            if (!ignoreCache)
            {
                var localExtents = ItGeometryCache.getLocalExtents(part);

                if (localExtents != null) return localExtents;

            }

            // The ItBase record is loaded only on a cache miss; the overload below writes the same
            // cache entry, and it is written once more here.
            var baseObject = part.load<ItBase>(ItBase.guid);

            ItGeBoundBlock3d bound = getLocalExtents(part, baseObject, ignoreCache);
            ItGeometryCache.setLocalExtents(part, bound);
            
            return bound;

        }

        static public ItGeBoundBlock3d getLocalExtents(this RevitElement<Part> part, ItBase baseObject, Boolean ignoreCache = false)
        {
            ignoreCache |= DbgModesContainer.Instance().GeometryCacheOff;

            if (!ignoreCache)
            {
                ItGeBoundBlock3d localExtents = ItGeometryCache.getLocalExtents(part);

                if (localExtents != null) return localExtents;

            }

            // The frame is requested with ignoreCache false, so even a forced recalculation of the
            // extents may reuse a cached frame.
            ItGeMatrix3d matWcsToEcs = part.ecsInverse(baseObject, false);

            ItGeBoundBlock3d bound = getLocalExtents(part, matWcsToEcs);
            ItGeometryCache.setLocalExtents(part, bound);

            return bound;
        }

        /// <summary>
        /// Builds an axis-aligned box in the frame given by matWcsToEcs: the solid is fetched with
        /// the inverse transform, each edge's WorldPoints are mapped through matWcsToEcs, and the
        /// first point seeds the box that later points extend. Example: points mapping to (0,0,0),
        /// (3,0.2,0) and (3,0,1) give min (0,0,0) and max (3,0.2,1). Returns null when there is no
        /// solid or no points; nothing is cached here.
        /// </summary>
        static public ItGeBoundBlock3d getLocalExtents(this RevitElement<Part> part, ItGeMatrix3d matWcsToEcs)
        {
            ItGeBoundBlock3d bound = null;
            // get solid in part ecs in order to compute the bounding box of the brep which is byEntity

            ItSolid solid = ItSolid.getSolid(part, matWcsToEcs.inverse());

            if (solid != null)
            {
                IList<ItEdge> edges = solid.Edges;
                foreach (ItEdge edge in edges)
                {
                    // we only have to check the end points of the edge
                    ReadOnlyCollection<ItGePoint3d> points = edge.WorldPoints;
                    foreach (ItGePoint3d point in points)
                    {
                        // The transform is applied to a new ItGePoint3d built from the edge point
                        // rather than to the collection's element.
                        ItGePoint3d currPoint = new ItGePoint3d(point);
                        currPoint.transformBy(matWcsToEcs);
                        if (bound == null)
                        {
                            bound = new ItGeBoundBlock3d();
                            bound.set(currPoint, currPoint);
                        }
                        else
                        {
                            bound.extend(currPoint);
                        }
                    }


                }
            }
            

            return bound;

        }

        /// <summary>
        /// Get Extents in World Coordiantes of a part
        /// </summary>
        /// <param name="part">part to get the extents from</param>
        /// <param name="ignoreCache">if true: always recalculate, default=false</param>
        static public ItGeBoundBlock3d getWorldExtents(this RevitElement<Part> part, Boolean ignoreCache = false)
        {
            ignoreCache |= DbgModesContainer.Instance().GeometryCacheOff;

            if (!ignoreCache)
            {
                ItGeBoundBlock3d worldExtents = ItGeometryCache.getWorldExtents(part);

                if (worldExtents != null) return worldExtents;

            }
            ItGeBoundBlock3d bound = null;

            // get solid in part ecs in order to compute the bounding box of the brep which is byEntity

            ItSolid solid = ItSolid.getSolid(part, ItGeMatrix3d.kIdentity);
            // Same point scan as the local version but with the identity transform, so the box is
            // axis-aligned in world coordinates. A missing solid returns null without caching,
            // while a solid with no edges caches and returns null.
            if (solid == null) return null;

            IList<ItEdge> edges = solid.Edges;
            for (int i = 0; i < edges.Count; ++i)
            {
                // we only have to check the end points of the edge
                ReadOnlyCollection<ItGePoint3d> points = edges[i].WorldPoints;
                for (int j = 0; j < points.Count; ++j)
                {
                    ItGePoint3d point = points[j];
                    if (bound == null)
                    {
                        bound = new ItGeBoundBlock3d();
                        bound.set(point, point);
                    }
                    else
                    {
                        bound.extend(point);
                    }
                }


            }
            ItGeometryCache.setWorldExtents(part, bound);
            
            return bound;


        }
        #endregion
        #region Other methods
        static public ValidityResult checkValidity(this RevitElement<Part> part, Boolean bTestWeight = true)
        {
            // None when the part or its ItBasePart record is missing; otherwise the check is
            // delegated to the record together with the part and the weight flag.
            if (part == null) return ValidityResult.None;

            ItBasePart basePart = part.load<ItBase>(ItBase.guid) as ItBasePart;
            if (basePart == null) return ValidityResult.None;

            ValidityResult validityResult = basePart.checkValidity(part, bTestWeight);
            return validityResult;
        }

        /// <summary>
        /// Calculate volume of the part
        /// </summary>
        /// <param name="part"></param>
        /// <returns>volume in cubic meters</returns>
        public static double volume(this RevitElement<Part> part)
        {
            // Converts cubic feet to cubic metres by applying the linear FeetToMeter factor once
            // for each of the three dimensions.
            double volume = volumeInFeet(part) * ItConstants.FeetToMeter * ItConstants.FeetToMeter * ItConstants.FeetToMeter;

            return volume;
        }

        /// <summary>
        /// Calculate volume of the part
        /// </summary>
        /// <param name="part"></param>
        /// <returns>volume in cubic feet</returns>
        public static double volumeInFeet(this RevitElement<Part> part)
        {
            // Materials take priority: the volumes of the non-paint materials (the false argument)
            // are summed. Only when the part reports no materials is the volume parameter read,
            // and 0 is returned when that is missing or has no value.
            ICollection<ElementId> materialIds = part.Element.GetMaterialIds(false);
            if (materialIds != null && materialIds.Any())
            {
                return materialIds.Sum(matId => part.Element.GetMaterialVolume(matId));
            }

            var volume = part.Element.get_Parameter((BuiltInParameter)PartVolumeParameterId);
            if (volume.isNotNull() && volume.HasValue)
            {
                return volume.AsDouble();
            }

            return 0;
        }
        public static List<ItGePolyline2d> getContours
            (this RevitElement<Part> part, ItGeVector3d viewDirection, Boolean bSlantedFaces = false,
             Boolean bMerge = false,
             Boolean bHidden = true, ItGeMatrix3d transform = null, Boolean bWithoutHoles = false)
        {
            // The solid comes from getSolid, which works in the part's own frame and, when
            // bWithoutHoles is set, first deletes the main element's openings inside a rolled-back
            // transaction.
            ItSolid solid = part.getSolid(bWithoutHoles);
            if (solid == null) return null;
            List<ItGePolyline2d> polyList = solid.asPolyList();

            if (polyList != null && polyList.Count > 0)
            {

                List<ItGePolyline2d> kontur = ItGeometryExtensions.getContour
                    (polyList, viewDirection, bSlantedFaces, bMerge, bHidden, transform);

                // Hole removal needs at least two contours; the non-short-circuit & evaluates both
                // operands. After markHoles flags inner loops, they are removed from the end
                // backwards so that RemoveAt does not shift the indices still to be visited.
                if(kontur.Count > 1 & bWithoutHoles)
                {
                    kontur.markHoles();
                    for (int i = kontur.Count - 1; i >= 0; i--)
                    {
                        if (kontur[i].isHole)
                        {
                            kontur.RemoveAt(i);
                        }
                    }
                }

                return kontur;
            }

            // Null covers both a part without solid and a solid that yields no polylines.
            return null;
        }

        /// <summary>
        /// Get only the biggest contour (one that covers the largest area) from the part
        /// </summary>
        /// <param name="part"></param>
        /// <param name="viewDirection"></param>
        /// <param name="bSlantedFaces"></param>
        /// <param name="bMerge"></param>
        /// <param name="transform"></param>
        /// <returns></returns>
        public static ItGePolyline2d getSingleContour(this RevitElement<Part> part, ItGeVector3d viewDirection, Boolean bSlantedFaces = false,
            Boolean bMerge = false,
            ItGeMatrix3d transform = null)
        {
            // The contour's points are the solid's edges in world coordinates (ItEdgeArray takes
            // their WorldPoints), so the optional transform takes world coordinates to the target.
            ItSolid solid = ItSolid.getSolid(part, part.ecs());
            if (solid == null) return null;
            List<ItGePolyline2d> polyList = solid.asPolyList();

            if (polyList != null && polyList.Count > 0)
            {

                ItGePolyline2d kontur = ItGeometryExtensions.getSingleKontur
                    (polyList, viewDirection, bSlantedFaces, bMerge, transform);

                return kontur;
            }

            return null;
        }

        public static Boolean isLoadBearingLayer(this RevitElement<Part> part)
        {
            Element mainElement = part.getMainElement();
            if (mainElement != null)
            {
                Floor floor = mainElement as Floor;
                Wall wall = mainElement as Wall;
                // Two strategies: with a known layer index the part's index is compared with the
                // load-bearing layer index reported by the floor or wall; with a negative index
                // the part's main part is compared by id with the host's load-bearing part.
                // indexLayer may run setPartIndex and save the result on the part before
                // returning.
                int layerIndex = part.indexLayer();
                if (layerIndex > -1)
                {
                    // Stays -1 when the main element is neither floor nor wall, which never equals
                    // the non-negative index required to reach this branch.
                    int thicknessLayerIndex = -1;
                    if (floor != null) floor.heightLoadBearingLayer(out thicknessLayerIndex);
                    if (wall != null) wall.loadBearingLayerWidth(out thicknessLayerIndex);


                    return thicknessLayerIndex == layerIndex;
                }
                else
                {
                    Part mainPart = part.getMainPart();
                    Part loadBearingPart = null;
                    if (floor != null) loadBearingPart = floor.partLoadBearingLayer();
                    else if (wall != null) loadBearingPart = wall.loadBearingPart();



                    return loadBearingPart != null && loadBearingPart.Id == mainPart.Id;
                }
            }

            return false;
        }


        /// <summary>
        /// Return whether the input part should be ignored while recalculating the geometry
        /// </summary>
        /// <param name="part"></param>
        /// <returns>true if part is associated with another part</returns>
        public static Boolean ignorePart(this RevitElement<Part> part)
        {
            // A null wrapper is ignored; otherwise the part is ignored whenever
            // GetAssociatedParts, called for the part's own id with both flags false, returns at
            // least one part.
            if (part == null) return true;

            var associatedParts = PartUtils.GetAssociatedParts(part.Document, part.Id, false, false);

            // skip parts that are associated with another part (multi split in the middle, boxouts, etc.)
            if (associatedParts.Count > 0) return true;

            return false;
        }

        public static void resetCache(this RevitElement<Part> part)
        {
        }

        public static void resetCache(Document document)
        {
        }

        public static Material material(this RevitElement<Part> part)
        {

            // Only the first non-paint material id is used; the result is null when there are no
            // materials or the element found is not a Material.
            ICollection<ElementId> elemIds = part.Element.GetMaterialIds(false);

            return elemIds?.Select(id => part.Document.GetElement(id) as Material).FirstOrDefault();
        }

        public static double density(this RevitElement<Part> part)
        {
            Material material = part.material();

            // -1 marks a missing material; calculateWeightPortion, approximateDensity and
            // GetWeight treat values at or below their thresholds as missing density.
            if (material == null) return -1;

            return material.density();
        }

        /// <summary>
        /// Get the solid of the part, optionally without the openings of its main element
        /// </summary>
        public static ItSolid getSolid(this RevitElement<Part> part, Boolean bWithoutHoles = false, Transform matEcsToWcs = null, Boolean bComputeReferences = true, Boolean bIgnoreCache = true)
        {
            // Caching is off by default (bIgnoreCache true), yet every computed solid is stored,
            // keyed by the hole and reference flags, for later calls that pass false.
            ItSolid solid = null;
            if (!bIgnoreCache)
            {
                ItSolid cachedSolid = ItGeometryCache.getSolid(part, bWithoutHoles, bComputeReferences);
                if (cachedSolid != null) return cachedSolid;
            }

            // Without an explicit transform the part's ecs is used as a Revit Transform, the same
            // kind of local-to-world transform getLocalExtents passes as the inverse of
            // wcsToLocal.
            matEcsToWcs = matEcsToWcs ?? part.ecs().asTransform();
            if (bWithoutHoles)
            {
                // Openings are deleted inside a transaction that is rolled back once the solid has
                // been read; each deletion runs in its own sub-transaction through
                // TryDeleteOpening, which throws if deleting an opening invalidates the part.
                using (ItTransaction transaction = ItTransactionManager.Instance.start(part.Document, strRollBackTransaction, null))
                {
                    Element mainElement = part.getMainElement();
                    Floor floor = mainElement as Floor;
                    Wall wall = mainElement as Wall;
                    if (floor != null)
                    {
                        List<Element> openings = floor.getFamilyInstances();
                        foreach (Element opening in openings)
                        {
                            TryDeleteOpening(opening, part);
                        }
                    }
                    else if (wall != null)
                    {
                        List<Element> openings = wall.getOpenings(true);
                        foreach (Element opening in openings)
                        {
                            TryDeleteOpening(opening, part);
                        }
                    }

                    solid = ItSolid.getSolid(part, matEcsToWcs, bComputeReferences);
                    // The clone is taken before the rollback restores the openings, and it is the
                    // clone that is returned and cached.
                    solid = solid.DeepClone();
                    transaction.rollback();
                }
            }
            else
            {
                solid = ItSolid.getSolid(part, matEcsToWcs, bComputeReferences);
            }

            ItGeometryCache.setSolid(part, solid, bWithoutHoles, bComputeReferences);
            return solid;
        }

        /// <summary>
        /// Regenerates after the deletion so the part's IsValidObject reflects the change. The
        /// sub-transaction is committed only while the part still exists; otherwise it is left
        /// uncommitted and SplitByOpeningNotSupportedException carries the main element's id, which
        /// leaves getSolid's outer using block without reaching its rollback call.
        /// </summary>
        private static void TryDeleteOpening(Element opening, RevitElement<Part> part)
        {
            Document document = part.Document;
            Part partElement = (Part)part;
            using (ItTransaction transaction = ItTransactionManager.Instance.start(document, "Rollback Subtransaction", null))
            {
                document.Delete(opening.Id);
                document.Regenerate();
                if (partElement.IsValidObject)
                {
                    transaction.commit();
                }
            }

            if (!partElement.IsValidObject)
            {
                Element mainElement = part.getMainElement();
                throw new SplitByOpeningNotSupportedException(Localisation.Localise("splitByOpeningNotSupportedException"), mainElement.Id);
            }
        }

        /// <summary>
        /// Each filter is inverted (second argument true), so it passes elements outside its
        /// category; combined with AND in getPartElements, the list excludes every category it
        /// names.
        /// </summary>
        public static readonly List<ElementFilter> InvalidCategoriesInPart = new List<ElementFilter>
        {
            new ElementCategoryFilter((BuiltInCategory)(-2008165), true),
            new ElementCategoryFilter(BuiltInCategory.OST_StructuralColumns, true),
            new ElementCategoryFilter(BuiltInCategory.OST_StructuralFraming, true),
            new ElementCategoryFilter(BuiltInCategory.OST_GenericAnnotation, true),
            new ElementCategoryFilter(BuiltInCategory.OST_StructuralFoundation, true),
            new ElementCategoryFilter(BuiltInCategory.OST_CurtainWallPanels, true),
            new ElementCategoryFilter((BuiltInCategory)(-2005000), true),
            new ElementCategoryFilter(BuiltInCategory.OST_DetailComponents, true),
            new ElementCategoryFilter((BuiltInCategory)(-2003000), true),
            new ElementCategoryFilter(BuiltInCategory.OST_Mass, true)
        };


        /// <summary>
        /// Class filters combined with OR in getPartElements, so a candidate must be one of these
        /// six element classes. Area and path reinforcement are listed so that the bars they
        /// contain can be expanded afterwards.
        /// </summary>
        public static readonly List<ElementFilter> ValidElementsInPart = new List<ElementFilter>
        {
            new ElementClassFilter(typeof(FamilyInstance)),
            new ElementClassFilter(typeof(Conduit)),
            new ElementClassFilter(typeof(Rebar)),
            new ElementClassFilter(typeof(AreaReinforcement)),
            new ElementClassFilter(typeof(PathReinforcement)),
            new ElementClassFilter(typeof(FabricSheet))
        };
        /// <summary>
        /// Bit flags read with HasFlag. The alias members share values: External and OnlyConnected
        /// equal HostedObjects (1), while OtherShellLayers and IncludeAll both equal HostedObjects
        /// | Recursive (3), so passing an alias sets exactly the same bits.
        /// </summary>
        [Flags]
        public enum SearchOptions
        {
            None = 0,
            HostedObjects = 1,
            Recursive = 2,
            InsideAssembly = 4,

            // Names the wall and slab engines use.
            External = HostedObjects,
            OnlyConnected = HostedObjects,
            OtherShellLayers = HostedObjects | Recursive,
            IncludeAll = HostedObjects | Recursive
        };


        /// <summary>
        /// Reads coarse geometry without references or invisible objects, transforms it by
        /// wcsToLocal, and keeps the first solid whose absolute volume exceeds 0.0001 and which has
        /// faces; null when none qualifies or the part is null.
        /// </summary>
        public static Solid getSolidForStorage(this RevitElement<Part> part, ItGeMatrix3d wcsToLocal)
        {
            if (part == null) return null;

            Options geomOptions = new Options() { ComputeReferences = false, DetailLevel = ViewDetailLevel.Coarse, IncludeNonVisibleObjects = false, };
            GeometryElement geomElem = part.Element.get_Geometry(geomOptions);
            GeometryElement geomElemTransf = geomElem.GetTransformed(wcsToLocal.asTransform());
            var solids = from s in geomElemTransf.OfType<Solid>()
                         where Math.Abs(s.Volume) > 0.0001 && s.Faces != null && s.Faces.Size > 0
                         select s;
            return solids.FirstOrDefault();
        }

        /// <summary>
        /// Each outer contour of the part (holes stripped) is combined through the polyline '-'
        /// operator with the full contour list, whose holes are marked, and all non-null results
        /// are gathered. A caller may pass profilePart to skip the first contour pass; both failure
        /// paths return an empty list, never null.
        /// </summary>
        public static List<ItGePolyline2d> getProfileOpenings(this RevitElement<Part> part, ItGeVector3d viewDirection, List<ItGePolyline2d> profilePart = null)
        {
            List<ItGePolyline2d> hollowList = new List<ItGePolyline2d>();
            if (profilePart == null)
            {
                profilePart = part.getContours(viewDirection, bHidden: true, bWithoutHoles: true);
                if(profilePart == null) return hollowList;
            }

            var parthollowList = part.getContours(viewDirection, bHidden: true);
            if (parthollowList == null) return hollowList;
            parthollowList.markHoles();

            for (int i = 0; i < profilePart.Count; i++)
            {
                List<ItGePolyline2d> res = profilePart[i] - parthollowList;
                if (res != null)
                {
                    hollowList.AddRange(res);
                }

            }
                return hollowList;
        }

        /// <summary>
        /// Get the ids of the elements passing the filter whose bounding box intersects the part
        /// </summary>
        public static List<ElementId> getPartElements(this RevitElement<Part> part, ElementFilter elementFilter)
        {
            // The offset is negative, so Min is raised and Max lowered by 1e-8 m converted to
            // feet; the query box is therefore shrunk slightly on every side rather than grown.
            BoundingBoxXYZ partBox = part.Element.get_BoundingBox(null);
            double offset = ItBaseExtensions.MeterToFeet(-1e-08);
            XYZ minPoint = new XYZ(partBox.Min.X - offset, partBox.Min.Y - offset, partBox.Min.Z - offset);
            XYZ maxPoint = new XYZ(partBox.Max.X + offset, partBox.Max.Y + offset, partBox.Max.Z + offset);
            Outline outline = new Outline(minPoint, maxPoint);
            BoundingBoxIntersectsFilter boxFilter = new BoundingBoxIntersectsFilter(outline);

            // The caller's filter and the box filter must both pass; the collector scans the whole
            // document.
            List<ElementFilter> filters = new List<ElementFilter> { elementFilter, boxFilter };
            LogicalAndFilter andFilter = new LogicalAndFilter(filters);

            FilteredElementCollector collector = new FilteredElementCollector(part.Document);
            return collector.WherePasses(andFilter).ToElementIds().ToList();
        }

        /// <summary>
        /// Get the ids of the embedded elements and reinforcement belonging to the part
        /// </summary>
        public static List<ElementId> getPartElements(this RevitElement<Part> part, Element host = null, SearchOptions searchOptions = SearchOptions.None)
        {
            Boolean bHostedObjects = searchOptions.HasFlag(SearchOptions.HostedObjects);
            Boolean bRecursiveHostSearch = searchOptions.HasFlag(SearchOptions.Recursive);
            Boolean bInsideAssembly = searchOptions.HasFlag(SearchOptions.InsideAssembly);

            // The host defaults to the part's main element; elements hosted by it count as
            // definitively inside, just like those hosted by the part itself.
            if (host == null)
            {
                host = part.getMainElement();
            }

            List<Element> result = new List<Element>();
            Document doc = part.Document;
            // The regenerate call comes before any geometry is read, so the part solid and the
            // bounding boxes below are taken after it.
            doc.regenerate();

            // The part's solid is fetched once here and reused for the conduit tests and the final
            // intersection check.
            ItSolid itPartSolid = part.getSolid();
            Solid partSolid = itPartSolid.Solid;

            // Candidate filter: outside every InvalidCategoriesInPart category AND one of the
            // ValidElementsInPart classes, with the bounding-box test added by the overload that
            // runs the query.
            LogicalOrFilter validElementsFilter = new LogicalOrFilter(ValidElementsInPart);
            List<ElementFilter> filters = new List<ElementFilter>(InvalidCategoriesInPart);
            filters.Add(validElementsFilter);
            LogicalAndFilter partFilter = new LogicalAndFilter(filters);

            List<ElementId> candidateIds = part.getPartElements(partFilter);
            // An empty candidate list is returned as it is, skipping the hosting and solid checks.
            if (candidateIds.none())
            {
                return candidateIds;
            }

            IEnumerable<Element> candidates = candidateIds.Select(idElem => doc.GetElement(idElem));
            // Elements already in an assembly are dropped unless InsideAssembly is requested;
            // ToList fixes the candidate set before it is split.
            if (!bInsideAssembly)
            {
                candidates = candidates.Where(elem => !elem.AssemblyInstanceId.isValid()).ToList();
            }

            // Area and path reinforcement systems are separated out and are not kept themselves;
            // the individual bars they contain are appended instead, so partElements holds the
            // remaining candidates plus those RebarInSystem bars.
            candidates.split(elem => !(elem is AreaReinforcement) && !(elem is PathReinforcement), out List<Element> partElements, out List<Element> reinforcementSystems);

            IEnumerable<Element> areaRebars = reinforcementSystems.OfType<AreaReinforcement>()
                .SelectMany(area => area.GetRebarInSystemIds())
                .Select(id => part.Document.GetElement(id));
            partElements.AddRange(areaRebars);

            IEnumerable<Element> pathRebars = reinforcementSystems.OfType<PathReinforcement>()
                .SelectMany(path => path.GetRebarInSystemIds())
                .Select(id => part.Document.GetElement(id));
            partElements.AddRange(pathRebars);

            // elements that belong to the part only if they intersect its geometry
            List<Element> candidatesByGeometry = new List<Element>();
            // Each element is classified by type. definitiveWithin puts it straight into result;
            // include without definitiveWithin makes it a geometric candidate checked against the
            // part solid later. Doors, windows and other unmatched types get neither flag here,
            // but an exactly typed FamilyInstance can still be added by the host check in the next
            // pass.
            foreach (Element elem in partElements)
            {
                Boolean definitiveWithin = false;
                Boolean include = false;

                if (elem is FamilyInstance && !elem.Category.isBuiltInCategory(BuiltInCategory.OST_Doors) && !elem.Category.isBuiltInCategory(BuiltInCategory.OST_Windows))
                {
                    include = includeInAssembly(part, host, bHostedObjects, bRecursiveHostSearch, elem as FamilyInstance, out definitiveWithin);
                }
                else if (elem is Rebar)
                {
                    include = includeInAssembly(part, host, bHostedObjects, bRecursiveHostSearch, elem as Rebar, out definitiveWithin);
                }
                else if (elem is RebarInSystem)
                {
                    include = includeInAssembly(part, host, bHostedObjects, bRecursiveHostSearch, elem as RebarInSystem, out definitiveWithin);
                }
                else if (elem is Conduit)
                {
                    include = includeInAssembly(partSolid, host, bHostedObjects, bRecursiveHostSearch, elem as Conduit, out definitiveWithin);
                }
                else if (elem is FabricSheet)
                {
                    include = includeInAssembly(part, host, bHostedObjects, bRecursiveHostSearch, elem as FabricSheet, out definitiveWithin);
                }

                if (definitiveWithin)
                {
                    result.Add(elem);
                }
                else if (include)
                {
                    candidatesByGeometry.Add(elem);
                }
            }

            // Second pass over elements not yet in result and outside any assembly: an exactly
            // typed FamilyInstance, Rebar, RebarInSystem or FabricSheet is added when its host
            // sits in the part's assembly or is already in result. Subclasses fail the GetType
            // comparison. The Where runs lazily while result grows, so an element added here can
            // let a later element's host check succeed.
            IEnumerable<Element> unassignedElements = partElements.Where(elem => !result.Contains(elem) && !elem.AssemblyInstanceId.isValid());
            foreach (Element elem in unassignedElements)
            {
                Type elemType = elem.GetType();
                if (elemType == typeof(FamilyInstance) || elemType == typeof(Rebar) || elemType == typeof(RebarInSystem) || elemType == typeof(FabricSheet))
                {
                    if (isHostInAssembly(elem, part.AssemblyInstanceId, result, bRecursiveHostSearch))
                    {
                        result.Add(elem);
                    }
                }
            }

            List<ElementId> notIntersectingIds = new List<ElementId>();
            // Only family instances reach this solid test, since conduits are never non-definitive
            // candidates and reinforcement is skipped; an instance is rejected when none of its
            // solids with non-zero volume and faces intersects the part solid. Rebar,
            // RebarInSystem and FabricSheet candidates are kept without a geometric test.
            foreach (Element elem in candidatesByGeometry)
            {
                if (!(elem is Rebar) && !(elem is RebarInSystem) && !(elem is FabricSheet))
                {
                    List<ItSolid> elemSolids = ItSolid.getSolids(elem, ItGeMatrix3d.kIdentity, false);
                    IEnumerable<Solid> solids = elemSolids.Select(itSolid => itSolid.Solid);
                    solids = solids.Where(solid => solid != null && solid.Volume.Ne(0) && solid.Faces != null && solid.Faces.Size > 0);
                    if (solids.none(solid => solid.hasIntersection(partSolid)))
                    {
                        notIntersectingIds.Add(elem.Id);
                    }
                }
            }

            // reinforcement owned by an element outside of this part
            List<ElementId> foreignReinforcementIds = new List<ElementId>();
            // A rebar in result counts as foreign when its ItReinforcement names an owner that is
            // not in result and that owner is missing, or is not the part and either sits in
            // another assembly or the part has no valid assembly. && binds tighter than ||, so a
            // missing owner alone is enough.
            List<string> resultUniqueIds = result.Select(el => el.UniqueId).ToList();
            foreach (Rebar rebar in result.OfType<Rebar>())
            {
                ItReinforcement reinforcement = rebar.load<ItReinforcement>(ItBase.guid);
                if (reinforcement != null && reinforcement.uniqueOwner != null && !resultUniqueIds.Contains(reinforcement.uniqueOwner))
                {
                    Element owner = rebar.Document.GetElement(reinforcement.uniqueOwner);
                    if (owner.isNull() || owner.Id != part.Id && (owner.AssemblyInstanceId != part.AssemblyInstanceId || !part.AssemblyInstanceId.isValid()))
                    {
                        foreignReinforcementIds.Add(rebar.Id);
                    }
                }
            }

            // Area-system bars read their owner from the AreaReinforcement system they belong to;
            // unlike the Rebar loop, an owner that cannot be found keeps the bar.
            foreach (RebarInSystem rebarInSystem in result.OfType<RebarInSystem>())
            {
                AreaReinforcement areaReinforcement = rebarInSystem.Document.GetElement(rebarInSystem.SystemId) as AreaReinforcement;
                ItReinforcement reinforcement = areaReinforcement.load<ItReinforcement>(ItBase.guid);
                if (reinforcement != null && reinforcement.uniqueOwner != null && !resultUniqueIds.Contains(reinforcement.uniqueOwner))
                {
                    Element owner = rebarInSystem.Document.GetElement(reinforcement.uniqueOwner);
                    if (!owner.isNull() && owner.Id != part.Id)
                    {
                        if (owner.AssemblyInstanceId != part.AssemblyInstanceId || !part.AssemblyInstanceId.isValid())
                        {
                            foreignReinforcementIds.Add(rebarInSystem.Id);
                        }
                    }
                }
            }

            // Final list: the ids in result minus foreign reinforcement, followed by the geometric
            // candidates that intersect. Except yields distinct values, so duplicate ids within
            // each of the two sequences are collapsed.
            IEnumerable<ElementId> intersectingIds = candidatesByGeometry.Select(el => el.Id).Except(notIntersectingIds);
            List<ElementId> partElementIds = result.Select(el => el.Id).Except(foreignReinforcementIds).ToList();
            partElementIds.AddRange(intersectingIds);
            return partElementIds;
        }

        /// <summary>
        /// A nested family instance is judged by its top-level super component. The host is
        /// accepted when it sits in the given assembly with a valid id or is already in partElems;
        /// with bRecursiveHostSearch the check moves on to the host's own host until one of these
        /// holds or no host is found.
        /// </summary>
        private static Boolean isHostInAssembly(Element elem, ElementId assemblyId, List<Element> partElems, Boolean bRecursiveHostSearch)
        {
            if (elem.isInvalid() || !elem.getHostId().isValid())
            {
                return false;
            }

            Element host = null;
            FamilyInstance familyInstance = elem as FamilyInstance;
            if (familyInstance != null)
            {
                FamilyInstance superComponent = familyInstance.SuperComponent as FamilyInstance;
                if (superComponent.isNotNull())
                {
                    return isHostInAssembly(superComponent, assemblyId, partElems, bRecursiveHostSearch);
                }
                host = familyInstance.Host;
            }
            else
            {
                host = elem.Document.GetElement(elem.getHostId());
            }

            if (host == null)
            {
                // A host id that resolves to no element stops the search with false.
                ItDebug.assert(host == null, "Object without host. Please verify.");
                return false;
            }

            ElementId hostAssemblyId = host.AssemblyInstanceId;
            if (hostAssemblyId.isValid() && hostAssemblyId == assemblyId)
            {
                return true;
            }

            if (partElems.Contains(host))
            {
                return true;
            }

            return bRecursiveHostSearch && isHostInAssembly(host, assemblyId, partElems, true);
        }

        /// <summary>
        /// Checks run in order: a nested instance defers to its super component; an instance
        /// without host returns bObjectsWithoutHost without being definitive, leaving the solid
        /// test to decide; a host equal to the part or to the given host makes it definitive; with
        /// recursion the check repeats on a host that is itself a family instance. Example: a box
        /// hosted by the part is definitive, while an instance hosted by that box is accepted only
        /// when recursion is on.
        /// </summary>
        private static Boolean includeInAssembly(RevitElement<Part> part, Element host, Boolean bObjectsWithoutHost, Boolean bRecursiveHostSearch, FamilyInstance famInst, out Boolean definitiveWithin)
        {
            definitiveWithin = false;
            if (famInst.isInvalid())
            {
                return false;
            }

            FamilyInstance superComponent = famInst.SuperComponent as FamilyInstance;
            if (superComponent.isNotNull())
            {
                return includeInAssembly(part, host, bObjectsWithoutHost, bRecursiveHostSearch, superComponent, out definitiveWithin);
            }

            ElementId hostId = famInst.getHostId();
            if (hostId.isInvalid())
            {
                return bObjectsWithoutHost;
            }

            if (part.Id == hostId || host.Id == hostId)
            {
                definitiveWithin = true;
                return true;
            }

            if (bRecursiveHostSearch)
            {
                FamilyInstance hostInstance = famInst.Host as FamilyInstance;
                return hostInstance.isNotNull() && includeInAssembly(part, host, bObjectsWithoutHost, true, hostInstance, out definitiveWithin);
            }

            return false;
        }

        /// <summary>
        /// Differs from the family instance rules in two ways: a host id that resolves to no
        /// element counts as hostless, and the ItReinforcement owner is consulted. An owner equal
        /// to the part's UniqueId is definitive; any other stored owner is tested as a family
        /// instance with recursion forced on, so a bar owned by an embedded instance follows that
        /// instance's inclusion.
        /// </summary>
        private static Boolean includeInAssembly(RevitElement<Part> part, Element host, Boolean bObjectsWithoutHost, Boolean bRecursiveHostSearch, Rebar rebar, out Boolean definitiveWithin)
        {
            definitiveWithin = false;
            if (rebar.isInvalid())
            {
                return false;
            }

            ElementId hostId = rebar.GetHostId();
            Element hostElement = rebar.Document.GetElement(hostId);
            if (hostElement.isNull())
            {
                return bObjectsWithoutHost;
            }

            if (part.Id == hostId || host.Id == hostId)
            {
                definitiveWithin = true;
                return true;
            }

            ItReinforcement reinforcement = rebar.load<ItReinforcement>(ItBase.guid);
            if (reinforcement != null && reinforcement.uniqueOwner == part.UniqueId)
            {
                definitiveWithin = true;
                return true;
            }

            if (reinforcement != null && reinforcement.uniqueOwner != null)
            {
                FamilyInstance owner = part.Document.GetElement(reinforcement.uniqueOwner) as FamilyInstance;
                if (includeInAssembly(part, host, bObjectsWithoutHost, true, owner, out definitiveWithin))
                {
                    return true;
                }
            }

            if (bRecursiveHostSearch)
            {
                FamilyInstance hostInstance = hostElement as FamilyInstance;
                return hostInstance.isNotNull() && includeInAssembly(part, host, bObjectsWithoutHost, true, hostInstance, out definitiveWithin);
            }

            return false;
        }

        /// <summary>
        /// Same rules as the Rebar overload, with the host taken from the sheet's HostId and the
        /// owner from the sheet's own ItReinforcement record.
        /// </summary>
        private static Boolean includeInAssembly(RevitElement<Part> part, Element host, Boolean bObjectsWithoutHost, Boolean bRecursiveHostSearch, FabricSheet sheet, out Boolean definitiveWithin)
        {
            definitiveWithin = false;
            if (sheet.isInvalid())
            {
                return false;
            }

            ElementId hostId = sheet.HostId;
            Element hostElement = sheet.Document.GetElement(hostId);
            if (hostElement.isNull())
            {
                return bObjectsWithoutHost;
            }

            if (part.Id == hostId || host.Id == hostId)
            {
                definitiveWithin = true;
                return true;
            }

            ItReinforcement reinforcement = sheet.load<ItReinforcement>(ItBase.guid);
            if (reinforcement != null && reinforcement.uniqueOwner == part.UniqueId)
            {
                definitiveWithin = true;
                return true;
            }

            if (reinforcement != null && reinforcement.uniqueOwner != null)
            {
                FamilyInstance owner = part.Document.GetElement(reinforcement.uniqueOwner) as FamilyInstance;
                if (includeInAssembly(part, host, bObjectsWithoutHost, true, owner, out definitiveWithin))
                {
                    return true;
                }
            }

            if (bRecursiveHostSearch)
            {
                FamilyInstance hostInstance = hostElement as FamilyInstance;
                return hostInstance.isNotNull() && includeInAssembly(part, host, bObjectsWithoutHost, true, hostInstance, out definitiveWithin);
            }

            return false;
        }

        /// <summary>
        /// The host checks only set flags; the stored owner is read from the AreaReinforcement
        /// system. The method returns true only for an owner match or through recursion, so a
        /// direct host match reaches the caller through definitiveWithin, which getPartElements
        /// tests before the return value.
        /// </summary>
        private static Boolean includeInAssembly(RevitElement<Part> part, Element host, Boolean bObjectsWithoutHost, Boolean bRecursiveHostSearch, RebarInSystem rebarArea, out Boolean definitiveWithin)
        {
            definitiveWithin = false;
            if (rebarArea.isInvalid())
            {
                return false;
            }

            ElementId hostId = rebarArea.GetHostId();
            Element hostElement = rebarArea.Document.GetElement(hostId);
            Boolean bIncluded = false;
            if (hostElement.isNull())
            {
                bIncluded = bObjectsWithoutHost;
            }

            if (!bIncluded)
            {
                if (part.Id == hostId || host.Id == hostId)
                {
                    definitiveWithin = true;
                    bIncluded = true;
                }
            }

            // The owning system is looked up even when a host check already matched, so an owner
            // match still returns true.
            AreaReinforcement areaReinforcement = part.Document.GetElement(rebarArea.SystemId) as AreaReinforcement;
            ItReinforcement reinforcement = areaReinforcement.load<ItReinforcement>(ItBase.guid);
            if (reinforcement != null && reinforcement.uniqueOwner == part.UniqueId)
            {
                definitiveWithin = true;
                return true;
            }

            // Recursion runs only when neither the hostless rule nor a direct host match applied.
            if (!bIncluded && bRecursiveHostSearch)
            {
                FamilyInstance hostInstance = hostElement as FamilyInstance;
                return hostInstance.isNotNull() && includeInAssembly(part, host, bObjectsWithoutHost, true, hostInstance, out definitiveWithin);
            }

            return false;
        }

        /// <summary>
        /// Conduits are judged purely by geometry: when the conduit's geometry contains Line
        /// curves, any line segment inside the part solid counts; otherwise an
        /// ElementIntersectsSolidFilter built on the solid is tested. The verdict is both the
        /// return value and definitiveWithin, so a conduit either joins result directly or is
        /// dropped.
        /// </summary>
        private static Boolean includeInAssembly(Solid partSolid, Element host, Boolean bObjectsWithoutHost, Boolean bRecursiveHostSearch, Conduit conduit, out Boolean definitiveWithin)
        {
            definitiveWithin = false;
            if (conduit.isInvalid())
            {
                return false;
            }

            GeometryElement geometry = conduit.get_Geometry(new Options() { ComputeReferences = false });
            List<Line> lines = geometry.OfType<Line>().ToList();
            Boolean bIntersects = false;
            if (lines.Any())
            {
                SolidCurveIntersectionOptions options = new SolidCurveIntersectionOptions() { ResultType = SolidCurveIntersectionMode.CurveSegmentsInside };
                bIntersects = lines.Any(line => partSolid.IntersectWithCurve(line, options).SegmentCount > 0);
            }
            else
            {
                ElementFilter solidFilter = new ElementIntersectsSolidFilter(partSolid);
                bIntersects = solidFilter.PassesFilter(conduit);
            }

            definitiveWithin = bIntersects;
            return bIntersects;
        }

        public static Dictionary<RevitElement<Part>, List<Element>> getPartElements(this IEnumerable<RevitElement<Part>> parts, Element host = null, Boolean bObjectsWithoutHost = true)
        {
            Dictionary<RevitElement<Part>, List<Element>> partElements = new Dictionary<RevitElement<Part>, List<Element>>();
            Part firstPart = (Part)parts.FirstOrDefault();
            if (firstPart == null)
            {
                return partElements;
            }

            Document doc = firstPart.Document;
            // Runs the single-part search for each part, with HostedObjects when
            // bObjectsWithoutHost is true, and resolves the ids through the first part's document.
            // An empty sequence yields an empty dictionary; a part occurring twice makes
            // ToDictionary throw because keys must be unique.
            partElements = parts
                .Select(part => Tuple.Create(part, part.getPartElements(host, bObjectsWithoutHost ? SearchOptions.HostedObjects : SearchOptions.None)))
                .Select(tuple => Tuple.Create(tuple.Item1, tuple.Item2.Select(id => doc.GetElement(id)).ToList()))
                .ToDictionary(tuple => tuple.Item1, tuple => tuple.Item2);
            return partElements;
        }

        public static ProductType productType(this RevitElement<Part> part)
        {
            // None for a null or invalid part and for a part without ItBase data.
            if (part.isNull() || !part.IsValid())
            {
                return ProductType.None;
            }

            ItBase baseObj = part.load<ItBase>(ItBase.guid);
            if (baseObj != null)
            {
                return baseObj.productType;
            }

            return ProductType.None;
        }

        public static Position exteriorSide(this RevitElement<Part> part)
        {
            Wall wall = part.getWall();
            return wall.exteriorSide();
        }

        public static ItGePoint3d startPoint(this RevitElement<Part> part, Boolean ignoreCache = false)
        {
            if (part.IsInvalid())
            {
                return null;
            }

            ItGeBoundBlock3d localExtents = part.getLocalExtents(ignoreCache);
            if (localExtents.isNull())
            {
                return null;
            }

            // Point at the local minimum x, the middle of the y range and the minimum z, mapped to
            // world by the part's ecs. Example: local extents (0,0,0)–(5,0.2,3) give local
            // (0,0.1,0) before the transform.
            ItGePoint3d point = new ItGePoint3d(localExtents.minPoint.x, (localExtents.minPoint.y + localExtents.maxPoint.y) / 2.0, localExtents.minPoint.z);
            point.transformBy(part.ecs());
            return point;
        }

        public static ItGePoint3d centerPoint(this RevitElement<Part> part, Boolean ignoreCache = false)
        {
            if (part.IsInvalid())
            {
                return null;
            }

            ItGeBoundBlock3d localExtents = part.getLocalExtents(ignoreCache);
            if (localExtents.isNull())
            {
                return null;
            }

            // The box midpoint, computed as (min + max) / 2 in local coordinates and then mapped
            // to world.
            ItGePoint3d point = new ItGePoint3d((localExtents.minPoint + localExtents.maxPoint.asVector()) / 2.0);
            point.transformBy(part.ecs());
            return point;
        }

        public static ItGePoint3d endPoint(this RevitElement<Part> part, Boolean ignoreCache = false)
        {
            if (part.IsInvalid())
            {
                return null;
            }

            ItGeBoundBlock3d localExtents = part.getLocalExtents(ignoreCache);
            if (localExtents.isNull())
            {
                return null;
            }

            // Same as startPoint but at the maximum x: for extents (0,0,0)–(5,0.2,3) this is local
            // (5,0.1,0).
            ItGePoint3d point = new ItGePoint3d(localExtents.maxPoint.x, (localExtents.minPoint.y + localExtents.maxPoint.y) / 2.0, localExtents.minPoint.z);
            point.transformBy(part.ecs());
            return point;
        }

        public static double length(this RevitElement<Part> part)
        {
            // The two points differ only in local x, so the length equals the part's local x
            // extent when the ecs does not scale, e.g. 5 for the extents above. 0 when either
            // point is missing.
            ItGePoint3d start = part.startPoint();
            ItGePoint3d end = part.endPoint();
            if (start.isNull() || end.isNull())
            {
                return 0;
            }

            double length = (end - start).length();
            return length;
        }

        public static double thickness(this RevitElement<Part> part)
        {
            if (part.IsInvalid())
            {
                return 0;
            }

            // The parameter value is returned as Revit stores it, in internal units; an invalid
            // part or a parameter without value gives 0.
            Parameter parameter = part.Element.get_Parameter((BuiltInParameter)PartThicknessParameterId);
            if (parameter == null || !parameter.HasValue)
            {
                return 0;
            }

            return parameter.AsDouble();
        }

        public static int indexLayer(this RevitElement<Part> part)
        {
            // -1 means not yet determined: setPartIndex is run and the record loaded again, since
            // setPartIndex saves its own copy. A stored -2 (searched, no layer) is returned
            // unchanged, and -1 is also returned when the part has no ItBasePart record.
            ItBasePart basePart = part.load<ItBase>(ItBase.guid) as ItBasePart;
            if (basePart != null)
            {
                if (basePart.indexLayer == -1)
                {
                    part.setPartIndex();
                    basePart = part.load<ItBase>(ItBase.guid) as ItBasePart;
                }
                return basePart.indexLayer;
            }

            return -1;
        }

        public static CompoundStructureLayer getLayer(this RevitElement<Part> part, out int layerIndex)
        {
            // layerIndex is assigned only once a compound structure is found, so it can hold an
            // index past the layer list when null is returned for that reason; every earlier exit
            // leaves it at -1.
            layerIndex = -1;
            if (part.IsInvalid() || part.indexLayer() < 0)
            {
                return null;
            }

            Element mainElement = part.getMainElement();
            if (mainElement == null)
            {
                return null;
            }

            CompoundStructure compoundStructure = null;
            Floor floor = mainElement as Floor;
            if (floor != null)
            {
                FloorType floorType = floor.FloorType;
                if (floorType != null)
                {
                    compoundStructure = floorType.GetCompoundStructure();
                }
            }

            Wall wall = mainElement as Wall;
            if (wall != null)
            {
                WallType wallType = wall.WallType;
                if (wallType != null)
                {
                    compoundStructure = wallType.GetCompoundStructure();
                }
            }

            // Also reached when the main element is neither floor nor wall, or when its type has
            // no compound structure.
            if (compoundStructure == null)
            {
                return null;
            }

            IList<CompoundStructureLayer> layers = compoundStructure.GetLayers();
            layerIndex = part.indexLayer();
            if (layerIndex < 0 || layerIndex >= layers.Count)
            {
                return null;
            }

            return layers[layerIndex];
        }

        public static PartType getType(this RevitElement<Part> part)
        {
            // Structural layers are split into LoadBearing and Facing by isLoadBearingLayer;
            // insulation layers that isAirLayer recognises are Air; any other function is Other; a
            // part without layer is None.
            CompoundStructureLayer layer = part.getLayer(out int layerIndex);
            if (layer != null)
            {
                Boolean bLoadBearing = part.isLoadBearingLayer();
                switch (layer.Function)
                {
                    case MaterialFunctionAssignment.Structure:
                        if (bLoadBearing)
                        {
                            return PartType.LoadBearing;
                        }
                        return PartType.Facing;
                    case MaterialFunctionAssignment.Insulation:
                        if (layer.isAirLayer(part.Document))
                        {
                            return PartType.Air;
                        }
                        return PartType.Insulation;
                    default:
                        return PartType.Other;
                }
            }

            return PartType.None;
        }

        /// <summary>
        /// Determine and store the index of the compound structure layer the part belongs to
        /// </summary>
        public static Boolean setPartIndex(this RevitElement<Part> part, Boolean bIgnoreCache = false)
        {
            if (part.IsInvalid())
            {
                return false;
            }

            ItBasePart basePart = part.load<ItBase>(ItBase.guid) as ItBasePart;
            // A stored -2 records an earlier search that found no layer, so the method stops with
            // false.
            if (basePart == null || basePart.indexLayer == -2)
            {
                return false;
            }

            ItGeMatrix3d partEcs = part.ecs();
            ItGeBoundBlock3d localExtents = part.getLocalExtents(bIgnoreCache);
            // A part without extents returns false without saving, so its index stays -1 and
            // indexLayer will try again on its next call.
            if (localExtents == null)
            {
                return false;
            }

            // The part's local midpoint is taken into the host frame through hostEcsInverse *
            // partEcs (part local to world to host local), then measured from the host's minimum:
            // along y for walls, along z for floors.
            ItGePoint3d midPoint = localExtents.midPoint;
            Boolean bFlipped = false;
            double positionInHost = 0;
            CompoundStructure compoundStructure = null;
            ItGeMatrix3d hostEcsInverse = null;

            Wall wall = part.getMainElement() as Wall;
            if (wall != null)
            {
                WallType wallType = wall.WallType;
                if (wallType == null)
                {
                    return false;
                }

                compoundStructure = wallType.GetCompoundStructure();
                hostEcsInverse = wall.ecsInverse();
                bFlipped = wall.Flipped;
                midPoint.transformBy(hostEcsInverse * partEcs);
                ItGeBoundBlock3d wallExtents = wall.getLocalExtents(bIgnoreCache);
                if (wallExtents == null)
                {
                    return false;
                }

                // Example: wall extents with minimum y 0 and a part midpoint at wall-local y 0.25
                // give positionInHost 0.25.
                positionInHost = midPoint.y - wallExtents.minPoint.y;
            }
            else
            {
                Floor floor = part.getMainElement() as Floor;
                if (floor != null)
                {
                    FloorType floorType = floor.FloorType;
                    if (floorType == null)
                    {
                        return false;
                    }

                    compoundStructure = floorType.GetCompoundStructure();
                    hostEcsInverse = floor.ecsInverse();
                    midPoint.transformBy(hostEcsInverse * partEcs);
                    ItGeBoundBlock3d floorExtents = floor.getLocalExtents(bIgnoreCache);
                    if (floorExtents == null)
                    {
                        return false;
                    }

                    positionInHost = midPoint.z - floorExtents.minPoint.z;
                }
            }

            // Reached also when the main element is neither wall nor floor; nothing is saved, so
            // the index stays -1 and is searched again later.
            if (compoundStructure == null)
            {
                return false;
            }

            IList<CompoundStructureLayer> layers = compoundStructure.GetLayers();
            // Layers are scanned in order and the first whose [start, end] range contains the
            // position wins; Ge and Le include both ends, so a midpoint exactly on a shared
            // boundary goes to the lower index. Example: layers 0–0.1 and 0.1–0.3 with position
            // 0.25 select index 1, which is saved on the part record before returning.
            for (int i = 0; i < layers.Count; i++)
            {
                double layerStart = 0;
                double layerEnd = 0;
                layers.positionLayer(i, out layerStart, out layerEnd, bFlipped);
                if (positionInHost.Ge(layerStart) && positionInHost.Le(layerEnd))
                {
                    basePart.indexLayer = i;
                    part.save(basePart, ItBase.guid);
                    return true;
                }
            }

            // no layer found: mark so that the search is not repeated
            basePart.indexLayer = -2;
            part.save(basePart, ItBase.guid);
            return false;
        }

        private static Part getLayer(this RevitElement<Part> partLoadBearingLayer, PartType type)
        {
            if (partLoadBearingLayer.IsInvalid())
            {
                return null;
            }

            // Searches the wall's other parts (all children included) for one of the requested
            // type with volume above 0 whose midpoint, in wall coordinates, falls inside this
            // part's x and z range; y, the direction along which setPartIndex orders layers, is
            // not compared. The first match in GetAssociatedParts order is returned; non-wall
            // parts give null.
            ItGeMatrix3d partEcs = partLoadBearingLayer.ecs();
            ItGeBoundBlock3d extents = partLoadBearingLayer.getLocalExtents();
            if (extents == null)
            {
                return null;
            }

            Wall wall = partLoadBearingLayer.getMainElement() as Wall;
            if (wall == null)
            {
                return null;
            }

            ItGeMatrix3d wallEcsInverse = wall.ecsInverse();
            // This part's box is moved into the wall frame once; partEcs is then reused to hold
            // the frame of each other part in turn.
            extents.transformBy(wallEcsInverse * partEcs);

            ICollection<ElementId> associatedPartIds = PartUtils.GetAssociatedParts(wall.Document, wall.Id, true, true);
            foreach (ElementId partId in associatedPartIds)
            {
                if (!partId.isValid() || partId == partLoadBearingLayer.Id)
                {
                    continue;
                }

                RevitElement<Part> otherPart = wall.Document.GetElement(partId) as Part;
                if (otherPart != null && otherPart.volume().Gt(0) && otherPart.getType() == type)
                {
                    partEcs = otherPart.ecs();
                    ItGeBoundBlock3d otherExtents = otherPart.getLocalExtents();
                    if (otherExtents != null)
                    {
                        ItGePoint3d otherMidPoint = otherExtents.midPoint;
                        otherMidPoint.transformBy(wallEcsInverse * partEcs);
                        if (otherMidPoint.x.Ge(extents.minPoint.x) && otherMidPoint.x.Le(extents.maxPoint.x) &&
                            otherMidPoint.z.Ge(extents.minPoint.z) && otherMidPoint.z.Le(extents.maxPoint.z))
                        {
                            return (Part)otherPart;
                        }
                    }
                }
            }

            return null;
        }

        public static Part getFacingLayer(this RevitElement<Part> partLoadBearingLayer)
        {
            return partLoadBearingLayer.getLayer(PartType.Facing);
        }

        public static Part getInsulationLayer(this RevitElement<Part> partLoadBearingLayer)
        {
            return partLoadBearingLayer.getLayer(PartType.Insulation);
        }

        public static double width(this RevitElement<Part> part, Boolean bIgnoreChache = false)
        {
            // The compound layer's width wins; a part without a layer falls back to the y extent
            // of its own local box.
            CompoundStructureLayer layer = part.getLayer(out int layerIndex);
            if (layer != null)
            {
                return layer.Width;
            }

            ItGeBoundBlock3d localExtents = part.getLocalExtents(bIgnoreChache);
            return localExtents.maxPoint.y - localExtents.minPoint.y;
        }

        public static double PartLength(this RevitElement<Part> part)
        {
            if (part.IsInvalid())
            {
                return 0;
            }

            Parameter parameter = part.Element.get_Parameter((BuiltInParameter)PartLengthParameterId);
            if (parameter == null || !parameter.HasValue)
            {
                return 0;
            }

            return parameter.AsDouble();
        }

        public static double PartWidth(this RevitElement<Part> part)
        {
            if (part.IsInvalid())
            {
                return 0;
            }

            Parameter parameter = part.Element.get_Parameter((BuiltInParameter)PartWidthParameterId);
            if (parameter == null || !parameter.HasValue)
            {
                return 0;
            }

            return parameter.AsDouble();
        }

        public static ItGeRectangle extentsInParent(this RevitElement<Part> part, ItGeMatrix3d matWcsToParent)
        {
            // The extents are always recomputed here (ignoreCache true), moved into the parent
            // frame with matWcsToParent * partEcs, and flattened to their x and z ranges; the y
            // range is dropped.
            ItGeBoundBlock3d localExtents = part.getLocalExtents(true);
            ItGeMatrix3d partEcs = part.ecs();
            localExtents.transformBy(matWcsToParent * partEcs);
            ItGeRectangle rectangle = new ItGeRectangle(localExtents.minPoint.x, localExtents.maxPoint.x, localExtents.minPoint.z, localExtents.maxPoint.z);
            return rectangle;
        }

        public static ItGeRectangle extentsInParent(this RevitElement<Part> part)
        {
            // Only walls and floors supply a parent frame; any other main element gives null.
            Element mainElement = part.getMainElement();
            ItGeRectangle rectangle = null;
            Wall wall = mainElement as Wall;
            Floor floor = mainElement as Floor;
            ItGeMatrix3d matWcsToParent = null;
            if (wall != null)
            {
                matWcsToParent = wall.ecsInverse();
            }
            else if (floor != null)
            {
                matWcsToParent = floor.ecsInverse();
            }

            if (matWcsToParent != null)
            {
                rectangle = part.extentsInParent(matWcsToParent);
            }

            return rectangle;
        }

        public static ItGeRectangle getStoredExtents(this RevitElement<Part> part)
        {
            // Returns the rectangle last stored on the part record, which hasModifiedExtents
            // compares with the live one.
            ItBasePart basePart = part.load<ItBasePart>(ItBase.guid);
            if (basePart == null)
            {
                return null;
            }

            return basePart.partExtents;
        }

        public static Boolean HasExtendedData(this RevitElement<Part> part)
        {
            if (part == null)
            {
                return false;
            }

            ItBasePart basePart = part.load<ItBasePart>(ItBase.guid);
            if (basePart == null)
            {
                return false;
            }

            return true;
        }

        public static Boolean hasModifiedExtents(this RevitElement<Part> part, Boolean trueIfNoExtentsStored = true)
        {
            // With nothing stored, the caller chooses the answer through trueIfNoExtentsStored.
            ItGeRectangle storedExtents = part.getStoredExtents();
            if (storedExtents == null)
            {
                return trueIfNoExtentsStored;
            }

            ItGeRectangle currentExtents = part.extentsInParent();
            // The extents are compared by value: != on rectangles compares their corners within
            // the tolerance of ItGeRectangle.Eq.
            return storedExtents != currentExtents;
        }

        public static void storeGeometry(this RevitElement<Part> part)
        {
            if (part == null)
            {
                return;
            }

            // A snapshot from getGeometryStorage is saved so that hasModifiedGeometry can later
            // compare it with a freshly built one.
            ItGeometryStorage geometryStorage = part.getGeometryStorage();
            if (geometryStorage != null)
            {
                part.save(geometryStorage, ItGeometryStorage.guid);
            }
        }

        public static Boolean hasModifiedGeometry(this RevitElement<Part> part, Boolean trueIfNoGeometryStored = true)
        {
            if (part == null)
            {
                return false;
            }

            // A missing snapshot raises a debug assertion and returns trueIfNoGeometryStored;
            // otherwise the result depends on how ItGeometryStorage defines Equals.
            ItGeometryStorage storedGeometry = part.load<ItGeometryStorage>(ItGeometryStorage.guid);
            if (storedGeometry == null)
            {
                ItDebug.assert(false, "The part doesn't have any stored geometry. This will affect Revit basic operations like copy/move/rotate");
                return trueIfNoGeometryStored;
            }

            ItGeometryStorage currentGeometry = part.getGeometryStorage();
            return !storedGeometry.Equals(currentGeometry);
        }

        public static ItGeometryStorage getGeometryStorage(this RevitElement<Part> part)
        {
            if (part == null)
            {
                return null;
            }

            ItGeometryStorage geometryStorage = new ItGeometryStorage(part);
            return geometryStorage;
        }

        public static Position getViewsidePosition(this RevitElement<Part> part)
        {
            Position viewSide = Position.None;
            // The side comes from the assembly when the part belongs to one; both the no-assembly
            // case and an undetermined side fall back to Left, so Position.None is never returned.
            AssemblyInstance assemblyInstance = part.Document.GetElement(part.AssemblyInstanceId) as AssemblyInstance;
            if(assemblyInstance != null)
            {
                viewSide = assemblyInstance.getViewsidePosition();
            }

            if (viewSide == Position.None)
            {
                viewSide = Position.Left;
            }
            return viewSide;

        }

        public static ShellType shellType(this RevitElement<Part> part)
        {
            if (part.isNull())
            {
                ItDebug.assert(false, "The part should not be null!");
                return ShellType.None;
            }

            // Only sandwich walls are told apart: any other product type is Interior. For a
            // sandwich wall the part must lie in a structural layer of a double-wall type; the
            // layer at the type's structural material index is Interior and any other structural
            // layer is External. Every missing wall, layer, type or structure gives None.
            ProductType productType = part.productType();
            if (productType != ProductType.SandwichWall)
            {
                return ShellType.Interior;
            }

            Wall wall = part.getWall();
            if (wall.isNull())
            {
                return ShellType.None;
            }

            int indexLayerPart;
            CompoundStructureLayer layer = part.getLayer(out indexLayerPart);
            if (layer.isNull() || layer.Function != MaterialFunctionAssignment.Structure)
            {
                return ShellType.None;
            }

            WallType wallType = wall.WallType;
            if (wallType.isNull())
            {
                return ShellType.None;
            }

            CompoundStructure compStructure = wallType.GetCompoundStructure();
            if (compStructure.isNull())
            {
                return ShellType.None;
            }

            if (!wallType.isDoubleWall())
            {
                return ShellType.None;
            }

            if (indexLayerPart == compStructure.StructuralMaterialIndex)
            {
                return ShellType.Interior;
            }

            return ShellType.External;
        }

        public static ShellLayerType? onWallSide(this RevitElement<Part> part)
        {
            ShellLayerType? onWallSide = default(ShellLayerType?);
            if (part.isNull())
            {
                return onWallSide;
            }

            // Measures the distance from the midpoint of the part's world box to the planes of the
            // wall's first interior and first exterior side faces; the nearer plane decides. Lt is
            // strict, so a midpoint equidistant from both gives Interior. Example: 0.05 to the
            // exterior plane and 0.25 to the interior plane give Exterior. Null when the part,
            // wall, box or either planar face is missing.
            var wall = part.getWall();
            ItGeBoundBlock3d extentsOfPart = part.getWorldExtents();
            if (wall.isNull() || extentsOfPart.isNull())
            {
                return onWallSide;
            }

            var sideFaceReferences = HostObjectUtils.GetSideFaces(wall, ShellLayerType.Interior);
            PlanarFace interiorPlane = wall.GetGeometryObjectFromReference(sideFaceReferences.FirstOrDefault()) as PlanarFace;

            sideFaceReferences = HostObjectUtils.GetSideFaces(wall, ShellLayerType.Exterior);
            PlanarFace exteriorPlane = wall.GetGeometryObjectFromReference(sideFaceReferences.FirstOrDefault()) as PlanarFace;

            var midPoint = extentsOfPart.midPoint;
            if (interiorPlane.isNotNull() && exteriorPlane.isNotNull() && midPoint.isNotNull())
            {
                var midPointXYZ = midPoint.asXYZ();
                var plane = Plane.CreateByNormalAndOrigin(exteriorPlane.FaceNormal, exteriorPlane.Origin);
                var plane1 = Plane.CreateByNormalAndOrigin(interiorPlane.FaceNormal, interiorPlane.Origin);

                var dist1 = Math.Abs(plane.signedDistanceTo(midPointXYZ));
                var dist2 = Math.Abs(plane1.signedDistanceTo(midPointXYZ));
                onWallSide = dist1.Lt(dist2) ? ShellLayerType.Exterior : ShellLayerType.Interior;
            }

            return onWallSide;
        }

        public static AnnotationType getLocationSide(this RevitElement<Part> part, ItGePoint3d location)
        {
            if (part.isNull() || location.isNull())
            {
                return AnnotationType.None;
            }

            var annotationSide = AnnotationType.None;
            Element mainElement = part.getMainElement();
            // Sandwich and compound walls always give DynamicLeft. Otherwise the location's side
            // of the part is compared with the view side: the same side gives DynamicRight, the
            // opposite side DynamicLeft, and a location exactly at the centre gives None.
            if (mainElement.productType() == ProductType.SandwichWall ||
                mainElement.productType() == ProductType.CompoundWall)
            {
                annotationSide = AnnotationType.DynamicLeft;
            }
            else
            {
                Position side = part.getViewsidePosition();
                if (side == Position.None)
                {
                    side = Position.Left;
                }

                Position locationPosition = part.getLocationPosition(location);
                if (locationPosition == Position.None)
                {
                    annotationSide = AnnotationType.None;
                }
                else
                {
                    annotationSide = side == locationPosition ? AnnotationType.DynamicRight : AnnotationType.DynamicLeft;
                }
            }

            return annotationSide;
        }

        public static Position getLocationPosition(this RevitElement<Part> part, ItGePoint3d location)
        {
            Position position = Position.None;
            if (part.centerPoint().isNull())
            {
                return position;
            }

            // Both the location and the part centre are taken into the part's local frame, and the
            // matrix and points are disposed at the end of the block. Walls compare local y
            // values; other parts compare local z with 0, the frame's own plane. Larger is Left,
            // smaller is Right, equal within Eq tolerance is None. Example: a wall location at
            // local y 0.3 with the centre at y 0.1 is Left.
            using (var wcsToParent = part.ecsInverse())
            using (var newLocationTransformed = wcsToParent * location)
            using (var centerPointTransformed = wcsToParent * part.centerPoint())
            {
                var lengthTransformed = part.productType().elementType() == ElementType.Wall ? newLocationTransformed.y : newLocationTransformed.z;
                var centerTranformed = part.productType().elementType() == ElementType.Wall ? centerPointTransformed.y : 0;
                var larger = lengthTransformed > centerTranformed;
                var same = lengthTransformed.Eq(centerTranformed);
                position = same ? Position.None : larger ? Position.Left : Position.Right;
            }

            return position;
        }

        public static double calculateVolumePortion(this RevitElement<Part> part, double dStart, double dEnd, ItGeMatrix3d matWcsToDividedPart)
        {
            double volumePortion = 0;
            ItGeBoundBlock3d localExtents = part.getLocalExtents();
            ItSolid solid = part.getSolid();
            ItGeMatrix3d partEcs = part.ecs();
            ItGePoint3d clipStart = new ItGePoint3d(dStart, 0, 0);
            ItGePoint3d clipEnd = new ItGePoint3d(dEnd, 0, 0);
            ItGeMatrix3d partEcsInverse = part.ecsInverse();
            // When a different target frame is supplied, the points (dStart,0,0) and (dEnd,0,0),
            // read as part-local, are taken into that frame by matWcsToDividedPart * partEcs and
            // their x values are used; otherwise dStart and dEnd go to clip unchanged.
            if (matWcsToDividedPart.isNotNull() && partEcsInverse != matWcsToDividedPart)
            {
                clipStart.transformBy(matWcsToDividedPart * partEcs);
                clipEnd.transformBy(matWcsToDividedPart * partEcs);
            }

            Solid clippedSolid;
            try
            {
                clippedSolid = solid.Solid.clip(part.Document, clipStart.x, clipEnd.x, localExtents, partEcs);
            }
            catch (ArgumentsInconsistentException e)
            {
                throw new ItLineToSmallException(Localisation.LocaliseFormat("errorMessageInvalidOutlineForWall", new[] { part.getMainElement().Id.ToString() }), e);
            }

            if (clippedSolid.isNotNull())
            {
                // The absolute volume is taken in Revit's internal cubic feet; 0 remains when
                // clipping yields no solid.
                volumePortion = Math.Abs(clippedSolid.Volume);
            }

            return volumePortion;
        }

        public static double calculateWeightPortion(this RevitElement<Part> part, double dStart, double dEnd, ItGeMatrix3d matWcsToDividedPart)
        {
            double density = part.density();
            // Parts lighter than air, which includes the -1 returned for a part without material,
            // contribute no weight.
            if (density.Lt(ItConstants.AirDensity))
            {
                return 0;
            }

            double volumePortion = part.calculateVolumePortion(dStart, dEnd, matWcsToDividedPart);
            return volumePortion * density;
        }

        public static double calculateWeightPortionByProductType(this RevitElement<Part> part, double dStart, double dEnd, ItGeMatrix3d matWcsToDividedPart)
        {
            if (part.isNull())
            {
                return 0;
            }

            double weight = part.calculateWeightPortion(dStart, dEnd, matWcsToDividedPart);
            if (part.productType() != ProductType.SandwichWall && part.productType() != ProductType.CompoundWall)
            {
                return weight;
            }

            // For sandwich and compound walls the portion also includes each neighbouring layer
            // part found by NeighborLayerParts, clipped with the same range and frame.
            List<ElementId> neighborIds = part.NeighborLayerParts().ToList();
            foreach (ElementId neighborId in neighborIds)
            {
                if (neighborId.isValid())
                {
                    RevitElement<Part> neighborPart = part.Document.GetElement(neighborId) as Part;
                    if (!neighborPart.isNull())
                    {
                        weight += neighborPart.calculateWeightPortion(dStart, dEnd, matWcsToDividedPart);
                    }
                }
            }

            return weight;
        }

        public static double approximateDensity(this RevitElement<Part> part)
        {
            double density = part.density();
            // Falls back to 2400 per cubic metre converted to per cubic foot by dividing by the
            // cube of MeterToFeet(1); with about 3.281 feet per metre the divisor is about 35.3,
            // giving about 68.
            if (density.Le(0))
            {
                density = 2400.0 / (ItBaseExtensions.MeterToFeet(1) * ItBaseExtensions.MeterToFeet(1) * ItBaseExtensions.MeterToFeet(1));
            }

            return density;
        }

        public static Boolean isLeftSide(this RevitElement<Part> part)
        {
            // Products that are not multi-layer walls always count as left. For multi-layer walls
            // the centres of the part's and the wall's boxes are compared along the wall's local
            // y; a part centre at or above the wall centre, equal within tolerance, is left.
            // Example: wall centre y 0.15 and part centre y 0.25 give true.
            if (!part.productType().isMultiLayerWall())
            {
                return true;
            }

            var wall = part.getMainElement() as Wall;
            ItGeMatrix3d wallEcsInverse = wall.ecsInverse();
            var wallLocalExtents = wall.getLocalExtents();
            var partLocalExtents = part.getLocalExtents(wallEcsInverse);
            var wallCenterY = wallLocalExtents.midPoint.y;
            var partCenterY = partLocalExtents.midPoint.y;

            var leftSide = (wallCenterY < partCenterY || wallCenterY.Eq(partCenterY));

            return leftSide;
        }

        public static Boolean ContainsOneElement(this RevitElement<Part> part, List<Element> elements)
        {
            if (part.isNull())
            {
                return false;
            }

            // Stops at the first element whose box centre lies inside the part's box; an empty
            // list or a null part gives false.
            foreach (Element element in elements)
            {
                if (part.ContainsElement(element))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Return whether the center of the element's bounding box lies within the bounding box of the part
        /// </summary>
        public static Boolean ContainsElement(this RevitElement<Part> part, Element element)
        {
            // Both boxes are model bounding boxes (null view); a missing box on either side gives
            // false.
            BoundingBoxXYZ partBox = part.Element.get_BoundingBox(null);
            if (partBox.isNull())
            {
                return false;
            }

            ItGeBoundBlock3d partExtents = new ItGeBoundBlock3d(partBox.Min.asPoint(), partBox.Max.asPoint());
            BoundingBoxXYZ elementBox = element.get_BoundingBox(null);
            if (elementBox.isNull())
            {
                return false;
            }

            return partExtents.contains(elementBox.midPoint().asPoint());
        }


        /// <summary>
        /// Returns the ids of all wall openings the part touches
        /// </summary>
        public static ISet<long> GetWallOpeningFromPlanarFaces(this RevitElement<Part> part, out List<Face> facesOfWallOpenings)
        {
            // Scans the main wall's solids, not the part's: each planar face generated by an
            // opening element is added to facesOfWallOpenings once per generating opening,
            // including openings away from the part. An opening id enters the set only when the
            // part's box contains the opening's box centre; the Contains check spares the box test
            // for ids already found, and the SortedSet keeps ids ascending.
            facesOfWallOpenings = new List<Face>();
            ISet<long> wallOpeningIds = new SortedSet<long>();
            if (part.isNull())
            {
                return wallOpeningIds;
            }

            var wall = part.getMainElement() as Wall;
            if (wall == null)
            {
                return wallOpeningIds;
            }

            var solidList = new List<Solid>();
            // Geometry options come from the application's creation factory with their default
            // settings.
            var geometryOptions = wall.Document.Application.Create.NewGeometryOptions();
            if (geometryOptions != null)
            {
                var geometryElem = wall.get_Geometry(geometryOptions);
                if (geometryElem != null)
                {
                    foreach (var geo in geometryElem)

                    {
                        if (geo is Solid)
                        {
                            solidList.Add(geo as Solid);
                        }
                    }
                }
            }


            foreach (var solid in solidList)
            {
                foreach (Face face in solid.Faces)
                {
                    if (face is PlanarFace)
                    {
                        var elems = wall.GetGeneratingElementIds(face);
                        foreach (var elem in elems)
                        {
                            var subElem = wall.Document.GetElement(elem);
                            if (subElem.IsOpeningType())
                            {
                                facesOfWallOpenings.Add(face);
                                if (!wallOpeningIds.Contains(subElem.Id.Value) && part.ContainsElement(subElem))
                                {
                                    wallOpeningIds.Add(subElem.Id.Value);
                                }
                            }
                        }
                    }
                }
            }




            return wallOpeningIds;
        }

        public static Boolean getRebarCover(this RevitElement<Part> part, BuiltInParameter buildInParamCover, out double dCover)
        {
            // The cover parameter holds the id of a RebarCoverType rather than a distance; the
            // distance is read from that type in internal length units. Any missing link returns
            // false with dCover left at 0.
            dCover = 0;
            var parameter = part.Element.get_Parameter(buildInParamCover);
            if (parameter.isNull())
            {
                return false;
            }

            var typeId = parameter.AsElementId();
            if (typeId.isNull() || typeId.isInvalid())
            {
                return false;
            }

            var coverType = part.Document.GetElement(typeId) as RebarCoverType;
            if (coverType.isNull())
            {
                return false;
            }

            dCover = coverType.CoverDistance;

            return true;
        }
        public static Boolean setRebarCover(this RevitElement<Part> part, BuiltInParameter buildInParamCover, double dCover)
        {

            // Writes the distance to the RebarCoverType the parameter points at, so every element
            // using that cover type sees the change; like any document change it needs an open
            // transaction.
            var parameter = part.Element.get_Parameter(buildInParamCover);
            if (parameter.isNull())
            {
                return false;
            }

            var typeId = parameter.AsElementId();
            if (typeId.isNull() || typeId.isInvalid())
            {
                return false;
            }

            var coverType = part.Document.GetElement(typeId) as RebarCoverType;
            if (coverType.isNull())
            {
                return false;
            }
            coverType.CoverDistance = dCover;

            return true;
        }
        public static Boolean getWallPartRebarCovers(this RevitElement<Part> wallPart, ItRebarCover covers)
        {
            // The non-short-circuit &= reads all three covers even after a failure, and the result
            // is true only when all three succeed; interior, exterior and other covers fill
            // dIntCover, dExtCover and dOtherCover.
            var bResult = true;

            bResult &= wallPart.getRebarCover((BuiltInParameter)RebarCoverInteriorParameterId, out covers.dIntCover);
            bResult &= wallPart.getRebarCover((BuiltInParameter)RebarCoverExteriorParameterId, out covers.dExtCover);
            bResult &= wallPart.getRebarCover((BuiltInParameter)RebarCoverOtherParameterId, out covers.dOtherCover);

            return bResult;
        }

        public static Boolean getSlabPartRebarCovers(this RevitElement<Part> slabPart, ItRebarCover covers)
        {
            // Slabs reuse the same fields: the top cover goes into dIntCover and the bottom cover
            // into dExtCover.
            var bResult = true;

            bResult &= slabPart.getRebarCover((BuiltInParameter)RebarCoverTopParameterId, out covers.dIntCover);
            bResult &= slabPart.getRebarCover((BuiltInParameter)RebarCoverBottomParameterId, out covers.dExtCover);
            bResult &= slabPart.getRebarCover((BuiltInParameter)RebarCoverOtherParameterId, out covers.dOtherCover);

            return bResult;
        }

        public static void UpdateReinfExtendedData(this RevitElement<Part> part, ReinforcementKind reinfType)
        {
            if (part.isNull())
            {
                return;
            }

            Type elemType = null;
            // Each supported kind maps to one element class, with Mesh mapping to FabricArea; any
            // other kind raises a debug assertion and returns without changes.
            switch (reinfType)
            {
                case ReinforcementKind.RebarArea:
                    elemType = typeof(AreaReinforcement);
                    break;
                case ReinforcementKind.Mesh:
                    elemType = typeof(FabricArea);
                    break;
                case ReinforcementKind.Rebar:
                    elemType = typeof(Rebar);
                    break;
                default:
                    ItDebug.assert(false, "Reinforcement kind not implemented");
                    return;
            }

            var filter = new LogicalOrFilter(new List<ElementFilter> {new ElementClassFilter(elemType) });

            var doc = part.Document;
            if (doc.isNull())
            {
                return;
            }
            var collector = new FilteredElementCollector(doc);
            var reinfElems = collector.WherePasses(filter).ToElements();

            // Every element of that class in the whole document is scanned, but only those hosted
            // by this part are touched. A record is rewritten only when both the stored UniqueId
            // and the numeric id differ from the part's; if either already matches, it is left as
            // it is. Elements without an ItReinforcement record are skipped.
            foreach (var elem in reinfElems)
            {
                if (elem.getHostId() != part.Id)
                {
                    continue;
                }

                var reinf = elem.load<ItReinforcement>(ItBase.guid);
                if (reinf != null)
                {
                    var bMod = reinf.uniqueOwner != part.UniqueId && reinf.owner != part.Id.Value;
                    if (bMod)
                    {
                        reinf.uniqueOwner =  part.UniqueId;
                        reinf.owner = part.Id.Value;
                        elem.save(reinf, ItBase.guid);
                    }
                }
            }
        }

        public static ItGeVector3d GetFaceNormalForDBW(this RevitElement<Part> part, ItGeVector3d normal, Boolean elementFacingOutside)
        {
            // Only sandwich walls can change the normal; every other case returns a copy of the
            // input. The variable unflipped holds wall.Flipped.
            var resultNormal = new ItGeVector3d(normal);
            if (!part.IsValid())
            {
                return resultNormal;
            }

            var wall = part.getWall();
            if (wall.isNull())
            {
                return resultNormal;
            }

            if (wall.productType() != ProductType.SandwichWall)
            {
                return resultNormal;
            }

            var leftSide = part.isLeftSide();
            var unflipped = wall.isNotNull() && wall.Flipped;
            // Facing outside, the normal is negated when leftSide equals Flipped; facing inside,
            // when they differ. Example: a left-side part of a wall with Flipped false keeps the
            // normal when facing outside and gets it negated when facing inside.
            if (elementFacingOutside)
            {
                if ((!leftSide && !unflipped) || leftSide && unflipped)
                {
                    return normal.negative();
                }
            }
            else
            {
                if ((leftSide && !unflipped) || !leftSide && unflipped)
                {
                    return normal.negative();
                }
            }

            return resultNormal;
        }

        public static Boolean IsNeighborPartInWallWidth(this RevitElement<Part> part, RevitElement<Part> neighborPart)
        {
            if (neighborPart.isNull())
            {
                return false;
            }

            // Both parts must belong to the same wall. In wall coordinates the midpoint of
            // neighborPart must lie within this part's x and z range, inclusive with tolerance; y
            // is not compared. The local neighbourExtents holds this part's box and partExtents
            // the neighbour's.
            Wall wall = part.getWall();
            Wall wall2 = neighborPart.getWall();

            if (wall.isNull() || wall2.isNull() || wall.Id != wall2.Id)
            {
                return false;
            }

            //Check if only one smaller than the other, in this case there's opening after splitting
            var wallEcsInverse = wall.ecsInverse();
            var neighbourExtents = part.getLocalExtents(wallEcsInverse);
            var partExtents = neighborPart.getLocalExtents(wallEcsInverse);

            if (neighbourExtents.isNull() || partExtents.isNull())
            {
                return false;
            }

            var xA = partExtents.midPoint.x;
            var zA = partExtents.midPoint.z;

            if (xA.Gt(neighbourExtents.maxPoint.x) || xA.Lt(neighbourExtents.minPoint.x))
            {
                return false;
            }

            if (zA.Gt(neighbourExtents.maxPoint.z) || zA.Lt(neighbourExtents.minPoint.z))
            {
                return false;
            }

            return true;
        }

        public static ICollection<ElementId> NeighborLayerParts(this RevitElement<Part> part)
        {
            ICollection<ElementId> neighbourIds = new HashSet<ElementId>();

            // Collects the other non-excluded parts of the same wall (all child parts included)
            // whose midpoint lies within this part's x and z range. A part without source ids or
            // without a wall gives an empty set, and the HashSet keeps each id once.
            ICollection<LinkElementId> sourceIds = part.Element.GetSourceElementIds();

            if (sourceIds.Count == 0)
            {
                return neighbourIds;
            }

            var wall = part.getWall();
            if (wall.isNull())
            {
                return neighbourIds;
            }

            var parts = PartUtils.GetAssociatedParts(wall.Document, wall.Id, false, true).ToList();
            foreach (var neighbourId in parts)
            {
                RevitElement<Part> otherPart = part.Document.GetElement(neighbourId) as Part;
                if (otherPart.isNull() || otherPart.Id == part.Id || otherPart.Element.Excluded)
                {
                    continue;
                }

                if (part.IsNeighborPartInWallWidth(otherPart))
                {
                    neighbourIds.Add(otherPart.Id);
                }
            }

            return neighbourIds;
        }

        /// <summary>
        /// Determines the weight of a part
        /// </summary>
        /// <param name="part"></param>
        /// <returns>Weight in kg</returns>
        public static double GetWeight(this RevitElement<Part> part)
        {
            // Weight is the volume in cubic feet times the density; any exception from the density
            // lookup is swallowed and, like a missing material, replaced by 2500 per cubic metre
            // converted to per cubic foot (about 70.8). Example: 10 cubic feet with the fallback
            // give about 708.
            double volume = part.volumeInFeet();
            double density = -1;

            try
            {
                density = part.density();
            }
            catch (Exception e)
            {
                e.unused();
            }

            if (density.Le(0))
            {
                density = 2500.0 / (ItBaseExtensions.MeterToFeet(1) * ItBaseExtensions.MeterToFeet(1) * ItBaseExtensions.MeterToFeet(1));
            }

            return density * volume;
        }


        #endregion
    }
}
