/*
 * Extension methods on Revit floors that build a floor-local coordinate frame and bounding boxes,
 * find the load-bearing layer and its part, collect hosted family instances, and read or write
 * rebar covers. The geometric methods share a per-floor cache in ItGeometryCache. Unless caching
 * is bypassed, each one checks the cache first; otherwise it computes the value and stores it. The
 * frame comes from the span direction angle and the centre of the world-space box, and local
 * extents then reuse that frame. Rebar cover access goes through HostObjectExtensions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Jalranix.ZALRERIO.Geometry;
using Autodesk.Revit.DB;

namespace Jalranix.ZALRERIO
{
	public static class FloorExtensions
	{
		public static ItGeVector3d normal(this Floor floor, bool ignoreCache = false)
		{
			// The global debug switch forces a bypass. Because the ORed flag is passed to nested
			// calls, it holds for them too, and a recomputed value is still written back to the
			// cache.
			ignoreCache |= DbgModesContainer.Instance().GeometryCacheOff;
			if (ignoreCache == false)
			{
				var cachedNormal = ItGeometryCache.getNormal(floor);
				if (cachedNormal != null)
					return cachedNormal;
			}

			ItGeVector3d vShifting = floor.shiftingDirection(ignoreCache);
			ItGeVector3d vStressing = floor.stressingDirection(ignoreCache);
			// With a span angle of 0, stressing is (1,0,0) and shifting is (0,-1,0). Both lie in
			// the XY plane at right angles, so their cross product lies along the Z axis.
			ItGeVector3d vNormal = vShifting.crossProduct(vStressing);

			ItGeometryCache.setNormal(floor, vNormal);
			return vNormal;
		}

		public static ItGeVector3d shiftingDirection(this Floor floor, bool ignoreCache = false)
		{
			ignoreCache |= DbgModesContainer.Instance().GeometryCacheOff;
			if (ignoreCache == false)
			{
				var cachedShifting = ItGeometryCache.getShiftingDirection(floor);
				if (cachedShifting != null)
					return cachedShifting;
			}

			// Shifting is the span direction turned a quarter turn clockwise in plan: a span angle
			// of π/2 gives angle 0 and the vector (1,0,0).
			var angle = (floor.SpanDirectionAngle - Math.PI / 2);
			var vShifting = new ItGeVector3d(Math.Cos(angle), Math.Sin(angle), 0);
			ItGeometryCache.setShiftingDirection(floor, vShifting);
			return vShifting;
		}

		public static ItGeVector3d stressingDirection(this Floor floor, bool ignoreCache = false)
		{
			ignoreCache |= DbgModesContainer.Instance().GeometryCacheOff;
			if (ignoreCache == false)
			{
				var cachedStressing = ItGeometryCache.getStressingDirection(floor);
				if (cachedStressing != null)
					return cachedStressing;
			}

			// Stressing is the unit vector along the span direction and has no Z component.
			ItGeVector3d vStressing = new ItGeVector3d(Math.Cos(floor.SpanDirectionAngle), Math.Sin(floor.SpanDirectionAngle), 0);
			ItGeometryCache.setStressingDirection(floor, vStressing);
			return vStressing;
		}

		public static ItGePoint3d origin(this Floor floor, bool ignoreCache = false)
		{
			ignoreCache |= DbgModesContainer.Instance().GeometryCacheOff;
			if (ignoreCache == false)
			{
				var cachedOrigin = ItGeometryCache.getOrigin(floor);
				if (cachedOrigin != null)
					return cachedOrigin;
			}

			ItGeBoundBlock3d bbox = floor.getWorldExtents(ignoreCache);
			// Midpoint of the world box: min (0,0,0) and max (4,2,0.3) give (2,1,0.15).
			var vOrigin = (bbox.minPoint + bbox.maxPoint.asVector()) / 2;
			ItGeometryCache.setOrigin(floor, vOrigin);
			return vOrigin;
		}

		public static ItGeMatrix3d ecs(this Floor floor, bool ignoreCache = false)
		{
			ignoreCache |= DbgModesContainer.Instance().GeometryCacheOff;
			if (ignoreCache == false)
			{
				var cachedEcs = ItGeometryCache.getEcs(floor);
				if (cachedEcs != null)
					return cachedEcs;
			}

			ItGeMatrix3d ecs = new ItGeMatrix3d();
			// Origin, then the shifting, stressing and normal axes are passed in that order; each
			// comes from the cache or from its own method.
			ecs.setCoordSystem(floor.origin(ignoreCache), floor.shiftingDirection(ignoreCache), floor.stressingDirection(ignoreCache), floor.normal(ignoreCache));
			ItGeometryCache.setEcs(floor, ecs);
			return ecs;
		}

		public static ItGeMatrix3d ecsInverse(this Floor floor, bool ignoreCache = false)
		{
			// Maps world coordinates into the floor frame. The inverse itself is not cached and is
			// recomputed on every call.
			ItGeMatrix3d ret = floor.ecs(ignoreCache).inverse();
			return ret;
		}

		public static ItGeBoundBlock3d getLocalExtents(this Floor floor, bool ignoreCache = false)
		{
			return floor.getExtents(false, ignoreCache);
		}

		public static ItGeBoundBlock3d getWorldExtents(this Floor floor, bool ignoreCache = false)
		{
			return floor.getExtents(true, ignoreCache);
		}

		private static ItGeBoundBlock3d getExtents(this Floor floor, bool bWcs, bool ignoreCache = false)
		{
			ignoreCache |= DbgModesContainer.Instance().GeometryCacheOff;
			if (ignoreCache == false)
			{
				ItGeBoundBlock3d cachedExtents = null;
				if (bWcs)
					cachedExtents = ItGeometryCache.getWorldExtents(floor);
				else
					cachedExtents = ItGeometryCache.getLocalExtents(floor);

				if (cachedExtents != null)
					return cachedExtents;
			}

			// If no solid can be obtained, null is returned and nothing is cached.
			var solid = ItSolid.getSolid(floor, Transform.Identity, true);
			if (null == solid)
				return null;

			ItGeMatrix3d GeMInv = null;
			// Local extents need the inverse frame, which reads world extents through origin. The
			// world branch never needs the frame, so the two never call each other in a loop.
			if (!bWcs)
				GeMInv = floor.ecsInverse(ignoreCache);

			ItGeBoundBlock3d targetVolume = null;
			for (int e = 0; e < solid.Edges.Count; e++)
			{
				var points = solid.Edges[e].WorldPoints;

				for (int p = 0; p < points.Count; p++)
				{
					// Each edge point is moved into the floor frame before it extends the box, so
					// local extents follow the span direction rather than the world axes.
					ItGePoint3d pnt = new ItGePoint3d(points[p]);
					if (!bWcs)
						pnt.transformBy(GeMInv);

					// The first point seeds a zero-size box; a solid with no edge points leaves
					// the result null.
					if (null == targetVolume)
					{
						targetVolume = new ItGeBoundBlock3d();
						targetVolume.set(pnt, pnt, true);
					}
					else
					{
						targetVolume.extend(pnt);
					}
				}
			}

			if (bWcs)
				ItGeometryCache.setWorldExtents(floor, targetVolume);
			else
				ItGeometryCache.setLocalExtents(floor, targetVolume);

			return targetVolume;
		}

		/// <summary>
		/// Returns layer positions, which callers compare with a layer index.
		/// </summary>
		private static List<int> GetIndexesOfMembraneLayers(CompoundStructure structure)
		{
			var ret = new List<int>();
			if (structure == null)
				return ret;

			var layers = structure.GetLayers().ToList();
			for (int i = 0; i < layers.Count; i++)
			{
				if (layers[i].Function == MaterialFunctionAssignment.Membrane)
					ret.Add(i);
			}

			return ret;
		}

		public static double heightLoadBearingLayer(this Floor floor, out int loadBearingLayerIndex)
		{
			loadBearingLayerIndex = -1;
			var floorTyp = floor.FloorType;
			if (null != floorTyp)
			{
				var structure = floorTyp.GetCompoundStructure();
				if (null != structure)
				{
					// StructuralMaterialIndex is negative when there is no structural layer; then
					// 0 is returned with index -1.
					int iLayerIndex = structure.StructuralMaterialIndex;
					if (iLayerIndex >= 0)
					{
						var layerList = structure.GetLayers();
						var layer = layerList[iLayerIndex];
						loadBearingLayerIndex = iLayerIndex;
						return layer.Width;
					}
				}
			}
			return 0;
		}

		public static double heightLoadBearingLayer(this Floor floor)
		{
			int iIndex;
			return floor.heightLoadBearingLayer(out iIndex);
		}

		public static Part partLoadBearingLayer(this Floor floor)
		{
			int iLayer;
			// Only the layer index is used here. A negative index posts a failure for the floor
			// and gives null.
			floor.heightLoadBearingLayer(out iLayer);
			if (iLayer < 0)
			{
				ItFailures.PostFailure(ItFailures.NoStructuralLayerFailure, floor.Id);
				return null;
			}

			FloorType floorTyp = floor.FloorType;
			int layerIndex = iLayer;
			if (null != floorTyp)
			{
				var structure = floorTyp.GetCompoundStructure();
				List<int> membraness = GetIndexesOfMembraneLayers(structure);
				// Each membrane layer ahead of the structural one lowers the index by one. With
				// layers [finish, membrane, structure] and structural index 2, the part index
				// becomes 1.
				foreach (var item in membraness)
				{
					if (item < iLayer)
						layerIndex--;
				}
			}

			var parts = PartUtils.GetAssociatedParts(floor.Document, floor.Id, true, false).Select(floor.Document.GetElement).OfType<Part>();
			var zOrdered = parts.Select(p => Tuple.Create(p, p.get_BoundingBox(null).Max.Z)).ToList();

			// If there are not more parts than the index, null is returned.
			if (zOrdered.Count > layerIndex)
			{
				// Parts are sorted by the top of their bounding boxes, highest first, so the index
				// counts parts from the top down.
				zOrdered.Sort((t1, t2) =>
				{
					return t2.Item2.CompareTo(t1.Item2);
				});

				return zOrdered[layerIndex].Item1;
			}

			return null;
		}

		public static ItBase createExtendedDataPart(this Floor floor)
		{
			// The extended data loaded with ItBase.guid must implement IItBaseMain. Otherwise, and
			// also when nothing is loaded, the method returns null.
			if (floor.load<ItBase>(ItBase.guid, false) is IItBaseMain itBase)
			{
				var i = itBase.createExtendedDataElement();
				return i;
			}
			return null;
		}


		public static ItBase createExtendedDataFeld(this Floor floor)
		{
			if (floor.load<ItBase>(ItBase.guid, false) is IItBaseMain itBase)
			{
				var i = itBase.createExtendedDataField();
				return i;
			}
			return null;
		}


		public static ItBase createExtendedDataAssembly(this Floor floor)
		{
			if (floor.load<ItBase>(ItBase.guid, false) is IItBaseMain itBase)
			{
				var i = itBase.createExtendedDataAssembly();
				return i;
			}
			return null;
		}
		
		
		public static List<Element> getFamilyInstances(this Floor floor)
		{
			Autodesk.Revit.DB.ElementClassFilter filter = new Autodesk.Revit.DB.ElementClassFilter(typeof(Autodesk.Revit.DB.FamilyInstance));
			Autodesk.Revit.DB.FilteredElementCollector elementCollector = new Autodesk.Revit.DB.FilteredElementCollector(floor.Document);
			// Every family instance in the document is fetched and filtered in memory by host, so
			// the cost grows with the document rather than with the floor.
			var records = elementCollector.WherePasses(filter).ToElements();
			var ret = new List<Element>();
			foreach (var item in records)
			{
				var fi = item as Autodesk.Revit.DB.FamilyInstance;
				if (fi != null && fi.Host != null && fi.Host.Id == floor.Id)
				{
					ret.Add(item);
				}
			}

			return ret;
		}
		
		
		public static bool getTopRebarCover(this Floor floor, out double dCover)
		{
			// workaround because of failure of Floor.TopRebarCover; no access to RebarCoverType
			return floor.getRebarCover(BuiltInParameter.CLEAR_COVER_TOP, out dCover);
		}

		public static bool setTopRebarCover(this Floor floor, double dCover)
		{
			// workaround because of failure of Floor.TopRebarCover; no access to RebarCoverType
			return floor.setRebarCover(BuiltInParameter.CLEAR_COVER_TOP, dCover);
		}


		public static bool getBottomRebarCover(this Floor floor, out double dCover)
		{
			// workaround because of failure of Floor.TopRebarCover; no access to RebarCoverType
			return floor.getRebarCover(BuiltInParameter.CLEAR_COVER_BOTTOM, out dCover);
		}

		public static bool setBottomRebarCover(this Floor floor, double dCover)
		{
			// workaround because of failure of Floor.TopRebarCover; no access to RebarCoverType
			return floor.setRebarCover(BuiltInParameter.CLEAR_COVER_BOTTOM, dCover);
		}


		public static bool getOtherRebarCover(this Floor floor, out double dCover)
		{
			// workaround because of failure of Floor.TopRebarCover; no access to RebarCoverType
			return floor.getRebarCover(BuiltInParameter.CLEAR_COVER_OTHER, out dCover);
		}

		public static bool setOtherRebarCover(this Floor floor, double dCover)
		{
			// workaround because of failure of Floor.TopRebarCover; no access to RebarCoverType
			return floor.setRebarCover(BuiltInParameter.CLEAR_COVER_OTHER, dCover);
		}


		public static bool getRebarCovers(this Floor floor, Jalranix.ZALRERIO.Reinforcement.ItRebarCover covers)
		{
			// Bottom goes to dIntCover and top to dExtCover. Because &= does not short-circuit,
			// all three covers are read, and the result is true only when each read succeeded.
			bool b = floor.getBottomRebarCover(out covers.dIntCover);
			b &= floor.getTopRebarCover(out covers.dExtCover);
			b &= floor.getOtherRebarCover(out covers.dOtherCover);
			return b;
		}

		public static bool setRebarCovers(this Floor floor, double dBottomCover, double dTopCover, double dOtherCover)
		{
			// The && chain stops at the first failed set, leaving later covers unchanged; earlier
			// successful sets are not undone.
			return floor.setBottomRebarCover(dBottomCover) && floor.setTopRebarCover(dTopCover) && floor.setOtherRebarCover(dOtherCover);
		}

		public static double structuralLayerWidth(this Floor floor)
		{
			var floorTyp = floor.FloorType;
			if (floorTyp.isNull())
				return -1;

			var structure = floorTyp.GetCompoundStructure();
			// Unlike heightLoadBearingLayer, a missing floor type, compound structure or
			// structural layer gives -1 here instead of 0.
			int iLayerIndex = structure.isNotNull() ? structure.StructuralMaterialIndex : -1;
			if (iLayerIndex < 0)
				return -1;

			var layers = structure.GetLayers();
			var firstStruct = layers[iLayerIndex];
			return firstStruct.Width;
		}

		public static bool isStructural(this Floor floor)
		{
			if (floor == null)
				return false;

			// The integer parameter is 1 for a structural floor; any other value counts as not
			// structural.
			var res = floor.get_Parameter(BuiltInParameter.FLOOR_PARAM_IS_STRUCTURAL).AsInteger() == 1;
			return res;
		}
	}
}
