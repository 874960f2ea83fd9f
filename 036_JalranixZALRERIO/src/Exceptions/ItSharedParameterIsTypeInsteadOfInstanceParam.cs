/*
 * A narrower ItSharedParameterException that only forwards its message, so any catch of the
 * broader type also catches this one.
 */
using System;

namespace Jalranix.ZALRERIO.Exceptions
{
    [Serializable()]
    public class ItSharedParameterIsTypeInsteadOfInstanceParam : ItSharedParameterException
    {
        #region Public Constructors

        public ItSharedParameterIsTypeInsteadOfInstanceParam(string s)
           : base(s)
        { /* nope */ }

        #endregion
    }
}
