namespace Jalranix.ZALRERIO.MachineData.XML
{
    /// <summary>
    /// Base of the PXML items. Lengths are held in feet until the document converts its units.
    /// </summary>
    public class ItPXMLItem
    {
        /// <summary>Whether the item's values have been converted to the file's units.</summary>
        protected bool Converted { get; private set; }

        /// <summary>
        /// Called by an item's constructor: the new item starts in internal units.
        /// </summary>
        protected void WBI()
        {
            Converted = false;
        }

        /// <summary>Marks the item as converted; false when it already was.</summary>
        protected bool MarkConverted()
        {
            if (Converted)
            {
                return false;
            }
            Converted = true;
            return true;
        }
    }
}
