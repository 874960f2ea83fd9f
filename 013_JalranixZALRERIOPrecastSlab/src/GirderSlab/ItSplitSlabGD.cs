/*
 * Prepares a girder slab floor for splitting and records girder data on the floor and on the parts
 * it is split into. split() requires the parent to be a Floor and loads the project data. It makes
 * sure the floor carries an ItSlabGD and stores field data on the element being divided and on
 * every ancestor part. It then takes the gap, width and weight limits from the girder project
 * settings and sets extents and coordinate transforms before handing over to base.split().
 * setOpeningPositions turns the floor's holes into x-intervals in the element's local system, and
 * setExtendedData stores each girder element's data on its part.
 */
using System;
using System.Linq;

using Jalranix.ZALRERIO.Geometry;
using Jalranix.ZALRERIO.ProjectData;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;


namespace Jalranix.ZALRERIO.PrecastSlab.GirderSlab
{
    public class ItSplitSlabGD : ItSplitSlab
    {
        public ItSplitSlabGD() : base()
        {}


        public override ItSplit.Result split()
        {
            // When the parent is not a Floor, the split returns NO_INSERTAION_POINT before any
            // data is loaded or saved.
            if (!(this.Parent is Autodesk.Revit.DB.Floor floor))
                return ItSplit.Result.NO_INSERTAION_POINT;

            Autodesk.Revit.DB.Document doc = floor.Document; // assuming the slab and elementToDivide are in same document

            var projectData = doc.ProjectInformation
                .load<ItProjectData>(ItProjectData.guid) ?? ItProjectData.Instance(doc);
            // The document is assigned whether the project data was loaded from storage or created
            // by Instance.
            projectData.doc = doc;

            // The "as" cast leaves pd null when no girder settings exist, so every later use is
            // guarded.
            var pd = projectData.getProjData(ProductType.ProductTypeSlabGirder) as ItProjDataSlabGD;

            var slabGD = floor.load<ItSlabGD>(ItBase.guid);
            // On the first split of a floor, a new ItSlabGD is created, seeded with the project
            // gap if available, and saved under ItBase.guid so later calls load it instead.
            if (slabGD.isNull())
            {
                slabGD = new();

                if (pd is not null)
                {
                    slabGD.gap = pd.gap;
                }

                floor.save(slabGD, ItBase.guid);
            }

            // fieldGD is rebuilt on every call, but it is saved only when the element has no field
            // data yet, so existing data is kept.
            var fieldGD = CreateFieldDataGD(doc, slabGD);
            var tmp = elementToDivide.load<ItSlabFieldGD>(ItBase.guid);

            if (tmp is null)
            {
                elementToDivide.save(fieldGD, ItBase.guid);
            }

            this.addFieldDataToParentParts(this.elementToDivide, slabGD, doc);

            // Project settings override the limits; without them, the values already on this
            // instance stay in effect.
            if (pd is not null)
            {
                Gap = pd.gap;
                MinDimension = pd.minElementWidth;
                MaxDimension = pd.maxElementWidth;
                MaxWeight = pd.maxWeight;
            }

            // A MinDimension that passes this Le(0, -1) test stops the split here, before
            // base.split() runs.
            if (MinDimension.Le(0, -1))
            {
                return ItSplit.Result.NO_INSERTAION_POINT;
            }

            if (fieldGD.isNotNull())
            {
                Extents = elementToDivide.getLocalExtents(fieldGD);
                // WcsToEcs is also the transform that setOpeningPositions applies to hole
                // outlines.
                EcsToWcs = elementToDivide.ecs(fieldGD);
                WcsToEcs = elementToDivide.ecsInverse(fieldGD);
            }

            var result = base.split();

            return result;
        }

        /// <summary>
        /// The shifting direction is always cleared, and the symbol id is cleared when no element
        /// in doc matches it.
        /// </summary>
        static ItSlabFieldGD CreateFieldDataGD(
            Autodesk.Revit.DB.Document doc,
            ItSlabGD slabGD)
        {
            var fieldGD = new ItSlabFieldGD(slabGD);
            fieldGD.shiftingDirection = null;

            var id = fieldGD.shiftingDirectionSymbolId ?? string.Empty;
            var dirElem = doc.GetElement(id);

            if (dirElem is null)
                fieldGD.shiftingDirectionSymbolId = null;

            return fieldGD;
        }

        /// <summary>
        /// Walks up the part hierarchy recursively and saves field data on each ancestor that lacks
        /// it. The walk stops when the part is invalid, slabGD is null or the converted parent
        /// compares equal to null.
        /// </summary>
        void addFieldDataToParentParts(
            RevitElement<Autodesk.Revit.DB.Part> part,
            ItSlabGD slabGD,
            Autodesk.Revit.DB.Document doc)
        {
            if (part.IsInvalid() || slabGD.isNull())
                return;

            var fieldGD = CreateFieldDataGD(doc, slabGD);
            var parent = part.getParent() as Autodesk.Revit.DB.Part;
            var parentRE = (RevitElement<Autodesk.Revit.DB.Part>)parent;

            if (parentRE == null)
                return;

            var res = parentRE.load<ItSlabFieldGD>(ItBase.guid);

            if (res is null)
            {
                parentRE.save(fieldGD, ItBase.guid);
            }

            addFieldDataToParentParts(parentRE, slabGD, doc);
        }

        /// <summary>
        /// The base data is written first; for element data that is not ItSlabElementGD nothing
        /// more is saved and false is returned.
        /// </summary>
        protected override bool setExtendedData(Autodesk.Revit.DB.Part part, ItSlabElement slabElement)
        {
            base.setExtendedData(part, slabElement);
            if (slabElement is not ItSlabElementGD tget)
                return false;
            part.save(tget, ItBase.guid);
            return true;
        }

        /// <summary>
        /// Ensures the floor has an ItSlabGD before the base initialisation; unlike split(), the
        /// new instance gets no gap from project settings.
        /// </summary>
        protected override void initSplitting(Autodesk.Revit.DB.Element elem, Autodesk.Revit.DB.Element elemParent)
        {
            if (elem is Autodesk.Revit.DB.Floor flr)
            {
                var slabGD = flr.load<ItSlabGD>(ItBase.guid);
                if (slabGD is null)
                {
                    slabGD = new ItSlabGD();
                    flr.save(slabGD, ItBase.guid);
                }
            }
            base.initSplitting(elem, elemParent);
        }

        protected override ProductType productType()
        {
            return ProductType.ProductTypeSlabGirder;
        }


        /// <summary>
        /// Gets the floor solid in the floor's own system, takes its outline contour viewed along
        /// -Z and marks holes. Each hole's bounding box in element coordinates is widened by
        /// MinDistOpen on both sides. Example: a hole from x = 2.0 to 3.0 with MinDistOpen 0.5
        /// gives the interval [1.5, 3.5].
        /// </summary>
        protected override void setOpeningPositions(Autodesk.Revit.DB.Floor floor)
        {
            // Clearing first means every early return leaves an empty list rather than positions
            // from an earlier floor.
            OpeningPositions.Clear();

            if (floor is null)
                return;

            if (MinDistOpen.Le(0, -1))
                return;

            var solid = ItSolid.getSolid(floor, floor.ecs());

            if (solid is null)
                return;

            var bdrList = solid.asPolyList(floor.Document);

            if (bdrList is null || bdrList.Count <= 0)
                return;

            var contours = bdrList.getContour(-ItGeVector3d.kZAxis);

            if (contours is null || contours.Count <= 0)
                return;

            contours.markHoles(ItGeVector3d.kZAxis);

            foreach (var plItem in contours)
            {
                if (plItem is null)
                    continue;
                if (!plItem.isHole)
                    continue;

                plItem.transformBy(WcsToEcs);
                var bb = plItem.getBoundBlock();

                var openingInterval = new ItGeInterval(
                    bb.minPoint.x - MinDistOpen,
                    bb.maxPoint.x + MinDistOpen);

                OpeningPositions.Add(openingInterval);
            }
        }

    }
}
