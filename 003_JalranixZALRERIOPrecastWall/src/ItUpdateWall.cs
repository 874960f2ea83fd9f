using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Design.Serialization;
using System.Data.SqlTypes;
using System.Xml;
using System.Xml.Serialization;
using Jalranix.ZALRERIO;
using Jalranix.ZALRERIO.Exceptions;
using Jalranix.ZALRERIO.FailureHandlers;
using Jalranix.ZALRERIO.Geometry;
using Jalranix.ZALRERIO.Reinforcement;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.DB.Structure;
using static Jalranix.ZALRERIO.Reinforcement.ItReinfType;
using static Jalranix.ZALRERIO.ItReinforcement;
using RevitApp = Autodesk.Revit.ApplicationServices.Application;
using RevitView = Autodesk.Revit.DB.View;


namespace Jalranix.ZALRERIO.PrecastWall
{
	////////////////////////////////////////////////////////////////////////////////
	public class ItUpdateWall : ItUpdateWallBase
	{
		// --------------------------------------------------------------------------
		public ItUpdateWall(Document doc, ProductType productType) : base(doc, productType)
		{
		}
	}

	////////////////////////////////////////////////////////////////////////////////
	public class ItUpdateWallBase : ItUpdate
	{
		// --------------------------------------------------------------------------
		public ItUpdateWallBase(Document doc, ProductType productType) : base(doc, productType)
		{
		}
	}

	////////////////////////////////////////////////////////////////////////////////
	public class ItUpdateWallField : ItUpdateWallBase
	{

		// --------------------------------------------------------------------------
		public ItUpdateWallField(Document doc, ProductType productType) : base(doc, productType)
		{
		}
	}

	////////////////////////////////////////////////////////////////////////////////
	public class ItUpdateWallFieldLF : ItUpdateWallField
	{
		/// <summary>
		/// The field recursion passes element nodes to this updater, so it must be set before any
		/// field method runs. It is a separate property from the one on ItUpdateWallLF.
		/// </summary>
		protected ItUpdateWallPartLF	updateWallPartLF		{ get; set; }

		// --------------------------------------------------------------------------
		public ItUpdateWallFieldLF(Document doc, ProductType productType) : base(doc, productType)
		{
		}

		// --------------------------------------------------------------------------
		// Create gaps between neighbouring elements of this wall part.
		public ItUpdate.Result createGaps(ItElemInfo elemInfo, ItToDoWallLF todo)
		{
			// Result is combined with |=, so the returned value holds every status bit that any
			// child reported. For example, children returning A and B give A|B. With no children
			// the result stays 0.
			Result result = 0;

			// recursive search through elemInfo
			foreach (ItElemInfo levelItem in elemInfo.children)
			{
				// A field can contain other fields, so field nodes recurse and element nodes are
				// handed to the part updater. Children of any other type are skipped.
				if (levelItem.data is ItWallFieldLF)
				{
					result |= createGaps(levelItem, todo);
					continue;
				}

				if (levelItem.data is ItWallElementLF)
				{
					result |= updateWallPartLF.createGaps(levelItem, todo);
					continue;
				}
			}

			return result;
		}

		// --------------------------------------------------------------------------
		// searches for identical start and end points of neighbours. These coordinates will be stored for later use in Wall Division
		public ItUpdate.Result searchForOverlappingEdges(ItElemInfo elemInfo, ItToDoWallLF todo)
		{
			Result result = 0;

			// recursive search through elemInfo
			foreach (ItElemInfo levelItem in elemInfo.children)
			{
				// Same walk as createGaps: nested fields recurse and wall elements go to the part
				// updater.
				if (levelItem.data is ItWallFieldLF)
				{
					result |= searchForOverlappingEdges(levelItem, todo);
					continue;
				}

				if (levelItem.data is ItWallElementLF)
				{
					result |= updateWallPartLF.searchForOverlappingEdges(levelItem, todo);
					continue;
				}
			}

			return result;
		}

		// --------------------------------------------------------------------------
		public ItUpdate.Result createReinforcement(ItElemInfo elemInfo, ItToDoWallLF todo)
		{
			Result result = 0;

			// recursive search through elemInfo
			foreach (ItElemInfo levelItem in elemInfo.children)
			{
				// Same field and element dispatch as the other passes, so reinforcement is created
				// for elements at any depth of nested fields.
				if (levelItem.data is ItWallFieldLF)
				{
					result |= createReinforcement(levelItem, todo);
					continue;
				}

				if (levelItem.data is ItWallElementLF)
				{
					result |= updateWallPartLF.createReinforcement(levelItem, todo);
					continue;
				}
			}

			return result;
		}

		// --------------------------------------------------------------------------
		public ItUpdate.Result updateReinforcement(ItElemInfo elemInfo, ItToDoWallLF todo)
		{
			Result result = 0;

			// recursive search through elemInfo
			foreach (ItElemInfo levelItem in elemInfo.children)
			{
				if (levelItem.data is ItWallFieldLF)
				{
					// Before recursing, existing rebars of the Main and Default reinforcement
					// types are removed from the field element, so the update below rebuilds them
					// instead of adding a second set.
					ItReinfType.deleteRebars(base.doc, (RevitElement<Element>)levelItem.elem, ReinforcementType.Main, ReinforcementType.Default, true);
					result |= updateReinforcement(levelItem, todo);
					continue;
				}

				if (levelItem.data is ItWallElementLF)
				{
					result |= updateWallPartLF.updateReinforcement(levelItem, todo);
					continue;
				}
			}

			return result;
		}


		// --------------------------------------------------------------------------
		// Update new (add) elements (Levels, Panels) in the elemInfo, recursive search through elemInfo.
		public ItUpdate.Result updateNewElement(ItElemInfo elemInfo, ItToDoWallLF todo)
		{
			Result result = 0;

			// recursive search through elemInfo
			foreach (ItElemInfo levelItem in elemInfo.children)
			{
				if (levelItem.data is ItWallFieldLF)
				{
					// Only nodes that are fields or wall elements are visited, and a node's status
					// does not decide whether it is visited.
					result |= updateNewElement(levelItem, todo);
					continue;
				}

				if (levelItem.data is ItWallElementLF)
				{
					result |= updateWallPartLF.updateNewElement(levelItem, todo);
					continue;
				}
			}

			return result;
		}

		// --------------------------------------------------------------------------
		// Update modified (add) elements (Levels, Panels) in the elemInfo, recursive search through elemInfo.
		public ItUpdate.Result updateModifiedElement(ItElemInfo elemInfo, ItToDo todo)
		{
			Result result = 0;
			bool bModified = elemInfo.status.HasFlag(ElementStatus.Modified);

			// recursive search through elemInfo
			foreach (ItElemInfo levelItem in elemInfo.children)
			{
				if (levelItem.data is ItWallFieldLF)
				{
					result |= updateModifiedElement(levelItem, todo);
					continue;
				}

				if (levelItem.data is ItWallElementLF)
				{
					result |= updateWallPartLF.updateModifiedElement(levelItem, todo);
					continue;
				}
			}

			return result;
		}

		// --------------------------------------------------------------------------
		public ItUpdate.Result determineNeighbours(ItElemInfo elemInfo, ItToDoWallLF todo)
		{
			Result result = 0;

			// recursive search through elemInfo
			foreach (ItElemInfo levelItem in elemInfo.children)
			{
				if (levelItem.data is ItWallFieldLF)
				{
					result |= determineNeighbours(levelItem, todo);
					continue;
				}

				if (levelItem.data is ItWallElementLF)
				{
					result |= updateWallPartLF.determineNeighbours(levelItem, todo);
					continue;
				}
			}

			return result;
		}

	}

	////////////////////////////////////////////////////////////////////////////////
	public class ItUpdateWallFieldML : ItUpdateWallFieldLF
	{
		// --------------------------------------------------------------------------
		public ItUpdateWallFieldML(Document doc, ProductType productType) : base(doc, productType)
		{
		}
	}

	////////////////////////////////////////////////////////////////////////////////
	public class ItUpdateWallLF : ItUpdateWall
	{
		// --------------------------------------------------------------------------
		protected ItUpdateWallFieldLF	updateWallFieldLF		{ get; set; }
		/// <summary>
		/// A separate reference from the one held by updateWallFieldLF. The wall-level passes use
		/// it for element nodes that sit directly under the root.
		/// </summary>
		protected ItUpdateWallPartLF	updateWallPartLF		{ get; set; }

		protected ConnectionPriority	connectionTypeStart		{ get; set; }
		protected ConnectionPriority	connectionTypeEnd		{ get; set; }

		/// <summary>
		/// Backing fields that getGaps fills through out parameters in createGaps. They stay 0
		/// until createGaps runs.
		/// </summary>
		private double					m_dGapInHeight;
		private double					m_dGapInWidth;

		protected List<ElementId>		createdParts			{ get; set; }

		protected double				gapInHeight				{ get { return m_dGapInHeight; } }
		protected double				gapInWidth				{ get { return m_dGapInWidth; } }

		// --------------------------------------------------------------------------
		public ItUpdateWallLF(Document doc, ProductType productType) : base(doc, productType)
		{
		}

		// --------------------------------------------------------------------------
		public ItUpdate.Result createGaps(ItToDo todo)
		{
			Result result = 0;

			ItToDoWallLF itToDoWallLF = todo as ItToDoWallLF;
			if (itToDoWallLF == null)
				return Result.StatusBadArgument;

			using (ItTransaction transaction = ItTransactionManager.Instance.start(todo.doc, RalraNia.Localisation.Localise("ZALRERIO Create Gaps")))
			{
				try
				{
					getGaps(out m_dGapInHeight, out m_dGapInWidth);

					itToDoWallLF.gapInHeight	= gapInHeight;
					itToDoWallLF.gapInWidth		= gapInWidth;

					// Only the root's direct children are checked here. Deeper levels are reached
					// through the field updater's recursion.
					foreach (ItElemInfo levelItem in todo.elemInfo.children)
					{
						if (levelItem.data is ItWallFieldLF)
							result |= updateWallFieldLF.createGaps(levelItem, itToDoWallLF);

						else if (levelItem.data is ItWallElementLF)
							result |= updateWallPartLF.createGaps(levelItem, itToDoWallLF);
					 }

					// Regenerating before commit brings the model geometry up to date with the
					// gaps inside the same transaction.
					doc.Regenerate();

					transaction.commit();
				}
				catch (Exception ex)
				{
					ex.unused();
					transaction.rollback();
					throw;
				}

				// A commit that ends in another status without throwing replaces the combined
				// result with StatusFail, and any status bits collected so far are dropped.
				if (transaction.Status != ItTransactionStatus.Committed)
					result = ItUpdate.Result.StatusFail;
			}

			return result;
		}

		// --------------------------------------------------------------------------
		protected void determineWallConnection(Wall wall, List<KeyValuePair<ItGeLineSeg3d, bool>> arrayNeighborLines)
		{
			// The helper starts from the currently stored connection types and uses gapInWidth. If
			// createGaps has not run on this updater, that width is still 0.
			ConnectionHelper connectionHelper = new ConnectionHelper(connectionTypeStart, connectionTypeEnd);
			connectionHelper.determineWallConnection(wall, gapInWidth, arrayNeighborLines);
			connectionTypeStart	= connectionHelper.ConnectionTypeStart;
			connectionTypeEnd	= connectionHelper.ConnectionTypeEnd;
		}

		// --------------------------------------------------------------------------
		// searches for identical start and end points of neighbours. These coordinates will be stored for later use in Wall Division
		public ItUpdate.Result searchForOverlappingEdges(ItToDo todo)
		{
			Result result = 0;

			ItToDoWallLF itToDoWallLF = todo as ItToDoWallLF;
			if (itToDoWallLF == null)
				return Result.StatusBadArgument;


			using (ItTransaction transaction = ItTransactionManager.Instance.start(todo.doc, RalraNia.Localisation.Localise("ZALRERIO Find Common Edges")))
			{
				try
				{
					// The connection pairs are rebuilt before the children are walked, so the edge
					// search sees the current list for this wall.
					setConnectionList(itToDoWallLF);

					foreach (ItElemInfo levelItem in todo.elemInfo.children)
					{
						if (levelItem.data is ItWallFieldLF)
							result |= updateWallFieldLF.searchForOverlappingEdges(levelItem, itToDoWallLF);

						else if (levelItem.data is ItWallElementLF)
							result |= updateWallPartLF.searchForOverlappingEdges(levelItem, itToDoWallLF);
					}

					transaction.commit();
				}
				catch (Exception ex)
				{
					ex.unused();
					transaction.rollback();
					throw;
				}

				if (transaction.Status != ItTransactionStatus.Committed)
					result = ItUpdate.Result.StatusFail;
			}

			return result;
		}

		// --------------------------------------------------------------------------
		// Reinforcement related updates.

		// --------------------------------------------------------------------------
		// Create the main reinforcement.
		public ItUpdate.Result createReinforcement(ItToDo todo)
		{
			Result result = 0;

			ItToDoWallLF itToDoWallLF = todo as ItToDoWallLF;
			if (itToDoWallLF == null)
				return Result.StatusBadArgument;

			// The handler passed to start is attached to this reinforcement transaction, and the
			// update pass attaches a different one.
			using (ItTransaction transaction = ItTransactionManager.Instance.start(todo.doc, RalraNia.Localisation.Localise("ZALRERIO Create Wall Reinforcement")
																							, new InnacurateSketchLineHandler()))
			{
				try
				{
					foreach (ItElemInfo levelItem in todo.elemInfo.children)
					{
						if (levelItem.data is ItWallFieldLF)
							result |= updateWallFieldLF.createReinforcement(levelItem, itToDoWallLF);

						else if (levelItem.data is ItWallElementLF)
							result |= updateWallPartLF.createReinforcement(levelItem, itToDoWallLF);
					}

					transaction.commit();
				}
				catch (Exception ex)
				{
					ex.unused();
					transaction.rollback();
					throw;
				}

				if (transaction.Status != ItTransactionStatus.Committed)
					result = ItUpdate.Result.StatusFail;
			}

			return result;
		}

		// --------------------------------------------------------------------------
		// Update the main reinforcement.
		public ItUpdate.Result updateReinforcement(ItToDo todo)
		{
			Result result = 0;

			ItToDoWallLF itToDoWallLF = todo as ItToDoWallLF;
			if (itToDoWallLF == null)
				return Result.StatusBadArgument;

			// This update runs under the same localised transaction name as creation, but with
			// DuplicateRebarHandler attached.
			using (ItTransaction transaction = ItTransactionManager.Instance.start(todo.doc, RalraNia.Localisation.Localise("ZALRERIO Create Wall Reinforcement"), new DuplicateRebarHandler()))
			{
				try
				{
					foreach (ItElemInfo levelItem in todo.elemInfo.children)
					{
						if (levelItem.data is ItWallFieldLF)
							result |= updateWallFieldLF.updateReinforcement(levelItem, itToDoWallLF);

						else if (levelItem.data is ItWallElementLF)
							result |= updateWallPartLF.updateReinforcement(levelItem, itToDoWallLF);
					}

					transaction.commit();
				}
				catch (Exception ex)
				{
					ex.unused();
					transaction.rollback();
					throw;
				}

				if (transaction.Status != ItTransactionStatus.Committed)
					result = ItUpdate.Result.StatusFail;
			}

			return result;
		}

		// --------------------------------------------------------------------------
		// Update the new element by calling the appropriate methods
		public ItUpdate.Result updateNewElement(ItToDo todo)
		{
			Result result = 0;

			// The geometry cache is reset before the argument check, so it is cleared even when
			// the call returns StatusBadArgument.
			ItGeometryCache.resetCache();			// reset the geometry cache
			ItToDoWallLF itToDoWallLF = todo as ItToDoWallLF;
			if (itToDoWallLF == null)
				return Result.StatusBadArgument;

			// New and modified element updates both attach OutOfHostRebarHandler to their
			// transactions.
			using (ItTransaction transaction = ItTransactionManager.Instance.start(todo.doc, RalraNia.Localisation.Localise("ZALRERIO Update New Wall Parts"), new OutOfHostRebarHandler()))
			{
				try
				{
					bool bIsNotModified = todo.elemInfo.status.HasFlag(ElementStatus.New);

					foreach (ItElemInfo levelItem in todo.elemInfo.children)
					{
						if (levelItem.data is ItWallFieldLF)
							result |= updateWallFieldLF.updateNewElement(levelItem, itToDoWallLF);

						else if (levelItem.data is ItWallElementLF)
							result |= updateWallPartLF.updateNewElement(levelItem, itToDoWallLF);
					}

					// Regenerated before commit, as in createGaps, so the updated parts have
					// current geometry when the transaction closes.
					doc.Regenerate();

					transaction.commit();
				}
				catch (Exception ex)
				{
					ex.unused();
					transaction.rollback();
					throw;
				}

				if (transaction.Status != ItTransactionStatus.Committed)
					result = ItUpdate.Result.StatusFail;
			}

			return result;
		}

		// --------------------------------------------------------------------------
		// Update the modified element by calling the appropriate methods
		public ItUpdate.Result updateModifiedElement(ItToDo todo)
		{
			Result result = 0;
			ItToDoWallLF itToDoWallLF = todo as ItToDoWallLF;
			if (itToDoWallLF == null)
				return Result.StatusBadArgument;

			// Unlike updateNewElement, this pass does not reset the geometry cache and does not
			// regenerate before commit.
			using (ItTransaction transaction = ItTransactionManager.Instance.start(todo.doc, RalraNia.Localisation.Localise("ZALRERIO Update Modified Wall Parts"), new OutOfHostRebarHandler()))
			{
				try
				{
					bool bIsModified = todo.elemInfo.status.HasFlag(ElementStatus.Modified);
					foreach (ItElemInfo levelItem in todo.elemInfo.children)
					{
						if (levelItem.data is ItWallFieldLF)
							result |= updateWallFieldLF.updateModifiedElement(levelItem, itToDoWallLF);

						else if (levelItem.data is ItWallElementLF)
							result |= updateWallPartLF.updateModifiedElement(levelItem, itToDoWallLF);
					}

					transaction.commit();
				}
				catch (Exception ex)
				{
					ex.unused();
					transaction.rollback();
					throw;
				}

				if (transaction.Status != ItTransactionStatus.Committed)
					result = ItUpdate.Result.StatusFail;
			}

			return result;
		}

		// --------------------------------------------------------------------------
		public virtual bool getGaps(out double dPanelGap, out double dGapWidth)
		{
			// The base version reports no gaps: both widths are 0 and it returns false. A derived
			// class can override it to supply real values.
			dPanelGap = 0;
			dGapWidth = 0;
			return false;
		}
		// --------------------------------------------------------------------------
		private void setConnectionList(ItToDoWall todoWall)
		{
			// cannot have custom code here because it is used on loading files, so custom code used in customization dll will not be here
			todoWall.listConnections.Clear();
			if (todoWall.wall == null)
				return;

			// check all intersecting boxes
			ItGeBoundBlock3d extents = todoWall.wall.getLocalExtents();
			// The extents are in the wall's local system, so the corners are widened there and
			// then moved to world coordinates with this matrix.
			ItGeMatrix3d ecsToWcs = todoWall.wall.ecs();

			// dGrowInYZ widens local x and dGrowInX widens local y, and z is not widened. For
			// example, local x from 0 to 10 ft becomes about -1.64 to 11.64 ft, because 0.5 m is
			// about 1.64 ft. Local y grows by about 0.33 ft on each side.
			double dGrowInYZ = ItBaseExtensions.MeterToFeet(0.5);
			double dGrowInX = ItBaseExtensions.MeterToFeet(0.1);

			ItGePoint3d pt1 = new ItGePoint3d(extents.minPoint.x - dGrowInYZ, extents.minPoint.y - dGrowInX, extents.minPoint.z);
			ItGePoint3d pt2 = new ItGePoint3d(extents.maxPoint.x + dGrowInYZ, extents.maxPoint.y + dGrowInX, extents.maxPoint.z);
			pt1.transformBy(ecsToWcs);
			pt2.transformBy(ecsToWcs);

			// After the transform the two corners may no longer be ordered, for example under
			// rotation, so per-axis min and max give the Outline a valid lower and upper corner.
			XYZ minPoint = new XYZ(Math.Min(pt1.x, pt2.x), Math.Min(pt1.y, pt2.y), Math.Min(pt1.z, pt2.z));
			XYZ maxPoint = new XYZ(Math.Max(pt1.x, pt2.x), Math.Max(pt1.y, pt2.y), Math.Max(pt1.z, pt2.z));
			Outline outLIne = new Outline(minPoint, maxPoint);
			BoundingBoxIntersectsFilter filterBoundingBox = new BoundingBoxIntersectsFilter(outLIne);

			// Only family instances whose bounding boxes meet the widened box are collected.
			ElementClassFilter filterClass = new ElementClassFilter(typeof(FamilyInstance));
			LogicalAndFilter filterAnd = new LogicalAndFilter(filterClass, filterBoundingBox);

			// get intersecting elements
			FilteredElementCollector col = new FilteredElementCollector(todoWall.wall.Document);
			IList<Element> proxies = col.WherePasses(filterAnd).ToElements();

			foreach (Element proxyElement in proxies)
			{
				FamilyInstance proxy = proxyElement as FamilyInstance;
				// Proxies without a host or without stored data under ItBase.guid are skipped,
				// because a pair needs a host at both ends.
				if (proxy != null && proxy.Host != null)
				{
					// now get neighbor lists for proxy
					ItGenericObjectData data = proxy.load<ItGenericObjectData>(ItBase.guid);
					if (data == null)
						continue;

					List<string> listNeighbors = data.neighborData();
					if (listNeighbors == null)
						continue;

					foreach (string neighbor in listNeighbors)
					{
						// Document.GetElement with a string looks up by UniqueId, so each
						// neighbour entry is a UniqueId. Entries that no longer resolve are
						// skipped.
						Element neighborElement = proxy.Document.GetElement(neighbor);
						if (neighborElement == null)
							continue;

						FamilyInstance neighborProxy = neighborElement as FamilyInstance;
						if (neighborProxy != null && neighborProxy.Host != null)
						{
							// Pairs are added as listed, with no duplicate check. Two proxies that
							// name each other produce both orderings.
							todoWall.listConnections.Add(new Tuple<string, string>(proxy.Host.UniqueId, neighborProxy.Host.UniqueId));
						}

					}

				}
			}
		}

		// --------------------------------------------------------------------------
		// Search for the neighbors of this elemInfo.
		public ItUpdate.Result determineNeighbours(ItToDo todo)
		{
			Result result = 0;

			ItToDoWallLF itToDoWallLF = todo as ItToDoWallLF;
			if (itToDoWallLF == null)
				return Result.StatusBadArgument;


			// This is the only pass without a transaction. The catch only rethrows, so nothing is
			// rolled back here.
			try
			{
				// First determine the neighbours. The neighbours are given in the elemInfo structure used by the "command", 
				// this structure is corrupted and should not be used. Therefore we need to find all neighbour Walls and return a 
				// determined wall connection for each wall. 
				//
				// A wall connection is described by the following:
				//	* a list of line segments on the coordinates of the wall. Each line segment indicates 
				//	  that there is a wall connected to this wall, along this line segment.
				//
				//  * the connection types (primary, secondary) at the start and the end of the wall.

				List<KeyValuePair<ItGeLineSeg3d, bool>> listNeighborLines = new List<KeyValuePair<ItGeLineSeg3d, bool>>();
				determineWallConnection(itToDoWallLF.wall, listNeighborLines);

				itToDoWallLF.connectionTypeStart	= connectionTypeStart;
				itToDoWallLF.connectionTypeEnd		= connectionTypeEnd;
				itToDoWallLF.arrayNeighbours		= listNeighborLines;

				foreach (ItElemInfo levelItem in todo.elemInfo.children)
				{
					if (levelItem.data is ItWallFieldLF)
						result |= updateWallFieldLF.determineNeighbours(levelItem, itToDoWallLF);

					else if (levelItem.data is ItWallElementLF)
						result |= updateWallPartLF.determineNeighbours(levelItem, itToDoWallLF);
				}
			}
			catch (Exception ex)
			{
				ex.unused();

				throw;
			}

			return result;
		}

		// --------------------------------------------------------------------------
	}

	////////////////////////////////////////////////////////////////////////////////
	public class ItUpdateWallML : ItUpdateWallLF
	{
		// --------------------------------------------------------------------------
		public ItUpdateWallML(Document doc, ProductType productType) : base(doc, productType)
		{
		}
	}

	////////////////////////////////////////////////////////////////////////////////
	public class ItUpdateWallPart : ItUpdateWallBase
	{
		// --------------------------------------------------------------------------
		public ItUpdateWallPart(Document doc, ProductType productType) : base(doc, productType)
		{
		}
	}

}
