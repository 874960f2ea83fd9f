/*
 * Places lifter family instances on a precast slab part. The constructor reads lifter settings
 * from the product's Element/Lifters config node, or fixed defaults, and getGeometry then captures
 * the part transform, solid, local extents and top contours. create depends on that state and
 * returns Failed when the geometry step left the transform or contour unset. It shrinks the
 * largest top contour by the edge distances and tests the four corners of its bounding box.
 * placeLifters drops a vertical ray from each accepted corner to find a near-horizontal host face,
 * saves data linking the instance to the part, and runs a weight check that posts a failure when
 * more than four lifters are needed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

using Jalranix.ZALRERIO.Config;
using Jalranix.ZALRERIO.Geometry;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Jalranix.ZALRERIO.Events;

namespace Jalranix.ZALRERIO.PrecastSlab
{
	/// <summary>
	/// Data saved on each placed lifter instance, tagged with XDataType.Lifter.
	/// </summary>
	[DataContract]
	public class ItLifterSlabData : ItGenericObjectData
	{
		public ItLifterSlabData() : base()
		{
		}
		public override XDataType getXDataType()
		{
			return XDataType.Lifter;
		}
	}
	/// <summary>
	/// Lifter implementation for the Slab Product.
	/// </summary>
	public class ItLiftersSlab : ItLifters
	{
		private const string _nodeElementLifters = "Element/Lifters";
		private const string _famName = "Lifter";
		private const string _famType = "6000-2.5-0120";
		protected readonly Document m_doc;
		protected readonly RevitElement<Part> m_part;
		protected readonly ItSlabAssembly m_elementData;

		/// <summary>
		/// Part-to-world transform, set back to null when no solid is found, which makes create
		/// return Failed.
		/// </summary>
		private ItGeMatrix3d m_ecsToWcs;
		private List<ItGePolyline2d> m_contourTop;
		/// <summary>
		/// Hole contours seen from the top; corners on a hole edge are accepted and corners inside
		/// a hole are rejected.
		/// </summary>
		private List<ItGePolyline2d> m_contourHolesTop;

		/// <summary>
		/// Edge distances along the Y extent (length) and X extent (across); when
		/// m_distancesInPercent is true they are percentages that getGeometry turns into lengths.
		/// </summary>
		private double m_minDinstanceInLength = ItBaseExtensions.MeterToFeet(0.2);
		private double m_minDistanceInCross = ItBaseExtensions.MeterToFeet(0.5);
		/// <summary>
		/// Weight one lifter may carry; checkWeightValidity divides the part weight by it to count
		/// the lifters needed.
		/// </summary>
		private double m_maxWeightPerLifter;
		private bool m_distancesInPercent = true;
		private string m_familyName;
		private string m_familyType;
		private ItSolid m_solid;
		/// <summary>
		/// NaN until getGeometry fills them from the part's local extents.
		/// </summary>
		private double m_minX = double.NaN;
		private double m_maxX = double.NaN;
		private double m_minY = double.NaN;
		private double m_maxY = double.NaN;
		private double m_minZ = double.NaN;
		private double m_maxZ = double.NaN;

		public ItLiftersSlab(Part part, ItSlabAssembly elemData)
		{
			if (part == null)
			{
				return;
			}
			m_doc = part.Document;
			m_part = part;
			m_elementData = elemData;
			var cfg = new ItConfig(m_doc);
			ItXmlConfig xmlCfg = cfg.GetOrCreate();
			ItCfgNode? nodeLifter = xmlCfg.rootNode[ItConfig.getBasePathForProduct(m_part.productType()) + ItConfig.formatConfigNodePath("Element", "Lifters")];
			getLifterData(nodeLifter);
			getGeometry();
		}

		/// <summary>
		/// With no config node, fixed defaults apply: 4000 per lifter, 25 percent along the length,
		/// 7 percent across, and the built-in family name and type. With a node, each missing child
		/// falls back on its own, and a missing edge distance becomes 0.
		/// </summary>
		private void getLifterData(ItCfgNode? nodeLifter)
		{
			if (nodeLifter == null)
			{
				m_maxWeightPerLifter = 4000;
				m_minDinstanceInLength = 25 / 100d;
				m_minDistanceInCross = 7 / 100d;
				m_distancesInPercent = true;
				m_familyName = _famName;
				m_familyType = _famType;
				return;
			}

			ItCfgNode? node = nodeLifter["MaxWeightPerLifter"];
			m_maxWeightPerLifter = node.isNotNull() ? node.value.asDoubleCfg() : 4000;

			node = nodeLifter["MinDistanceLifterEdgeLength"];
			m_minDinstanceInLength = node.isNotNull() ? node.value.asDoubleCfg() : 0;

			node = nodeLifter["MinDistanceLifterEdgeAcross"];
			m_minDistanceInCross = node.isNotNull() ? node.value.asDoubleCfg() : 0;

			node = nodeLifter["MinDistanceInPercent"];
			m_distancesInPercent = node.isNotNull() ? node.value.asBool() : true;

			node = nodeLifter[ItConfig.formatConfigNodePath("Lifters", "FamilyName")];
			m_familyName = node.isNotNull() ? node.value : _famName;

			node = nodeLifter[ItConfig.formatConfigNodePath("Lifters", "FamilyType")];
			m_familyType = node.isNotNull() ? node.value : _famType;

			// An empty family type falls back to the family name.
			if (string.IsNullOrEmpty(m_familyType))
			{
				m_familyType = m_familyName;
			}
		}

		private void getGeometry()
		{
			m_ecsToWcs = m_part.ecs(true);
			m_solid = ItSolid.getSolid(m_part, m_ecsToWcs);
			if (m_solid == null)
			{
				m_ecsToWcs = null;
				ItDebug.assert(false, "Failure in: ");
				return;
			}
			ItGeBoundBlock3d block = m_part.getLocalExtents(true);
			m_minX = Math.Min(block.minPoint.x, block.maxPoint.x);
			m_maxX = Math.Max(block.minPoint.x, block.maxPoint.x);
			m_minY = Math.Min(block.minPoint.y, block.maxPoint.y);
			m_maxY = Math.Max(block.minPoint.y, block.maxPoint.y);
			m_minZ = Math.Min(block.minPoint.z, block.maxPoint.z);
			m_maxZ = Math.Max(block.minPoint.z, block.maxPoint.z);
			// Example: a part 20 long in Y and 4 wide in X, with settings 25 and 7, gives a length
			// distance of 5 and a cross distance of 0.28.
			if (m_distancesInPercent)
			{
				m_minDinstanceInLength = (m_maxY - m_minY) * m_minDinstanceInLength / 100;
				m_minDistanceInCross = (m_maxX - m_minX) * m_minDistanceInCross / 100;
			}

			// The top direction is local -Z taken to world; contours are projected along it and
			// returned through the inverse transform.
			ItGeVector3d topDir = (ItGeVector3d.kZAxis * -1).transformBy(m_ecsToWcs);

			List<ItGePolyline2d> contours = m_part.getContours(topDir, true, false, true, m_ecsToWcs.inverse());
			// markHoles flags inner loops, so outer outlines and holes can be split by isHole.
			contours.markHoles();
			m_contourTop = contours.Where(polyline => !polyline.isHole).ToList();
			if (m_contourTop.none())
			{
				ItDebug.assert(false, "the contour of the part as seen from top is null in:");
			}
			m_contourHolesTop = contours.Where(polyline => polyline.isHole).ToList();

			contours = m_part.getContours(-1 * topDir, true, false, true, m_ecsToWcs.inverse());
			contours.markHoles();
			m_contourTop = contours.Where(polyline => !polyline.isHole).ToList();
			m_contourHolesTop = contours.Where(polyline => polyline.isHole).ToList();
		}

		public override Result create()
		{
			var result = Result.Success;
			// A blank family name means no lifters are configured: nothing is placed and Success
			// is returned.
			if (string.IsNullOrWhiteSpace(m_familyName))
			{
				return result;
			}
			if (m_ecsToWcs == null || m_contourTop == null)
			{
				return Result.Failed;
			}
			FamilySymbol? symbol = getFamilySymbol();
			if (symbol == null)
			{
				ItDebug.assert(false, "ItLiftersSlab::getFamilySymbol() failed");
				return Result.Failed;
			}
			Floor floor = m_part.getFloor();
			ItGeVector3d stressingDirection = floor.stressingDirection().normalize();
			ItGeVector3d worldstressingDirection = stressingDirection.transformBy(m_ecsToWcs.inverse());
			// The largest-area outer contour is taken as the slab outline for the corner
			// positions.
			var mainContourTop = new ItGePolyline2d(m_contourTop.OrderByDescending(a => a.area).FirstOrDefault());
			mainContourTop.removeCollinearPoints();
			// A multi-contour or non-rectangular outline sets the result to Skipped, but placement
			// continues.
			result = checkContourValidity(mainContourTop);
			// Moves the outline's edges by minus the length distance twice and minus the cross
			// distance twice, relative to the stressing direction in part coordinates, so the
			// corners respect the configured edge distances.
			_ = mainContourTop.move(-m_minDinstanceInLength, -m_minDinstanceInLength, -m_minDistanceInCross, -m_minDistanceInCross, worldstressingDirection);
			ItGeBoundBlock3d block = mainContourTop.getBoundBlock(true, false);
			var positions = new List<ItGePoint3d>();
			Result res = Result.Success;
			// The four bounding-box corners are the candidate positions; the Result flags are
			// ORed, so any skipped corner shows up in res.
			res |= addVirtualLifterPosition(new ItGePoint2d(block.minPoint.x, block.minPoint.y), mainContourTop, positions);
			res |= addVirtualLifterPosition(new ItGePoint2d(block.maxPoint.x, block.maxPoint.y), mainContourTop, positions);
			res |= addVirtualLifterPosition(new ItGePoint2d(block.minPoint.x, block.maxPoint.y), mainContourTop, positions);
			res |= addVirtualLifterPosition(new ItGePoint2d(block.maxPoint.x, block.minPoint.y), mainContourTop, positions);
			if (res.HasFlag(Result.Skipped))
			{
				result = Result.Skipped;
			}

			res = placeLifters(positions, symbol);
			if (res != Result.Success)
			{
				result = res;
			}
			return result;
		}
		/// <summary>
		/// Example: a weight of 9000 with 4000 per lifter floors to 2, and the non-zero remainder
		/// raises it to 3; a weight of 17000 gives 5 and posts the failure.
		/// </summary>
		private void checkWeightValidity()
		{
			double weight = m_part.approximateDensity() * m_part.volumeInFeet();
			int numLifters = (int)Math.Floor(weight / m_maxWeightPerLifter);
			if ((weight % m_maxWeightPerLifter).Ne(0, .001))
			{
				numLifters++;
			}
			if (numLifters > 4)
			{
				ItFailures.PostFailure(ItFailures.WeightSupportsMoreThan4Lifters, m_part.Id);
			}
		}
		/// <summary>
		/// Success only for a single outer contour with four curves forming a rectangle; anything
		/// else returns Skipped.
		/// </summary>
		private Result checkContourValidity(ItGePolyline2d mainContourTop)
		{
			// Check contour validity
			if (m_contourTop.Count > 1)
			{
				return Result.Skipped;
			}
			if (mainContourTop.numCurves != 4)
			{
				return Result.Skipped;
			}
			bool isRect = mainContourTop.isRectangular();
			if (!isRect)
			{
				return Result.Skipped;
			}
			return Result.Success;
		}

		/// <summary>
		/// The positions and the X axis direction are transformed from part coordinates by
		/// m_ecsToWcs before placing; with no positions the method returns early and the weight
		/// check is not run.
		/// </summary>
		private Result placeLifters(List<ItGePoint3d> positions, FamilySymbol symbol)
		{
			var result = Result.Success;
			if (positions.none())
			{
				return result;
			}
			_ = positions.transformBy(m_ecsToWcs);
			ItGeVector3d direction = ItGeVector3d.kXAxis;
			_ = direction.transformBy(m_ecsToWcs);
			foreach (ItGePoint3d position in positions)
			{
				Result res = placeLifters(symbol, position, direction);
				if (res != Result.Success)
				{
					result = res;
				}
			}
			checkWeightValidity();
			return result;
		}

		/// <summary>
		/// A corner is kept when it lies on a hole edge, or on the outline while not inside any
		/// hole (isInside returns an index, or -1 when outside). Kept points take the part's top Z,
		/// m_maxZ.
		/// </summary>
		private Result addVirtualLifterPosition(ItGePoint2d virtualPos, ItGePolyline2d mainContourTop, List<ItGePoint3d> positions)
		{
			var result = Result.Success;
			var point3d = new ItGePoint3d(virtualPos.x, virtualPos.y, mainContourTop.origin.z);
			bool isOnWell = m_contourHolesTop.isOn(point3d);
			bool isInsideWell = m_contourHolesTop.isInside(point3d, false) > -1;
			bool isOnFloor = mainContourTop.isOn(point3d);
			if (isOnWell || (isOnFloor && !isInsideWell))
			{
				positions.Add(new ItGePoint3d(virtualPos.x, virtualPos.y, m_maxZ));
			}
			else
			{
				result = Result.Skipped;
			}
			return result;
		}

		/// <summary>
		/// A downward ray starts 0.01 above the point. Among its hits on faces whose normal is
		/// within about 26° of vertical (absolute dot product at least 0.9), the nearest becomes
		/// the host face; with no hit the result is Skipped.
		/// </summary>
		private Result placeLifters(FamilySymbol symbol, ItGePoint3d point3d, ItGeVector3d direction)
		{
			ItSolid solid = m_part.getSolid(false, null);
			List<ItGePolyline2d> solidFaces = solid.asPolyList(m_doc);

			ItGeVector3d worldZAxis = ItGeVector3d.kZAxis;
			ItGePoint3d origin = point3d + worldZAxis * 0.01;
			var line = new ItGeLine3d(origin, -worldZAxis);
			if (!line.intersectWith(solidFaces, out List<Tuple<ItGePoint3d, ItGePolyline2d>>? results))
			{
				return Result.Skipped;
			}
			double minDistance = double.MaxValue;
			var suitableItems = new List<Tuple<ItGePoint3d, ItGePolyline2d>>();
			foreach (Tuple<ItGePoint3d, ItGePolyline2d> item in results)
			{
				double distance = Math.Abs((item.Item1 - origin).length());

				if (distance.Lt(minDistance))
				{
					Reference reference = Reference.ParseFromStableRepresentation(m_doc, item.Item2.reference);
					if (reference == null)
					{
						continue;
					}
					if (m_part.Element.GetGeometryObjectFromReference(reference) is not PlanarFace face)
					{
						continue;
					}
					// Check angle with vertical
					double angle = Math.Abs(face.ComputeNormal(UV.Zero).DotProduct(worldZAxis));
					if (angle.Lt(0.9))
					{
						continue;
					}
					// A nearer hit clears the farther ones already stored, so the first stored
					// entry is the closest.
					if (suitableItems.Any())
					{
						double distanceFirstItem = Math.Abs((suitableItems.First().Item1 - origin).length());
						if (distanceFirstItem.Gt(distance))
						{
							suitableItems.Clear();
						}
					}
					suitableItems.Add(item);
					minDistance = distance;
				}
			}
			if (suitableItems.none())
			{
				ItDebug.assert(false, "No suitable ReferenceWithContext found in 'ItLiftersWand.placeLifters'!");
				return Result.Failed;
			}
			Tuple<ItGePoint3d, ItGePolyline2d> suitableItem = suitableItems.FirstOrDefault();
			if (suitableItem == null)
			{
				ItDebug.assert(false, "No suitable ReferenceWithContext found in:");
				return Result.Failed;
			}
			Reference suitableReference = Reference.ParseFromStableRepresentation(m_doc, suitableItem.Item2.reference);
			FamilyInstance pierLifters = m_doc.createNewFamilyInstance(
				suitableReference, point3d, direction, symbol, m_part.Id);
			pierLifters.setPrecastElementType(PrecastElementType.LifterBracing);
			pierLifters.setShellType(m_part);
			pierLifters.setMountingPartSide();

			// insertPoint is stored in part coordinates, and uniqueOwner ties the lifter to the
			// part's UniqueId.
			var itData = new ItLifterSlabData
			{
				hostMayNotBeNull = true,
				isIdatCreated = true,
				resetWithPart = true,
				insertPoint = point3d.transformBy(m_part.ecsInverse()),
				uniqueOwner = m_part.UniqueId
			};

			pierLifters.save(itData, ItBase.guid);

			if (pierLifters != null)
			{
				// Raises the internal lifter-bracing-created event with the new instance id.
				SplitIntEvents.OnInternalLifterBracingCreated(pierLifters.Id);
			}

			return Result.Success;
		}

		/// <summary>
		/// Looks up the symbol by product type in the Connections group with load behaviour
		/// CreateIfNourExists, and may return null.
		/// </summary>
		private FamilySymbol? getFamilySymbol()
		{
			var symbol = m_doc.getSymbol(m_part.productType(), FamilyGroup.Connections, m_familyName, m_familyType,
				LoadBehaviour.CreateIfNourExists);

			return symbol;
		}
	}
}
