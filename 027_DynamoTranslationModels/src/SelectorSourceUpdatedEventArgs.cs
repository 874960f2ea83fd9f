/*
 * Carries a CAD value to event handlers; only this assembly can construct it, and the property
 * cannot be set from outside.
 */
using Dynamo.Graph.Nodes;
using System;
using Dynamo.Translation.Base;
using ProtoCore.AST.AssociativeAST;
using Newtonsoft.Json;
using VMDataBridge;

namespace Dynamo.Translation.Models
{
    public class SelectorSourceUpdatedEventArgs : EventArgs
    {
        internal SelectorSourceUpdatedEventArgs(CAD cad)
        {
            this.cad = cad;
        }

        public CAD cad { get; private set; }
    }
}
