using System;
using System.Linq;
using Jalranix.ZALRERIO.Events;
using Jalranix.ZALRERIO.PrecastSlab.HollowcoreSlab;
using Jalranix.ZALRERIO.Reinforcement;
using RalraNia;
using Autodesk.Revit.DB;

namespace Jalranix.ZALRERIO.PrecastSlab
{
    /// <summary>
    /// Update tasks for hosting floor levels.
    /// </summary>
    public class ItUpdateSlab : ItUpdateSlabBase
    {
        /// <summary>
        /// Transaction name used by updateReinforcement. It is localised each time the transaction
        /// starts.
        /// </summary>
        private static readonly string _lclStrCreateTrans = "ZALRERIO Create Slab Reinforcement";

        /// <summary>
        /// Set by setFieldsFrom. processShiftingDirection reads its partId to find the part whose
        /// mirror state is tracked.
        /// </summary>
        protected HollowcoreSlab.ItShiftingDirection shiftingDirection { set; get; }

        /// <summary>
        /// Receives every child whose data is ItSlabField. updateNewElement returns NotPossible
        /// when it is null. The other passes call it directly, so it must be set before they meet a
        /// field child.
        /// </summary>
        protected ItUpdateSlabField updateSlabField { set; get; }

        /// <summary>
        /// Receives element and assembly children. It must be set before a pass meets such a child,
        /// and updateNewElement checks it for null first.
        /// </summary>
        protected ItUpdateSlabElement updateSlabElement { set; get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ItUpdateSlab"/> class.
        /// Primary Constructor.
        /// </summary>
        /// <param name="doc">The Revit document.</param>
        /// <param name="productType">Product type of floor</param>
        public ItUpdateSlab(Document doc, ProductType productType = ProductType.Slab)
            : base(doc, productType)
        {
        }

        /// <summary>
        /// Sets the fields for this updater, this gets passed a combination of the parameters. Some derived classes will just cast and use one of the parameters
        /// </summary>
        /// <param name="todo">ItToDo</param>
        /// <returns>True if successful, otherwise false.</returns>
        public override bool setFieldsFrom(ItToDo todo)
        {
            var result = false;
            // The base call runs first and sets doc, floor and symbol. Because && short-circuits,
            // the shifting direction is stored only when the base accepted the same ItToDoSlab.
            if (base.setFieldsFrom(todo) && todo is ItToDoSlab todoSlab && todoSlab.isNotNull())
            {
                this.shiftingDirection = todoSlab.shiftingDirection;
                result = true;
            }

            return result;
        }

        public ItUpdate.Result processShiftingDirection(ItToDo todo)
        {
            using (ItTransaction trans = ItTransactionManager.Instance.start(todo.doc, "ZALRERIO processShiftingDirection"))
            {
                try
                {
                    // The part is resolved through the symbol's document. The as cast yields null
                    // when the id names something other than a Part, which leads to NotPossible.
                    var part = this.symbol.Document.GetElement(this.shiftingDirection.partId) as Part;
                    if (part.isNull())
                    {
                        return ItUpdate.Result.NotPossible;
                    }

                    // Loads the field data saved on the part, including the mirror state recorded
                    // by the previous run.
                    ItSlabField fieldData = part.load<ItSlabField>(ItBase.guid);
                    var symbolMirrored = ((FamilyInstance)this.symbol).Mirrored;

                    // XOR is true only when the symbol's current mirror state differs from the
                    // stored one. Stored false and now mirrored gives true; stored true and still
                    // mirrored gives false.
                    var shiftingDirectionSwitched = symbolMirrored ^ fieldData.shiftingDirectionSwitched;

                    // The current mirror state is saved before any deletion. The next call
                    // therefore compares against it, and a repeat call with no new mirroring
                    // deletes nothing.
                    fieldData.shiftingDirectionSwitched = symbolMirrored;
                    part.save(fieldData, ItBase.guid);
                    // Drops cached geometry for the part because its saved data has just changed.
                    ItGeometryCache.resetCache(part);

                    if (shiftingDirectionSwitched)
                    {
                        // Collects the parts associated with this part; these are the parts
                        // removed when the direction flips.
                        var elementIdsToDelete = PartUtils.GetAssociatedParts(this.doc, part.Id, true, false);
                        // The ids are recorded as long values in deletedElements before Delete
                        // runs, because after deletion they can no longer be read from the
                        // document.
                        var deleteIdList = elementIdsToDelete.Select(id => id.Value).ToList();
                        deleteIdList.ForEach(id => this.deletedElements.Add(id));
                        this.doc.Delete(elementIdsToDelete);

                        if (todo.elemInfo != null)
                        {
                            // Flags the element as a rebuild when its derived parts have been
                            // deleted. The flag is OR-ed so that other status bits are kept.
                            todo.elemInfo.status |= ElementStatus.IsRebuild;
                        }
                    }

                    trans.commit();
                }
                catch (Exception e)
                {
                    e.unused();
                    trans.rollback();
                    throw;
                }
            }

            // Ok is returned whenever the part was found and no exception occurred, whether or not
            // anything was deleted.
            return ItUpdate.Result.Ok;
        }

        public ItUpdate.Result updateNewElement(ItToDo todo)
        {
            // Starts at Nothing; each child's result is OR-ed in.
            ItUpdate.Result result = ItUpdate.Result.Nothing;

            using (ItTransaction trans = ItTransactionManager.Instance.start(todo.doc, "ZALRERIO Update New Wall Parts".Localise()))
            {
                try
                {
                    if (this.updateSlabField == null)
                    {
                        return ItUpdate.Result.NotPossible;
                    }

                    if (this.updateSlabElement == null)
                    {
                        return ItUpdate.Result.NotPossible;
                    }

                    // Type check happens inside the open transaction, so this return leaves before
                    // commit, like the two null checks above.
                    if (todo is not ItToDoSlab todoSlab)
                    {
                        return ItUpdate.Result.BadArguments;
                    }

                    // Only direct children are visited here. Nested fields are handled recursively
                    // by the field updater.
                    foreach (ItElemInfo child in todo.elemInfo.children)
                    {
                        if (child.data is ItSlabField)
                        {
                            result |= this.updateSlabField.updateNewElement(child, todoSlab);
                        }
                        else if (child.data is ItSlabElement)
                        {
                            result |= this.updateSlabElement.updateNewElement(child, todoSlab);
                        }
                    }

                    // Regenerates once after all children, so geometry from the new assemblies is
                    // current before commit.
                    this.doc.Regenerate();
                    trans.commit();
                }
                catch (Exception thr)
                {
                    thr.unused();
                    trans.rollback();
                    throw;
                }
            }

            return result;
        }

        public ItUpdate.Result updateReinforcement(ItToDo todo)
        {
            ItUpdate.Result result = ItUpdate.Result.Nothing;

            using (ItTransaction trans = ItTransactionManager.Instance.start(todo.doc, _lclStrCreateTrans.Localise()))
            {
                try
                {
                    if (todo is not ItToDoSlab todoSlab)
                    {
                        return ItUpdate.Result.BadArguments;
                    }

                    // Field children are always passed on, and the field updater applies the
                    // RecreateFamilies check itself. Assembly children are passed regardless of
                    // that flag. Element children are passed only when they are flagged.
                    foreach (ItElemInfo child in todo.elemInfo.children)
                    {
                        if (child.data is ItSlabField)
                        {
                            result |= this.updateSlabField.updateReinforcement(child, todoSlab);
                        }
                        else if (child.data is ItSlabAssembly)
                        {
                            result |= this.updateSlabElement.updateReinforcement(child, todoSlab);
                        }
                        else if (child.data is ItSlabElement && child.RecreateFamilies)
                        {
                            result |= this.updateSlabElement.updateReinforcement(child, todoSlab);
                        }
                    }

                    // There is no Regenerate in this pass, unlike updateNewElement and
                    // updateModifiedElement.
                    trans.commit();
                }
                catch (Exception thr)
                {
                    thr.unused();
                    trans.rollback();
                    throw;
                }
            }

            return result;
        }

        public ItUpdate.Result updateModifiedElement(ItToDo todo)
        {
            ItUpdate.Result result = ItUpdate.Result.Nothing;

            using (ItTransaction trans = ItTransactionManager.Instance.start(todo.doc, "ZALRERIO Update Modified Wall Parts".Localise()))
            {
                try
                {
                    if (todo is not ItToDoSlab todoSlab)
                    {
                        return ItUpdate.Result.BadArguments;
                    }

                    // Only field and assembly children are dispatched. Element children at this
                    // level are skipped.
                    foreach (ItElemInfo child in todo.elemInfo.children)
                    {
                        if (child.data is ItSlabField)
                        {
                            result |= this.updateSlabField.updateModifiedElement(child, todoSlab);
                        }
                        else if (child.data is ItSlabAssembly)
                        {
                            result |= this.updateSlabElement.updateModifiedElement(child, todoSlab);
                        }
                    }

                    this.doc.Regenerate();
                    trans.commit();
                }
                catch (Exception thr)
                {
                    thr.unused();
                    trans.rollback();
                    throw;
                }
            }

            return result;
        }

        public ItUpdate.Result createPositionNumbers(ItToDo todo)
        {
            // With no container nothing is numbered (Nothing). With an empty AssembliesToUpdate
            // the method reports Ok without opening a transaction.
            if (todo.assembliesContainer == null)
            {
                return ItUpdate.Result.Nothing;
            }

            if (todo.assembliesContainer.AssembliesToUpdate.none())
            {
                return ItUpdate.Result.Ok;
            }

            var nResult = ItUpdate.Result.Nothing;

            var assembliesToUpdate = todo.assembliesContainer.AssembliesToUpdate;
            ItPosNrCreator posNrCreator = new ItPosNrCreator(this.doc, ElementType.Slab);
            // Position numbers are created before, and outside, the transaction opened below.
            nResult |= posNrCreator.createPosNumbers(assembliesToUpdate);

            // When the AssemblyNumbering debug mode is off, tagging is skipped and only the
            // numbering result is returned.
            if (!DbgModesContainer.Instance().AssemblyNumbering)
            {
                return nResult;
            }

            using (ItTransaction trans = ItTransactionManager.Instance.start(todo.doc, "ZALRERIO Create Pos numbers".Localise()))
            {
                try
                {
                    // Exact comparison on the combined flags: tags are created unless numbering
                    // produced exactly NotPossible.
                    if (nResult != ItUpdate.Result.NotPossible)
                    {
                        nResult |= todo.assemblyAnnotater.createTags(assembliesToUpdate);
                    }

                    trans.commit();
                }
                catch (Exception thr)
                {
                    thr.unused();
                    trans.rollback();
                    throw;
                }
            }

            return nResult;
        }

        public ItUpdate.Result createReinforcement(ItToDo todo)
        {
            ItUpdate.Result result = ItUpdate.Result.Nothing;
            using (ItTransaction trans = ItTransactionManager.Instance.start(todo.doc, "ZALRERIO Create Floor Reinforcement".Localise()))
            {
                try
                {
                    if (todo is not ItToDoSlab todoSlab)
                    {
                        return ItUpdate.Result.BadArguments;
                    }

                    // Field children recurse through the field updater. Element children go to the
                    // element updater, which skips parts that are not new or not load bearing.
                    foreach (ItElemInfo child in todo.elemInfo.children)
                    {
                        if (child.data is ItSlabField)
                        {
                            result |= this.updateSlabField.createReinforcement(child, todoSlab);
                        }
                        else if (child.data is ItSlabElement)
                        {
                            result |= this.updateSlabElement.createReinforcement(child, todoSlab);
                        }
                    }

                    trans.commit();
                }
                catch (Exception thr)
                {
                    thr.unused();
                    trans.rollback();
                    throw;
                }
            }

            return result;
        }
    }
}
