// Stand-in for the steel engine's joint object (AstSTEELAUTOMATIONLib.StressModuleJoint) and its
// collections: the joint's input and created objects, its parameters (with the user's overrides),
// the data and loading cases each design module keeps on it, and the node's effort sets per
// input object, all held in memory.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace AstSTEELAUTOMATIONLib
{
    public class AstObjectsArr : IAstObjectsArr
    {
        private readonly List<IAstObject> m_items = new List<IAstObject>();
        public int Count => m_items.Count;
        public IAstObject this[object index] => m_items[System.Convert.ToInt32(index)];
        public void Add(IAstObject obj) => m_items.Add(obj);
        public IEnumerator GetEnumerator() => m_items.GetEnumerator();
    }

    public class JointEffort : IJointEffort
    {
        public object Value { get; set; }
    }

    public class JointEfforts : IJointEfforts
    {
        private readonly List<IJointEffort> m_items = new List<IJointEffort>();
        public int Count => m_items.Count;
        public IJointEffort this[int index] => m_items[index];
        public void Add(IJointEffort effort) => m_items.Add(effort);
    }

    public class JointLoadingCase : IJointLoadingCase
    {
        public string Name { get; set; }
        public IJointEfforts JointEfforts { get; set; }
    }

    public class JointLoadingCases : IJointLoadingCases
    {
        private readonly List<IJointLoadingCase> m_items = new List<IJointLoadingCase>();
        public int Count => m_items.Count;
        public IJointLoadingCase this[int index] => m_items[index];
        public void Add(IJointLoadingCase loadingCase) => m_items.Add(loadingCase);
    }

    public class NodeEffortSet : INodeEffortSet
    {
        public string LoadingCase { get; set; }
        public double Fx { get; set; }
        public double Fy { get; set; }
        public double Fz { get; set; }
        public double Mx { get; set; }
        public double My { get; set; }
        public double Mz { get; set; }
    }

    /// <summary>The joint's units: the distance unit's keys (type 3 = millimetre, 7 = inch; the design modules read types 1-2, 7-9 and 20 as imperial).</summary>
    public class Units : IUnits
    {
        public int DistanceType = 3, DistanceTypeId1, DistanceTypeId2;
        public void getUnitOfDistance(IUnit unit) => ((DSCROOTSCOMLib.Unit)unit).setKeys(DistanceType, DistanceTypeId1, DistanceTypeId2);
    }

    public class JointCreator : IJointCreator
    {
        public ICS3d UCS { get; set; } = new DSCGEOMCOMLib.CS3d();
        public ICS3d GetUCS() => UCS;
        public object GetAstID(object id) => id;
    }

    public class StressModuleJoint : IStressModuleJoint
    {
        private readonly Dictionary<string, object> m_params = new Dictionary<string, object>();
        private readonly Dictionary<string, (object value, int attr)> m_overrides = new Dictionary<string, (object, int)>();
        private readonly Dictionary<INodeStressAppModule, Dictionary<string, object>> m_moduleData = new Dictionary<INodeStressAppModule, Dictionary<string, object>>();
        private readonly Dictionary<INodeStressAppModule, IJointLoadingCases> m_moduleCases = new Dictionary<INodeStressAppModule, IJointLoadingCases>();
        /// <summary>The node's effort sets, by the id of the input object they act on.</summary>
        public readonly Dictionary<string, List<NodeEffortSet>> NodeEffortSets = new Dictionary<string, List<NodeEffortSet>>();

        public string JointName { get; set; } = "";
        public bool UseDetailedTorsors { get; set; }
        public IAstObjectsArr InputObjects { get; } = new AstObjectsArr();
        public IAstObjectsArr CreatedObjects { get; } = new AstObjectsArr();
        public IUnits Units { get; set; } = new Units();
        public JointCreator Creator { get; } = new JointCreator();
        /// <summary>The folder the design modules write their reports to.</summary>
        public string OutputFolder { get; set; } = System.IO.Path.GetTempPath();

        /// <summary>The report file of a design module, without extension: the joint's name and the module's.</summary>
        public string GetModuleOutputFileName(INodeStressAppModule module) => System.IO.Path.Combine(OutputFolder, (JointName == "" ? "Joint" : JointName) + "_" + module.GetType().Name);

        public RulePage CreateRulePage() => new RulePage();

        public IJointCreator GetCreator() => Creator;
        public IAstObjectsArr CreateObjectsArray() => new AstObjectsArr();
        public IJointEffort CreateJointEffort() => new JointEffort();
        public IJointEfforts CreateJointEfforts() => new JointEfforts();
        public object CreateJointLoadingCase() => new JointLoadingCase();

        /// <summary>Reads a parameter; throws when the joint has none under the key, as the engine does.</summary>
        public object GetJointParam(string key, ref bool exists)
        {
            exists = m_params.TryGetValue(key, out object value);
            if (!exists)
                throw new KeyNotFoundException("The joint has no parameter " + key);
            return value;
        }

        public void SetJointParam(object value, string key) => m_params[key] = value;

        /// <summary>The user's override of a parameter (null when none).</summary>
        public object GetOvrdJointParam(string key) => m_overrides.TryGetValue(key, out var o) ? o.value : null;
        /// <summary>1 when the user overrode the parameter.</summary>
        public int GetOvrdJointParamAttr(string key) => m_overrides.TryGetValue(key, out var o) ? o.attr : 0;
        public void SetOvrdJointParam(string key, object value) => m_overrides[key] = (value, 1);

        /// <summary>Reads a module's data; throws when the module has stored none under the key.</summary>
        public object GetJointNSAModuleSpecificData(INodeStressAppModule module, string key)
        {
            if (m_moduleData.TryGetValue(module, out var data) && data.TryGetValue(key, out object value))
                return value;
            throw new KeyNotFoundException("The module has no data " + key);
        }

        public void SetJointNSAModuleSpecificData(INodeStressAppModule module, object value, string key)
        {
            if (!m_moduleData.TryGetValue(module, out var data))
                m_moduleData[module] = data = new Dictionary<string, object>();
            data[key] = value;
        }

        /// <summary>The module's loading cases (an empty list is made on first use).</summary>
        public IJointLoadingCases GetJointNSAModuleLoadingCases(INodeStressAppModule module)
        {
            if (!m_moduleCases.TryGetValue(module, out IJointLoadingCases cases))
                m_moduleCases[module] = cases = new JointLoadingCases();
            return cases;
        }

        public void SetJointNSAModuleLoadingCases(INodeStressAppModule module, IJointLoadingCases cases) => m_moduleCases[module] = cases;

        /// <summary>The number of effort rows known for the input object (its id is the rows key).</summary>
        public int GetNodeInputObjectIds(object inputObject, ref string rowsKey, ref string creatorKey)
        {
            string key = (inputObject as IAstObject)?.Id?.ToString() ?? "";
            if (!NodeEffortSets.TryGetValue(key, out var sets))
                return 0;
            rowsKey = key;
            creatorKey = key;
            return sets.Count;
        }

        public int GetNodeEffortSetsLengthAtId(string rowsKey) => NodeEffortSets.TryGetValue(rowsKey, out var sets) ? sets.Count : 0;
        public INodeEffortSet GetNodeEffortSetAtId(string rowsKey, int index) => NodeEffortSets[rowsKey][index];
    }
}
