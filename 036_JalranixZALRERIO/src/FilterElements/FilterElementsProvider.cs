/*
 * Filters for lists of rebars, rebar descriptors and walls, plus the conversion of rebar sets into
 * individual free-form bars. The two parallel filters take the first line of the first element as
 * a reference and keep every element whose own first line is parallel to it. They return null on
 * empty input, and also as soon as any element lacks a usable line. FilterWallStraight gathers
 * walls from the list itself, from assembly members and from the main elements of parts, and keeps
 * those whose location is not a straight line. RebarSetToRebarConversion.Filter picks the sets out
 * of a rebar list, and Convert then replaces them with one bar per position inside the caller's
 * transaction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB.Structure;
using Jalranix.ZALRERIO.Geometry;
using Autodesk.Revit.DB;
using Jalranix.ZALRERIO.RebarConversion;

namespace Jalranix.ZALRERIO.FilterElements
{
    //# Filter to check if rebars are parallel
    public class FilterRebarParallel : IElementsFilter<Autodesk.Revit.DB.Structure.Rebar>
    {
        /// <summary>
        /// Compares the first iron returned by getIrons for each rebar with that of the first
        /// rebar; the first rebar is itself part of the loop.
        /// </summary>
        public IList<Autodesk.Revit.DB.Structure.Rebar> Filter(IList<Autodesk.Revit.DB.Structure.Rebar> elements)
        {
            // Null or empty input gives null, not an empty list.
            if (elements.isNull() || elements.none()) return null;
        
            IList<Rebar> returnedRebars = new List<Rebar>();
            Autodesk.Revit.DB.Structure.Rebar firstRebar = elements.First();
            Autodesk.Revit.DB.Document doc = firstRebar.Document;
            var firstIrons = firstRebar.getIrons();
            var firstHead = firstIrons.FirstOrDefault();
            if (firstHead.isNull()) return null;            
            foreach (var item in elements)
            {
                var allIrons = item.getIrons();
                var h = allIrons.FirstOrDefault();
                // A single rebar without irons discards the matches found so far and makes the
                // whole result null.
                if (h.isNull()) return null;                
                if (firstHead.isParallelTo(h))
                {
                    returnedRebars.Add(item);
                }
            }            
            return returnedRebars;
        }

    }

    //# Filter to check if rebars description are parallel
    public class FilterRebarDescriptorsParallel : IElementsFilter<Jalranix.ZALRERIO.RebarConversion.RebarDescriptor>
    {
        /// <summary>
        /// RebarCurves is a list of curve lists; only the first curve of the first list is used,
        /// and it must be a Line that converts to an ItGeLineSeg3d for the parallel test.
        /// </summary>
        public IList<Jalranix.ZALRERIO.RebarConversion.RebarDescriptor> Filter(IList<Jalranix.ZALRERIO.RebarConversion.RebarDescriptor> elements)
        {
            if (elements.isNull() || elements.none()) return null;

            IList<Jalranix.ZALRERIO.RebarConversion.RebarDescriptor> returnedRebars = new List<Jalranix.ZALRERIO.RebarConversion.RebarDescriptor>();
            var firstRebar = elements.First();
            if (firstRebar.RebarCurves.none()) return null;

            var firstRebarRCurve = firstRebar.RebarCurves.First().FirstOrDefault() as Autodesk.Revit.DB.Line;
            if (firstRebarRCurve.isNull()) return null;

            var firstHead = firstRebarRCurve.ConvertToPrecastCurve() as ItGeLineSeg3d;
            if (firstHead.isNull()) return null;

            foreach (var item in elements)
            {
                // As with the first element, any descriptor without a usable first line makes the
                // whole result null.
                if (item.RebarCurves.none()) return null;                
                
                var rcurve = item.RebarCurves.First().FirstOrDefault() as Autodesk.Revit.DB.Line;
                if (rcurve.isNull()) return null;                
                
                var h = rcurve.ConvertToPrecastCurve() as ItGeLineSeg3d;
                if (h.isNull()) return null;

                if (firstHead.isParallelTo(h))
                {
                    returnedRebars.Add(item);
                }
            }

            return returnedRebars;
        }
    }

    //# Filter to obtain only walls that are not straight
    public class FilterWallStraight : IElementsFilter<Autodesk.Revit.DB.Element>
    {
        /// <summary>
        /// A wall whose location is not a LocationCurve also counts as not straight, so Filter
        /// keeps it.
        /// </summary>
        private bool IsStraight(Autodesk.Revit.DB.Wall wall)
        {
            var lc = wall.Location as LocationCurve;
            var isStraight = lc != null && lc.Curve is Line;
            return isStraight;
        }

        public IList<Autodesk.Revit.DB.Element> Filter(IList<Autodesk.Revit.DB.Element> elements)
        {
            // An empty list gives an empty list here, unlike the rebar filters, which return null.
            if (elements.none()) return new List<Autodesk.Revit.DB.Element>();

            // Member ids of assemblies are resolved in the first element's document.
            var doc = elements.First().Document;
            // let's define some assemblies subelements
            var assysSubElements = elements.OfType<Autodesk.Revit.DB.AssemblyInstance>().SelectMany(a => a.GetMemberIds()).
                                               Select(id => doc.GetElement(id));
            //Judgment need add underlying elements
            var assysSubElementsadd = elements.Union(assysSubElements).ToList();

            // Each part is wrapped so that getMainElement can give the element it was made from,
            // which may be a wall.
            var elemInPart  = from e in assysSubElementsadd.OfType<Part>()
                              select new RevitElement<Part>(e);
            var partMainElements = from p in elemInPart
                                       select p.getMainElement();

            // Walls reached through parts are merged with walls found directly or in assemblies
            // using the element comparer, so a wall reached both ways appears once.
            var walls = (from wall in partMainElements.Distinct(RvtComparer.ElementEqualityComparer).OfType<Autodesk.Revit.DB.Wall>().Union<Autodesk.Revit.DB.Wall>(assysSubElementsadd.OfType<Autodesk.Revit.DB.Wall>(), RvtComparer.ElementEqualityComparer).ToList()
                        where !IsStraight(wall)                         
                        select wall as Autodesk.Revit.DB.Element).ToList();

            return walls;
        }
    }

    public class RebarSetToRebarConversion : IElementsFilter<Autodesk.Revit.DB.Structure.Rebar>
    {
        public IList<Autodesk.Revit.DB.Structure.Rebar> Filter(IList<Autodesk.Revit.DB.Structure.Rebar> elements)
        {
            // An empty input list is returned as it is.
            if (elements.none()) return elements;

            // Both sides are cast to int, and any layout rule other than Single counts as a set.
            var setRebars = from rebar in elements where ((int)rebar.LayoutRule) != (int)Autodesk.Revit.DB.Structure.RebarLayoutRule.Single select rebar;

            return setRebars.ToList();
        }

        /// <summary>
        /// Replaces each set with free-form single bars, fills singleToOriginal with new id to
        /// source set id, and deletes the sets; a set with a bar that fails validation is kept and
        /// returned as it is. Must run inside an open transaction.
        /// </summary>
        public IList<Autodesk.Revit.DB.Structure.Rebar> Convert(IList<Autodesk.Revit.DB.Structure.Rebar> rebarSets, Dictionary<ElementId, ElementId> singleToOriginal)
        {
            // An empty input is returned as it is, and its first element supplies the document for
            // every bar created.
            if (rebarSets.none()) return rebarSets;
            var doc = rebarSets.First().Document;

            var rebarResult = new List<Autodesk.Revit.DB.Structure.Rebar>();
            // Sets are deleted only after the loop, so every set stays readable while its bars are
            // being built.
            var idsToDelete = new List<Autodesk.Revit.DB.ElementId>();

            foreach (var item in rebarSets)
            {
                Autodesk.Revit.DB.Structure.RebarBarType barType = null;
                // A set whose bar type cannot be resolved is skipped: it is neither converted,
                // deleted nor returned.
                if (item.Document.GetElement(item.GetTypeId(), out barType))
                {
                    // The assembly is read before any bars are created, so the new bars can join
                    // the same assembly.
                    var assembly = item.getAssembly();
                    var createdRebars = new List<Autodesk.Revit.DB.Structure.Rebar>();
                    var allCreated = true;
                    // For example, a set with 5 positions and REBAR_BAR_POSITIONS_FROM_FRONT at 0
                    // skips position 0 and makes bars at positions 1 to 4; if
                    // REBAR_BAR_POSITIONS_TO_BACK is also 0, position 4 is skipped too, which
                    // leaves 3 bars.
                    for (int i = 0; i < item.NumberOfBarPositions; i++)
                    {
                        // A position without a bar is skipped and does not count as a failure.
                        if (item.DoesBarExistAtPosition(i))
                        {
                            var firstCover = item.get_Parameter(Autodesk.Revit.DB.BuiltInParameter.REBAR_BAR_POSITIONS_FROM_FRONT)?.AsInteger();
                            var secondCover = item.get_Parameter(Autodesk.Revit.DB.BuiltInParameter.REBAR_BAR_POSITIONS_TO_BACK)?.AsInteger();

                            if (firstCover.isNotNull() && firstCover==0 && i == 0) continue;

                            if (secondCover.isNotNull() && secondCover==0 && i == (item.NumberOfBarPositions - 1))  continue;
                            
                            // Takes the curves of position i in world coordinates, using the
                            // GetWCSCurves flags shown and keeping only planar curves.
                            IList<Curve> boundaryCurves = item.GetWCSCurves(false, true, false, MultiplanarOption.IncludeOnlyPlanarCurves, i);

                            // Each bar is a free-form rebar of the set's bar type, on the set's
                            // host, built from a single curve loop.
                            var outputFree = Autodesk.Revit.DB.Structure.Rebar.CreateFreeForm(doc, barType, item.getHost(), new List<IList<Curve>>() { boundaryCurves }, RebarStyle.Standard);
                            var rebarCreated = outputFree.Rebar;
                            // A bar that fails free-form validation leaves its whole set
                            // unconverted (see below).
                            if (outputFree.Error == RebarFreeFormValidationResult.Success)
                            {
                                createdRebars.Add(rebarCreated); 
                                // Dictionary.Add throws if the new id is already a key, so the
                                // caller's map must not hold these ids beforehand.
                                singleToOriginal.Add(rebarCreated.Id, item.Id);
                            }
                            else allCreated = false;
                        }
                    }

                    // A set with a bar that could not be made is kept and handed on as it is, mapped
                    // to itself like a single bar, and the bars made from it are removed again: the
                    // sheet's layout check then refuses it, so none of its bars is lost.
                    if (!allCreated)
                    {
                        createdRebars.ForEach(rebar => singleToOriginal.Remove(rebar.Id));
                        // The bars made so far are deleted at once within the same transaction,
                        // while the set itself is left in place.
                        doc.Delete(createdRebars.Select(rebar => rebar.Id).ToList());
                        singleToOriginal.Add(item.Id, item.Id);
                        rebarResult.Add(item);
                        continue;
                    }

                    // Only sets whose bars were all created are queued for deletion.
                    idsToDelete.Add(item.Id);

                    //add created rebar to Assembly if the rebar has
                    if (assembly.isNotNull()) assembly.AddMemberIds(createdRebars.ToElementIds().ToList());
                    rebarResult.AddRange(createdRebars);                    
                }                
            }

            // Every converted set is deleted in this one call, after all sets have been processed.
            doc.Delete(idsToDelete);

            return rebarResult.ToList();
        }
    }
}
