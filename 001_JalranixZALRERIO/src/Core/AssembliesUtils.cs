/*
 * Finds assembly instances that carry the product number parameter and renumbers editable ones
 * whose number duplicates another assembly's. The private collector splits assemblies into
 * editable and locked sets. The public extension then decides which editable ones must change,
 * gives them fresh integers above the highest numeric value seen, and reports the change in a
 * warning dialog. Locked assemblies keep their numbers.
 */
using System;
using System.Collections.Generic;

using Autodesk.Revit.DB;
using Autodesk.Revit.UI;



namespace Jalranix.ZALRERIO.Core
{
  public static class AssembliesUtils
  {
    /// <summary>
    /// Retrieves the assemblies from project to part number.
    /// </summary>
    /// <param name="document">The document.</param>
    private static AssembliesFromProjectToPartNumber GetAssembliesWithProductNumbersFromDocument(Document document)
    {
      var modifiableAssemblies = new Dictionary<ElementId, String>();
      var notModifiableAssemblies = new Dictionary<ElementId, String>();

      ElementCategoryFilter categoryFilter = new ElementCategoryFilter(BuiltInCategory.OST_Assemblies);

      foreach (Element element in new FilteredElementCollector(document)
             .WherePasses(categoryFilter)
             .WhereElementIsNotElementType()
             .ToElements()
           )
      {
        Parameter param = element.get_Parameter(ItGlobals.PRODNUMBERPARAM);
        // Assemblies without the parameter are left out of both sets.
        if (param != null)
        {
          // An assembly counts as editable only if no other user owns it and Revit reports it
          // modifiable; anything else goes to the locked set.
          if (!WorksharingUtils.GetCheckoutStatus(document, element.Id).Equals(CheckoutStatus.OwnedByOtherUser) &&
              element.IsModifiable)
            modifiableAssemblies.Add(element.Id, param.AsString());
          else
            notModifiableAssemblies.Add(element.Id, param.AsString());
        }
      }

      return new AssembliesFromProjectToPartNumber
      {
        Modifiable = modifiableAssemblies,
        NonModifiable = notModifiableAssemblies
      };
    }

    /// <summary>
    /// Change all product numbers of all non-unique assemblies.
    /// </summary>
    /// <param name="document">The document.</param>
    public static void KeepProductNumbersUnique(this Document document)
    {
      AssembliesFromProjectToPartNumber assemblies = GetAssembliesWithProductNumbersFromDocument(document);

      // Seeds the taken numbers with the locked values, since those cannot change.
      IList<String> productNumbers = assemblies.NonModifiable.Values.GetList<String>();
      var switchOnAssemblies = new Dictionary<ElementId, String>();

      // The first editable assembly with a given number keeps it, while later duplicates and any
      // that clash with a locked number are queued. Example: locked 5 and editable A=5, B=7, C=7
      // queues A and C and leaves the taken list as 5, 7.
      foreach (KeyValuePair<ElementId, String> ass in assemblies.Modifiable)
      {
        if (assemblies.NonModifiable.ContainsValue(ass.Value))
        {
          switchOnAssemblies[ass.Key] = ass.Value;
        }
        else
        {
          if (productNumbers.Contains(ass.Value))
          {
            switchOnAssemblies[ass.Key] = ass.Value;
          }
          else
          {
            productNumbers.Add(ass.Value);
          }
        }
      }

      if (switchOnAssemblies.any())
      {
        // With the list 5, 7 this yields 7, so the two queued assemblies get 8 and 9.
        Int32 AssemblyCodeNumber = FindHighestNumberInStringList(productNumbers);

        using (ItTransaction transaction = ItTransactionManager.Instance.start(document,
                 RalraNia.Localisation.Localise("cmdKeepProductNumbersUnique"), null))
        {
          IList<ElementId> modifyingAssemblyIds = new List<ElementId>();
          foreach (KeyValuePair<ElementId, String> ass in switchOnAssemblies)
          {
            Element assn = document.GetElement(ass.Key);
            // An assembly whose parameter is missing is skipped without using up a number.
            if (assn.get_Parameter(ItGlobals.PRODNUMBERPARAM) != null)
            {
              AssemblyCodeNumber = AssemblyCodeNumber + 1;
              modifyingAssemblyIds.Add(ass.Key);

              ItParameter.setParameter_Str(assn, ItGlobals.PRODNUMBERPARAM, AssemblyCodeNumber.ToString(), true);
            }
          }

          // The null-conditional call skips selection when no canvas document exists for this
          // document.
          MivoVel.CanvasDocument.GetInstance(document)?.SelectElementIds(modifyingAssemblyIds);
          transaction.commit();
        }

        TaskDialog infoTaskDialog = new TaskDialog(RalraNia.Localisation.Localise("wrnUpdatedProductNumbersTitle"))
        {
          MainInstruction = RalraNia.Localisation.Localise("wrnUpdatedProductNumbers"),
          CommonButtons = TaskDialogCommonButtons.Ok,
          MainIcon = TaskDialogIcon.TaskDialogIconWarning,
          TitleAutoPrefix = false
        };
        infoTaskDialog.Show();
      }
    }

    /// <summary>
    /// Finds the highest number in string list.
    /// </summary>
    /// <param name="input">The input.</param>
    private static Int32 FindHighestNumberInStringList(IList<String> input)
    {
      // Starting at 1 means an empty or non-numeric list yields 1, so new numbers start at 2 at
      // the lowest; strings such as A12 fail the parse and are ignored.
      Int32 tempMaximalNumber = 1;
      foreach (String s in input)
      {
        if (Int32.TryParse(s, out Int32 tempMaxNumber))
        {
          if (tempMaxNumber > tempMaximalNumber)
          {
            tempMaximalNumber = tempMaxNumber;
          }
        }
      }

      return tempMaximalNumber;
    }

    private class AssembliesFromProjectToPartNumber
    {
      public Dictionary<ElementId, String> Modifiable { get; set; }
      public Dictionary<ElementId, String> NonModifiable { get; set; }
    }
  }
}
