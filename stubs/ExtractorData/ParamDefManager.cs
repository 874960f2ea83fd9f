// Stand-in for the extractor's parameter-definition library (namespace Autodesk.RevitExtractor.Data):
// DefinitionProxy (a parameter's definition as the property database names it), IParamDefManager
// and a ParamDefManager that caches one proxy a definition and gives its English, localized and
// group names (the stand-in host has one language; a parameter outside any group is in "Other"),
// IPropertyProvider, and the utilities object of RvtExtractorUtils.
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Autodesk.RevitExtractor.Data
{
    public class DefinitionProxy
    {
        public DefinitionProxy(Definition definition, string groupName)
        {
            Name = definition.Name; GroupName = groupName; DataType = definition.GetDataType();
        }
        public string Name { get; }
        public string GroupName { get; }
        public ForgeTypeId DataType { get; }
    }

    public interface IParamDefManager
    {
        DefinitionProxy GetParamDef(Parameter param);
        string GetEnglishName(ElementId paramId, DefinitionProxy defProxy);
        string GetLocalizedName(ElementId paramId, DefinitionProxy defProxy);
        string GetGroupName(ElementId paramId, DefinitionProxy defProxy);
        void Clear();
    }

    public class ParamDefManager : IParamDefManager
    {
        private readonly Dictionary<Definition, DefinitionProxy> m_cache = new Dictionary<Definition, DefinitionProxy>();
        private readonly IDictionary<string, string> m_groups;

        /// <param name="groups">The group name of a parameter, by parameter name.</param>
        public ParamDefManager(IDictionary<string, string> groups = null) { m_groups = groups ?? new Dictionary<string, string>(); }

        public DefinitionProxy GetParamDef(Parameter param)
        {
            if (param?.Definition == null)
                return null;
            if (!m_cache.TryGetValue(param.Definition, out DefinitionProxy proxy))
                m_cache[param.Definition] = proxy = new DefinitionProxy(param.Definition, m_groups.TryGetValue(param.Definition.Name, out string g) ? g : "Other");
            return proxy;
        }

        public string GetEnglishName(ElementId paramId, DefinitionProxy defProxy) => defProxy?.Name;
        public string GetLocalizedName(ElementId paramId, DefinitionProxy defProxy) => defProxy?.Name;
        public string GetGroupName(ElementId paramId, DefinitionProxy defProxy) => defProxy?.GroupName;
        public void Clear() => m_cache.Clear();
    }

    /// <summary>Extra properties of elements from outside the model; none is called by the code here.</summary>
    public interface IPropertyProvider
    {
    }
}

namespace RvtExtractorUtils
{
    public class REUtils
    {
    }
}
