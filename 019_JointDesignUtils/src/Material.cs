using System.Collections.Generic;
using System.Linq;

namespace JointDesignUtils
{
    /// <summary>
    /// A material of the steel database: its name, shown name, kind (1 steel, 2 concrete) and
    /// strengths (MPa).
    /// </summary>
    public class Material
    {
        private static readonly List<Material> s_materials = new List<Material>();

        public string MaterialName { get; set; } = "";
        public string MaterialRunName { get; set; } = "";
        public int Kind { get; set; } = 1;
        public double Fy { get; set; }
        public double Fu { get; set; }

        public Material()
        {
        }

        /// <summary>The material of the given name, with the strengths of the database's material of that name.</summary>
        public Material(string name)
        {
            MaterialName = name ?? "";
            Material known = Find(MaterialName);
            if (known != null)
            {
                MaterialRunName = known.MaterialRunName;
                Kind = known.Kind;
                Fy = known.Fy;
                Fu = known.Fu;
            }
        }

        public static void Add(Material material) => s_materials.Add(material);

        /// <summary>The names of the materials of one kind, in the order added, each with its shown name.</summary>
        public static Dictionary<string, string> getMatrialNameList(int kind)
        {
            return s_materials.Where(m => m.Kind == kind).GroupBy(m => m.MaterialName).ToDictionary(g => g.Key, g => g.First().MaterialRunName);
        }

        public static Material Find(string name) => s_materials.FirstOrDefault(m => m.MaterialName == name);

        public override string ToString() => MaterialName;
    }
}
