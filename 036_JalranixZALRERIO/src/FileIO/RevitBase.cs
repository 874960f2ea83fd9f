/*
 * Base class for the family, type and parameter wrappers, holding the name, parent object and
 * element id that subclasses set.
 */
using Autodesk.Revit.DB;


namespace Jalranix.ZALRERIO.FileIO
{
    public abstract class RevitBase
    {                
        public string Name { get; protected set; }
        
        public object Parent { get; protected set; }

        public Autodesk.Revit.DB.ElementId EntityId { get; protected set; }
        protected RevitBase() { }
    }
}
