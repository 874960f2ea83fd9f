using System.Collections.Generic;
using Autodesk.Revit.DB;
using RalraNia;

namespace Jalranix.ZALRERIO;

public class ItUpdateAssembly : ItUpdate
{
    public ISet<ElementId> CreatorNewElements { get; set; }

    public ItUpdateAssembly(Document doc) : base(doc, ProductType.None)
    {
        // Ordered by the element id comparer, so ids the comparer treats as equal are stored once.
        this.CreatorNewElements = new SortedSet<ElementId>(RvtComparer.ElementIdComparer);
    }

    public ItUpdate.Result refreshMassWidthLengthParams(ItToDo todo)
    {
        if (todo.assembliesContainer.AssembliesToUpdate.none<ElementId>())
            return ItUpdate.Result.Ok;
        using (ItTransaction itTransaction = ItTransactionManager.Instance.start(this.doc, Localisation.Localise("ZALRERIO SetAssemblyParameters"), null))
        {
            try
            {
                todo.assembliesContainer.RefreshMassWidthLengthParams();
                itTransaction.commit();
            }
            catch (System.Exception ex)
            {
                ex.unused();
                itTransaction.rollback();
                // Rethrowing after the rollback leaves no half-applied changes and still hands the
                // original exception to the caller.
                throw;
            }
        }
        return ItUpdate.Result.Ok;
    }

    public ItUpdate.Result renameAssemblies(ItToDo todo)
    {
        if (todo.assembliesContainer.AssembliesToUpdate.none<ElementId>())
            return ItUpdate.Result.Ok;
        using (ItTransaction itTransaction = ItTransactionManager.Instance.start(this.doc, Localisation.Localise("ZALRERIO SetAssemblyParameters"), null))
        {
            try
            {
                todo.assembliesContainer.renameAssemblies(this.CreatorNewElements);
                itTransaction.commit();
            }
            catch (System.Exception ex)
            {
                ex.unused();
                itTransaction.rollback();
                throw;
            }
        }
        return ItUpdate.Result.Ok;
    }
}
