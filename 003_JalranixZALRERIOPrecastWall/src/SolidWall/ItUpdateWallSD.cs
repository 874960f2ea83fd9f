/*
 * Updates WallSD walls and installs WallSD field and part updaters in its constructor.
 * createPosNumber assigns position numbers to the assemblies waiting for an update. When assembly
 * numbering is enabled in the debug modes, it also creates their tags inside a transaction that
 * rolls back and rethrows on failure. getGaps reads the height and width gaps from the project's
 * WallSD settings.
 */
using System;

using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Jalranix.ZALRERIO.Reinforcement;
using Jalranix.ZALRERIO.Exceptions;
using Jalranix.ZALRERIO.ProjectData;
using RalraNia;


namespace Jalranix.ZALRERIO.PrecastWall.SolidWall
{
  public class ItUpdateWallSD : ItUpdateWallLF
  {
    public ItUpdateWallSD(Document doc)
      : base(doc, ProductType.WallSD)
    {
      updateWallFieldLF = new ItUpdateWallFieldSD(doc);
      updateWallPartLF = new ItUpdateWallPartSD(doc);
    }

    public ItUpdate.Result createPosNumber(ItToDo todo)
    {
      if (todo.assembliesContainer == null) return ItUpdate.Result.NoSuccess;

      // can only stop after checking in Revit, since the elements may have been renamed
      if (todo.assembliesContainer.AssembliesToUpdate.none())
        return ItUpdate.Result.StopUpdating;

      // Results from numbering and tagging are merged with bitwise OR into one returned value.
      ItUpdate.Result retVal = ItUpdate.Result.NoSuccess;
      var asni = todo.assembliesContainer.AssembliesToUpdate;

      ItPosNrCreator pn = new ItPosNrCreator(doc, ElementType.Wall);
      retVal |= pn.createPosNumbers(asni);

      // With numbering disabled, tagging is skipped and only the numbering result is returned.
      if (!DbgModesContainer.Instance().AssemblyNumbering)
      {
        return retVal;
      }

      using (ItTransaction transSettig = ItTransactionManager.Instance.start(todo.doc, Localisation.Localise("ZALRERIO Update New Wall Parts"), null))
      {
        try
        {
          retVal |= todo.assemblyAnnotater.createTags(asni);
          transSettig.commit();
        }
        catch (Exception ex) //cleanrollback
        {
          ex.unused();
          transSettig.rollback();
          throw;
        }
      }


      return retVal;
    }

    public override bool getGaps(out double dGapInHeight, out double dGapInWidth)
    {
      // Both gaps stay 0 and the result is false when no WallSD settings exist; project data is
      // created and saved first if the document has none.
      dGapInHeight = 0.0;
      dGapInWidth = 0.0;

      ItProjectData itProj = doc.ProjectInformation.load<ItProjectData>();
      if (itProj == null)
      {
        itProj = ItProjectData.Instance(doc);
        doc.ProjectInformation.save(itProj);
      }
      else
      {
        itProj.doc = doc;
      }

      ItProjDataWallSD itSettings = itProj.getProjData(ProductType.WallSD) as ItProjDataWallSD;
      if (itSettings != null)
      {
        dGapInHeight = itSettings.gapAtHeight;
        dGapInWidth = itSettings.gapAtWide;
        return true;
      }
      return false;
    }
  }
}
