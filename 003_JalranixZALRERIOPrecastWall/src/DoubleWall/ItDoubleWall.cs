/*
 * Adapts the multi-layer wall splitting and update logic to the double-wall product type, where
 * each element is an assembly of a first-shell part and a second-shell part. ItSplitWallDB copies
 * the double-wall length, height, weight and gap limits from the project data into the splitter
 * before the base splitting runs. It weighs a slice as its clipped solid volume times the part's
 * density. ItUpdateWallDB walks a to-do's child element infos inside one transaction and sends
 * field entries to ItUpdateWallFieldDB and part entries to ItUpdateWallPartDB; the field updater
 * recurses into nested fields. Part-level work runs only from a first-shell entry, which finds its
 * second shell through their shared assembly instance and handles both together.
 */
using System;
using System.Collections.Generic;
using RalraNia;
using Jalranix.ZALRERIO.FailureHandlers;
using Jalranix.ZALRERIO.Exceptions;
using Jalranix.ZALRERIO.Geometry;
using Jalranix.ZALRERIO.Geometry;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.Exceptions;
using Jalranix.ZALRERIO.ProjectData;
using Jalranix.ZALRERIO.Reinforcement;
using Jalranix.ZALRERIO.Reinforcement.Events;

namespace Jalranix.ZALRERIO.PrecastWall.DoubleWall;

/// <summary>
/// Overrides only the hooks that differ for double walls; the splitting itself is delegated to
/// ItSplitWallML through base.split and base.initSplitting.
/// </summary>
public class ItSplitWallDB : ItSplitWallML {
    public ItSplitWallDB(ItPartsToDivide partsDivided) : base(partsDivided) {
    }

    public override ItSplit.Result splitElement( Element elem, List<ElementId> refPlanes, ref List<ElementId> newParts ) {
        return base.splitElement(elem, refPlanes, ref newParts);
    }

    /// <summary>
    /// Returns Error without touching the document when the parent is not a wall. Otherwise it
    /// binds the project data to the wall's document and creates the wall's extended data before
    /// handing over to the base split.
    /// </summary>
    public override ItSplit.Result split() {
        Wall wall = Parent as Wall;
        if (wall == null)
            return ItSplit.Result.Error;

        // When nothing is stored, a fresh instance is used, but unlike in initSplitting it is not
        // saved back to the project information here.
        ItProjectData data = wall.Document.ProjectInformation.load<ItProjectData>(ItProjectData.guid)
                             ?? ItProjectData.Instance(wall.Document);
        data.doc = wall.Document;

        createExtendedData(wall);

        ItSplit.Result res = base.split();
        return res;
    }

    /// <summary>
    /// The base storage always runs first. Only double-wall part data is then also saved on the
    /// part under ItBase.guid, which yields true. For any other ItWallElement type the base result
    /// is dropped and false is returned.
    /// </summary>
    protected override bool setExtendedDataPart( Part part, ItWallElement wallPart ) {
        base.setExtendedDataPart(part, wallPart);
        if (wallPart is ItWallPartDB wallPartDb) {
            part.save(wallPartDb, ItBase.guid);
            return true;
        }

        return false;
    }

    /// <summary>
    /// The double-wall limits are copied into the splitter's fields before base.initSplitting runs,
    /// so the base sees them. If elem resolves to no wall, the method returns early and the base
    /// initialisation is skipped entirely.
    /// </summary>
    protected override void initSplitting( Element elem, Element elemParent ) {
        Wall inWall = elem.getWallOrMainElementAsWall();
        if (inWall == null)
            return;

        ItWallDB wallData = inWall.load<ItWallDB>(ItBase.guid);
        // The loaded wall data only decides whether double-wall extended data must be created; its
        // value is not used afterwards.
        if (wallData == null) {
            inWall.createExtendedData(ProductType.DoubleWall);
        }

        ItProjectData projectData =
            elem.Document.ProjectInformation.load<ItProjectData>(ItProjectData.guid);
        if (projectData == null) {
            projectData = ItProjectData.Instance(elem.Document);
            // A newly created instance is saved so that later loads on this document find it.
            Parent.Document.ProjectInformation.save(projectData, ItProjectData.guid);
        }
        else {
            projectData.doc = elem.Document;
        }

        // If the project data for this product type is not double-wall data, the limits and gaps
        // keep the values they already held.
        if (projectData.getProjData(productType()) is ItProjDataWallDB wProj) {
            MinDimension = wProj.minWallLength;
            MaxDimension = wProj.maxWallLength;
            minWallHeight = wProj.minWallHeight;
            maxWallHeight = wProj.maxWallHeight;
            MaxWeight = wProj.maxWeight;

            gapInHeight = wProj.gapAtHeight;
            gapInWidth = wProj.gapAtWide;
        }

        base.initSplitting(elem, elemParent);
    }

    /// <summary>
    /// Weight of the slice of the part between dStart and dEnd. The part solid is clipped to that
    /// range in the part's own coordinate system, and the absolute clipped volume is multiplied by
    /// the part's density. For example, a clipped volume of 0.5 with density 2400 gives 1200. A
    /// zero-length range or a non-positive density gives 0.0.
    /// </summary>
    protected override double computeWeight( RevitElement<Part> partToDivide,
        Solid solidPart,
        ItGeBoundBlock3d localExtentsPart,
        double dStart, double dEnd ) {
        // Equal start and end, as judged by Eq, mean an empty slice, so no clip is attempted.
        if (dStart.Eq(dEnd)) {
            return 0.0;
        }

        Solid resultClip;
        try {
            resultClip = solidPart.clip(partToDivide.Document, dStart, dEnd,
                localExtentsPart, partToDivide.ecs());
        }
        catch (ArgumentsInconsistentException e) {
            // Revit's inconsistent-arguments error from the clip is rethrown as
            // ItLineToSmallException. It carries a localised message with the main element's id
            // and keeps the original exception as the inner one.
            throw new ItLineToSmallException(
                Localisation.LocaliseFormat("errorMessageInvalidOutlineForWall",
                    [partToDivide.getMainElement().Id.ToString()]),
                e);
        }

        // Abs makes the volume non-negative whatever sign Volume reports.
        double dVolume = Math.Abs(resultClip.Volume);
        double density = partToDivide.density();
        if (density.Le(0.0)) {
            return 0.0;
        }

        return dVolume * density;
    }

    /// <summary>
    /// initSplitting uses this to pick the double-wall project settings.
    /// </summary>
    protected override ProductType productType() {
        return ProductType.DoubleWall;
    }
}

#region ToDo

/// <summary>
/// Each property casts the same elemInfo.data with as, so it yields null whenever the data is of
/// another type.
/// </summary>
public class ItToDoWallDB : ItToDoWallML {
    public ItToDoWallDB( Wall wall, string sName ) : base(wall, sName) {
    }

    public ItWallDB wallDB =>
        elemInfo.data as ItWallDB;

    public ItWallFieldDB wallFeldDB =>
        elemInfo.data as ItWallFieldDB;

    public ItWallPartDB wallPartDB =>
        elemInfo.data as ItWallPartDB;
}

#endregion

#region Update

public class ItUpdateWallDB : ItUpdateWallML {
    /// <summary>
    /// The base, the field updater and the part updater all use ProductType.DoubleWall.
    /// </summary>
    public ItUpdateWallDB( Document doc ) : base(doc, ProductType.DoubleWall) {
        // The field and part updaters are replaced with double-wall versions, and the methods
        // below cast these fields back to those types.
        updateWallFieldLF = new ItUpdateWallFieldDB(doc);
        updateWallPartLF = new ItUpdateWallPartDB(doc);
    }

    /// <summary>
    /// Both outputs are zeroed first, so a false result leaves 0.0 in each. Missing project data is
    /// created and saved as a side effect, so reading the gaps can write to the project
    /// information.
    /// </summary>
    public override bool getGaps( out double dGapInHeight, out double dGapInWidth ) {
        dGapInHeight = 0.0;
        dGapInWidth = 0.0;

        ItProjectData projectData = doc.ProjectInformation.load<ItProjectData>(ItProjectData.guid);
        if (projectData == null) {
            projectData = ItProjectData.Instance(doc);
            doc.ProjectInformation.save(projectData, ItProjectData.guid);
        }
        else {
            projectData.doc = doc;
        }

        if (projectData.getProjData(ProductType.DoubleWall) is ItProjDataWallDB wallProj) {
            dGapInHeight = wallProj.gapAtHeight;
            dGapInWidth = wallProj.gapAtWide;
            return true;
        }

        return false;
    }

    /// <summary>
    /// Processes entries carrying the IsNew status; UpdateLiftersAndBracings does the same for
    /// IsModified.
    /// </summary>
    public ItUpdate.Result CreateLiftersAndBracings( ItToDo todo ) {
        return createLiftersAndBracings(todo, ElementStatus.IsNew);
    }

    public ItUpdate.Result UpdateLiftersAndBracings( ItToDo todo ) {
        return createLiftersAndBracings(todo, ElementStatus.IsModified);
    }

    /// <summary>
    /// Returns Error before any transaction starts unless the to-do is a wall to-do and both
    /// updaters are the double-wall types. All children are then handled in one transaction, and
    /// their results are OR-combined. Any exception rolls everything back and is rethrown.
    /// </summary>
    public ItUpdate.Result createLiftersAndBracings( ItToDo todo, ElementStatus targetStatus ) {
        ItUpdate.Result result = ItUpdate.Result.NothingToDo;

        ItToDoWallLF todoWall = todo as ItToDoWallLF;
        if (todoWall == null)
            return ItUpdate.Result.Error;

        ItUpdateWallFieldDB updateWallField = updateWallFieldLF as ItUpdateWallFieldDB;
        if (updateWallField == null)
            return ItUpdate.Result.Error;

        ItUpdateWallPartDB updateWallPart = updateWallPartLF as ItUpdateWallPartDB;
        if (updateWallPart == null)
            return ItUpdate.Result.Error;

        using ItTransaction trans = ItTransactionManager.Instance.start(todo.doc, Localisation.Localise("ZALRERIO Create Wall Lifters and Bracings"));
        try {
            foreach (ItElemInfo info in todo.elemInfo.children) {
                switch (info.data) {
                // Field entries recurse through the field updater. Part entries go to the part
                // updater, which acts only on first shells.
                case ItWallFieldLF: result |= updateWallField.createLiftersAndBracings(info, todoWall, targetStatus); break;
                case ItWallElementLF: result |= updateWallPart.createLiftersAndBracingsDBW(info, todoWall, targetStatus); break;
                }
            }

            trans.commit();
        }
        catch (Exception e) {
            e.unused();
            trans.rollback();
            throw;
        }

        return result;
    }

    /// <summary>
    /// Unlike createLiftersAndBracings, this needs an ItToDoWallDB and gives the transaction a
    /// DuplicateRebarHandler. It matches ItWallFieldDB and ItWallElementML data rather than the LF
    /// types.
    /// </summary>
    public ItUpdate.Result updateReinforcement( ItToDo todo ) {
        ItUpdate.Result result = ItUpdate.Result.NothingToDo;

        ItToDoWallDB todoField = todo as ItToDoWallDB;
        if (todoField == null)
            return ItUpdate.Result.Error;

        using (ItTransaction trans = ItTransactionManager.Instance.start(todo.doc, Localisation.Localise("ZALRERIO Create Wall Reinforcement"), new DuplicateRebarHandler())) {
            try {
                foreach (ItElemInfo info in todo.elemInfo.children) {
                    switch (info.data) {
                    case ItWallFieldDB:
                        result |= (updateWallFieldLF as ItUpdateWallFieldDB).updateReinforcement(info, todoField);
                        break;
                    case ItWallElementML:
                        result |= (updateWallPartLF as ItUpdateWallPartDB).updateReinforcement(info, todoField);
                        break;
                    }
                }

                trans.commit();
            }
            catch (Exception e) {
                e.unused();
                trans.rollback();
                throw;
            }

            // Any status other than Committed after the try block replaces the collected result
            // with FailClear.
            if (trans.Status != ItTransactionStatus.Committed)
                result = ItUpdate.Result.FailClear;
        }

        return result;
    }
    /// <summary>
    /// Follows the same transaction, rollback and FailClear pattern as updateReinforcement,
    /// dispatching to the saveGeometry methods of the field and part updaters.
    /// </summary>
    public ItUpdate.Result saveGeometry( ItToDo todo ) {
        ItUpdate.Result result = ItUpdate.Result.NothingToDo;

        using (ItTransaction trans = ItTransactionManager.Instance.start(todo.doc, Localisation.Localise("ZALRERIO Double Wall Save Geometry"), new DuplicateRebarHandler())) {
            try {
                foreach (ItElemInfo info in todo.elemInfo.children) {
                    switch (info.data) {
                    case ItWallFieldDB:
                        result |= (updateWallFieldLF as ItUpdateWallFieldDB).saveGeometry(info, todo);
                        break;
                    case ItWallElementML:
                        result |= (updateWallPartLF as ItUpdateWallPartDB).saveGeometry(info, todo);
                        break;
                    }
                }

                trans.commit();
            }
            catch (Exception e) {
                e.unused();
                trans.rollback();
                throw;
            }

            if (trans.Status != ItTransactionStatus.Committed)
                result = ItUpdate.Result.FailClear;
        }

        return result;
    }
}

#endregion

public class ItUpdateWallFieldDB : ItUpdateWallFieldML {
    public ItUpdateWallFieldDB( Document doc ) : base(doc, ProductType.DoubleWall) {
        // This field updater gets its own part updater instance, separate from the one held by
        // ItUpdateWallDB.
        updateWallPartLF = new ItUpdateWallPartDB(doc);
    }

    /// <summary>
    /// Nested fields recurse with the same to-do and target status; part children go to
    /// createLiftersAndBracingsDBW.
    /// </summary>
    public ItUpdate.Result createLiftersAndBracings( ItElemInfo elemInfo, ItToDoWallLF todo, ElementStatus targetStatus ) {
        ItUpdate.Result result = ItUpdate.Result.NothingToDo;

        ItUpdateWallPartDB updateWallPart = updateWallPartLF as ItUpdateWallPartDB;
        if (updateWallPart == null)
            return ItUpdate.Result.Error;

        foreach (ItElemInfo info in elemInfo.children) {
            switch (info.data) {
            case ItWallFieldLF: result |= createLiftersAndBracings(info, todo, targetStatus); break;
            case ItWallElementLF: result |= updateWallPart.createLiftersAndBracingsDBW(info, todo, targetStatus); break;
            }
        }

        return result;
    }

    public ItUpdate.Result updateReinforcement( ItElemInfo elemInfo, ItToDoWallDB todo ) {
        ItUpdate.Result result = ItUpdate.Result.NothingToDo;
        ItUpdateWallPartDB updateWallPart = updateWallPartLF as ItUpdateWallPartDB;
        foreach (ItElemInfo info in elemInfo.children) {
            switch (info.data) {
            case ItWallFieldDB:
                // For a nested field, its reinforcementGrid and wallEdge rebars are deleted before
                // its own children are processed.
                ItReinfType.deleteRebars(doc, info.elem, ReinforcementType.reinforcementGrid, ReinforcementType.wallEdge);
                result |= updateReinforcement(info, todo);
                break;
            case ItWallElementML:
                result |= updateWallPart.updateReinforcement(info, todo);
                break;
            }
        }

        return result;
    }

    /// <summary>
    /// Recurses through nested fields, and each part child saves its shell pair's geometry through
    /// the part updater.
    /// </summary>
    public ItUpdate.Result saveGeometry( ItElemInfo elemInfo, ItToDo todo ) {
        ItUpdate.Result result = ItUpdate.Result.NothingToDo;

        ItUpdateWallPartDB updateWallPart = updateWallPartLF as ItUpdateWallPartDB;
        foreach (ItElemInfo info in elemInfo.children) {
            switch (info.data) {
            case ItWallFieldDB:
                result |= saveGeometry(info, todo);
                break;
            case ItWallElementML:
                result |= updateWallPart.saveGeometry(info, todo);
                break;
            }
        }

        return result;
    }
}

/// <summary>
/// New double-wall elements get no lifters or bracings through the base hooks. Lifters and bracings
/// are rebuilt in createLiftersAndBracingsDBW instead, and rebars and geometry are handled per
/// first-shell and second-shell pair.
/// </summary>
public class ItUpdateWallPartDB : ItUpdateWallPartML {
    public ItUpdateWallPartDB( Document doc ) : base(doc, ProductType.DoubleWall) { }

    protected override ItLiftersWall lifterWall( Part part, ItWallAssembly elemData ) {
        return new ItLiftersWallDB(part, elemData);
    }

    protected override ItWallAssembly createElementData() {
        return new ItWallAssemblyDB();
    }

    protected override void createBracingsForNewElement( ItElemInfo elemInfo ) {
        // no bracings
    }

    /// <summary>
    /// Always reports NoLiftersPlaced; lifters for double walls are placed in
    /// createLiftersAndBracingsDBW.
    /// </summary>
    protected override ItLifters.Result createLiftersForNewElement( ItElemInfo elemInfo ) {
        return ItLifters.Result.NoLiftersPlaced;
    }

    protected override ItBracingInserts getBracingCreator( ItElemInfo elemInfo ) {
        return ItBracingInsertsDB.Create(elemInfo);
    }

    /// <summary>
    /// Removes the elements of the given XData kind attached to the part, working bottom-up;
    /// RemoveBushings does the same for bushings.
    /// </summary>
    private void RemoveLifters( Part part ) {
        ElementsRemoval remove = new ElementsRemoval(part);
        remove.execute(ProcessType.BottomUp, XDataType.Lifter);
    }

    private void RemoveBushings( Part part ) {
        ElementsRemoval remove = new ElementsRemoval(part);
        remove.execute(ProcessType.BottomUp, XDataType.Bushing);
    }

    /// <summary>
    /// Clears rebar families and static rebar detail curves from the first part, and from part2 too
    /// when it is not null.
    /// </summary>
    protected override void RemoveRebars( Part part, Part part2 ) {
        var remove = new ElementsRemoval(part);
        remove.execute(ProcessType.BottomUp, XDataType.RebarFamilies);
        remove.execute(ProcessType.DetailCurve, XDataType.RebarStatic);

        if (part2 != null) {
            var remove2 = new ElementsRemoval(part2);
            remove2.execute(ProcessType.BottomUp, XDataType.RebarFamilies);
            remove2.execute(ProcessType.DetailCurve, XDataType.RebarStatic);
        }
    }

    /// <summary>
    /// Acts only on a first-shell part whose assembly also holds a second shell, and only when
    /// either shell carries targetStatus. For new elements both lifters and bracings are rebuilt.
    /// Otherwise lifters are rebuilt only when a modified shell has changed geometry, and bracings
    /// only when a modified shell asks for family recreation. Removal and creation both work on the
    /// first shell's part and info.
    /// </summary>
    public ItUpdate.Result createLiftersAndBracingsDBW( ItElemInfo elemInfo, ItToDo todo, ElementStatus targetStatus ) {
        var part = elemInfo.elem.To<Part>();
        if (part.isNull() || part.shellType() != ShellType.FirstShell)
            return ItUpdate.Result.NothingToDo;

        AssemblyInstance assemblyInstance = doc.GetElement(part.AssemblyInstanceId) as AssemblyInstance;
        var partSecond = assemblyInstance.isNotNull() ? assemblyInstance.getPartOfShellType(ShellType.SecondShell) : null;
        if (partSecond.isNull())
            return ItUpdate.Result.NothingToDo;

        // Searches the whole to-do tree from its root, not only the siblings of the first shell.
        ItElemInfo elemInfoSecond = GetElemInfoForPart(todo.elemInfo, partSecond);
        // For example, with targetStatus IsModified, a pair where only the second shell is
        // modified still passes this check.
        if (!elemInfo.status.HasFlag(targetStatus) && !elemInfoSecond.status.HasFlag(targetStatus))
            return ItUpdate.Result.NothingToDo;

        bool recreateLifters = true;
        bool recreateBracings = true;
        if (targetStatus != ElementStatus.IsNew) {
            // Here the status must equal IsModified exactly, whereas the check above used HasFlag.
            recreateLifters = (elemInfo.status == ElementStatus.IsModified && part.hasModifiedGeometry(true))
                              || (elemInfoSecond.status == ElementStatus.IsModified && partSecond.hasModifiedGeometry(true));
            recreateBracings = (elemInfo.status == ElementStatus.IsModified && elemInfo.RecreateFamilies)
                               || (elemInfoSecond.status == ElementStatus.IsModified && elemInfoSecond.RecreateFamilies);
        }

        if (!recreateLifters && !recreateBracings)
            return ItUpdate.Result.NothingToDo;

        if (recreateLifters) {
            RemoveLifters(part);
            // Old lifters are removed even when no new ones follow, so a part whose assembly has
            // no girders is left without lifters.
            if (hasGirders(elemInfo)) {
                createLifters(elemInfo);
            }
        }

        if (recreateBracings) {
            RemoveBushings(part);
            // The document is regenerated after the bushings are removed and before new bracings
            // are created.
            part.Document.Regenerate();

            createBracings(elemInfo);
        }

        return ItUpdate.Result.NothingToDo;
    }


    private bool hasGirders( ItElemInfo elemInfo ) {
        AssemblyInstance assembly = elemInfo.assembly;

        return assembly.HasGirders();
    }

    /// <summary>
    /// Records the part's current extents in its data, saves that data under ItBase.guid and stores
    /// the geometry. updateReinforcement later compares these stored extents with the current ones
    /// to detect changes.
    /// </summary>
    private void savePartGeometry( RevitElement<Part> part, ItWallElementLF wallPart ) {
        wallPart.partExtents = (ItGeRectangle)part.extentsInParent();
        part.save(wallPart, ItBase.guid);
        part.storeGeometry();
    }

    /// <summary>
    /// Depth-first search by element id over the children of elemInfo, not elemInfo itself. The
    /// first match in pre-order is returned, and null means no match anywhere below.
    /// </summary>
    public ItElemInfo GetElemInfoForPart( ItElemInfo elemInfo, RevitElement<Part> part ) {
        foreach (ItElemInfo info in elemInfo.children) {
            RevitElement<Part> currentPart = info.elem.To<Part>();
            if (currentPart.isNotNull() && currentPart.Id == part.Id) {
                return info;
            }

            ItElemInfo elemInfoNested = GetElemInfoForPart(info, part);
            if (elemInfoNested.isNotNull()) {
                return elemInfoNested;
            }
        }

        return null;
    }

    /// <summary>
    /// Rebuilds the rebars of a shell pair from the first shell's reinforcement types. It exits
    /// with NothingToDo when both shells' stored extents match their current ones, neither has
    /// modified geometry and neither info is new. A creating event may block the work; if blocked,
    /// the old rebars stay, but the created event still fires with an empty list.
    /// </summary>
    public ItUpdate.Result updateReinforcement( ItElemInfo elemInfoFirstShell, ItToDoWallLF todo ) {
        RevitElement<Part> partFirst = elemInfoFirstShell.elem.To<Part>();
        if (partFirst == null)
            // might be a girder part
            return ItUpdate.Result.Error;

        if (partFirst.shellType() != ShellType.FirstShell)
            // not a first shell
            return ItUpdate.Result.NothingToDo;

        AssemblyInstance assemblyInstance = doc.GetElement(partFirst.AssemblyInstanceId) as AssemblyInstance;
        var partSecond = assemblyInstance.isNotNull() ? assemblyInstance.getPartOfShellType(ShellType.SecondShell) : null;

        if (partSecond.isNull())
            return ItUpdate.Result.NothingToDo;
        ItElemInfo elemInfoSecondShell = GetElemInfoForPart(todo.elemInfo, partSecond);

        // The extended data of both shells is refreshed before it is loaded below.
        UpdateReinfExtendedData(partFirst);
        UpdateReinfExtendedData(partSecond);
        var itWallPartFirst = partFirst.load<ItWallElementLF>(ItBase.guid);
        var itWallPartSecond = partSecond.load<ItWallElementLF>(ItBase.guid);

        if (itWallPartFirst == null || itWallPartSecond == null)
            return ItUpdate.Result.Error;

        Wall wall = todo.wall;
        var currentPartExtents = partFirst.extentsInParent();
        var currentPartExtents2 = partSecond.extentsInParent();
        // For example, if only the second shell's extents have moved, bNotModified is false and
        // the rebars are rebuilt.
        bool bNotModified = itWallPartFirst.partExtents.Eq(currentPartExtents)
                            && !partFirst.hasModifiedGeometry(true)
                            && itWallPartSecond.partExtents.Eq(currentPartExtents2)
                            && !partSecond.hasModifiedGeometry(true);

        if (bNotModified
            && !elemInfoFirstShell.hasStatus(ElementStatus.IsNew)
            && !elemInfoSecondShell.hasStatus(ElementStatus.IsNew)) {
            return ItUpdate.Result.NothingToDo;
        }

        ItWallElement wallPart = partFirst.load<ItWallElement>(ItBase.guid);
        if (wallPart.isNull())
            return ItUpdate.Result.Error;

        // The reinforcement settings come only from the first shell's data; partSecond is passed
        // in so that both shells are covered.
        ItReinfTypeWallEdge reinfEdge = wallPart.reinfTypeEdge;
        ItReinfTypeAreaWall reinfArea = wallPart.reinfTypeArea as ItReinfTypeAreaWall;
        var options = WallReinforcementOptions.Create(reinfArea, reinfEdge);

        List<ElementId> createdRebars = new List<ElementId>();
        ReinforcementIntEvents.OnCreatingReinforcementForAssembly(doc, partFirst.AssemblyInstanceId, options, productType,
            ReinforcementMode.New, out bool blocked);
        if (!blocked) {
            RemoveRebars(partFirst, partSecond);

            // Edge rebars need at least one layer, and area rebars need at least one entry in
            // layers.
            if (reinfEdge.isNotNull() && reinfEdge.numberLayers > 0) {
                var newRebarsEdge = reinfEdge.createReinforcement(partFirst, wall, assemblyInstance, partSecond);
                createdRebars.AddRange(newRebarsEdge);
            }

            if (reinfArea.isNotNull() && reinfArea.layers.any()) {
                var newRebarsArea = reinfArea.createReinforcement(partFirst, wall, assemblyInstance, partSecond);
                createdRebars.AddRange(newRebarsArea);
            }
        }

        ReinforcementIntEvents.OnCreatedReinforcementForAssembly(doc, partFirst.AssemblyInstanceId, options, productType,
            ReinforcementMode.New, createdRebars);

        return ItUpdate.Result.NothingToDo;
    }

    /// <summary>
    /// Stores the current extents and geometry for both shells, again only from the first shell's
    /// entry. Success is returned only when both shells have data to save.
    /// </summary>
    public ItUpdate.Result saveGeometry( ItElemInfo elemInfoFirstShell, ItToDo todo ) {
        var partFirst = elemInfoFirstShell.elem.To<Part>();
        if (partFirst == null)
            // might be a girder part
            return ItUpdate.Result.Error;

        if (partFirst.shellType() != ShellType.FirstShell)
            // not a first shell
            return ItUpdate.Result.NothingToDo;

        AssemblyInstance assemblyInstance = doc.GetElement(partFirst.AssemblyInstanceId) as AssemblyInstance;
        var partSecond = assemblyInstance.isNotNull() ? assemblyInstance.getPartOfShellType(ShellType.SecondShell) : null;

        if (partSecond.isNull())
            return ItUpdate.Result.NothingToDo;

        var itWallPartFirst = partFirst.load<ItWallElementLF>(ItBase.guid);
        var itWallPartSecond = partSecond.load<ItWallElementLF>(ItBase.guid);

        if (itWallPartFirst == null || itWallPartSecond == null)
            return ItUpdate.Result.Error;

        // The second shell's data is saved with the same null check as the first.
        savePartGeometry(partFirst, itWallPartFirst);
        savePartGeometry(partSecond, itWallPartSecond);

        return ItUpdate.Result.Success;
    }
}
