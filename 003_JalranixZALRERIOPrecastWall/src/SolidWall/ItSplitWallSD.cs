/*
 * Splits WallSD walls into parts. split first makes sure the parent wall has data, then runs the
 * base split. initSplitting creates wall data if it is missing and loads length, height, weight
 * and gap limits from the project's WallSD settings. For a wall it creates Revit parts and picks
 * the load-bearing part to divide; for a part it adopts that part and sets the wall as parent. It
 * ends by caching the coordinate transforms of the divided element. computeWeight clips the part's
 * solid between two positions and multiplies the volume by density, and setExtendedDataPart saves
 * WallSD part data onto each new part.
 */
using System;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using System.Collections.Generic;
using Jalranix.ZALRERIO.Exceptions;
using Jalranix.ZALRERIO.Geometry;
using Jalranix.ZALRERIO.ProjectData;
using RalraNia;

namespace Jalranix.ZALRERIO.PrecastWall.SolidWall
{
  public class ItSplitWallSD : ItSplitWallLF
  {
    public ItSplitWallSD(ItPartsToDivide partsDivided)
      : base(partsDivided)
    {
    }

    public override ItSplit.Result splitElement(Element elem, List<ElementId> refPlanes, ref List<ElementId> newParts)
    {
      createdParts = newParts;
      // The document is regenerated after the existing parts are deleted, so the base split works
      // on the element without them.
      elem.deleteParts();
      elem.Document.Regenerate();
      return base.splitElement(elem, refPlanes, ref newParts);
    }

    public override ItSplit.Result split()
    {
      createExtendedData(Parent);
      ItSplit.Result res = base.split();
      return res;
    }

    protected override bool setExtendedDataPart(Part part, ItWallElement wallPart)
    {
      base.setExtendedDataPart(part, wallPart);
      ItWallPartSD itWallPart = wallPart as ItWallPartSD;
      // Returns false without saving when the data is not WallSD part data; the base step has
      // already run either way.
      if (itWallPart==null)
        return false;
      part.save(itWallPart);
      return true;
    }

    protected override void initSplitting(Element elem, Element elemParent)
    {
      Wall wall = elem.getWallOrMainElementAsWall();
      if (wall == null) return;

      ItWallSD data = wall.load<ItWallSD>();
      if (data == null)
      {
        ItWallExtensions.createExtendedData(wall, ProductType.WallSD);
      }

      base.initSplitting(elem, elemParent);

      ItProjectData itProj = Parent.Document.ProjectInformation.load<ItProjectData>();
      if (itProj == null)
      {
        itProj = ItProjectData.Instance(elem.Document);
        Parent.Document.ProjectInformation.save(itProj);
      }
      else
      {
        itProj.doc = Parent.Document;
      }

      ItProjDataWallSD itSettings = itProj.getProjData(productType()) as ItProjDataWallSD;
      if(itSettings != null)
      {
        MinDimension = itSettings.minWallLength;
        MaxDimension = itSettings.maxWallLength;
        minWallHeight = itSettings.minWallHeight;
        maxWallHeight = itSettings.maxWallHeight;
        MaxWeight = itSettings.maxWeight;
        gapInHeight = itSettings.gapAtHeight;
        gapInWidth = itSettings.gapAtWide;
      }
      // If elem is neither a wall nor a part, neither branch assigns anything and elementToDivide
      // keeps whatever value it had before.
      if (elem is Wall)
			{
        List<ElementId> wallIds = new List<ElementId>();
        wallIds.Add(wall.Id);
        PartUtils.CreateParts(wall.Document, wallIds);
        wall.Document.Regenerate();
        elementToDivide = wall.loadBearingPart(); // layer 2, the second part is the structural layer
        if (elementToDivide == null)
        {
          throw new ItFailurePostedException("No load bearing layer ItSplitWandGf, initSplitting");
        }
        partsToDivide.addAssociatedPart(elementToDivide);
      }
      else
      {
        Part part = elem as Part;
        if (part != null)
        {
          Parent = wall;
          partsToDivide.addAssociatedPart(part);
        }
      }

      matEcsToWcs = elementToDivide.ecs();
      matWcsToEcs = elementToDivide.ecsInverse();
    }

    protected override double computeWeight(RevitElement<Part> partToDivide, Solid solidPart, ItGeBoundBlock3d localExtentsPart, double dStart, double dEnd)
    {
      // A zero-length range, compared with Eq, weighs nothing and skips the clip entirely.
      if (dStart.Eq(dEnd))
      {
        return 0.0;
      }
      Solid partClipped;

      try
      {
        partClipped = solidPart.clip(partToDivide.Document, dStart, dEnd, localExtentsPart, partToDivide.ecs());
      }
      catch (Autodesk.Revit.Exceptions.ArgumentsInconsistentException e)
      {
        throw new ItLineToSmallException(Localisation.LocaliseFormat("errorMessageInvalidOutlineForWall", partToDivide.getMainElement().Id.ToString()), e);
      }
      // Abs keeps the volume non-negative. A density of zero or below gives weight 0; otherwise,
      // for example, a volume of 2.5 times a density of 2 gives 5.
      double dVolume = Math.Abs(partClipped.Volume);

      double density = partToDivide.density();
      if (density.Le(0.0))
      {
        return 0.0;
      }
      return dVolume * density;
    }

    protected override ProductType productType()
    {
      return ProductType.WallSD;
    }
  }
}
