using System.Windows.Threading;
using Dynamo.Models;

namespace DynamoPlayer
{
    /// <summary>
    /// What the player server serves: the Dynamo model of the host (none until one is attached),
    /// the thread that graph work belongs to, and the player app process that the host started.
    /// </summary>
    public class PlayerHostDynamo
    {
        public PlayerHostDynamo(DynamoPlayerLogger logger)
        {
            Logger = logger;
        }

        protected DynamoPlayerLogger Logger { get; }

        public virtual DynamoModel Model => null;

        /// <summary>
        /// The host's name, as the player app is told.
        /// </summary>
        public virtual string HostName => "Revit";

        public Dispatcher ExecutionThread { get; set; }

        /// <summary>
        /// The player app the host started (or is starting); null when none.
        /// </summary>
        public PlayerAppProcess AppProcess { get; set; }
    }

    /// <summary>
    /// The host when Dynamo runs on its own (from the command line): its own model.
    /// </summary>
    public class PlayerHostDynamoDefault : PlayerHostDynamo
    {
        private readonly DynamoModel dynamoModel;

        public PlayerHostDynamoDefault(DynamoModel dynamoModel, DynamoPlayerLogger logger) : base(logger)
        {
            this.dynamoModel = dynamoModel;
        }

        public override DynamoModel Model => dynamoModel;

        public override string HostName => "Dynamo";
    }
}
