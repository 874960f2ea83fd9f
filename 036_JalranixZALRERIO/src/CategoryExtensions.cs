/*
 * Extension methods that convert between Revit Category and BuiltInCategory values and find the
 * families of a category. Each lookup reads the given Document directly and keeps no state, so
 * every call queries the model again.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace Jalranix.ZALRERIO
{
  public static class CategoryExtensions
  {
    public static Category getCategory(this BuiltInCategory builtInCat, Document doc)
    {
      Category ret = doc.Settings.Categories.get_Item(builtInCat);
      // Some built-in categories are missing from the document's category table. The fallback
      // takes the category of the first non-type element of that category. It stays null when no
      // such element exists.
      if(ret == null)
      {
        FilteredElementCollector collector = new FilteredElementCollector(doc);
        collector.WhereElementIsNotElementType();
        collector.OfCategory(builtInCat);
        IList<Element> allElements = collector.ToElements();
        foreach(Element element in allElements)
        {
          ret = element.Category;
          break;
        }
      }
      return ret;
    }

    public static bool isBuiltInCategory(this Category category, BuiltInCategory builtInCategory)
    {
      bool ret = category.BuiltInCategory == builtInCategory;
      return ret;
    }

    public static BuiltInCategory toBuiltIn(this Category category)
    {
      if (category == null)
        return BuiltInCategory.INVALID;

      return category.BuiltInCategory;
    }

    public static List<Family> families(this Category category, Document doc)
    {
      List<Family> ret = new List<Family>();
      if (category == null)
        return ret;

      var categoryId = category.Id;
      var collector = new FilteredElementCollector(doc).OfClass(typeof(Family));
      var families = collector.OfType<Family>();
      ret = families.Where(family => family.FamilyCategory.Id == categoryId).ToList();
      return ret;

    }
  }
}
