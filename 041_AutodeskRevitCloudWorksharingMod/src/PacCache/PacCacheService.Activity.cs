using System;
using System.ServiceModel;
using DataStorageClient.ClientServer;
using DataStorageServices;

namespace Autodesk.Revit.CloudWorksharing.ModelData.PacCache
{
    public partial class PacCacheService
    {
        /// <summary>
        /// Sends one activity to the local cache service over its named pipe. The service may not be
        /// running; then the activity is only logged.
        /// </summary>
        private static void SendActivity(string eventText, string eventContents)
        {
            ChannelFactory<IPacService> factory = null;
            try
            {
                // The short timeouts bound how long a caller blocks when the cache service is not
                // listening.
                var binding = new NetNamedPipeBinding
                {
                    OpenTimeout = TimeSpan.FromSeconds(2),
                    SendTimeout = TimeSpan.FromSeconds(2),
                };
                factory = new ChannelFactory<IPacService>(binding, new EndpointAddress(SEND_ENDPOINT_URL));
                IPacService channel = factory.CreateChannel();
                channel.SendActivity(eventText, eventContents);
                ((IClientChannel)channel).Close();
                factory.Close();
                DataStorageClientUtils.LogMessage("PAC activity sent: " + eventText + " " + eventContents);
            }
            catch (Exception ex)
            {
                // Abort, not Close: the factory may be faulted, and Close would throw from inside
                // the catch. No failure leaves this method.
                factory?.Abort();
                DataStorageClientUtils.LogMessage("PAC activity not sent: " + eventText + " " + eventContents + " (" + ex.GetType().Name + ": " + ex.Message + ")");
            }
        }
    }
}
