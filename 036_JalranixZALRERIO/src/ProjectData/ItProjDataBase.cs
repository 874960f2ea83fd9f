/*
 * Holds the Revit document and plan view direction shared by project data objects; both
 * constructors go through the virtual initValues, so subclass overrides set their own defaults.
 */
using Autodesk.Revit.DB;
using System.Runtime.Serialization;

namespace Jalranix.ZALRERIO.ProjectData
{
   [DataContract]

   public class ItProjDataBase : ItBase
   {
      [DataMember]
      public PlanViewDirection viewDirection { get; set; }
      public Document doc { get; set; }

      public ItProjDataBase()
      {
         initValues();
      }

      public ItProjDataBase(Document doc)
      {
         initValues(doc);
      }

      public virtual void initValues(Document doc = null)
      {
         this.doc = doc;
      }

      /// <summary>
      /// Returns false unless a subclass overrides it.
      /// </summary>
      public virtual bool update(Document doc, ItProjDataVersion version)
      {
         return false;
      }
   }
}
