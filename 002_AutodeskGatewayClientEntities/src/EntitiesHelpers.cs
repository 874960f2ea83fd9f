/*
 * Attaches the matching version to an item's tip. For items whose extension type is the C4R model
 * type, it swaps the item for a C4RModelItem built from that version's extension data.
 */
using Autodesk.Gateway.Client.Entities.Generic;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Gateway.Client.Entities
{
    internal static class EntitiesHelpers
    {
        public static Item UpdateItem(Item item, IEnumerable<Version> versions)
        {
            if (versions == null || !versions.Any() || item.Tip == null)
            {
                return item;
            }

            // SingleOrDefault throws if two versions share the tip's UrnId, and sets the tip's
            // Version to null when none match.
            item.Tip.Version = versions.SingleOrDefault(k => k.UrnId.Equals(item.Tip.UrnId));

            if (item.Extension == null || item.Extension.Type != C4RModelItem.C4RModelExtensionType || item.Tip.Version == null ||
                item.Tip.Version.Extension == null) return item;

            var c4RModelItem = item.Tip.Version.Extension.GetValue("data")?.ToObject<C4RModelItem>();

            if (c4RModelItem == null) return item;

            c4RModelItem.SetBaseProperties(item);
            item = c4RModelItem;

            return item;
        }
    }
}
