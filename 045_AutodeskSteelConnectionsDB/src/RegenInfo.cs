using System;
using System.Collections.Generic;

namespace Autodesk.SteelConnectionsDB
{
    /// <summary>What has to be regenerated for one item of the steel model, why, and the items it brought in.</summary>
    internal class RegenInfo
    {
        /// <summary>Why an item is regenerated; reasons accumulate as flags.</summary>
        [Flags]
        internal enum eRegenReason
        {
            kUnset = 0,
            kNotify = 1,
            kSupport = 2,
            kWeakFeatureChanged = 4,
            kHardFeatureChanged = 8,
            kHardChange = 16,
            kErased = 32,
            kAll = kNotify | kSupport | kWeakFeatureChanged | kHardFeatureChanged | kHardChange | kErased,
        }

        /// <summary>The reasons already handled for the item.</summary>
        internal eRegenReason _reason;

        /// <summary>The items this one brought into the regeneration, with their reasons (accumulated).</summary>
        internal Dictionary<Guid, eRegenReason> Children { get; } = new Dictionary<Guid, eRegenReason>();

        internal void AddChild(Guid uid, eRegenReason reason)
        {
            Children.TryGetValue(uid, out eRegenReason current);
            Children[uid] = current | reason;
        }
    }
}
