using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace RalraNia
{
    /// <summary>
    /// Utility class use to manage Combobox of Enum values
    /// DisplayText is the translatation of : enumName.enumValueName
    /// </summary>
    /// <typeparam name="T">the enum type</typeparam>
    public class ListItemHelper<T> where T : struct, IConvertible
    {
        /// <summary>
        /// Builds one EnumItem per declared enum value, in the order Enum.GetValues returns them;
        /// the list is materialised so the combo box binds to a fixed collection.
        /// </summary>
        private static IEnumerable<Object> getItems()
        {
            if (!typeof(T).IsEnum) { throw new ArgumentException("T must be an enumerated type"); }

            // Each item's Text is translated here, once, so a later language change does not
            // update items already built. A value with several names (aliases) is listed once.
            return Enum.GetValues(typeof(T)).Cast<T>().Distinct().Select(v => new EnumItem(v as Enum)).ToList();
        }

        public static T getValue(object selectedItem)
        {
            // Only items produced by this helper can be converted back; a raw enum or string
            // selection is rejected.
            if (!(selectedItem is EnumItem)) { throw new ArgumentException("Parameter must be a ComboEnumItem type"); }
            EnumItem e = selectedItem as EnumItem;
            return (T)(object)e.Value;
        }

        public static void setItems(ref ComboBox combo)
        {
            // DataSource is assigned before the member names so they resolve against EnumItem's
            // Value and Text properties.
            combo.DataSource = getItems();
            try {
                combo.ValueMember = "Value";
                combo.DisplayMember = "Text";
            }
            catch {
                Console.WriteLine("ComboBox ignored setting ValueMember & DisplayMember.");
            }
        }

        public static object getItem(object enumValue)
        {
            return new EnumItem(enumValue as Enum);
        }
    }

    /// <summary>
    /// EnumItem for combobox usage
    /// Displayed Text is the translation of : ENumName.EnumValueName
    /// </summary>
    public class EnumItem
    {
        public string Text { get; set; }
        public Enum Value { get; set; }

        public EnumItem(Enum originalEnum)
        {
            Value = originalEnum;
            Text = translate();
        }

        public string translate()
        {
            // Key is the enum type name plus value name, e.g. a value Left of enum Side gives
            // "Side.Left".
            String translationID = Value.GetType().Name + "." + Value?.ToString();
            return translationID.Localise();
        }

        public bool Equals(EnumItem other)
        {
            if (other == null) return false;
            if (ReferenceEquals(this, other)) return true;
            // Items compare by value name only, so equal names from different enum types count as
            // equal.
            return Value.ToString().Equals(other.Value.ToString());
        }

        public override bool Equals(object obj)
        {
            if (obj == null) return false;
            if (ReferenceEquals(this, obj)) return true;
            if (obj.GetType() != typeof(EnumItem)) return false;
            return Equals((EnumItem)obj);
        }

        public override int GetHashCode()
        {
            // A constant hash keeps equal items in the same bucket, since equality rests on the
            // name alone; hashed lookups degrade to linear scans.
            return 1;
        }

        public static bool operator ==(EnumItem left, EnumItem right)
        {
            return Object.Equals(left, right);
        }

        public static bool operator !=(EnumItem left, EnumItem right)
        {
            return !Object.Equals(left, right);
        }

        public override string ToString()
        {
            return Text;
        }
    }
}
