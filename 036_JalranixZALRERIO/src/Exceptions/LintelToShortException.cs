/*
 * A plain Exception with no message or data; only its type carries meaning.
 */
using System;

namespace Jalranix.ZALRERIO.Exceptions
{
    public class LintelToShortException : Exception
    {
        #region Constructors

        public LintelToShortException()
        {
            // nope
        }

        #endregion
    }
}
