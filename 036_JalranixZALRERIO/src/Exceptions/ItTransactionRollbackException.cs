/*
 * An ItException subtype with two constructors, one taking a reason and one taking a reason plus
 * an inner exception, each forwarding to the matching base constructor.
 */
using System;

namespace Jalranix.ZALRERIO.Exceptions
{
    [Serializable()]
    public class ItTransactionRollbackException : ItException
    {
        #region Public Constructors

        public ItTransactionRollbackException(string reason) : base(reason)
        { /* nope */ }
        public ItTransactionRollbackException(string reason, Exception innerException) : base(reason, innerException)
        { /* nope */ }

        #endregion
    }
}
