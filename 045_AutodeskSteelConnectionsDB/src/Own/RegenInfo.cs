using System;

namespace Autodesk.SteelConnectionsDB
{
    /// <summary>What has to be regenerated for one item of the steel model, and why.</summary>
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
    }
}
