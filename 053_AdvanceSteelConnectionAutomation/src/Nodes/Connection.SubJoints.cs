using System.Collections.Generic;
using Autodesk.AdvanceSteel.CADAccess;
using Autodesk.AdvanceSteel.ConstructionTypes;

namespace AdvanceSteel.ConnectionAutomation.Nodes
{
    public partial class Connection
    {
        /// <summary>
        /// Adds the connections the joint drives (its sub-joints), and theirs in turn, each once.
        /// </summary>
        private static void GetSubJoints(PassiveConstructionObject joint, List<AutoConstructionObject> constructions)
        {
            // Depth-first, so each joint is added before its own sub-joints.
            for (int i = 0; i < joint.NumberOfDrivenConObj; i++)
            {
                PassiveConstructionObject subjoint = joint.GetDrivenConObj(i);
                // The Contains check keeps each joint once and stops the recursion when joints
                // drive one another in a cycle. Driven objects that are not auto constructions are
                // skipped and not descended into.
                if (subjoint != null && subjoint.IsKindOf(FilerObject.eObjectType.kAutoConstr) && !constructions.Contains(subjoint as AutoConstructionObject))
                {
                    constructions.Add(subjoint as AutoConstructionObject);
                    GetSubJoints(subjoint, constructions);
                }
            }
        }
    }
}
