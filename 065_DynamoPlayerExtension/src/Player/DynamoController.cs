using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace DynamoPlayer
{
    /// <summary>
    /// The model-side work of the player: what the host's Dynamo workspace holds.
    /// </summary>
    public class DynamoModelWorkflows
    {
        private readonly PlayerHostDynamo host;
        private readonly DynamoPlayerLogger logger;

        public DynamoModelWorkflows(PlayerHostDynamo host, DynamoPlayerLogger logger)
        {
            this.host = host;
            this.logger = logger;
        }

        /// <summary>
        /// Null when the host has no model or no workspace, which the controller answers with 503;
        /// the warning is logged on every such call.
        /// </summary>
        public IDictionary<string, object> DescribeWorkspace()
        {
            var workspace = host.Model?.CurrentWorkspace;
            if (workspace == null)
            {
                logger.LogWarning("No Dynamo model is attached to the host.");
                return null;
            }
            return new Dictionary<string, object>
            {
                ["name"] = workspace.Name,
                ["fileName"] = workspace.FileName,
                ["nodes"] = workspace.Nodes.Select(n => new Dictionary<string, object> { ["id"] = n.GUID, ["name"] = n.Name }).ToList()
            };
        }
    }

    /// <summary>
    /// Answers the player's requests from the host and its workflows.
    /// </summary>
    public class DynamoControllerImplementation
    {
        private readonly PlayerHostDynamo host;
        private readonly DynamoModelWorkflows workflows;
        private readonly DynamoPlayerLogger logger;

        public DynamoControllerImplementation(PlayerHostDynamo host, DynamoModelWorkflows workflows, DynamoPlayerLogger logger)
        {
            this.host = host;
            this.workflows = workflows;
            this.logger = logger;
        }

        /// <summary>
        /// Without a model, dynamoReady and cliMode are false and dynamoVersion is null; appState
        /// is null without an app process.
        /// </summary>
        public IDictionary<string, object> GetStatus()
        {
            return new Dictionary<string, object>
            {
                ["host"] = host.HostName,
                ["dynamoReady"] = host.Model != null,
                ["cliMode"] = host.Model?.CLIMode ?? false,
                ["dynamoVersion"] = host.Model?.Version,
                ["appState"] = host.AppProcess?.State.ToString()
            };
        }

        public IDictionary<string, object> GetGraph()
        {
            return workflows.DescribeWorkspace();
        }
    }

    /// <summary>
    /// The routes of the player server: GET /v1/status and GET /v1/graph, answered in JSON.
    /// </summary>
    public class DynamoController
    {
        private readonly DynamoControllerImplementation implementation;

        public DynamoController(DynamoControllerImplementation implementation)
        {
            this.implementation = implementation;
        }

        /// <summary>
        /// The HTTP status code and JSON body that answer a request.
        /// </summary>
        public (int status, string body) Handle(string method, string path)
        {
            // The method is checked before the path, so anything but GET gets 405 even on an
            // unknown path.
            if (method != "GET")
            {
                return (405, Error("method not allowed"));
            }

            // Trailing slashes are ignored, so "/v1/status/" matches while "/" becomes empty and
            // gets 404. Paths compare case-sensitively.
            switch (path.TrimEnd('/'))
            {
                case "/v1/status":
                    return (200, JsonConvert.SerializeObject(implementation.GetStatus()));
                case "/v1/graph":
                    var graph = implementation.GetGraph();
                    return graph == null ? (503, Error("no graph is open")) : (200, JsonConvert.SerializeObject(graph));
                default:
                    return (404, Error("not found"));
            }
        }

        /// <summary>
        /// Serialised rather than concatenated, so the message is escaped as JSON.
        /// </summary>
        private static string Error(string message) => JsonConvert.SerializeObject(new { error = message });
    }
}
