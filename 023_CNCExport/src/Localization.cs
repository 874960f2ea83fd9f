/*
 * Declares an enumeration marked obsolete whose only value, English, is zero.
 */
namespace CNCExport
{
    using System;

    [Obsolete]
    public enum Localization
    {
        English,
    }
}
