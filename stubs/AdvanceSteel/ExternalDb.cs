// Stand-in for the steel engine's rule and parameter storage (Autodesk.AdvanceSteel.ExternalDb): the
// construction rule a joint follows and the parameter set it was made with.
using System;
using System.Collections.Generic;

namespace Autodesk.AdvanceSteel.ExternalDb
{
    [Serializable]
    public class ConstructionRule
    {
        private Guid m_uid = Guid.NewGuid();
        public string Name = "";
        public Guid GetUniqueId() => m_uid;
    }

    [Serializable]
    public class RuleParameterSet
    {
        private Guid m_uid = Guid.NewGuid();
        public Dictionary<string, object> Values = new Dictionary<string, object>();
        public Guid GetUniqueId() => m_uid;
    }
}
