// Stand-in for the host API's nested families: the family instances a family symbol holds (in the
// model file, family instances whose "SuperComponentId" is the symbol's id) are its nested content;
// each instance of the symbol placed by the stand-in gets its own copies of them, with their
// parameters, placed relative to the new instance's point.
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public partial class FamilyInstance
    {
        /// <summary>Copies the nested content of the instance's symbol into the instance.</summary>
        internal void PlaceNestedComponents()
        {
            List<FamilyInstance> nested = Document.Elements.OfType<FamilyInstance>().Where(f => f.SuperComponentId == TypeId).ToList();
            foreach (FamilyInstance content in nested)
            {
                var copy = (FamilyInstance)content.CopyWithParameters();
                copy.SuperComponentId = Id;
                copy.OwnerViewId = OwnerViewId;
                copy.Point = GetTransform().OfPoint(content.Point);
                Document.AddElement(copy);
            }
        }
    }

    public partial class Element
    {
        /// <summary>A new element of the same class and values with its own copies of the parameters (not yet in the document).</summary>
        internal Element CopyWithParameters()
        {
            var copy = (Element)MemberwiseClone();
            typeof(Element).GetField(nameof(m_parameters), System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                .SetValue(copy, new Dictionary<string, Parameter>());
            copy.m_location = null;
            foreach (Parameter p in m_parameters.Values)
            {
                Parameter c = copy.AddParameter(p.Definition.Name, p.StorageType, p.IsReadOnly);
                if (!p.HasValue) continue;
                switch (p.StorageType)
                {
                    case StorageType.Double: c.Init(p.AsDouble()); break;
                    case StorageType.Integer: c.Init(p.AsInteger()); break;
                    case StorageType.String: c.Init(p.AsString()); break;
                    case StorageType.ElementId: c.Init(p.AsElementId()); break;
                }
            }
            copy.UniqueGuid = System.Guid.NewGuid();
            return copy;
        }
    }
}
