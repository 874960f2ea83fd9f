/*
 * An ItException subtype that forwards a reason, an inner exception, or both, to the matching base
 * constructors. The parameterless constructor is protected, so outside code must supply at least
 * one of these.
 */
using System;

namespace Jalranix.ZALRERIO.Exceptions
{
    [Serializable()]
    public class ItFailurePostedException : ItException
    {
        #region Public Constructors

        public ItFailurePostedException(string reason) : base(reason)
        { /* nope */ }
        public ItFailurePostedException(Exception innerException) : base(innerException)
        { /* nope */ }
        public ItFailurePostedException(string reason, Exception innerException) : base(reason, innerException)
        { /* nope */ }

        #endregion


        #region Protected Constructors

        protected ItFailurePostedException()
        { /* nope */ }

        #endregion
    }
}
