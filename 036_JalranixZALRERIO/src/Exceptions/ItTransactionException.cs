/*
 * An ItException subtype built from a reason alone or from a reason plus an inner exception, both
 * passed straight to the base.
 */
using System;

namespace Jalranix.ZALRERIO.Exceptions
{
    [Serializable()]
    public class ItTransactionException : ItException
    {
        #region Public Constructors

        public ItTransactionException(string reason) : base(reason)
        { /* nope */ }
        public ItTransactionException(string reason, Exception innerException) : base(reason, innerException)
        { /* nope */ }

        #endregion
    }
}
