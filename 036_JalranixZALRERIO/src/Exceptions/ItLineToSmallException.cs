/*
 * An ItException subtype whose only constructor requires both a reason and the inner exception
 * behind it.
 */
using System;

namespace Jalranix.ZALRERIO.Exceptions
{
    [Serializable()]
    public class ItLineToSmallException : ItException
    {
        #region Public Constructors

        public ItLineToSmallException(string reason, Exception innerException) : base(reason, innerException)
        { /* nope */ }

        #endregion
    }
}
