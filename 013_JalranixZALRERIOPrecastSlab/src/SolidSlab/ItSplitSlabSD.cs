/*
 * Prepares a solid floor for splitting into precast slab parts, then hands the actual splitting to
 * the base class. split() requires the parent to be a floor and loads project data, creating a
 * default instance if none is stored. It makes sure the floor carries slab data, with the gap
 * seeded from project settings. It also stores field data on the element to divide and on each
 * ancestor part that lacks it. It then applies project size and weight limits, reads opening
 * distance and shutter width from config, and captures the element's extents and transforms before
 * calling base.split(). setOpeningPositions relies on the WcsToEcs transform that split() assigns.
 */
using Jalranix.ZALRERIO.Config;
using Jalranix.ZALRERIO.Events;
using Jalranix.ZALRERIO.Geometry;
using Jalranix.ZALRERIO.ProjectData;
using Jalranix.ZALRERIO.Reinforcement;
using Autodesk.Revit.DB;
using System;

namespace Jalranix.ZALRERIO.PrecastSlab.SolidSlab
{
    public class ItSplitSlabSD : ItSplitSlab
    {
        /// <summary>
        /// init
        /// </summary>
        public ItSplitSlabSD()
        {
        }

        /// <summary>
        /// split floors
        /// </summary>
        public override Result split()
        {
            // Parent comes from the base class; anything other than a floor ends the split with
            // Failed.
            var floor = Parent as Autodesk.Revit.DB.Floor;
            if (floor == null)
                return Result.Failed;
            var doc = floor.Document;

            // Data stored on the project information wins; the fallback instance is used only when
            // none is stored. In both cases doc is assigned next.
            var projData = doc.ProjectInformation.load<ItProjectData>(ItProjectData.guid)
                ?? ItProjectData.Instance(doc);
            projData.doc = doc;
            // The cast gives null when the slab entry is of another type, so every later use of
            // projDataSlab checks for null.
            var projDataSlab = projData.getProjData(ProductType.kSlab) as ItProjDataSlabSD;

            var slabSD = floor.load<ItSlabSD>(ItBase.guid);
            // The first split of a bare floor creates and saves slab data so that later loads,
            // including initSplitting, find it.
            if (slabSD == null)
            {
                slabSD = new ItSlabSD();
                if (projDataSlab != null)
                    slabSD.gap = projDataSlab.gap;
                floor.save(slabSD, ItBase.guid);
            }

            // Field data is built fresh here but saved only where none exists, so earlier field
            // data on the element is kept.
            var fieldDataSD = CreateFieldDataSD(doc, slabSD);

            var instSlabField = elementToDivide.load<ItSlabFieldSD>(ItBase.guid);
            if (instSlabField == null)
                elementToDivide.save(fieldDataSD, ItBase.guid);
            addFieldDataToParentParts(elementToDivide, doc, slabSD);

            // Project values replace whatever gap, width limits and weight the base currently
            // holds; without project slab data those stay unchanged.
            if (projDataSlab != null)
            {
                Gap = projDataSlab.gap;
                MinDimension = projDataSlab.minElementWidth;
                MaxDimension = projDataSlab.maxElementWidth;
                m_dMaxWeight = projDataSlab.maxWeight;
            }

            // The width check runs after the project values are applied, so a project's minimum
            // width decides whether splitting proceeds.
            if (MinDimension.Le(0))
                return Result.Failed;

            var cfg = new ItConfig(floor.Document);
            var xml = cfg.GetOrCreate(false);
            // Both config nodes sit under the splitting path for the floor's product type; a
            // missing node leaves the current value untouched.
            var node = xml.rootNode[ItConfig.formatConfigNodePath(ItConfig.getPathSplitting(floor.productType()), "MinDistanceToOpenings")];
            if (node != null)
                MinDistOpen = node.value.asDoubleCfg();
            node = xml.rootNode[ItConfig.formatConfigNodePath(ItConfig.getPathSplitting(floor.productType()), "WidthShutter")];
            if (node != null)
                WidthShutter = node.value.asDoubleCfg();

            // Save the base values system info (applied to all split floors)...
            if (fieldDataSD != null)
            {
                // Extents and both transforms come from the same field data, so they describe one
                // coordinate system shared by all split parts.
                Extents = elementToDivide.getLocalExtents(fieldDataSD, false);
                EcsToWcs = elementToDivide.ecs(fieldDataSD, false);
                WcsToEcs = elementToDivide.ecsInverse(fieldDataSD, false);
            }

            var result = base.split();
            return result;
        }

        /// <summary>
        /// Builds field data from the slab data with the shifting direction cleared. It also drops
        /// the symbol id when that id no longer resolves to an element in the document.
        /// </summary>
        private static ItSlabFieldSD CreateFieldDataSD(Document doc, ItSlabSD slabSD)
        {
            var fieldDataSD = new ItSlabFieldSD(slabSD);
            fieldDataSD.shiftingDirection = null;

            // A null id is replaced before the lookup so GetElement always receives a string.
            var shiftSymId = fieldDataSD.shiftingDirectionSymbolId ?? string.Empty;
            var shiftSym = doc.GetElement(shiftSymId);
            if (shiftSym == null)
                fieldDataSD.shiftingDirectionSymbolId = null;
            return fieldDataSD;
        }

        /// <summary>
        /// Recursively walks up the part hierarchy, saving new field data on each parent that has
        /// none. It stops at an invalid part or when the parent is not a Part, and keeps climbing
        /// even past parents that already hold data.
        /// </summary>
        private void addFieldDataToParentParts(RevitElement<Part> part, Autodesk.Revit.DB.Document doc, ItSlabSD slabSD)
        {
            if (part.IsInvalid())
                return;

            var fieldDataSD = CreateFieldDataSD(doc, slabSD);

            RevitElement<Autodesk.Revit.DB.Part> parent = part.getParent() as Part;
            if (parent == null)
                return;
            var parentSlabDataSD = parent.load<ItSlabFieldSD>(ItBase.guid);
            if (parentSlabDataSD == null)
                parent.save(fieldDataSD, ItBase.guid);
            addFieldDataToParentParts(parent, doc, slabSD);
        }

        /// <summary>
        /// Save extended data to the part
        /// </summary>
        protected override bool setExtendedData(Part part, ItSlabElement slabElement)
        {
            // The base result is discarded. The return value reports only whether the element is
            // the solid-slab type and was saved on the part.
            base.setExtendedData(part, slabElement);

            if (!(slabElement is ItSlabElementSD slabElementSD))
                return false;
            part.save(slabElementSD, ItBase.guid, false);
            return true;
        }

        protected override void initSplitting(Element elem, Element elemParent)
        {
            // Ensures the floor has slab data before the base initializes splitting; unlike
            // split(), no gap is seeded from project data here.
            if (elem is Autodesk.Revit.DB.Floor floor)
            {
                var floorData = floor.load<ItSlabSD>(ItBase.guid);
                if (floorData == null)
                {
                    floorData = new ItSlabSD();
                    floor.save(floorData, ItBase.guid);
                }
            }

            base.initSplitting(elem, elemParent);
        }

        protected override ProductType productType() { return ProductType.kSlab; }

        /// <summary>
        /// Calculate positions of the openings: put them to the list OpeningPositions
        /// x1 < x2, x1 - shift
        /// </summary>
        /// <param name="floor">The floor</param>
        protected override void setOpeningPositions(Autodesk.Revit.DB.Floor floor)
        {
            // Cleared first, so a null floor or any early return leaves no stale intervals.
            OpeningPositions.Clear();
            if (floor == null)
                return;

            var plMatrix = floor.ecsInverse();

            if (MinDistOpen.Le(0))
                return;

            var solid = ItSolid.getSolid(floor, floor.ecs(), true);
            if (solid == null)
                return;
            var polylines = solid.asPolyList(floor.Document);
            if (polylines == null || polylines.Count <= 0)
                return;

            // The contour is taken along -Z and holes are marked along +Z; only hole outlines
            // become opening intervals.
            var arrBlockPolylines = polylines.getContour(-ItGeVector3d.kZAxis, false, false, true);
            if (arrBlockPolylines == null || arrBlockPolylines.Count <= 0)
                return;

            arrBlockPolylines.markHoles(ItGeVector3d.kZAxis);
            foreach (var pline in arrBlockPolylines)
            {
                if (pline == null || !pline.isHole) continue;
                pline.transformBy(WcsToEcs);
                var arrBox = pline.getBoundBlock(true, true);
                // Each interval is the hole's local x range widened by MinDistOpen on both sides.
                // For example, a hole spanning x 2.0 to 3.0 with MinDistOpen 0.5 gives 1.5 to 3.5.
                // The outline is transformed in place before its bounds are taken.
                var interval = new ItGeInterval(arrBox.minPoint.x - MinDistOpen, arrBox.maxPoint.x + MinDistOpen);
                OpeningPositions.Add(interval);
            }
        }
    }
}
