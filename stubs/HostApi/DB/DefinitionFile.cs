// Stand-in for the host API's shared-parameter file: DefinitionFile read from the tab-separated
// text file the application names (GROUP and PARAM lines), its groups and their definitions
// (name, GUID and kind of value).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public class DefinitionFile
    {
        internal DefinitionFile(string filename)
        {
            Filename = filename;
            var groups = new Dictionary<string, DefinitionGroup>();
            var ids = new Dictionary<string, string>();
            foreach (string line in File.ReadAllLines(filename))
            {
                string[] cols = line.Split('\t');
                if (cols.Length >= 3 && cols[0] == "GROUP")
                    ids[cols[1]] = cols[2];
            }
            foreach (string name in ids.Values)
                groups[name] = new DefinitionGroup(name);
            foreach (string line in File.ReadAllLines(filename))
            {
                string[] cols = line.Split('\t');
                if (cols.Length >= 6 && cols[0] == "PARAM" && ids.TryGetValue(cols[5], out string group))
                    groups[group].Definitions.Add(new ExternalDefinition(cols[2], Guid.Parse(cols[1])) { DataType = SpecOf(cols[3]) });
            }
            Groups = new DefinitionGroups(groups.Values);
        }

        public string Filename { get; }
        public DefinitionGroups Groups { get; }

        /// <summary>The kind of value a PARAM line's data type names.</summary>
        private static ForgeTypeId SpecOf(string dataType)
        {
            switch (dataType)
            {
                case "TEXT": return SpecTypeId.String.Text;
                case "INTEGER": return SpecTypeId.Int.Integer;
                case "YESNO": return SpecTypeId.Boolean.YesNo;
                case "LENGTH": return SpecTypeId.Length;
                case "VOLUME": return SpecTypeId.Volume;
                case "MASS": return SpecTypeId.Mass;
                // Types not listed, AREA among them, give SpecTypeId.Number in this stub; Revit
                // gives each type its own spec.
                default: return SpecTypeId.Number;
            }
        }
    }

    public class DefinitionGroups : IEnumerable<DefinitionGroup>
    {
        private readonly List<DefinitionGroup> m_groups;
        internal DefinitionGroups(IEnumerable<DefinitionGroup> groups) { m_groups = groups.ToList(); }
        public DefinitionGroup this[string name] => m_groups.FirstOrDefault(g => g.Name == name);
        public IEnumerator<DefinitionGroup> GetEnumerator() => m_groups.GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => m_groups.GetEnumerator();
    }

    public class DefinitionGroup
    {
        internal DefinitionGroup(string name) { Name = name; }
        public string Name { get; }
        public Definitions Definitions { get; } = new Definitions();
    }

    public class Definitions : IEnumerable<Definition>
    {
        private readonly List<Definition> m_items = new List<Definition>();
        internal void Add(Definition definition) => m_items.Add(definition);
        public Definition this[string name] => m_items.FirstOrDefault(d => d.Name == name);
        public IEnumerator<Definition> GetEnumerator() => m_items.GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => m_items.GetEnumerator();
    }

    public class ExternalDefinition : Definition
    {
        internal ExternalDefinition(string name, Guid guid) : base(name) { GUID = guid; }
        public Guid GUID { get; }
    }
}

namespace Autodesk.Revit.ApplicationServices
{
    public partial class Application
    {
        /// <summary>Reads the shared-parameter file SharedParametersFilename names; null when there is none.</summary>
        public Autodesk.Revit.DB.DefinitionFile OpenSharedParameterFile()
            => System.IO.File.Exists(SharedParametersFilename) ? new Autodesk.Revit.DB.DefinitionFile(SharedParametersFilename) : null;
    }
}
