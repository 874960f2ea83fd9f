/*
 * Keeps per-element geometry results in a static two-level map, Revit document first and element
 * id value second, so values that have already been computed can be read back later. Each
 * element's entry holds a coordinate matrix, an origin, a normal, two direction vectors, local and
 * world extents, an exterior side, four solid variants, a void solid and bounding boxes per view.
 * Setters skip all work when the GeometryCacheOff debug flag is set; otherwise they create the
 * entry on first write. Getters never create entries and return null, or Position.Left, when
 * nothing is stored. Entries stay until one of the reset methods removes or clears them.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Jalranix.ZALRERIO.Geometry;



namespace Jalranix.ZALRERIO {
	/// <summary>
	/// The class holds no instance state. All data lives in the static GeometryMap, so cached
	/// values are shared by every caller in the process and outlive any single operation until
	/// resetCache runs.
	/// </summary>
	public class ItGeometryCache {
		//---------------------------------------------------------------------------
		public class ItGeometryCacheData {
			/// <summary>
			/// A new entry starts with every geometry value null, the exterior side set to
			/// Position.Left, four empty solid slots and an empty bounding box dictionary. Apart
			/// from exteriorSide, a freshly created entry therefore reads as "nothing cached".
			/// </summary>
			public ItGeometryCacheData() {
				ecs = null;
				origin = null;
				normal = null;
				stressingDirection = null;
				shiftingDirection = null;
				localExtents = null;
				worldExtents = null;
				exteriorSide = Position.Left;
				// There is one slot for each combination of the two flags taken by getSolid and
				// setSolid, so the four variants of an element's solid are cached independently.
				m_solid = new ItSolid[4];
				voidSolid = null;
				// Keys are the ids of the views the boxes were computed for. When no view is
				// given, the box is stored under ElementId.InvalidElementId.
				boundingBoxes = new Dictionary<ElementId, BoundingBoxXYZ>();
			}

			/// <summary>
			/// setEcs fills this with a new matrix built from the caller's argument, and getEcs
			/// hands out another new matrix built from this one, so neither side ever holds the
			/// stored instance.
			/// </summary>
			public ItGeMatrix3d ecs {
				get;
				set;
			}

			public ItGePoint3d origin {
				get;
				set;
			}

			public ItGeVector3d normal {
				get;
				set;
			}

			public ItGeVector3d stressingDirection {
				get;
				set;
			}

			public ItGeVector3d shiftingDirection {
				get;
				set;
			}

			public ItGeBoundBlock3d localExtents {
				get;
				set;
			}

			public ItGeBoundBlock3d worldExtents {
				get;
				set;
			}

			/// <summary>
			/// No "unset" state is tracked here. A new entry already holds Position.Left, so a
			/// stored Left and a never-set value look the same.
			/// </summary>
			public Position exteriorSide {
				get;
				set;
			}

			/// <summary>
			/// The flags pick the slot as follows: without holes with references is 0, without
			/// holes without references is 1, with holes with references is 2, and with holes
			/// without references is 3. For example, getSolid(false, true) reads slot 2, which only
			/// setSolid(x, false, true) writes.
			/// </summary>
			public ItSolid getSolid(bool bWithoutHoles, bool bComputeReferences) {
				if (bWithoutHoles) {
					if (bComputeReferences) {
						return m_solid[0];
					} else {
						return m_solid[1];
					}
				} else {
					if (bComputeReferences) {
						return m_solid[2];
					} else {
						return m_solid[3];
					}
				}
			}

			/// <summary>
			/// Uses the same flag-to-slot mapping as getSolid. The solid is stored as the given
			/// reference and is not rebuilt, and passing null empties only that one slot.
			/// </summary>
			public void setSolid(ItSolid solid, bool bWithoutHoles, bool bComputeReferences) {
				if (bWithoutHoles) {
					if (bComputeReferences) {
						m_solid[0] = solid;
					} else {
						m_solid[1] = solid;
					}
				} else {
					if (bComputeReferences) {
						m_solid[2] = solid;
					} else {
						m_solid[3] = solid;
					}
				}
			}

			/// <summary>
			/// The array is sized 4 in the constructor to match the four index values that getSolid
			/// and setSolid can produce.
			/// </summary>
			private ItSolid[] m_solid;
			/// <summary>
			/// Holds a single void solid regardless of the hole and reference flags. setVoidSolid
			/// stores it by reference.
			/// </summary>
			public ItSolid voidSolid {
				get;
				set;
			}

			/// <summary>
			/// Holds per-view results for one element. ResetShopDrawingBoundingBoxes empties this
			/// dictionary for Viewport and Dimension entries while leaving the rest of the entry
			/// intact.
			/// </summary>
			public Dictionary<ElementId, Autodesk.Revit.DB.BoundingBoxXYZ> boundingBoxes {
				get;
				set;
			}
		}

		//---------------------------------------------------------------------------
		private static Dictionary<Autodesk.Revit.DB.Document, Dictionary<long, ItGeometryCacheData>> GeometryMap
		{            get;  set;
        } = new Dictionary<Autodesk.Revit.DB.Document, Dictionary<long, ItGeometryCacheData>>(RvtComparer.DocumentEqualityComparer);

        //---------------------------------------------------------------------------
        /// <summary>
        /// Set ecs into cahce
        /// </summary>
        /// <param name="elem"> revit element with with element.hasEcs=true  </param>
        /// <param name="ecs"></param>
        public static void setEcs(Autodesk.Revit.DB.Element elem, ItGeMatrix3d ecs) {
			// When the flag is on, the write is dropped. The getters do not test the flag, so
			// values stored before it was turned on stay readable.
			if (DbgModesContainer.Instance().GeometryCacheOff)
				return;

			// Passing bCreate true makes the first write for an element add both the document map
			// and the element entry. A null element yields null here, and then nothing is stored.
			ItGeometryCacheData etrData = getGeoCacheData(elem, true);
			if (etrData.isNotNull()) {
				// Passing a value that isNull reports as absent clears the cached matrix, so a
				// later getEcs returns null again.
				if (ecs.isNull())
					etrData.ecs = null;
				else
					etrData.ecs = new ItGeMatrix3d(ecs);
			}
		}

		/// <summary>
		/// This overload targets the same entry as the Element overload, because that overload
		/// forwards elem.Document and elem.Id to the same lookup.
		/// </summary>
		public static void setEcs(Document doc, ElementId id, ItGeMatrix3d ecs) {
			if (DbgModesContainer.Instance().GeometryCacheOff)
				return;

			ItGeometryCacheData etrData = getGeoCacheData(doc, id, true);
			if (etrData.isNotNull()) {
				if (ecs.isNull())
					etrData.ecs = null;
				else
					etrData.ecs = new ItGeMatrix3d(ecs);
			}
		}

		//---------------------------------------------------------------------------
		/// <summary>
		/// Get ecs for given element from cache
		/// </summary>
		/// <param name="elem"> revit element with with element.hasEcs=true </param>
		/// <returns>matrix 3d </returns>
		public static ItGeMatrix3d getEcs(Autodesk.Revit.DB.Element elem) {
			// Passing bCreate false means reading never adds entries, so a miss leaves GeometryMap
			// unchanged.
			ItGeometryCacheData etrData = getGeoCacheData(elem, false);
			if (etrData.isNotNull()) {
				// The caller gets a new matrix built from the cached one rather than the cached
				// object itself.
				if (etrData.ecs.isNotNull())
					return new ItGeMatrix3d(etrData.ecs);
			}
			// Null covers both an element with no entry and an entry whose ecs was never set or
			// was cleared.
			return null;
		}

		public static ItGeMatrix3d getEcs(Document doc, ElementId id) {
			ItGeometryCacheData etrData = getGeoCacheData(doc, id, false);
			if (etrData.isNotNull()) {
				if (etrData.ecs.isNotNull())
					return new ItGeMatrix3d(etrData.ecs);
			}
			return null;
		}

		//---------------------------------------------------------------------------
        /// <summary>
        /// Set the origin into cahce
        /// </summary>
        /// <param name="elem"> revit element with with element.hasEcs=true  </param>
        /// <param name="origin"></param>
		public static void setOrigin(Autodesk.Revit.DB.Element elem, ItGePoint3d origin) {
			// Follows the same pattern as setEcs. For example, for an element with id value 42 in
			// document D, the point ends up in GeometryMap[D][42].origin as a new ItGePoint3d.
			if(DbgModesContainer.Instance().GeometryCacheOff)
				return;

			ItGeometryCacheData etrData = getGeoCacheData(elem, true);
			if(etrData.isNotNull())  {
				// An absent origin clears the stored one instead of being ignored, so a caller can
				// invalidate just this value.
				if(origin.isNull())
					etrData.origin = null;
				else
					etrData.origin = new ItGePoint3d(origin);
			}
		}

		public static void setOrigin(Document doc, ElementId id, ItGePoint3d origin) {
			if(DbgModesContainer.Instance().GeometryCacheOff)
				return;

			ItGeometryCacheData etrData = getGeoCacheData(doc, id, true);
			if(etrData.isNotNull()) {
				if (origin.isNull())
					etrData.origin = null;
				else
					etrData.origin = new ItGePoint3d(origin);
			}
		}

        //---------------------------------------------------------------------------
        /// <summary>
        /// Get orig for given element from cache
        /// </summary>
        /// <param name="elem"> revit element with with element.hasEcs=true </param>
        /// <returns>origin point</returns>
		public static ItGePoint3d getOrigin(Autodesk.Revit.DB.Element elem) {
			// Returns a new point built from the cached origin, or null when the element or its
			// origin is not cached.
			ItGeometryCacheData etrData = getGeoCacheData(elem, false);
			if(etrData.isNotNull()) {
				if(etrData.origin.isNotNull())
					return new ItGePoint3d(etrData.origin);
			}
			return null;
		}

		public static ItGePoint3d getOrigin(Document doc, ElementId id) {
			ItGeometryCacheData etrData = getGeoCacheData(doc, id, false);
			if(etrData.isNotNull()) {
				if(etrData.origin.isNotNull())
					return new ItGePoint3d(etrData.origin);
			}
			return null;
		}

		//---------------------------------------------------------------------------
        /// <summary>
        /// Set the normal into cahce
        /// </summary>
        /// <param name="elem"> revit element with with element.hasEcs=true  </param>
        /// <param name="normal"></param>
		public static void setNormal(Autodesk.Revit.DB.Element elem, ItGeVector3d normal) {
			// The normal is cached separately from ecs. Setting one never updates or clears the
			// other.
			if (DbgModesContainer.Instance().GeometryCacheOff)
				return;

			ItGeometryCacheData etrData = getGeoCacheData(elem, true);
			if(etrData.isNotNull()) {
				// An absent normal resets the field to null, which getNormal then reports as "not
				// cached".
				if(normal.isNull())
					etrData.normal = null;
				else
					etrData.normal = new ItGeVector3d(normal);
			}
		}

		public static void setNormal(Document doc, ElementId id, ItGeVector3d normal) {
			if (DbgModesContainer.Instance().GeometryCacheOff)
				return;

			ItGeometryCacheData etrData = getGeoCacheData(doc, id, true);
			if (etrData.isNotNull()) {
				if (normal.isNull())
					etrData.normal = null;
				else
					etrData.normal = new ItGeVector3d(normal);
			}
		}

		//---------------------------------------------------------------------------
        /// <summary>
        /// Get normal for given element from cache
        /// </summary>
        /// <param name="elem"> revit element with with element.hasEcs=true </param>
        /// <returns>normal</returns>
		public static ItGeVector3d getNormal(Autodesk.Revit.DB.Element elem) {
			// Has the same lookup and null rules as getEcs, applied to the normal vector.
			ItGeometryCacheData etrData = getGeoCacheData(elem, false);
			if(etrData.isNotNull()) {
				if(etrData.normal.isNotNull())
					return new ItGeVector3d(etrData.normal);
			}
			return null;
		}

		public static ItGeVector3d getNormal(Document doc, ElementId id) {
			ItGeometryCacheData etrData = getGeoCacheData(doc, id, false);
			if (etrData.isNotNull()) {
				if (etrData.normal.isNotNull())
					return new ItGeVector3d(etrData.normal);
			}
			return null;
		}

		//--------------------------------------------------------------------------
		//---------------------------------------------------------------------------
        /// <summary>
        /// Set the stressingDirection into cache
        /// </summary>
        /// <param name="elem"> revit element with with element.hasEcs=true  </param>
        /// <param name="stressingDirection"></param>
		public static void setStressingDirection(Autodesk.Revit.DB.Element elem, ItGeVector3d stressingDirection) {
			// The stressing direction is stored in its own field, independent of the normal and
			// the shifting direction, as a new vector built from the argument.
			if (DbgModesContainer.Instance().GeometryCacheOff)
				return;

			ItGeometryCacheData etrData = getGeoCacheData(elem, true);
			if(etrData.isNotNull()) {
				if(stressingDirection.isNull())
					etrData.stressingDirection = null;
				else
					etrData.stressingDirection = new ItGeVector3d(stressingDirection);
			}
		}

		public static void setStressingDirection(Document doc, ElementId id, ItGeVector3d stressingDirection) {
			if (DbgModesContainer.Instance().GeometryCacheOff)
				return;

			ItGeometryCacheData etrData = getGeoCacheData(doc, id, true);
			if (etrData.isNotNull()) {
				if (stressingDirection.isNull())
					etrData.stressingDirection = null;
				else
					etrData.stressingDirection = new ItGeVector3d(stressingDirection);
			}
		}

		//---------------------------------------------------------------------------
        /// <summary>
        /// Get stressingDirection for given element from cache
        /// </summary>
        /// <param name="elem"> revit element with with element.hasEcs=true </param>
        /// <returns>stressingDirection</returns>
		public static ItGeVector3d getStressingDirection(Autodesk.Revit.DB.Element elem) {
			// Reads without creating an entry. Null means no entry exists or no stressing
			// direction was stored.
			ItGeometryCacheData etrData = getGeoCacheData(elem, false);
			if(etrData.isNotNull()) {
				if(etrData.stressingDirection.isNotNull())
					return new ItGeVector3d(etrData.stressingDirection);
			}
			return null;
		}

		public static ItGeVector3d getStressingDirection(Document doc, ElementId id) {
			ItGeometryCacheData etrData = getGeoCacheData(doc, id, false);
			if (etrData.isNotNull()) {
				if (etrData.stressingDirection.isNotNull())
					return new ItGeVector3d(etrData.stressingDirection);
			}
			return null;
		}

		//---------------------------------------------------------------------------
        /// <summary>
        /// Set the shiftingDirection into cache
        /// </summary>
        /// <param name="elem"> revit element with with element.hasEcs=true  </param>
        /// <param name="shiftingDirection"></param>
		public static void setShiftingDirection(Autodesk.Revit.DB.Element elem, ItGeVector3d shiftingDirection) {
			// Works like setStressingDirection but targets the shiftingDirection field of the same
			// entry.
			if (DbgModesContainer.Instance().GeometryCacheOff)
				return;

			ItGeometryCacheData etrData = getGeoCacheData(elem, true);
			if(etrData.isNotNull()) {
				if(shiftingDirection.isNull())
					etrData.shiftingDirection = null;
				else
					etrData.shiftingDirection = new ItGeVector3d(shiftingDirection);
			}
		}

		public static void setShiftingDirection(Document doc, ElementId id, ItGeVector3d shiftingDirection) {
			if (DbgModesContainer.Instance().GeometryCacheOff)
				return;

			ItGeometryCacheData etrData = getGeoCacheData(doc, id, true);
			if (etrData.isNotNull()) {
				if (shiftingDirection.isNull())
					etrData.shiftingDirection = null;
				else
					etrData.shiftingDirection = new ItGeVector3d(shiftingDirection);
			}
		}

		//---------------------------------------------------------------------------
        /// <summary>
        /// Get shiftingDirection for given element from cache
        /// </summary>
        /// <param name="elem"> revit element with with element.hasEcs=true </param>
        /// <returns>shiftingDirection</returns>
		public static ItGeVector3d getShiftingDirection(Autodesk.Revit.DB.Element elem) {
			// Returns a new vector built from the cached shifting direction, or null if there is
			// none.
			ItGeometryCacheData etrData = getGeoCacheData(elem, false);
			if(etrData.isNotNull()) {
				if(etrData.shiftingDirection.isNotNull())
					return new ItGeVector3d(etrData.shiftingDirection);
			}
			return null;
		}

		public static ItGeVector3d getShiftingDirection(Document doc, ElementId id) {
			ItGeometryCacheData etrData = getGeoCacheData(doc, id, false);
			if (etrData.isNotNull()) {
				if (etrData.shiftingDirection.isNotNull())
					return new ItGeVector3d(etrData.shiftingDirection);
			}
			return null;
		}

		//---------------------------------------------------------------------------
		//---------------------------------------------------------------------------
        /// <summary>
        /// Set the localExtents into cahce
        /// </summary>
        /// <param name="elem"> revit element with with element.hasEcs=true  </param>
        /// <param name="extents"></param>
		public static void setLocalExtents(Autodesk.Revit.DB.Element elem, ItGeBoundBlock3d extents) {
			// Local extents are kept apart from world extents. Each has its own setter, and
			// neither is derived from the other here.
			if (DbgModesContainer.Instance().GeometryCacheOff)
				return;

			ItGeometryCacheData etrData = getGeoCacheData(elem, true);
			if(etrData.isNotNull()) {
				if(extents.isNull())
					etrData.localExtents = null;
				else
					etrData.localExtents = new ItGeBoundBlock3d(extents);
			}
		}

		public static void setLocalExtents(Document doc, ElementId id, ItGeBoundBlock3d extents) {
			if (DbgModesContainer.Instance().GeometryCacheOff)
				return;

			ItGeometryCacheData etrData = getGeoCacheData(doc, id, true);
			if (etrData.isNotNull()) {
				if (extents.isNull())
					etrData.localExtents = null;
				else
					etrData.localExtents = new ItGeBoundBlock3d(extents);
			}
		}

		//---------------------------------------------------------------------------
        /// <summary>
        /// Get localExtents for given element from cache
        /// </summary>
        /// <param name="elem"> revit element with with element.hasEcs=true </param>
        /// <returns>localExtents</returns>
		public static ItGeBoundBlock3d getLocalExtents(Autodesk.Revit.DB.Element elem) {
			// Returns a new bound block built from the cached local extents, or null when none is
			// stored.
			ItGeometryCacheData etrData = getGeoCacheData(elem, false);
			if(etrData.isNotNull()) {
				if(etrData.localExtents.isNotNull())
					return new ItGeBoundBlock3d(etrData.localExtents);
			}
			return null;
		}

		public static ItGeBoundBlock3d getLocalExtents(Document doc, ElementId id) {
			ItGeometryCacheData etrData = getGeoCacheData(doc, id, false);
			if (etrData.isNotNull()) {
				if (etrData.localExtents.isNotNull())
					return new ItGeBoundBlock3d(etrData.localExtents);
			}
			return null;
		}

		//---------------------------------------------------------------------------
        /// <summary>
        /// Set the worldExtents into cahce
        /// </summary>
        /// <param name="elem"> revit element with with element.hasEcs=true  </param>
        /// <param name="extents"></param>
		public static void setWorldExtents(Autodesk.Revit.DB.Element elem, ItGeBoundBlock3d extents) {
			// World extents are stored in the same entry as the local extents but are never
			// computed from them in this class.
			if (DbgModesContainer.Instance().GeometryCacheOff)
				return;

			ItGeometryCacheData etrData = getGeoCacheData(elem, true);
			if(etrData.isNotNull()) {
				// In this branch the argument itself is stored, whereas the other setters store a
				// literal null.
				if(extents.isNull())
					etrData.worldExtents = extents;
				else
					etrData.worldExtents = new ItGeBoundBlock3d(extents);
			}
		}

		public static void setWorldExtents(Document doc, ElementId id, ItGeBoundBlock3d extents) {
			if (DbgModesContainer.Instance().GeometryCacheOff)
				return;

			ItGeometryCacheData etrData = getGeoCacheData(doc, id, true);
			if (etrData.isNotNull()) {
				if (extents.isNull())
					etrData.worldExtents = extents;
				else
					etrData.worldExtents = new ItGeBoundBlock3d(extents);
			}
		}

		//---------------------------------------------------------------------------
        /// <summary>
        /// Get worldExtents for given element from cache
        /// </summary>
        /// <param name="elem"> revit element with with element.hasEcs=true </param>
        /// <returns>worldExtents</returns>
		public static ItGeBoundBlock3d getWorldExtents(Autodesk.Revit.DB.Element elem) {
			// Null means the world extents are not cached. A returned block is a new object built
			// from the stored one.
			ItGeometryCacheData etrData = getGeoCacheData(elem, false);
			if(etrData.isNotNull()) {
				if(etrData.worldExtents.isNotNull())
					return new ItGeBoundBlock3d(etrData.worldExtents);
			}
			return null;
		}

		public static ItGeBoundBlock3d getWorldExtents(Document doc, ElementId id) {
			ItGeometryCacheData etrData = getGeoCacheData(doc, id, false);
			if (etrData.isNotNull()) {
				if (etrData.worldExtents.isNotNull())
					return new ItGeBoundBlock3d(etrData.worldExtents);
			}
			return null;
		}

		//---------------------------------------------------------------------------
        /// <summary>
        /// Set the exteriorSide into cache
        /// </summary>
        /// <param name="elem"> revit element with with element.hasEcs=true  </param>
        /// <param name="pos"></param>
		public static void setExteriorSide(Autodesk.Revit.DB.Element elem, Position pos) {
			// The position is assigned as given, without the isNull check that the other setters
			// use.
			if (DbgModesContainer.Instance().GeometryCacheOff)
				return;

			ItGeometryCacheData etrData = getGeoCacheData(elem, true);
			if(etrData.isNotNull())
				etrData.exteriorSide = pos;
		}

		public static void setExteriorSide(Document doc, ElementId id, Position pos) {
			if (DbgModesContainer.Instance().GeometryCacheOff)
				return;

			ItGeometryCacheData etrData = getGeoCacheData(doc, id, true);
			if (etrData.isNotNull())
				etrData.exteriorSide = pos;
		}

		//---------------------------------------------------------------------------
        /// <summary>
        /// Get exteriorSide for given element from cache
        /// </summary>
        /// <param name="elem"> revit element with with element.hasEcs=true </param>
        /// <returns>position</returns>
		public static Position getExteriorSide(Autodesk.Revit.DB.Element elem) {
			ItGeometryCacheData etrData = getGeoCacheData(elem, false);
			if(etrData.isNotNull())
				return etrData.exteriorSide;
			// With no entry, the result is Position.Left, the same value a new entry starts with,
			// so the result alone does not show whether the side was ever cached.
			return Position.Left;
		}

		public static Position getExteriorSide(Document doc, ElementId id) {
			ItGeometryCacheData etrData = getGeoCacheData(doc, id, false);
			if (etrData.isNotNull())
				return etrData.exteriorSide;
			return Position.Left;
		}

		//---------------------------------------------------------------------------
        /// <summary>
        /// Set solid into cahce
        /// </summary>
        /// <param name="elem"> revit element with with element.hasEcs=true  </param>
        /// <param name="solid"></param>
		public static void setSolid(Autodesk.Revit.DB.Element elem, ItSolid solid, bool bWithoutHoles, bool bComputeReferences) {
			// Writes only the one slot selected by the two flags. The other three solid variants
			// of the element stay as they were.
			if (DbgModesContainer.Instance().GeometryCacheOff)
				return;

			ItGeometryCacheData etrData = getGeoCacheData(elem, true);
			if(etrData.isNotNull())
				etrData.setSolid(solid, bWithoutHoles, bComputeReferences);
		}

		public static void setSolid(Document doc, ElementId id, ItSolid solid, bool bWithoutHoles, bool bComputeReferences) {
			if (DbgModesContainer.Instance().GeometryCacheOff)
				return;

			ItGeometryCacheData etrData = getGeoCacheData(doc, id, true);
			if (etrData.isNotNull())
				etrData.setSolid(solid, bWithoutHoles, bComputeReferences);
		}

		//---------------------------------------------------------------------------
        /// <summary>
        /// Get solid for given vement from cache
        /// </summary>
        /// <param name="elem">  revit element with with element.hasEcs=true  </param>
        /// <returns>ItSolid</returns>
		public static ItSolid getSolid(Autodesk.Revit.DB.Element elem, bool bWithoutHoles, bool bComputeReferences) {
			ItGeometryCacheData etrData = getGeoCacheData(elem, false);
			if(etrData.isNotNull()) {
				// The solid comes back as the stored reference, not as a new object. An empty slot
				// gives null just as a missing entry does.
				return etrData.getSolid(bWithoutHoles, bComputeReferences);
			}
			return null;
		}

		public static ItSolid getSolid(Document doc, ElementId id, bool bWithoutHoles, bool bComputeReferences) {
			ItGeometryCacheData etrData = getGeoCacheData(doc, id, false);
			if (etrData.isNotNull()) {
				return etrData.getSolid(bWithoutHoles, bComputeReferences);
			}
			return null;
		}

		//---------------------------------------------------------------------------
		//---------------------------------------------------------------------------
		//---------------------------------------------------------------------------
		public static ItSolid getVoidSolid(Autodesk.Revit.DB.Element elem) {
			// This method has only an Element overload. It returns the stored void solid
			// reference, or null when the element has no entry.
			ItGeometryCacheData etrData = getGeoCacheData(elem, false);
			return etrData.isNotNull() ? etrData.voidSolid : null;
		}

		public static void setVoidSolid(Autodesk.Revit.DB.Element elem, ItSolid solid) {
			if (DbgModesContainer.Instance().GeometryCacheOff)
				return;

			// The entry is created on first write. A null solid clears the cached void solid.
			ItGeometryCacheData etrData = getGeoCacheData(elem, true);
			if (etrData.isNotNull()) {
				etrData.voidSolid = solid;
			}
		}


		/// <summary>
		/// The lookup is exact per view. A box cached for one view is never returned for another
		/// view or for the no-view key.
		/// </summary>
		public static BoundingBoxXYZ GetBoundingBox(Autodesk.Revit.DB.Element elem, View view) {
			ItGeometryCacheData etrData = getGeoCacheData(elem, false);
			//find previous bounding box in cache, if any
			if (etrData.isNull()) {
				return null;
			}
			// A null view maps to InvalidElementId, which is the same key SetBoundingBox uses.
			// This keeps boxes requested without a view separate from view-specific ones.
			if (!etrData.boundingBoxes.TryGetValue(view?.Id ?? ElementId.InvalidElementId, out BoundingBoxXYZ box)) {
				return null;
			}
			return box;
		}
        public static void SetBoundingBox(Autodesk.Revit.DB.Element elem, View view, Autodesk.Revit.DB.BoundingBoxXYZ box) {
			if (DbgModesContainer.Instance().GeometryCacheOff)
				return;
			ItGeometryCacheData etrData = getGeoCacheData(elem, true);
			if (etrData.isNotNull()) {
				// The indexer adds the box or replaces any box already cached for the same element
				// and view.
				etrData.boundingBoxes[view?.Id ?? ElementId.InvalidElementId] = box;
			}
		}

        public static void resetCache() {
            // Drops the cached data of every document at once.
            GeometryMap.Clear();
        }

        public static void resetCache(Autodesk.Revit.DB.Element elem) {
            Dictionary<long, ItGeometryCacheData> docMap = null;

            // Does nothing when the element's document has no map. Calling Remove with an id that
            // is not present is also a no-op.
            bool bOK = GeometryMap.TryGetValue(elem.Document, out docMap);
            if (bOK)
                docMap.Remove(elem.Id.Value); //We don't need to match the elems Document, as it's guaranteed
        }

        //---------------------------------------------------------------------------
        public static void ResetShopDrawingBoundingBoxes(Autodesk.Revit.DB.Document doc) {
            Dictionary<long, ItGeometryCacheData> docMap = null;

            // A document that never received a cache write has nothing to clear.
            bool bOk = GeometryMap.TryGetValue(doc, out docMap);
            if (!bOk)
                return;

            // Only the inner bounding box dictionaries are cleared, and the entries themselves
            // stay in docMap. This keeps the loop from modifying the dictionary it is iterating
            // and preserves the rest of each element's cached geometry.
            foreach (var p in docMap) {
                // The element is looked up again from its stored long id. If the element is no
                // longer in the document, GetElement gives null, both type tests fail, and the
                // entry is left untouched.
                Element elem = doc.GetElement(new ElementId(p.Key));
                if (elem is Viewport || elem is Dimension) {//bounding boxes of these elements are view dependent
                    p.Value.boundingBoxes.Clear();
                }
            }
        }

        //---------------------------------------------------------------------------
        protected static ItGeometryCacheData getGeoCacheData(Document doc, ElementId id, bool bCreate) {

            // A null document gives null. Setters then store nothing and getters report nothing
            // cached.
            if (doc == null)
                return null;

            ItGeometryCacheData etrData = null;
            Dictionary<long, ItGeometryCacheData> docMap = null;

            // Documents are matched with RvtComparer.DocumentEqualityComparer rather than the
            // default comparison, so which document objects share a map depends on that comparer.
            bool bOK = GeometryMap.TryGetValue(doc, out docMap);

            // An existing entry is returned as it is, whatever the value of bCreate.
            if (bOK) {
                // try to get element
                if (docMap.TryGetValue(id.Value, out etrData))
                    return etrData;

                // The document is known but the element is not, so a new empty entry is added
                // under the element's id value.
                if (bCreate) {
                    etrData = new ItGeometryCacheData();
                    docMap[id.Value] = etrData;
                    return etrData;
                }
            } else {
                // This is the first cached element for this document, so the inner map is built
                // with that element's entry before being registered under the document.
                if (bCreate) {
                    docMap = new Dictionary<long, ItGeometryCacheData>();
                    etrData = new ItGeometryCacheData();
                    docMap[id.Value] = etrData; // always added
                    GeometryMap[doc] = docMap;

                    return etrData;
                }
            }

            // Reached only when bCreate is false and no matching entry exists. Getters rely on
            // this null to report a cache miss.
            return null;
        }

        //---------------------------------------------------------------------------
        protected static ItGeometryCacheData getGeoCacheData(Autodesk.Revit.DB.Element elem, bool bCreate) {
            // A null element gives null, so all Element overloads quietly store or return nothing
            // for it.
            if(elem == null)
                return null;

            // Forwards to the document and id overload, so the Element and ElementId methods read
            // and write the same entries.
            return getGeoCacheData(elem.Document, elem.Id, bCreate);
        }
    }
}
