using RalraNia;
using Jalranix.ZALRERIO.Events;
using Jalranix.ZALRERIO.Exceptions;
using Jalranix.ZALRERIO.Geometry;
using MivoVel;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.Exceptions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Jalranix.ZALRERIO.PrecastSlab
{
    public class ItSplitSlab : ItSplit
    {
        protected double Thickness { get; set; }
        protected double Gap { get; set; }
        protected double MinDistOpen { get; set; }
        protected double WidthShutter { get; set; }
        protected ItGeMatrix3d EcsToWcs { get; set; }
        protected ItGeMatrix3d WcsToEcs { get; set; }
        protected ItGeBoundBlock3d Extents { get; set; }
        protected string ProfileFamily { get; set; }
        protected string ProfileSymbol { get; set; }
        protected List<ElementId> CreatedParts { get; set; }
        protected List<ItGeInterval> OpeningPositions = new List<ItGeInterval>();

        public ItSplitSlab() : base()
        {

        }

        public override Result splitElement(Element elem, List<ElementId> refPlanes, ref List<ElementId> newParts)
        {
            // Keeps the caller's list, so parts added in split() appear in newParts as well.
            CreatedParts = newParts;
            return base.splitElement(elem, refPlanes, ref newParts);
        }


        protected override void initSplitting(Element elem, Element elemParent)
        {
            base.initSplitting(elem, elemParent);

            if (elem is Floor floor)
            {
                // refresh the two thin parts
                var list = new List<ElementId> { floor.Id };
                // Recreates the floor's layer parts so the load-bearing layer part exists and is
                // current before it is looked up.
                PartUtils.CreateParts(floor.Document, list);
                floor.Document.Regenerate();

                // use the thickness of the load bearing layer and the corresponding part
                Thickness = floor.heightLoadBearingLayer();
                // Only the load-bearing layer part is divided; other layers are left as they are.
                elementToDivide = floor.partLoadBearingLayer();
            }
            else if (elem is Part part)
            {
                // A part as input splits under its main element, which split() requires to be a
                // Floor.
                Parent = PartExtensions.getMainElement(part);
            }
        }

        public override Result split()
        {
            Floor floor = Parent as Floor;
            if (floor == null)
            {
                return ItSplit.Result.wrongElementType;
            }

            // MinDimension and MaxDimension can be modified in some overriden methods
            // check the split dimensions with solid length
            double slabLength = Math.Abs(Extents.minPoint.x - Extents.maxPoint.x);
            // The slab length is the extent along ECS X, so splits always run across X.
            if (slabLength.Lt(MinDimension))
            {
                return ItSplit.Result.primaryElementIsTooSmall;
            }
            if (slabLength.Lt(MaxDimension))
            {
                // MaxDimension is capped at the slab length, so a slab shorter than one maximal
                // element becomes a single element.
                MaxDimension = slabLength;
            }

            // set the beginning of openings
            setOpeningPositions(floor);

            // get the x value of the slab side
            double ecsX = Extents.minPoint.x;

            // The weight limit can lower MaxDimension again; if it falls below MinDimension no
            // valid width remains.
            MaxDimension = GetMaxDimensionByWeight(elementToDivide, ecsX);
            if (MaxDimension.Lt(MinDimension))
            {
                // Split of part isn't possible
                ItFailures.PostFailure(ItFailures.SplitInvalidConfig, Parent.Id);
                return ItSplit.Result.invalidSplitConfig;
            }

            // calculate plane locations in ECS
            List<Curve> curves = new List<Curve>();
            try
            {
                if (grid == null)
                {
                    // calculate the number of the slabs to split
                    int maxWidthDivisions, restDivisions;
                    double restWidth;
                    getDivisions(slabLength, out maxWidthDivisions, out restDivisions, out restWidth);

                    // total divisions
                    int numDivisions = maxWidthDivisions + restDivisions - 1;
                    if (numDivisions < 0)
                    {
                        ItFailures.PostFailure(productType() == ProductType.HCS
                            ? ItFailures.SplitHCSMinWidth : ItFailures.SplitInvalidConfig, Parent.Id);
                        return ItSplit.Result.invalidSplitConfig;
                    }

                    for (int i = 0; i < numDivisions; ++i)
                    {
                        // The cut line sits in the middle of the gap, so the first offset adds
                        // only half a gap; each later step adds a full element plus a full gap.
                        double g = (i == 0 ? (Gap / 2) : Gap);
                        if (i < maxWidthDivisions)
                        {
                            ecsX += MaxDimension + g;
                        }
                        else
                        {
                            ecsX += restWidth + g;
                        }

                        // Lines reach 0.5 m past both Y edges so they cut the part over its whole
                        // depth.
                        var start = new ItGePoint3d(ecsX, Extents.minPoint.y - ItBaseExtensions.MeterToFeet(0.5), Extents.maxPoint.z);
                        var end = new ItGePoint3d(ecsX, Extents.maxPoint.y + ItBaseExtensions.MeterToFeet(0.5), Extents.maxPoint.z);
                        start.transformBy(EcsToWcs);
                        end.transformBy(EcsToWcs);
                        Curve curve = Line.CreateBound(start, end);
                        curves.Add(curve);
                    }
                }
                else // if element grid is defined
                {
                    // Split According to the Element Grid
                    for (int i = 0; i < grid.Count; ++i)
                    {
                        // A cut between two cells lies in the middle of their joint, as the gap is
                        // left centred on it; the first cell's cut is at its start.
                        double x = i == 0 ? grid[i].startsAt : (grid[i - 1].endsAt + grid[i].startsAt) / 2;
                        var start = new ItGePoint3d(x, Extents.minPoint.y - ItBaseExtensions.MeterToFeet(0.5), Extents.maxPoint.z);
                        var end = new ItGePoint3d(x, Extents.maxPoint.y + ItBaseExtensions.MeterToFeet(0.5), Extents.maxPoint.z);

                        start.transformBy(EcsToWcs);
                        end.transformBy(EcsToWcs);
                        Curve curve = Line.CreateBound(start, end);
                        curves.Add(curve);
                        // Every grid cell adds a cut before it; the last cell also adds its end
                        // so the final element is closed.
                        if (i == grid.Count - 1)
                        {
                            // add the division for the last element
                            start = new ItGePoint3d(grid[i].endsAt, Extents.minPoint.y - ItBaseExtensions.MeterToFeet(0.5), Extents.maxPoint.z);
                            end = new ItGePoint3d(grid[i].endsAt, Extents.maxPoint.y + ItBaseExtensions.MeterToFeet(0.5), Extents.maxPoint.z);
                            start.transformBy(EcsToWcs);
                            end.transformBy(EcsToWcs);
                            curve = Line.CreateBound(start, end);
                            curves.Add(curve);
                        }
                    }
                }
            }
            catch (ArgumentsInconsistentException ex)
            {
                string err = Localisation.LocaliseFormat("errorMessageInvalidOutlineInElement",
                    new string[] { Parent.Id.ToString() });
                // Revit rejects lines that are too short; this is reported as an invalid outline
                // of the parent element.
                throw new ItLineToSmallException(err, ex);
            }

            SplitIntEvents.OnSplittingElement(floor.Document, elementToDivide.Id, productType(), curves);
            int nBeforeAccuracy = 1;
            if (curves.Count > 0)
            {
                // Cut lines lie at the top face and are extruded along ECS Z.
                ItGeVector3d wcsSplitDir = new ItGeVector3d(ItGeVector3d.kZAxis);
                wcsSplitDir.transformBy(EcsToWcs);
                ItGePoint3d pointInSlab = new ItGePoint3d(0, 0, Extents.maxPoint.z);
                pointInSlab.transformBy(EcsToWcs);
                dividePart(pointInSlab, wcsSplitDir, curves, new List<Part> { elementToDivide }, null);

                // The gap and joint profile are applied to the cuts just made.
                setGapAndProfile(elementToDivide, Gap, ProfileFamily, ProfileSymbol, PartEdgeConditionOrientation.Vertical);

                // Next we need to set extended data for newly created parts.
                // We need to generate all parts in the Revit database first.
                elementToDivide.Document.Regenerate();
                var newParts = PartUtils.GetAssociatedParts(
                        elementToDivide.Document, elementToDivide.Id, true, false
                    )
                    .Select(id => floor.Document.GetElement(id))
                    .OfType<Part>().Select(p => new RevitElement<Part>(p))
                    .Where(p => p.volume().Gt(0))
                    .ToList();
                nBeforeAccuracy = newParts.Count;
                CreatedParts.AddRange(newParts
                    .Select(p => p.Id));

                foreach (Part p in newParts)
                {
                    var slabElement = floor.createExtendedDataPart() as ItSlabElement;
                    setExtendedData(p, slabElement);
                }
            }
            else
            {
                // the right hand cases for exceptions should have been handled well before comming here - This is just a fail safe procedure
                var newParts = PartUtils.GetAssociatedParts(
                        elementToDivide.Document, floor.Id, true, false
                    )
                    .Select(id => floor.Document.GetElement(id))
                    .OfType<Part>().Select(p => new RevitElement<Part>(p))
                    .Where(p => p.volume().Gt(0))
                    .ToList();
                nBeforeAccuracy = newParts.Count;
                CreatedParts.AddRange(newParts
                    .Select(p => p.Id));

                var slabElement = floor.createExtendedDataPart() as ItSlabElement;
                setExtendedData(elementToDivide, slabElement);
            }
            SplitIntEvents.OnSplitElement(floor.Document, elementToDivide.Id, productType(), CreatedParts);

            // The split event records the floor's layer count, with 1 when there is no compound
            // structure.
            int j = 1;
            if (floor.FloorType.isNotNull() && floor.FloorType.GetCompoundStructure().isNotNull())
            {
                j = floor.FloorType.GetCompoundStructure().LayerCount;
            }
            MivoVel.ADP.ADPUtils.AddSplitEvent(productType(), j, nBeforeAccuracy);

            return ItSplit.Result.success;
        }


        protected override double MinDimension { get; set; }
        protected override double MaxDimension { get; set; }

        protected virtual bool setExtendedData(Part part, ItSlabElement slabElement)
        {
            // Inform that this Slab was created from the SplitForm
            slabElement.createdByUser = false;
            part.save(slabElement);
            return true;
        }

        protected override bool dividePart(RevitElement<Part> part, out Element parentElem)
        {
            parentElem = null;
            if (part == null)
            {
                return false;
            }

            var elems = part.getOriginalElements();
            if (elems.Count == 0)
            {
                return false;
            }

            // Only a Floor among the original elements qualifies; other origins are not divided.
            var slab = elems.FirstOrDefault(el => el is Floor) as Floor;
            if (slab == null)
            {
                return false;
            }

            // the height of the load bearing layer
            double hLoadBearingLayer = slab.heightLoadBearingLayer();

            // get the height (the smallest dimension) of the slab part
            var extent = part.getLocalExtents(false);
            if (extent.isNull())
            {
                return false;
            }
            var hPart = extent.maxPoint.z - extent.minPoint.z;

            // compare if the part is a part of the load bearing layer by height
            if (hPart.Eq(hLoadBearingLayer))
            {
                parentElem = slab;
                return true;
            }

            // not parts of the load bearing layer
            return false;
        }

        protected virtual void setOpeningPositions(Floor floor)
        {
            // Does nothing beyond clearing; derived types fill in positions for their openings.
            OpeningPositions.Clear();
        }

        /// <summary>
        /// Gets the number of the element divisions to be able to produce a meanvingful split.
        /// </summary>
        /// <param name="partWidth">The length of the solid</param>
        /// <param name="maxWidthDivisions">out: number of elements with a width of MaxDimension</param>
        /// <param name="restDivisions">out: number of remaining elements</param>
        /// <param name="restWidth">out: remaining width</param>
        protected virtual void getDivisions(double partWidth, out int maxWidthDivisions, out int restDivisions, out double restWidth)
        {
            maxWidthDivisions = 0;
            restDivisions = 0;
            restWidth = 0;

            // Adding one gap to the width means n elements and n-1 gaps fit when n*(width+gap)
            // equals it. E.g. width 10, gap 0.1, max 3: 10.1/3.1 gives at most 3 full elements.
            double settingValue = partWidth + Gap;
            double g = MaxDimension + Gap;
            int possibleCountOfMaxWidth = (int)Math.Floor(settingValue / g); //unrounded division
    
            double restOfTotal = 0;
            int p = 0;
            double oversizedPart = 0;
            // Tries as many full-width elements as possible first and reduces the count until the
            // rest divides into elements within range.
            for (int i = possibleCountOfMaxWidth; i >= 0; i--)
            {
                restOfTotal = settingValue - (i * g);
                // from the rest of the total amount, wider than or equal to MinDimension are added first
                p = (int)Math.Floor(((restOfTotal + ItConstants.Epsilon)) / (MinDimension + Gap));
                if (p >= 1)
                {
                    //p items and p-1 divison
                    oversizedPart = (restOfTotal / p) - Gap;
                }

                // oversizedPart keeps its value from an earlier pass when p is 0, so the check may
                // use a stale width.
                if (MinDimension.Le(oversizedPart) && oversizedPart.Le(MaxDimension))
                {
                    maxWidthDivisions = i;
                    break;
                }
            }

            // p must be 1 or bigger
            if (p < 1)
            {
                return;
            }

            // Uses the fewest equal rest elements whose width lies within the min–max range.
            for (int j = 1; j <= p; j++)
            {
                restWidth = restOfTotal / j - Gap;
                if (restWidth.Ge(MinDimension) && restWidth.Le(MaxDimension))
                {
                    restDivisions = j;
                    break;
                }
            }
        }
    }  // ItSplitSlab
} // namespace Jalranix.ZALRERIO.PrecastSlab
