/*
 * An Exception subclass that adds no members, only the three standard constructors.
 */
using System;
using EnergyAnalysis.Helpers;

namespace EnergyAnalysis.Exceptions
{
    public class HandledServerException : Exception
    {
        public HandledServerException() : base() { }

        public HandledServerException(string message) : base(message) { }

        public HandledServerException(string message, Exception inner) : base(message, inner) { }

    }
}
