using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB.ResultsBuilder.RemoteResults
{
    /// <summary>
    /// Event arguments class for ResultsProvider manager. Used by the ProviderRegistered and 
    /// ProviderUnRegistered events.
    /// </summary>
    public class ProvidersManagerEventArgs : EventArgs
    {
        /// <summary>
        /// Constructor for the ProvidersManagerEventArgs.
        /// </summary>
        /// <param name="provider">Instance of registered or unregistered provider</param>
        public ProvidersManagerEventArgs(IResultsProvider provider)
        {
            this.Provider = provider;
        }

        /// <summary>
        /// Results provider instance the raised the event
        /// </summary>
        public IResultsProvider Provider { get; set; } 
    }
    
    /// <summary>
    /// Manager class for results providers.  Use this class to register/unregister any provider that you wish
    /// to use in the application.  The manager also provides a list of all registered providers.
    /// </summary>
    public class ResultsProvidersManager
    {
        private static List<IResultsProvider> providers;

        #region Events
        /// <summary>
        /// Event that is raised after a provider has been registered.
        /// </summary>
        public static event ProviderRegistered ProviderRegistered;
        /// <summary>
        /// Event that is raised after a provider has been unregistered.
        /// </summary>
        public static event ProviderUnRegistered ProviderUnRegistered;
        #endregion

        /// <summary>
        /// Registers an IResultsProvider instance with the application.  After a provider has been registered you
        /// can call the Get method to retrieve its provider descriptors.
        /// </summary>
        /// <param name="provider">IResultsProvider to be registered</param>
        /// <exception cref="ArgumentException">If the provided instance has already been registered, this
        /// exception will be thrown.</exception>
        public static void Register(IResultsProvider provider)
        {
            if (providers == null)
            {
                providers = new List<IResultsProvider>();
            }

            if (providers.Contains(provider))
            {
                throw new ArgumentException("Provider already registered.");
            }

            if (providers.Find(delegate(IResultsProvider p) { return p.GUID == provider.GUID; }) != null)
            {
                throw new ArgumentException("Provider already registered.");
            }
            if (providers.Find(delegate(IResultsProvider p) { return p.Name == provider.Name; }) != null)
            {
                throw new ArgumentException("Provider already registered.");
            }

            // The provider is added before ProviderRegistered fires, so handlers already see it in
            // Providers.
            providers.Add(provider);
            if (ProviderRegistered != null)
            {
                ProviderRegistered(null, new ProvidersManagerEventArgs(provider));
            }
        }

        /// <summary>
        /// Unregisters a registered IResultsProvider instance.  Any registered provider can be unregistered at 
        /// any time.  Once unregistered, attempting to access this provider will result in an exception.
        /// </summary>
        /// <param name="provider">Previously registered (and finally unregistered) IResultsProvider instance</param>
        public static void UnRegister(IResultsProvider provider)
        {
            if (providers == null)
            {
                return;
            }

            if (providers.Contains(provider))
            {
                providers.Remove(provider);
            }

            if (ProviderUnRegistered != null)
            {
                ProviderUnRegistered(null, new ProvidersManagerEventArgs(provider));
            }
        }

        /// <summary>
        /// List of currently registered results providers
        /// </summary>
        public static List<IResultsProvider> Providers
        {
            get 
            {
                if (providers == null)
                {
                    providers = new List<IResultsProvider>();
                }
                return providers;
            }
        }
    }
}
