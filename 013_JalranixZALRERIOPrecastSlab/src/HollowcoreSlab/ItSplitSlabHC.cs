/*
 * Splits a floor's hollowcore slab field into strips and then hands the work to the base splitter.
 * split first reads the gap, minimum width and profile settings from the document's splitting
 * configuration. It then stores slab data on the floor and field data on the element being
 * divided, and sets the extents and coordinate transforms the base split uses. The current
 * hollowcore type's width is the full strip width, and getDivisions works out how many full and
 * remainder strips fit. canSplit reports a floor or part whose thickness differs from the type
 * height as NotConverted.
 */
using Jalranix.ZALRERIO.Config;
using System;
using Autodesk.Revit.DB;
using MivoVel;
using RalraNia;

namespace Jalranix.ZALRERIO.PrecastSlab.HollowcoreSlab
{
    public class ItSplitSlabHC : ItSplitSlab
    {
        public ItSplitSlabHC() 
        { 
        }

        public override ItSplit.Result split()
        {
            // Only floors are handled; a parent of any other kind gives NotApplicable.
            var floor = Parent as Floor;
            if (floor is null)
            {
                return ItSplit.Result.NotApplicable;
            }
            var revitDoc = floor.Document;

            // A floor with no positive structural layer width has no thickness to store, so the
            // user is told and splitting stops.
            double width = FloorExtensions.structuralLayerWidth(floor);
            if (width.Le(0.0))
            {
                ModalDialog.Show(Localisation.Localise("error"), Localisation.Localise("noStructuralLayerDefined"), ModalDialogButtons.Ok, ModalDialogResult.Ok);
                return ItSplit.Result.NotApplicable;
            }

            // This must run before floorData.gap is set, because it refreshes Gap, and
            // MinDimension used by getDivisions, from the configuration.
            updateValuesFromConfig(revitDoc);

            // Existing floor data is updated rather than replaced, so fields not set here keep
            // their stored values.
            var floorData = floor.load<ItSlabHC>(ItBase.guid, false);
            if (floorData is null)
            {
                floorData = new ItSlabHC();
            }
            floorData.gap = this.Gap;
            floorData.shiftingDirection = floor.shiftingDirection(false);
            floorData.thickness = width;
            floor.save(floorData, ItBase.guid, false);

            // Field data falls back first to ItSlabHC.updateSlabFieldData and then to a record
            // seeded from the floor data.
            var fieldData = elementToDivide.load<ItSlabFieldHC>(ItBase.guid, false);
            if (fieldData is null)
            {
                fieldData = ItSlabHC.updateSlabFieldData(elementToDivide);
                if (fieldData is null)
                {
                    fieldData = new ItSlabFieldHC(floorData);
                }
            }
            fieldData.strandsTypeName = floorData.strandsTypeName;
            // Without a slab type name the field can't be split, so this returns Error before the
            // field data is saved.
            if (string.IsNullOrWhiteSpace(fieldData.slabTypeName))
            {
                return ItSplit.Result.Error;
            }
            fieldData.shiftingDirection = null;
            // A stored symbol id that no longer resolves to an element in the document is dropped
            // before the field data is saved back.
            var elementId = fieldData.shiftingDirectionSymbolId ?? string.Empty;
            var element = revitDoc.GetElement(elementId);
            if (element is null)
            {
                fieldData.shiftingDirectionSymbolId = null;
            }
            elementToDivide.save(fieldData, ItBase.guid);

            // Without a hollowcore type instance nothing is split, though the floor and field data
            // above have already been saved.
            if (ItHCType.Instance.isNotNull())
            {
                MaxDimension = ItHCType.Instance.width;
            }
            else
            {
                return ItSplit.Result.NotApplicable;
            }

            // Extents and both transforms are taken in the field's local coordinate system for the
            // base split.
            Extents = elementToDivide.getLocalExtents(fieldData, false);
            EcsToWcs = elementToDivide.ecs(fieldData, false);
            WcsToEcs = elementToDivide.ecsInverse(fieldData, false);

            var result = base.split();
            return result;
        }

        protected override bool setExtendedData(Part part, ItSlabElement slabElement)
        {
            base.setExtendedData(part, slabElement);

            var slabElementHC = slabElement as ItSlabElementHC;
            if (slabElement is null)
            {
                return false;
            }

            // After the base data is written, the hollowcore element data is saved onto the part
            // under the same guid.
            part.save(slabElementHC, ItBase.guid, false);

            return true;
        }

        protected override void initSplitting(Element elem, Element elemParent)
        {
            // Makes sure the floor carries an ItSlabHC record, saving an empty one if needed,
            // before the base initialisation runs.
            if (elem is Floor floor)
            {
                var hc = floor.load<ItSlabHC>(ItBase.guid, false);
                if (hc is null)
                {
                    hc = new ItSlabHC();
                    floor.save(hc, ItBase.guid, false);
                }
            }

            base.initSplitting(elem, elemParent);
        }

        protected override ProductType productType()
        {
            return ProductType.HC;
        }

        protected override void getDivisions(double partWidth, out int maxWidthDivisions, out int restDivisions, out double restWidth)
        {
            maxWidthDivisions = 0;
            restDivisions = 0;
            restWidth = 0.0;
            // Adding one Gap to both widths counts a gap between strips but not after the last.
            // With partWidth 2990, Gap 10, MaxDimension 1200 and MinDimension 300, this gives d1
            // 3000, d2 1210, two full strips and restWidth 570, so one rest strip.
            double d1 = partWidth + Gap;
            double d2 = MaxDimension + Gap;
            maxWidthDivisions = (int)Math.Floor(d1 / d2);
            restWidth = d1 - maxWidthDivisions * d2 - Gap;
            if (restWidth.Eq(0.0))
            {
                return;
            }
            if (restWidth.Ge(MinDimension))
            {
                restDivisions = 1;
                return;
            }
            // A remainder below MinDimension, such as 280 from partWidth 2700, clears both counts
            // but leaves restWidth set.
            maxWidthDivisions = 0;
            restDivisions = 0;
        }

        public override CanSplitResult canSplit(Element element)
        {
            if (element is Floor floor)
            {
                return canSplitFloor(floor);
            }
            if (element is Part part)
            {
                return canSplitPart((RevitElement<Part>)part);
            }
            return CanSplitResult.Can;
        }

        private CanSplitResult canSplitPart(RevitElement<Part> part)
        {
            // Type instances are created on demand from the part's floor, so the first part check
            // can set them up.
            if (ItHCType.Instance.isNull() && part.isNotNull())
            {
                var floor = part.getFloor();
                ItHCType.CreateInstance(floor);
                ItHCStrandsType.CreateInstance(floor);
            }

            if (ItHCType.Instance.isNull())
            {
                return CanSplitResult.NA;
            }
            return part.thickness().Ne(ItHCType.Instance.height) ? CanSplitResult.NotConverted : CanSplitResult.Can;
        }

        private CanSplitResult canSplitFloor(Floor floor)
        {
            var floorData = floor.load<ItSlabHC>(ItBase.guid, false);
            if (floorData is null)
            {
                return CanSplitResult.Can;
            }

            if (ItHCType.Instance.isNull())
            {
                return CanSplitResult.NA;
            }
            return floorData.thickness.Ne(ItHCType.Instance.height) ? CanSplitResult.NotConverted : CanSplitResult.Can;
        }

        private void updateValuesFromConfig(Document doc)
        {
            // Missing width or gap nodes default to 0. The profile is set only when both
            // FamilyName and FamilyType exist, otherwise the earlier values stay.
            var node = ItConfig.getSplittingNode(doc, ProductType.HC, "MinElementWidth");
            MinDimension = node is not null ? node.valueAsDouble : 0.0;

            node = ItConfig.getSplittingNode(doc, ProductType.HC, "GapWidth");
            Gap = node is not null ? node.valueAsDouble : 0.0;

            node = ItConfig.getSplittingNode(doc, ProductType.HC, "HCSlabDivProfile");
            if (node is not null)
            {
                var node1 = node["FamilyName"];
                var node2 = node["FamilyType"];
                if (node1 is not null && node2 is not null)
                {
                    ProfileFamily = node1.value;
                    ProfileSymbol = node2.value;
                }
            }
        }
    }
}
