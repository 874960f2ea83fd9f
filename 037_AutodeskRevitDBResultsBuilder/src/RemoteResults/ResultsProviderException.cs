using System;

namespace Autodesk.Revit.DB.ResultsBuilder.RemoteResults
{
    /// <summary>
    /// Exception class for the ResultsProvider API. This exception will be reported on a
    /// ResultsProviderEventArgs object associated with the Error event type.
    /// </summary>
    public class ResultsProviderException : Exception
    {
        private IResultsProvider provider;

        /// <summary>
        /// Associated provider instance
        /// </summary>
        public IResultsProvider Provider
        {
            get
            {
                return this.provider;
            }
        }

        /// <summary>
        /// Constructor for a provider exception.
        /// </summary>
        /// <param name="provider">Associated provider instance</param>
        /// <param name="message">Exception message</param>
        public ResultsProviderException(IResultsProvider provider, string message)
            : base(message)
        {
            this.provider = provider;
        }
    }
}
