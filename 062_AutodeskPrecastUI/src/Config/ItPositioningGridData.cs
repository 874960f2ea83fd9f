/*
 * Holds one level's row of positioning settings: a level name, a user-set start number and lock
 * flag, and a highest used number filled in during calculation. Elevation and its display string
 * are not stored. Each read looks them up in the Revit document through the static getDocument
 * delegate, which the parameterized constructor asserts has been assigned. Equality, hashing and
 * ordering use only the level name. Two rows for the same level therefore count as equal whatever
 * their numbers.
 */
using System;
using System.Windows.Forms;
using Autodesk.Revit.DB;

using Jalranix.ZALRERIO;

namespace Autodesk.Precast.UI.Config
{
    // Holds the positioning data of one level
    public class ItPositioningGridData : IEquatable<ItPositioningGridData>, IComparable<ItPositioningGridData>
    {
        /// <summary>
        /// Shared by all instances and called on every access to doc. Elevation reads therefore
        /// follow whichever document the delegate returns at that moment.
        /// </summary>
        public static Func<Document> getDocument;
        Document doc => getDocument();
        // **********************************************************************
        public String levelName { get; set; }

        // Elevation of the level
        public double elevation
        {
            get
            {
                Autodesk.Revit.DB.Level levelRevit = LevelExtensions.getLevel(this.levelName, doc);
                // If the lookup returns null, for example for a name that matches no level, the
                // elevation is reported as 0 rather than failing.
                return levelRevit?.Elevation ?? 0;
            }
        }

        // Elevation of the level as display string
        public String elevationString
        {
            get
            {
                var length = this.elevation;
                // Converts the internal length value into the document's display units for length.
                String elevation = doc.doubleToDisplayUnitString(length, SpecTypeId.Length);
                return elevation;
            }
        }

        // This is set during the calculation of positioning
        public int maxUsedPosNo { get; set; }

        // This is set by the user
        public int startPosNo { get; set; }

        // This is set by the user
        public Boolean locked { get; set; }

        // **********************************************************************
        // Constructor
        public ItPositioningGridData(String levelName, int startPosNo, int maxUsedPosNo=-1, bool locked = false)
        {
            ItDebug.assert(ItPositioningGridData.getDocument != null, "Document-getter not set");
            this.levelName = levelName;
            this.startPosNo = startPosNo;
            this.maxUsedPosNo = maxUsedPosNo;
            this.locked = locked;
        }

        public ItPositioningGridData()
        {
            // Unlike the other constructor, this one does not assert the delegate. The numbers
            // stay 0, locked stays false, and the name is a localized prompt text.
            this.levelName = RalraNia.Localisation.Localise("selectAlevel");
        }

        public int CompareTo(ItPositioningGridData other )
        {
            // Rows without a level name sort after all named rows. Named rows compare ordinally by
            // character code, so "B" (66) comes before "a" (97).
            if( this.levelName == null && other.levelName == null)
                return 0;

            if (this.levelName == null)
                return 1;

            if (other.levelName == null)
                return -1;

            return string.CompareOrdinal(this.levelName, other.levelName);
        }

        public override string ToString()
        {
            return this.levelName;
        }

        public override bool Equals(object obj)
        {
            if (obj == null) return false;
            if (object.ReferenceEquals(this, obj)) return true;
            // An exact type check, so an instance of a derived type never equals an instance of
            // this type.
            if (obj.GetType() != typeof(ItPositioningGridData)) return false;
            return Equals((ItPositioningGridData)obj);
        }

        public bool Equals(ItPositioningGridData other)
        {
            if ((object)other == null) return false;
            if (object.ReferenceEquals(this, other)) return true;

            return this.levelName == other.levelName;
        }

        public override int GetHashCode()
        {
            // Uses the same single field as Equals, so equal rows produce equal hashes.
            return this.levelName.GetHashCode();
        }

        public static bool operator ==(ItPositioningGridData left, ItPositioningGridData right)
        {
            // object.Equals handles null on either side before calling the overridden Equals.
            return object.Equals(left, right);
        }

        public static bool operator !=(ItPositioningGridData left, ItPositioningGridData right)
        {
            return !object.Equals(left, right);
        }

    }
}
