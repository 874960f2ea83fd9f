using Autodesk.Revit.DB;
using Jalranix.ZALRERIO.Dimensioning;

namespace Jalranix.ZALRERIO.ShopDrawing
{
   /// <exclude />
   ///  <summary>
   ///  Defines options required by special tags.
   ///  </summary>
   class TagSymbolOption : ITagSymbolOption, IFamilyInstanceFilter
   {
      /// <summary>
      /// Private so that every instance passes the null-id checks in Create.
      /// </summary>
      private TagSymbolOption(BuiltInCategory category, ElementId familyId, ElementId familySymbolId, ElementId tagFamilySymbolId)
      {
         Category = category;
         FamilyId = familyId;
         FamilySymbolId = familySymbolId;
         TagFamilySymbolId = tagFamilySymbolId;
      }

      /// <summary>
        /// create the tag options if the parameter has value.
        /// </summary>
        /// <param name="builtInCategory">the element category</param>
        /// <param name="familyId">the family id</param>
        /// <param name="familySymbolId">the family symbol id</param>
        /// <param name="tagFamilySymbolId">the tag family symbol id</param>
        /// <returns>the tag symbol option if the parameter has value, otherwise null</returns>
      public static ITagSymbolOption Create(BuiltInCategory builtInCategory, ElementId familyId, ElementId familySymbolId, ElementId tagFamilySymbolId)
      {
         // Any missing id means the tag cannot be placed, so callers get null instead of a partial
         // option and must check for it.
         if (familyId.isNull() || familySymbolId.isNull())
            return null;

         if (tagFamilySymbolId.isNull())
            return null;

         return new TagSymbolOption(builtInCategory, familyId, familySymbolId, tagFamilySymbolId);
      }

      /// <summary>
      /// the element category
      /// </summary>
      public BuiltInCategory Category { get; private set; }
      /// <summary>
      /// the family id
      /// </summary>
      public ElementId FamilyId { get; private set; }
      /// <summary>
      /// the family symbol id
      /// </summary>
      public ElementId FamilySymbolId { get; private set; }
      /// <summary>
      /// the tag family symbol id
      /// </summary>
      public ElementId TagFamilySymbolId { get; private set; }
   }
}
