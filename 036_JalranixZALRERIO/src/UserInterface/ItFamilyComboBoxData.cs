/*
 * Represents one family entry in a combo box. An entry can be a family loaded in a Revit document,
 * a family file, or both, and a shared Nothing entry stands for no selection. The source flags
 * record which of these apply. Equality, hashing and sorting go by display name (equality also
 * checks the Nothing flag), so a loaded family and a file with the same name count as one.
 * getFamilyTypes builds type entries from both the document and the file, and values collects the
 * family of each FamilySymbol in a document.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Jalranix.ZALRERIO.Serializable;
using RalraNia;
using Autodesk.Revit.DB;

namespace Jalranix.ZALRERIO.UserInterface {
    public class ItFamilyComboBoxData : IEquatable<ItFamilyComboBoxData>, IComparable<ItFamilyComboBoxData> {
        /// <summary>
        /// Shared no-selection entry: its DisplayName is the localized cfgNoSelection text, its id
        /// is invalid and its source is None.
        /// </summary>
        public static ItFamilyComboBoxData Nothing = new ItFamilyComboBoxData(true);

        private const string cfgNoSelection = "cfgNoSelection";

        private readonly Document m_doc;
        private readonly bool m_isNothing;
        /// <summary>
        /// Revit version number parsed from the application; stays 0 when there is no document or
        /// the text is not an integer.
        /// </summary>
        private readonly int m_rvtVersion;

        public string DisplayName { get; private set; }

        public ItFamilyComboBoxData Value {
            get { return this; }
        }

        public string fileName { get; private set; }

        public string path { get; private set; }

        public ElementId id { get; set; }

        public FamilySource source { get; private set; }

        /// <summary>
        /// source is a flag combination. A non-blank fileName adds File and a valid id adds Loaded,
        /// so a family found both in the document and on disk holds both flags.
        /// </summary>
        public ItFamilyComboBoxData(string name, string fileName, string path, ElementId id, Document doc) {
            m_doc = doc;
            DisplayName = name;

            this.fileName = fileName;
            this.path = path;
            this.id = id;
            source = FamilySource.None;
            if (!string.IsNullOrWhiteSpace(fileName)) {
                source |= FamilySource.File;
            }
            if (id.isValid()) {
                source |= FamilySource.Loaded;
            }
            if (m_doc != null) {
                string verNumber = m_doc.Application.VersionNumber;
                int.TryParse(verNumber, out m_rvtVersion);
            }
        }

        /// <summary>
        /// Called only for Nothing in the code shown. m_doc stays null, so getFamilyTypes on it
        /// returns just the no-selection type.
        /// </summary>
        private ItFamilyComboBoxData(bool isNothing) {
            m_isNothing = isNothing;
            if (m_isNothing) {
                DisplayName = Localisation.Localise(cfgNoSelection);
            }
            source = FamilySource.None;
            fileName = null;
            path = null;
            id = ElementId.InvalidElementId;
        }

        public bool Equals(ItFamilyComboBoxData other) {
            if (ReferenceEquals(null, other)) {
                return false;
            }
            if (ReferenceEquals(this, other)) {
                return true;
            }
            // Only the Nothing flag and the display name are compared. Id, path, fileName and
            // source are ignored, so two entries with the same name are equal.
            return m_isNothing == other.m_isNothing && Equals(other.DisplayName, DisplayName);
        }

        public override bool Equals(object obj) {
            if (ReferenceEquals(null, obj)) {
                return false;
            }
            if (ReferenceEquals(this, obj)) {
                return true;
            }
            // An exact type match is required, so a subclass instance never equals an
            // ItFamilyComboBoxData.
            if (obj.GetType() != typeof(ItFamilyComboBoxData)) {
                return false;
            }
            return Equals((ItFamilyComboBoxData) obj);
        }

        /// <summary>
        /// Hashes only the display name, as Equals compares it, so entries that are equal hash alike
        /// and setting the id later does not move an entry out of its bucket.
        /// </summary>
        public override int GetHashCode() {
            unchecked {
                int hashCode = (DisplayName != null ? DisplayName.GetHashCode() : 0);
                return hashCode;
            }
        }

        /// <summary>
        /// The static object.Equals treats two nulls as equal and one null as unequal; otherwise it
        /// calls the virtual Equals.
        /// </summary>
        public static bool operator ==(ItFamilyComboBoxData left, ItFamilyComboBoxData right) {
            return Equals(left, right);
        }

        public static bool operator !=(ItFamilyComboBoxData left, ItFamilyComboBoxData right) {
            return !Equals(left, right);
        }

        /// <summary>
        /// Ordinal comparison orders by character code, so "Beam" sorts before "beam"; other must
        /// not be null.
        /// </summary>
        public int CompareTo(ItFamilyComboBoxData other) {
            return string.CompareOrdinal(DisplayName, other.DisplayName);
        }

        public override string ToString()
        {
            // An entry with no display name gives null text instead of an empty string.
            if (DisplayName.isNull()) {
                return null;
            }
            string ret = DisplayName;
            // Details are appended only when a file name is set. With "Beam.rfa", for example, the
            // name is followed by the source, the file name and the id in parentheses.
            if (source.isNotNull() && fileName.isNotNull() && id.isNotNull())
            {
                ret += $" ({source}, {fileName ?? "(nofile)"}, Id: {id.Value})";
            }
            return ret;
        }

        public List<ItFamilyTypeComboBoxData> getFamilyTypes() {
            // The list always begins with the no-selection type; document types follow, then file
            // types not already present.
            List<ItFamilyTypeComboBoxData> result = new List<ItFamilyTypeComboBoxData>
			{
				ItFamilyTypeComboBoxData.Nothing
			};
            if (id.isValid() && m_doc != null) {
                // GetElement may return an element that is not a Family, so the as cast with a
                // null check skips it.
                Family family = m_doc.GetElement(id) as Family;
                if (family != null) {
                    ISet<ElementId> familySymbolIds = family.GetFamilySymbolIds();
                    // Ids that resolve to anything other than a FamilySymbol are dropped by
                    // OfType.
                    IEnumerable<FamilySymbol> familySymbols = familySymbolIds.Select(m_doc.GetElement).OfType<FamilySymbol>();
                    IEnumerable<ItFamilyTypeComboBoxData> itFamilyComboBoxData =
						familySymbols.Select(symbol => new ItFamilyTypeComboBoxData(symbol.Name, symbol.Id, this));
                    result.AddRange(itFamilyComboBoxData);
                }
            }
            if (!string.IsNullOrWhiteSpace(fileName)) {
                List<string> typesFromSpecificFamily = FamiliesProvider.GetTypesFromSpecificFamily(fileName);
                if (typesFromSpecificFamily.any()) {
                    // File-only types get an invalid id because they are not elements of the
                    // document.
                    IEnumerable<ItFamilyTypeComboBoxData> itFamilyComboBoxData = typesFromSpecificFamily.Select(
						name => new ItFamilyTypeComboBoxData(name, ElementId.InvalidElementId, this));
                    IEnumerable<ItFamilyTypeComboBoxData> notSelectedFamilySymbols =
						itFamilyComboBoxData.Where(typ => !result.Contains(typ));
                    result.AddRange(notSelectedFamilySymbols);
                }
            }
            // Sort orders by display name, so the no-selection entry moves to wherever its
            // localized text falls and may not stay first.
            result.Sort();
            return result;
        }

        /// <summary>
        /// Adds the family of every FamilySymbol in the document, one per symbol, so a family with
        /// three types appears three times.
        /// </summary>
        public static List<Family> values(Document doc) {
            List<Family> result = new List<Family>();
            FilteredElementIterator iterator = new FilteredElementCollector(doc).OfClass(typeof(FamilySymbol)).GetElementIterator();
            while (iterator.MoveNext()) {
                FamilySymbol curr = (FamilySymbol) iterator.Current;
                if (curr.isNull()) {
                    continue;
                }
                result.Add(curr.Family);
            }
            return result;
        }
    }
}
