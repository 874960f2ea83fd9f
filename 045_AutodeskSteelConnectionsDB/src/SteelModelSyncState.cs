using System;
using System.Linq;
using System.Runtime.CompilerServices;
using Autodesk.Revit.DB;

namespace Autodesk.SteelConnectionsDB
{
    /// <summary>
    /// What the synchronisation between a host document and its steel model is doing (copying,
    /// pasting, opening, upgrading), and the mapping of steel objects to host families.
    /// </summary>
    internal class SteelModelSyncState
    {
        private static readonly ConditionalWeakTable<Document, SteelModelSyncState> _states = new ConditionalWeakTable<Document, SteelModelSyncState>();

        /// <summary>Set while a document is being opened (no undo items are made then).</summary>
        internal static bool DuringOpen { get; set; }

        internal static SteelModelSyncState Instance(Document doc) => doc == null ? null : _states.GetValue(doc, d => new SteelModelSyncState());

        internal bool DuringCopy { get; set; }
        internal bool DuringPaste { get; set; }
        internal bool DuringSCHUpgrade { get; set; }
        internal FamilyMappingUtils MappingUtils { get; } = new FamilyMappingUtils();
    }

    /// <summary>Which host family, template and category a kind of steel object maps to.</summary>
    internal class FamilyMappingUtils
    {
        internal BuiltInCategory GetCategory(SyncObjectType type)
        {
            switch (type)
            {
                case SyncObjectType.Column: return BuiltInCategory.OST_StructuralColumns;
                case SyncObjectType.Beam: return BuiltInCategory.OST_StructuralFraming;
                default: return BuiltInCategory.OST_StructConnections;
            }
        }

        /// <summary>The file of the default family for the section (its section type, with the family extension).</summary>
        internal string GetDefaultFamilyFileName(FamilyDescriptor desc) => (desc.ProfSectionType ?? "Profile") + ".rfa";

        internal string GetDefaultFamilyTemplateName(Document doc, SyncObjectType type) =>
            (type == SyncObjectType.Column ? "Structural Column" : "Structural Framing - Beams and Braces") + ".rft";

        /// <summary>The symbol of the family with the given name (null when the document has none).</summary>
        internal FamilySymbol GetSymbol(Document doc, string familyName, string symbolName) =>
            new FilteredElementCollector(doc).OfClass(typeof(FamilySymbol)).Cast<FamilySymbol>()
                .FirstOrDefault(s => s.FamilyName == familyName && s.Name == symbolName);

        /// <summary>The first symbol of the family with the given name.</summary>
        internal FamilySymbol GetDefaultSymbol(Document doc, string familyName) =>
            new FilteredElementCollector(doc).OfClass(typeof(FamilySymbol)).Cast<FamilySymbol>()
                .FirstOrDefault(s => s.FamilyName == familyName);
    }
}
