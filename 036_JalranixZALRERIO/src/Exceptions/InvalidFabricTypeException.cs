/*
 * An exception that carries no message or data; its type alone conveys the condition.
 */
using System;

namespace Jalranix.ZALRERIO.Exceptions
{
    class InvalidFabricTypeException : Exception
    {
        public InvalidFabricTypeException() { }
    }
}
