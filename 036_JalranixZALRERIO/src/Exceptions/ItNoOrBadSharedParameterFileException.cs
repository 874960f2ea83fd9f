/*
 * An ItException subtype created without a message; its type alone identifies the condition.
 */
using System;

namespace Jalranix.ZALRERIO.Exceptions
{
    [Serializable()]
    public class ItNoOrBadSharedParameterFileException : ItException
    {
        #region Public Constructors

        public ItNoOrBadSharedParameterFileException()
        { /* nope */ }

        #endregion
    }
}
