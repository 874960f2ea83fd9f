// Stand-in for the viewer-package writer (namespace autodesk.cloudplatform.package): a package with
// its instance tree (nodes named, parented and tied to property-database ids), its fragments (one
// mesh each: points, triangle indices, material, placement transform), materials, camera, unit and
// scene bounds, with the Module1 functions that fill it. Saving writes what it holds as
// package.json into the output folder.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using Newtonsoft.Json.Linq;

namespace autodesk.cloudplatform.package
{
    [StructLayout(LayoutKind.Sequential)] internal struct Package { internal int Handle; }
    [StructLayout(LayoutKind.Sequential)] internal struct InstanceTreeNode { internal int Package; internal int Index; }

    internal sealed class PackageContent
    {
        private static readonly Dictionary<int, PackageContent> s_packages = new Dictionary<int, PackageContent>();
        private static int s_next;

        internal sealed class Node { public string Name; public int Parent; public ulong DbId; }
        internal sealed class Fragment { public int Node; public float[] Points; public int[] Indices; public int Material; public float[] Transform; }

        internal readonly List<Node> Nodes = new List<Node>();
        internal readonly List<Fragment> Fragments = new List<Fragment>();
        internal readonly List<string> Materials = new List<string>();
        internal JToken Camera;
        internal string Unit = string.Empty;
        internal float[] Bounds;

        internal static int Create() { lock (s_packages) { s_packages[++s_next] = new PackageContent(); return s_next; } }
        internal static PackageContent Get(int handle) { lock (s_packages) return s_packages.TryGetValue(handle, out var p) ? p : throw new System.InvalidOperationException("The package was destroyed."); }
        internal static void Destroy(int handle) { lock (s_packages) s_packages.Remove(handle); }

        internal JObject ToJson() => new JObject
        {
            ["unit"] = Unit,
            ["bounds"] = Bounds == null ? null : new JArray(Bounds),
            ["camera"] = Camera,
            ["materials"] = new JArray(Materials),
            ["nodes"] = new JArray(Nodes.Select((n, i) => new JObject { ["index"] = i, ["name"] = n.Name, ["parent"] = n.Parent, ["dbId"] = n.DbId })),
            ["fragments"] = new JArray(Fragments.Select(f => new JObject
            {
                ["node"] = f.Node, ["material"] = f.Material, ["points"] = new JArray(f.Points), ["indices"] = new JArray(f.Indices), ["transform"] = new JArray(f.Transform)
            }))
        };
    }
}

internal unsafe partial class Module1
{
    internal static autodesk.cloudplatform.package.Package* NewPackage()
    {
        var package = (autodesk.cloudplatform.package.Package*)@new((ulong)sizeof(autodesk.cloudplatform.package.Package));
        package->Handle = autodesk.cloudplatform.package.PackageContent.Create();
        return package;
    }

    internal static void DestroyPackage(autodesk.cloudplatform.package.Package* package) => autodesk.cloudplatform.package.PackageContent.Destroy(package->Handle);

    /// <summary>A new node of the instance tree under parent (null: a root node).</summary>
    internal static autodesk.cloudplatform.package.InstanceTreeNode* Package_AddNode(autodesk.cloudplatform.package.Package* package, autodesk.cloudplatform.package.InstanceTreeNode* parent, string name)
    {
        var content = autodesk.cloudplatform.package.PackageContent.Get(package->Handle);
        content.Nodes.Add(new autodesk.cloudplatform.package.PackageContent.Node { Name = name, Parent = parent == null ? -1 : parent->Index });
        var node = (autodesk.cloudplatform.package.InstanceTreeNode*)@new((ulong)sizeof(autodesk.cloudplatform.package.InstanceTreeNode));
        node->Package = package->Handle;
        node->Index = content.Nodes.Count - 1;
        return node;
    }

    internal static void Package_SetNodeDbId(autodesk.cloudplatform.package.InstanceTreeNode* node, ulong dbId) =>
        autodesk.cloudplatform.package.PackageContent.Get(node->Package).Nodes[node->Index].DbId = dbId;

    internal static void Package_AddFragment(autodesk.cloudplatform.package.Package* package, autodesk.cloudplatform.package.InstanceTreeNode* node, float[] points, int[] indices, int material, float[] transform) =>
        autodesk.cloudplatform.package.PackageContent.Get(package->Handle).Fragments.Add(new autodesk.cloudplatform.package.PackageContent.Fragment { Node = node->Index, Points = points, Indices = indices, Material = material, Transform = transform });

    /// <summary>The index of the material of this name, added when new.</summary>
    internal static int Package_AddMaterial(autodesk.cloudplatform.package.Package* package, string name)
    {
        var content = autodesk.cloudplatform.package.PackageContent.Get(package->Handle);
        int index = content.Materials.IndexOf(name);
        if (index < 0) { content.Materials.Add(name); index = content.Materials.Count - 1; }
        return index;
    }

    internal static void Package_SetCamera(autodesk.cloudplatform.package.Package* package, object camera) =>
        autodesk.cloudplatform.package.PackageContent.Get(package->Handle).Camera = camera == null ? null : JToken.FromObject(camera);

    internal static void Package_SetUnit(autodesk.cloudplatform.package.Package* package, string unit) =>
        autodesk.cloudplatform.package.PackageContent.Get(package->Handle).Unit = unit ?? string.Empty;

    internal static void Package_SetBounds(autodesk.cloudplatform.package.Package* package, float[] minMax) =>
        autodesk.cloudplatform.package.PackageContent.Get(package->Handle).Bounds = minMax;

    internal static string Package_Save(autodesk.cloudplatform.package.Package* package, string folder)
    {
        Directory.CreateDirectory(folder);
        string path = Path.Combine(folder, "package.json");
        File.WriteAllText(path, autodesk.cloudplatform.package.PackageContent.Get(package->Handle).ToJson().ToString());
        return path;
    }
}
