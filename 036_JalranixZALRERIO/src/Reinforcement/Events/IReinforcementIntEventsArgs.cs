/*
 * Contracts for internal reinforcement event arguments: each one exposes reinforcement API
 * options, and two derived variants add either one assembly instance id or a sequence of them.
 */
using Jalranix.ZALRERIO.Events;

using Autodesk.Revit.DB;

using System.Collections.Generic;

namespace Jalranix.ZALRERIO.Reinforcement.Events
{
    interface IReinforcementIntEventArgs : IInternalEventArgs {
        IReinforcementApiOptions Options { get; }
    }
    interface IReinforcementIntEventArgsWithAssemblyId : IReinforcementIntEventArgs {
        ElementId AssemblyInstanceId { get; }
    }
    interface IReinforcementIntEventArgsWithAssemblyIdList : IReinforcementIntEventArgs {
        IEnumerable<ElementId> AssemblyInstanceIds { get; }
    }
}
