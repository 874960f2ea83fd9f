/*
 * An ItException subtype that adds nothing to its base: both constructors hand the reason and any
 * inner exception straight through.
 */
using System;

namespace Jalranix.ZALRERIO.Exceptions
{
    [Serializable()]
    public class ItTransactionStartException : ItException
    {
        #region Public Constructors

        public ItTransactionStartException(string reason) : base(reason)
        { /* nope */ }
        public ItTransactionStartException(string reason, Exception innerException) : base(reason, innerException)
        { /* nope */ }

        #endregion
    }
}
