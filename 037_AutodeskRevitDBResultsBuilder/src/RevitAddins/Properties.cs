/*
 * Compile-time constants for the add-in's version and legal text. Version joins Major, Minor,
 * Patch and Compilation with dots, while AssemblyVersion keeps only the major part and zeroes the
 * rest.
 */
using System.Reflection;

namespace RevitAddins
{
    internal class Properties
    {
        public const string Major = "2026";
        public const string Minor = "0";
        public const string Patch = "2";
        public const string Compilation = "5302";
        public const string Version = "2026.0.2.5302";
        public const string AssemblyVersion = "2026.0.0.0";
        public const string Company = "Autodesk, Inc.";
        public const string Copyright = "Copyright © 2026 Autodesk, Inc. All rights reserved.";
        public const string Trademark = "Autodesk, Inc.";
    }
}
