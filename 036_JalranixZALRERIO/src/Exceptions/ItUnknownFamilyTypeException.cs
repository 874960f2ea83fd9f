/*
 * An ItException subtype that carries, besides its reason, the family name and family symbol name
 * given at construction. Both are readable, but only the constructor sets them.
 */
using System;

namespace Jalranix.ZALRERIO.Exceptions
{
    [Serializable()]
    public class ItUnknownFamilyTypeException : ItException
    {
        #region Properties

        public string familyName { get; private set; }
        public string familySymbolName { get; private set; }

        #endregion

        #region Public Constructors

        public ItUnknownFamilyTypeException(string reason, string familyName, string familySymbolName) : base(reason)
        {
            this.familyName = familyName;
            this.familySymbolName = familySymbolName;
        }

        #endregion
    }
}
