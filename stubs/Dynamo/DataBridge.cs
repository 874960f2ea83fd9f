// Stand-in for the script engine's data bridge (VMDataBridge.DataBridge): a node registers a
// callback under its GUID; the AST it emits holds a call that hands a value to that callback when
// the graph runs, so the node can see the data flowing into it.
using System;
using System.Collections.Generic;
using ProtoCore.AST.AssociativeAST;

namespace VMDataBridge
{
    public class DataBridge
    {
        public static DataBridge Instance { get; } = new DataBridge();

        private readonly Dictionary<string, Action<object>> callbacks = new Dictionary<string, Action<object>>();

        public void RegisterCallback(string id, Action<object> callback)
        {
            lock (callbacks)
                callbacks[id] = callback;
        }

        public void UnregisterCallback(string id)
        {
            lock (callbacks)
                callbacks.Remove(id);
        }

        /// <summary>The AST of a call that hands the value of the input to the callback of the given id.</summary>
        public static AssociativeNode GenerateBridgeDataAst(string id, AssociativeNode input) =>
            AstFactory.BuildFunctionCall(typeof(DataBridge).FullName, nameof(BridgeData),
                new List<AssociativeNode> { new StringNode { Value = id }, input });

        /// <summary>Run by the engine: calls the callback registered under the id, if any.</summary>
        public static void BridgeData(string id, object data)
        {
            Action<object> callback;
            lock (Instance.callbacks)
                Instance.callbacks.TryGetValue(id, out callback);
            callback?.Invoke(data);
        }
    }
}
