/*
 * Builds and updates hollowcore parts for a floor. getFloordata reads the slab data stored on the
 * floor into an ItFloordata bundle, and createAllParts and createHoles then walk the element-info
 * tree of fields and elements, handing each element with a non-empty status to
 * ItCreateSlabElementHC. After holes succeed, the leaf parts split from the floor are found
 * recursively, and each gets a shifting-direction family instance whose unique id is written back
 * into the part's field data. Saving the floor data and placing the symbols each run in their own
 * transaction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Jalranix.ZALRERIO.Geometry;
using Jalranix.ZALRERIO.ProjectData;
using Autodesk.Revit.DB;
using RalraNia;

namespace Jalranix.ZALRERIO.PrecastSlab.HollowcoreSlab
{
    public class ItUpdateSlabElementHC : ItUpdateSlabElement
    {
        #region private data

        /// <summary>
        /// These constants are localisation keys: each goes through Localisation.Localise to give a
        /// transaction name or the family and type names of the shifting-direction symbol.
        /// </summary>
        const string _transFloorData = "ZALRERIO floor data transaction";
        const string _transShiftSymbol = "ZALRERIO shifting symbol transaction";
        const string _shiftDirectionFamName = "shiftingDirectionFamilyName_Loc_MM";
        const string _shiftDirectionFamType = "shiftingDirectionSymbolName_Loc_MM";

        private ItSawCut sawCutData { get; set; }

        /// <summary>
        /// Per-call bundle filled once by getFloordata and passed unchanged to every element
        /// handler, so all parts of one floor share the same slab data, types and normalised
        /// direction vectors.
        /// </summary>
        private class ItFloordata
        {
            public Floor changedFloor;
            public ItSlabHC slabData;
            public double slabHeight;
            public ItHCType slabType;
            public ItHCStrandsType strandsType;
            public ItGeVector3d shiftingDirection;
            public ItGeVector3d normal;
            public ItGeVector3d spanDirection;
        }

        #endregion


        #region public interface
        public ItUpdateSlabElementHC(Document doc) : base(doc, ProductType.productHC) { }

        /// <summary>
        /// Returns needsPart when the floor has no usable slab data and a fail result when a type
        /// is missing; the strands type is checked first, so a floor missing both reports the
        /// strand error. The result is overwritten per child, so on success the last field or
        /// element decides the returned value, and a floor with no children returns 0.
        /// </summary>
        public ItUpdate.Result createAllParts(ItToDo todo)
        {
            ItUpdate.Result result = 0;
            var op = todo.elemInfo;

            var floordata = getFloordata(op);
            if (floordata == null)
                return ItUpdate.Result.needsPart;

            if (floordata.slabHeight.Le(0))
                return ItUpdate.Result.needsPart;
            if (floordata.strandsType == null)
                return (ItUpdate.Result.fail | ItUpdate.Result.missingHCStrandTypeParameter);
            if (floordata.slabType == null)
                return (ItUpdate.Result.fail | ItUpdate.Result.missingHCTypeParameter);
            // The shifting direction read from the floor is copied into the slab data so that the
            // save below stores it on the floor before any part is built.
            floordata.slabData.shiftingDirection = floordata.shiftingDirection;
            using (var tran = ItTransactionManager.Instance.start(doc, Localisation.Localise(_transFloorData)))
            {
                floordata.changedFloor.save(floordata.slabData, ItBase.guid);
                tran.commit();
            }

            foreach (var field in op.children)
            {
                if (field.data is ItSlabFieldHC)
                    result = createPartGeometryField(floordata, todo.assembliesContainer, field);
                else if (field.data is ItSlabElementHC)
                    result = createPartGeometryElement(floordata, todo.assembliesContainer, field);

                // The walk stops at the first child whose result carries the fail flag and returns
                // that result without visiting the remaining children.
                if (result.HasFlag(ItUpdate.Result.fail))
                {
                    ItDebug.assert(false, $"error returned by {field.data.GetType().Name}.createPartGeometry");
                    return result;
                }
            }
            return result;
        }

        /// <summary>
        /// Only checks that the hollowcore type and strands type can be created from the element:
        /// it returns fail when the to-do, its element info or either type is null, and success
        /// otherwise.
        /// </summary>
        public ItUpdate.Result SyncHCFamily(ItToDo todo)
        {
            if (todo.isNull())
                return ItUpdate.Result.fail;

            var elemInfo = todo.elemInfo;
            if (elemInfo.isNull())
                return ItUpdate.Result.fail;

            var part = elemInfo.elem;
            var hcType = ItHCType.CreateInstance(part);
            var hcStrandType = ItHCStrandsType.CreateInstance(part);
            if (hcType.isNull() || hcStrandType.isNull())
                return ItUpdate.Result.fail;

            return ItUpdate.Result.success;

        }

        /// <summary>
        /// Same flow as createAllParts, but for holes, and the strands type is not required. Child
        /// results are overwritten per child and then OR-ed with the symbol placement result.
        /// </summary>
        public ItUpdate.Result createHoles(ItToDo todo)
        {
            ItUpdate.Result result = 0;
            var op = todo.elemInfo;

            var floordata = getFloordata(op);
            if (floordata == null)
                return ItUpdate.Result.needsPart;

            if (floordata.slabHeight.Le(0))
                return ItUpdate.Result.needsPart;
            if (floordata.slabType == null)
                return (ItUpdate.Result.fail | ItUpdate.Result.missingHCTypeParameter);

            foreach (var field in op.children)
            {
                if (field.data is ItSlabFieldHC)
                    result = createHolesForField(floordata, todo.assembliesContainer, field);
                else if (field.data is ItSlabElementHC)
                    result = createHolesForElement(floordata, todo.assembliesContainer, field);

                if (result.HasFlag(ItUpdate.Result.fail))
                {
                    ItDebug.assert(false, $"error returned by {field.data.GetType().Name}.createHoles");
                    return result;
                }
            }

            // Symbol placement is only reached when no child failed.
            result |= createShiftingDirectionSymbol(floordata);

            return result;
        }

        #endregion

        #region private utilities

        /// <summary>
        /// Places, within one transaction, a symbol on every leaf part that carries ItSlabFieldHC
        /// data, taking the direction from the floor normal and the project's plan view direction.
        /// </summary>
        ItUpdate.Result createShiftingDirectionSymbol(ItUpdateSlabElementHC.ItFloordata floordata)
        {

            ItUpdate.Result result = 0;
            using (var tran = ItTransactionManager.Instance.start(doc, Localisation.Localise(_transShiftSymbol)))
            {
                var parts = findPartThatWasSplit(floordata.changedFloor);
                // Stored project data is preferred; ItProjectData.Instance supplies it when the
                // project information holds none.
                var projectData = doc.ProjectInformation.load<ItProjectData>(ItProjectData.guid) ?? ItProjectData.Instance(doc);
                projectData.doc = base.doc;

                foreach (var part in parts)
                {
                    var convertedPart = part.part;
                    if (part.data is ItSlabFieldHC field)
                    {
                        // first determine product type
                        var viewDirection = PlanViewDirection.Up;
                        if (projectData.getProjData(ProductType.productHC) is ItProjDataSlabHC projdataSlab)
                            viewDirection = projdataSlab.viewDirection;

                        // View Down keeps the floor normal and any other view reverses it: a
                        // normal of (0,0,1) with view Up gives (0,0,-1).
                        var shiftingDirection = floordata.normal * ((viewDirection == PlanViewDirection.Down) ? 1 : -1);
                        var shiftingDirectionSymbolId = field.shiftingDirectionSymbolId;
                        // A blank stored id skips the lookup; an id that no longer resolves, or
                        // that resolves to something other than a family instance, leaves the type
                        // null, so the overload loads the default family.
                        var shiftingDirectionElement = String.IsNullOrWhiteSpace(shiftingDirectionSymbolId) ?
                            null :
                            doc.GetElement(shiftingDirectionSymbolId);
                        var shiftingDirectionFamilyInstance = shiftingDirectionElement as FamilyInstance;
                        FamilySymbol shiftingDirectionFamType = null;
                        if (shiftingDirectionFamilyInstance.isNotNull())
                            shiftingDirectionFamType = shiftingDirectionFamilyInstance.Symbol;

                        result |= createShiftingDirectionSymbol(shiftingDirection, convertedPart, field, shiftingDirectionFamType);
                    }
                }
                tran.commit();
            }


            return result;
        }

        /// <summary>
        /// Recursive walk for nested fields. Unlike createPartGeometryField, results are OR-ed
        /// together, so flags from earlier children stay set in the returned value.
        /// </summary>
        private ItUpdate.Result createHolesForField(ItUpdateSlabElementHC.ItFloordata floordata, AssembliesContainer containerAssemblies, ItElemInfo feld)
        {
            ItUpdate.Result result = 0;
            foreach (var op in feld.children)
            {
                if (op.data is ItSlabFieldHC)
                    result |= createHolesForField(floordata, containerAssemblies, op);
                else if (op.data is ItSlabElementHC)
                    result |= createHolesForElement(floordata, containerAssemblies, op);
                // The HC template always contains any and all information necessary to create the geometry, so if we end up here, the template must be invalid.
                // The hole data for hollowcore is exclusively used on the development side. The biggest issue with showing an error it that it will show and error message
                // to the user as soon as the owner is modified at all. This may produce invalid holes on the owner or underlying consumer, of course those need to be removed
                // but a message should not be shown to the User, since they haven't done anything wrong (though what they did may have revealed some other bug).
                if (result.HasFlag((ItUpdate.Result.fail | ItUpdate.Result.consumer)))
                    ItFailures.PostFailure(ItFailures.HCSlabBadParamsInTemplate, floordata.changedFloor.Id);


                if (result.HasFlag(ItUpdate.Result.fail))
                {
                    ItDebug.assert(false, $"error returned by {op.data.GetType().Name}.createHoles");
                    return result;
                }
            }
            return result;
        }

        /// <summary>
        /// An element with empty status needs no work and counts as success. Otherwise the position
        /// number is checked and a creator built from the shared floor data does the work through
        /// createHollowCore; the cast throws if the element is not a Part.
        /// </summary>
        private ItUpdate.Result createHolesForElement(ItUpdateSlabElementHC.ItFloordata floordata, AssembliesContainer assemblyUpdater, ItElemInfo elemInfo)
        {
            ItUpdate.Result result = 0;

            if (elemInfo.status == ElementStatus.empty)
                return ItUpdate.Result.success;

            assemblyUpdater.checkPositionNumber(elemInfo.elem.Id);

            var part = (Part)elemInfo.elem;
            if (part.isNull())
                return ItUpdate.Result.needsPart;


            var itElem = new ItCreateSlabElementHC(
                floordata.changedFloor, floordata.slabData, elemInfo.elem.Id, floordata.slabType, floordata.strandsType, 
                floordata.shiftingDirection, floordata.normal, floordata.spanDirection, assemblyUpdater, elemInfo);
            itElem.isNewElement = elemInfo.hasStatus(ElementStatus.status_new);

            result = itElem.createHollowCore();

            return result;
        }

        /// <summary>
        /// Returns null, which callers turn into needsPart, when the element is null or has no
        /// ItSlabHC data, or when its thickness is zero or negative; the cast throws if the element
        /// is not a Floor. The slab type is set only when ItHCType.Instance exists, and the strands
        /// type only when the slab data names one, so either may stay null for callers to report.
        /// </summary>
        private ItUpdateSlabElementHC.ItFloordata getFloordata(ItElemInfo info)
        {
            var floordata = new ItUpdateSlabElementHC.ItFloordata();
            floordata.changedFloor = (Floor)info.elem;
            floordata.slabData = floordata.changedFloor.isNotNull() ?
                floordata.changedFloor.load<ItSlabHC>(ItBase.guid) :
                null;
            if (floordata.slabData == null)
                return null;

            floordata.slabHeight = floordata.slabData.thickness;
            if (floordata.slabHeight.Le(0))
                return null;

            if (ItHCType.Instance.isNotNull())
                floordata.slabType = ItHCType.Instance;

            if (floordata.slabData.strandsTypeName != null)
            {
                floordata.strandsType = ItHCStrandsType.Instance;
            }

            // The three vectors are normalised once here, so every element handler works with unit
            // directions.
            floordata.shiftingDirection = floordata.changedFloor.shiftingDirection().normalize();
            floordata.normal = floordata.changedFloor.normal().normalize();
            floordata.spanDirection = floordata.changedFloor.stressingDirection().normalize();

            return floordata;
        }

        /// <summary>
        /// Recursive walk for nested fields with the same rules as createAllParts: each child
        /// overwrites the result and the first fail ends the walk.
        /// </summary>
        private ItUpdate.Result createPartGeometryField(ItUpdateSlabElementHC.ItFloordata floordata, AssembliesContainer containerAssemblies, ItElemInfo feld)
        {
            ItUpdate.Result result = 0;
            foreach (var op in feld.children)
            {
                if (op.data is ItSlabFieldHC)
                    result = createPartGeometryField(floordata, containerAssemblies, op);
                else if (op.data is ItSlabElementHC)
                    result = createPartGeometryElement(floordata, containerAssemblies, op);

                if (result.HasFlag(ItUpdate.Result.fail))
                {
                    ItDebug.assert(false, $"error returned by {op.data.GetType().Name}.createPartGeometry");
                    return result;
                }
            }
            return result;
        }

        private ItUpdate.Result createPartGeometryElement(ItUpdateSlabElementHC.ItFloordata floordata, AssembliesContainer containerAssemblies, ItElemInfo elemInfo)
        {
            ItUpdate.Result result = 0;

            if (elemInfo.status == ElementStatus.empty)
                return ItUpdate.Result.success;

            var part = (Part)elemInfo.elem;
            if (part.isNull())
                return ItUpdate.Result.needsPart;
            // The floor's slab height must match the part thickness, compared through Ne; a
            // mismatch posts HCHeightInvalid on the part and returns before the position check or
            // any geometry is built.
            var test = floordata.slabHeight.Ne(new RevitElement<Part>(part).thickness(), -1);
            if (test)
            {
                ItFailures.PostFailure(ItFailures.HCHeightInvalid, part.Id);
                return (ItUpdate.Result.fail | ItUpdate.Result.missingHCTypeParameter);
            }

            containerAssemblies.checkPositionNumber(elemInfo.elem.Id);

            var itElem = new ItCreateSlabElementHC(
                floordata.changedFloor, floordata.slabData, elemInfo.elem.Id, floordata.slabType, floordata.strandsType, floordata.shiftingDirection, floordata.normal, floordata.spanDirection, containerAssemblies, elemInfo);
            itElem.isNewElement = elemInfo.hasStatus(ElementStatus.status_new);
            result = itElem.create();


            return result;
        }

        /// <summary>
        /// Places one shifting-direction symbol on a part. The removal runs before the
        /// associated-parts test, so a part without associated parts only gets that removal and
        /// returns success. The symbol sits at the centre of the part's local extents at their top
        /// level, moved into model coordinates by the part's ecs, on the solid face matching the
        /// given direction and oriented along the part's shifting direction; without a matching
        /// face it returns needsPart.
        /// </summary>
        private ItUpdate.Result createShiftingDirectionSymbol(ItGeVector3d normal, RevitElement<Part> part, ItSlabFieldHC data, FamilySymbol shiftingDirectionFamType = null)
        {
            if (part.isNull())
                return ItUpdate.Result.fail;


            var elemRemoval = new ElementsRemoval(part);
            elemRemoval.execute(ProcessType.ptFamilyPart, XDataType.creationTools);

            var hasAPart = PartUtils.HasAssociatedParts(part.Document, part.Id);
            if (!hasAPart)
                return ItUpdate.Result.success;

            var block = part.getLocalExtents();
            var pnt = new ItGePoint3d(block.midPoint.x, block.midPoint.y, block.maxPoint.z);
            var ecs = part.ecs();

            var ptLoc = pnt.transformBy(ecs);

            // When no existing type was passed in, the default type is looked up in the common
            // family path; allowNull lets that lookup come back null.
            if (shiftingDirectionFamType.isNull())
            {
                var path = FamiliesProvider.GetFamiliesPath(FamilyGroup.COMMON_FAMILY);
                shiftingDirectionFamType = ItCreateSlabElementHC.getSymbol(
                    doc, Localisation.Localise(_shiftDirectionFamName), Localisation.Localise( _shiftDirectionFamType), path, allowNull: true);
            }

            ItGeVector3d vec = part.shiftingDirection(data);
            var y = ItSolid.getSolid(part, part.ecs(), true).findFace(normal, false, false);
            if (y.isNull())
                return ItUpdate.Result.needsPart;
            var instance = doc.createNewFamilyInstance(y.FaceForRevitFunctions, ptLoc.asXYZ(), vec.asXYZ(), shiftingDirectionFamType);

            // The symbol records the part's unique id and the field records the symbol's unique
            // id; saving the field back onto the part lets the next placement find this symbol and
            // reuse its type.
            ItShiftingDirection sd = new ItShiftingDirection()
            {
                partId = part.UniqueId,
                isIdatCreated = true,
                hostMayNotBeNull = false,
                resetWithPart = true
            };

            instance.save(sd, ItBase.guid);

            data.shiftingDirectionSymbolId = instance.UniqueId;

            part.save(data, ItBase.guid);
            return ItUpdate.Result.success;
        }

        /// <summary>
        /// Collects the leaf parts that receive symbols. Only the first associated part of the
        /// floor with positive volume on a load-bearing layer is used. Its leaf descendants are
        /// returned if there are any; otherwise the part itself is returned when it has field data,
        /// loaded or converted from ItSlabHC, and an empty list results when nothing qualifies.
        /// </summary>
        private List<ItPartdata> findPartThatWasSplit(Floor floor)
        {
            var foundNewPart = new List<ItPartdata>();
            var associatedPartIds = PartUtils.GetAssociatedParts(doc, floor.Id, true, true);

            var associatedPartIdSet = associatedPartIds.
                Select(n => (Part)doc.GetElement(n)).
                Select(p => new RevitElement<Part>(p)).Where(temp => temp.volume().Gt(0) && temp.isLoadBearingLayer());
            Part part = associatedPartIdSet.FirstOrDefault();
            if (part != null)
            {
                var list = findPartThatWasSplit((RevitElement<Part>)part);

                var data = part.load<ItSlabFieldHC>(ItBase.guid);
                if (data == null)
                    data = updateSlabFieldData(part);

                var slabField = data;

                if (!list.Any() && slabField != null)
                {
                    var t = new ItPartdata(part, slabField);
                    foundNewPart.Add(t);
                }
                else if (list.Any())
                    foundNewPart.AddRange(list);
            }
            return foundNewPart;
        }

        /// <summary>
        /// Depth-first: a part with qualifying descendants is replaced by them, and a leaf is kept
        /// only if it has field data. Field data conversion runs on every visited part,
        /// intermediate ones included, and parts with zero or negative volume are skipped along
        /// with their subtrees.
        /// </summary>
        List<ItPartdata> findPartThatWasSplit(RevitElement<Part> part)
        {
            var foundNewPart = new List<ItPartdata>();

            var associatedPartIds = PartUtils.GetAssociatedParts(doc, part.Id, true, true);
            foreach (var partId in associatedPartIds)
            {
                RevitElement<Part> currentPart = doc.GetElement(partId) as Part;
                if (currentPart.volume().Le(0))
                    continue;

                var list = findPartThatWasSplit(currentPart);

                var data = currentPart.load<ItSlabFieldHC>(ItBase.guid);

                if (data == null)
                    data = updateSlabFieldData(currentPart);

                var slabField = data;

                if (!list.Any() && slabField != null)
                {
                    var t = new ItPartdata(currentPart, slabField);
                    foundNewPart.Add(t);
                }
                else if (list.Any())
                    foundNewPart.AddRange(list);
            }

            return foundNewPart;
        }

        /// <summary>
        /// No slab field was created, lets create this data
        /// In the DNA slab a slabfield is created, even if it is one single element
        /// </summary>
        public static ItSlabFieldHC updateSlabFieldData(Part part)
        {
            // The field reuses the ItBase.guid slot, so the old ItSlabHC entry is deleted before
            // the field is saved; without ItSlabHC data on the part nothing is written and null is
            // returned.
            var slabData = part.load<ItSlabHC>(ItBase.guid);
            ItSlabFieldHC slabField = null;
            if (slabData != null)
            {
                slabField = new ItSlabFieldHC(slabData);
                part.deleteData(ItBase.guid);
                part.save(slabField, ItBase.guid);
            }

            return slabField;
        }

        #endregion

        /// <summary>
        /// Supplies the hollowcore assembly data for the base update class.
        /// </summary>
        protected override ItSlabAssembly createElementData()
        {
            return new ItSlabAssemblyHC();
        }
    }
}
