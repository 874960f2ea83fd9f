using System;

namespace REX.Common
{
    internal class REXFileProperties
    {
        public const string Major = "2026";
        public const string Minor = "0";
        public const string Patch = "1";
        public const string Compilation = "5302";
        /// <summary>
        /// Joined at compile time into a dotted four-part string; code using these constants embeds
        /// their values when it is compiled.
        /// </summary>
        public const string Version = Major + "." + Minor + "." + Patch + "." + Compilation;
        public const string Company = "Autodesk, Inc.";
        public const string Copyright = "© 2025 Autodesk, Inc. All rights reserved.";
        public const string Trademark = "Autodesk, Inc.";
    }
}
