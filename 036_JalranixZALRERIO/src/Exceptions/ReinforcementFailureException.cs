/*
 * An exception that passes the given message to the base Exception and adds no other state.
 */
using System;

namespace Jalranix.ZALRERIO.Exceptions
{
    class ReinforcementFailureException : Exception
    {
        #region Public Constructors

        public ReinforcementFailureException(string message)
            :base(message)
        {
            // nope 
        }

        #endregion
    }
}
