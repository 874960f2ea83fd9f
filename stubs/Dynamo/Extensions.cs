// Stand-in for the visual-programming library's extension interface (Dynamo.Extensions): the
// application calls Startup when it loads an extension, Ready once its model is up (the ready
// parameters hold the model), and Shutdown when it closes.
using System;
using Dynamo.Models;

namespace Dynamo.Extensions
{
    public interface IExtension : IDisposable
    {
        string UniqueId { get; }
        string Name { get; }
        void Startup(StartupParams sp);
        void Ready(ReadyParams sp);
        void Shutdown();
    }

    public class StartupParams
    {
        public StartupParams(DynamoModel dynamoModel) { }
    }

    public class ReadyParams
    {
        private readonly DynamoModel dynamoModel;

        public ReadyParams(DynamoModel dynamoModel)
        {
            this.dynamoModel = dynamoModel;
        }
    }
}
