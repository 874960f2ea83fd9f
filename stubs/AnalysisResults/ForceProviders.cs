// Stand-in for the analysis-results add-in (RevitAnalysisResultsAddIn): the providers of member end
// forces by name ("Revit" for the model's own member end forces, "Robot" for results of an analysis
// model), the ids of the forces, their internal units and the provider cache. A provider reads the
// forces stored on the element as parameters: "<ForceId>" for the model's own results and
// "<result path>:<ForceId>" for results of a path; a document lists its result paths in the project
// information parameter "Analysis Result Paths" (separated by ';').
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace RevitAnalysisResultsAddIn
{
    /// <summary>A force or moment at the start (_I) or end (_E) of a member.</summary>
    public enum ForceId
    {
        eForceX_I, eForceY_I, eForceZ_I, eMomentX_I, eMomentY_I, eMomentZ_I,
        eForceX_E, eForceY_E, eForceZ_E, eMomentX_E, eMomentY_E, eMomentZ_E,
    }

    public interface IForceProviderAddIn
    {
        string GetName();
        bool GetForce(string resultPath, Document document, ElementId memberId, ForceId forceId, ref double value);
        IEnumerable<string> GetForcePaths(Document document);
    }

    public class ForceProviderAddInManager
    {
        private static readonly ForceProviderAddInManager s_instance = new ForceProviderAddInManager();
        private readonly Dictionary<string, IForceProviderAddIn> m_addIns = new Dictionary<string, IForceProviderAddIn>(StringComparer.OrdinalIgnoreCase)
        {
            ["Revit"] = new ParameterForceProvider("Revit", false),
            ["Robot"] = new ParameterForceProvider("Robot", true),
        };

        public static ForceProviderAddInManager GetInstance() => s_instance;

        public IForceProviderAddIn GetAddIn(string name) => m_addIns.TryGetValue(name ?? "", out IForceProviderAddIn a) ? a : null;
    }

    /// <summary>Reads the forces stored on the members as parameters.</summary>
    internal class ParameterForceProvider : IForceProviderAddIn
    {
        internal const string PathsParameter = "Analysis Result Paths";
        private readonly string m_name;
        private readonly bool m_byPath;

        internal ParameterForceProvider(string name, bool byPath) { m_name = name; m_byPath = byPath; }

        public string GetName() => m_name;

        public bool GetForce(string resultPath, Document document, ElementId memberId, ForceId forceId, ref double value)
        {
            Element member = document?.GetElement(memberId);
            Parameter p = member?.LookupParameter(m_byPath ? resultPath + ":" + forceId : forceId.ToString());
            if (p == null || !p.HasValue)
                return false;
            value = p.AsDouble();
            return true;
        }

        public IEnumerable<string> GetForcePaths(Document document)
        {
            if (!m_byPath)
                return new List<string>();
            string paths = document?.ProjectInformation?.LookupParameter(PathsParameter)?.AsString() ?? "";
            return paths.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).Select(s => s.Trim()).ToList();
        }
    }

    public static class RobotForceProviderManager
    {
        private static bool s_cache;

        public static bool IsCacheEnabled() => s_cache;
        public static void EnableCache() { s_cache = true; }
        public static void DisableCache() { s_cache = false; }

        /// <summary>Forces are kept in newtons, moments in newton-metres.</summary>
        public static ForgeTypeId GetInternalUnit(ForceId forceId) =>
            forceId.ToString().StartsWith("eMoment") ? UnitTypeId.NewtonMeters : UnitTypeId.Newtons;
    }
}
