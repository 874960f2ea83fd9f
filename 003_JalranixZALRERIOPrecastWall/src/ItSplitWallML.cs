/*
 * Splits a wall or one of its parts along reference planes. splitElement deletes the element's
 * existing parts, regenerates the document and then hands over to the base splitter, and the
 * caller's list receives the new parts. initSplitting handles the two kinds of input. For a wall
 * it creates parts over the whole wall and uses the load-bearing part as the element to divide.
 * For a part it records the part's main element. In both cases it sets the transforms between
 * world coordinates and the local system of the element to divide.
 */
using System.Collections.Generic;

using Autodesk.Revit.DB;
using Autodesk.Revit.Attributes;

using Jalranix.ZALRERIO.Geometry;
using Jalranix.ZALRERIO.Exceptions;
using Autodesk.Revit.DB.Structure;

using Jalranix.ZALRERIO;

namespace Jalranix.ZALRERIO.PrecastWall
{
	////////////////////////////////////////////////////////////////////////////////
	public class ItSplitWallML : ItSplitWallLF
	{
        // --------------------------------------------------------------------------
		public ItSplitWallML( ItPartsToDivide partsDivided )
			: base(partsDivided)
		{
		}
		// --------------------------------------------------------------------------
		// Split an element into wall parts
		public override ItSplit.Result splitElement(Element elem, List<ElementId> refPlanes, ref List<ElementId> newParts)
		{
			// create new parts in existing host element
			createdParts = newParts;
			// The element's old parts are deleted and the document regenerated before the base
			// split runs, so the split works on the element without those parts.
			elem.deleteParts();
			elem.Document.Regenerate();
			return base.splitElement(elem, refPlanes, ref newParts);
		}

		// --------------------------------------------------------------------------
		protected override void initSplitting(Element elem, Element elemParent)
		{
			base.initSplitting(elem, elemParent);

			Wall wall = elem as Wall;
			if (wall != null)
			{
				// create parts on entire wall
				List<ElementId> elemIds = new List<ElementId>();
				elemIds.Add(wall.Id);
				// Parts are created for the whole wall and the document regenerated, so that
				// loadBearingPart can find the part of the structural layer.
				PartUtils.CreateParts(wall.Document, elemIds);
				wall.Document.Regenerate();

				// get the determining layer for equations and tolerances
				elementToDivide = wall.loadBearingPart();
				if( elementToDivide == null)
				{
					// With no load-bearing part there is no layer to take equations and tolerances
					// from, so a failure is posted on the wall and the exception stops the split.
					ItFailures.PostFailure(ItFailures.NoStructuralLayerFailure, wall.Id);
					throw new ItFailurePostedException("No load bearing layer ItSplitWallML, initSplitting");
				}
				
				elemParent = wall;				
				partsToDivide.addAssociatedPart(wall);
			}
			else
			{

				RevitElement<Part> elementPart = elem as Part;
				Parent = elementPart.getMainElement();
				partsToDivide.addAssociatedPart(elem);
			}


			// For a wall these transforms come from its load-bearing part, not from the wall
			// itself. matEcsToWcs maps that element's local coordinates to world coordinates, and
			// matWcsToEcs maps them back.
			matEcsToWcs	= elementToDivide.ecs();
			matWcsToEcs = elementToDivide.ecsInverse();
		}
	}
}
