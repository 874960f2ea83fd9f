/*
 * An ItException subtype that forwards a reason, and optionally an inner exception, to its base
 * constructors; it adds no state of its own.
 */
using System;

namespace Jalranix.ZALRERIO.Exceptions
{
    [Serializable()]
    public class ItTransactionCommitException : ItException
    {
        #region Public Constructors

        public ItTransactionCommitException(string reason) : base(reason)
        { /* nope */ }
        public ItTransactionCommitException(string reason, Exception innerException) : base(reason, innerException)
        { /* nope */ }

        #endregion
    }
}
