/*
 * An ItException subtype that passes a message to its base; it is also the base of a narrower
 * shared-parameter exception.
 */
using System;

namespace Jalranix.ZALRERIO.Exceptions
{
    [Serializable()]
    public class ItSharedParameterException : ItException
    {
        #region Public Constructors

        public ItSharedParameterException(string s)
           : base(s)
        { /* nope */ }

        #endregion
    }
}
