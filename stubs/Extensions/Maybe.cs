// Stand-in for the extensions library's optional value (Autodesk.Extensions.Maybe<T>): a value or
// nothing; a null converts to nothing.
using System;

namespace Autodesk.Extensions
{
    public struct Maybe<T> where T : class
    {
        private readonly T m_value;

        public Maybe(T value) { m_value = value; }

        public bool HasValue => m_value != null;
        public bool HasNoValue => m_value == null;

        public T Value => m_value ?? throw new InvalidOperationException("The Maybe holds no value.");

        public static implicit operator Maybe<T>(T value) => new Maybe<T>(value);

        public override string ToString() => HasValue ? m_value.ToString() : "No value";
    }
}
