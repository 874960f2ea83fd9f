using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

namespace Jalranix.ZALRERIO.PrecastSlab.HollowcoreSlab
{
    /// <summary>
    /// Container for name strings of strands including
    /// family name and symbolname
    /// </summary>
    [DataContract]
    public class ItHCStrandsTypeString : IExtensibleDataObject
    {
        /// <summary>
        /// public constructor for the specified string identifiers
        /// </summary>
        /// <param name="filename">name of the family</param>
        /// <param name="hcTypeName">name of the type family</param>
        [ExcludeFromCodeCoverage]
        public ItHCStrandsTypeString(string filename, string hcTypeName)
        {
            name = filename;
            this.hcTypeName = hcTypeName;
        }
        
        /// <summary>
        /// Name of the strands family
        /// </summary>
        [DataMember]
        public string name { get; private set; }

        /// <summary>
        /// Name of the type of a strand family
        /// </summary>
        [DataMember]
        public string hcTypeName { get; private set; }


        /// <summary>
        /// Returns the string to display inside a combobox
        /// </summary>
        [ExcludeFromCodeCoverage]
        public override string ToString()
        {
            return name;
        }

        #region implements IExtensibleDataObject
        public ExtensionDataObject ExtensionData { get; set; }
        #endregion

        #region IEquatable
        [ExcludeFromCodeCoverage]
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            if (obj.GetType() != typeof(ItHCStrandsTypeString)) return false;
            return Equals((ItHCStrandsTypeString)obj);
        }

        public bool Equals(ItHCStrandsTypeString other)
        {
            if (ReferenceEquals(null, other)) return false;
            if (ReferenceEquals(this, other)) return true;
            // Equality and the hash code use only name, so two entries with different hcTypeName
            // values are equal.
            return Equals(other.name, name);
        }

        [SuppressMessage("ReSharper", "NonReadonlyMemberInGetHashCode")]
        [ExcludeFromCodeCoverage]
        public override int GetHashCode()
        {
            // ReSharper disable once ConditionIsAlwaysTrueOrFalse
            return name == null ? 0 : name.GetHashCode();
        }

        [ExcludeFromCodeCoverage]
        public static bool operator ==(ItHCStrandsTypeString left, ItHCStrandsTypeString right)
        {
            // This calls object.Equals, which handles nulls and then calls the override above.
            return Equals(left, right);
        }

        [ExcludeFromCodeCoverage]
        public static bool operator !=(ItHCStrandsTypeString left, ItHCStrandsTypeString right)
        {
            return !(left == right);
        }
        #endregion IEquatable    

        /// <summary>
        /// Prefixes the localised dummy label to the family name.
        /// </summary>
        public string dummySymbolName => RalraNia.Localisation.Localise("identDummySymbolName") + ToString();
    }
}
