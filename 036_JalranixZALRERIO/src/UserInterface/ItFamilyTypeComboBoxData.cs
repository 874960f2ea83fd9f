/*
 * Represents one family type in a combo box, tied to the ItFamilyComboBoxData it came from, with a
 * shared Nothing entry for no selection. Equality and hashing use the Nothing flag, the display
 * name and the owning family, but not the id. A type loaded in the document and the same-named
 * type read from a family file therefore count as one. Sorting is ordinal by name.
 */
using System;
using RalraNia;
using Autodesk.Revit.DB;

namespace Jalranix.ZALRERIO.UserInterface {
    public class ItFamilyTypeComboBoxData : IEquatable<ItFamilyTypeComboBoxData>, IComparable<ItFamilyTypeComboBoxData> {
        /// <summary>
        /// Shared no-selection entry with an invalid id and no family; getFamilyTypes puts it at
        /// the start of every list it builds.
        /// </summary>
        public static ItFamilyTypeComboBoxData Nothing = new ItFamilyTypeComboBoxData(true);
        private readonly bool m_isNothing;

        public string DisplayName { get; private set; }

        public ItFamilyTypeComboBoxData Value {
            get { return this; }
        }

        public ElementId id { get; private set; }

        public ItFamilyComboBoxData family { get; private set; }

        /// <summary>
        /// id is InvalidElementId for types that come only from a family file.
        /// </summary>
        public ItFamilyTypeComboBoxData(string name, ElementId id, ItFamilyComboBoxData family) {
            DisplayName = name;
            this.id = id;
            this.family = family;
        }

        private ItFamilyTypeComboBoxData(bool isNothing) {
            m_isNothing = isNothing;
            if (m_isNothing) {
                DisplayName = Localisation.Localise("cfgNoSelection");
            }
            id = ElementId.InvalidElementId;
            family = null;
        }

        public override string ToString() {
            // For Nothing, family is null, so the parentheses stay empty and the text reads the
            // name, then "()", then the id.
            return $"{DisplayName}({family?.ToString()}) / ID: {id.Value}";
        }

        public override bool Equals(object obj) {
            if (ReferenceEquals(null, obj)) {
                return false;
            }
            if (ReferenceEquals(this, obj)) {
                return true;
            }
            if (obj.GetType() != typeof(ItFamilyTypeComboBoxData)) {
                return false;
            }
            return Equals((ItFamilyTypeComboBoxData) obj);
        }

        public bool Equals(ItFamilyTypeComboBoxData other) {
            if (ReferenceEquals(null, other)) {
                return false;
            }
            if (ReferenceEquals(this, other)) {
                return true;
            }
            // family is compared with ItFamilyComboBoxData equality, which looks only at its
            // Nothing flag and name. Types belonging to two family entries with the same name can
            // therefore be equal.
            return other.m_isNothing.Equals(m_isNothing) && (Equals(other.DisplayName, DisplayName) && Equals(other.family, family));
        }

        /// <summary>
        /// Hashes only what Equals compares, so a loaded type and a file type of the same name and
        /// family land in the same bucket.
        /// </summary>
        public override int GetHashCode() {
            unchecked {
                int hashCode = m_isNothing.GetHashCode();
                hashCode = (hashCode * 397) ^ (DisplayName != null ? DisplayName.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (family != null ? family.GetHashCode() : 0);
                return hashCode;
            }
        }

        public static bool operator ==(ItFamilyTypeComboBoxData left, ItFamilyTypeComboBoxData right) {
            return Equals(left, right);
        }

        public static bool operator !=(ItFamilyTypeComboBoxData left, ItFamilyTypeComboBoxData right) {
            return !Equals(left, right);
        }

        /// <summary>
        /// Uses the same ordinal rule as the family entries; other must not be null.
        /// </summary>
        public int CompareTo(ItFamilyTypeComboBoxData other) {
            return string.CompareOrdinal(DisplayName, other.DisplayName);
        }
    }
}
