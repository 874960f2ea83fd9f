using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Dynamo.Proxy;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Dynamo.Translation.Base
{
    /// <summary>
    /// The data of one imported CAD exchange file, and the functions the import, convert and export
    /// nodes call. Each import gets a new Id, which the filter and selector nodes use to tell new
    /// data from data they have seen.
    /// </summary>
    public class CAD
    {
        internal CAD(FileLoader fileLoader)
        {
            Id = Guid.NewGuid();
            FileLoader = fileLoader;
        }

        public Guid Id { get; }
        public FileLoader FileLoader { get; }

        public IEnumerable<ImportedObject> GetObjects(bool includeDefinitions)
        {
            return FileLoader.GetImportedObjects(includeDefinitions);
        }

        public override string ToString()
        {
            return "CAD(" + System.IO.Path.GetFileName(FileLoader.Path) + ")";
        }

        /// <summary>
        /// Reads a CAD exchange file.
        /// </summary>
        public static CAD Import(string path)
        {
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
            {
                throw new FileNotFoundException("The geometry file does not exist.", path);
            }
            return new CAD(new FileLoader(path));
        }

        /// <summary>
        /// The meshes of the given objects (a CAD, or a list of imported objects): a part gives its
        /// mesh; an instance gives its child's mesh moved by its translation; other objects give
        /// none.
        /// </summary>
        public static IList<MeshGeometry> ConvertToGeometries(object objects)
        {
            IEnumerable<ImportedObject> importedObjects = objects is CAD cad
                ? cad.GetObjects(false)
                : (objects as IEnumerable)?.OfType<ImportedObject>() ?? Enumerable.Empty<ImportedObject>();

            List<MeshGeometry> geometries = new List<MeshGeometry>();
            foreach (ImportedObject importedObject in importedObjects)
            {
                if (importedObject is Part part)
                {
                    geometries.Add(new MeshGeometry(part.ToString(), part.Vertices, part.Triangles));
                }
                else if (importedObject is Instance instance
                    && importedObject.Loader?.GetObjectFromIds(instance.ChildId, true) is Part child)
                {
                    double[] t = instance.Translation;
                    geometries.Add(new MeshGeometry(instance.ToString(),
                        child.Vertices.Select(v => new[] { v[0] + t[0], v[1] + t[1], v[2] + t[2] }), child.Triangles));
                }
            }
            return geometries;
        }

        /// <summary>
        /// Writes the meshes to a CAD exchange file, one part each, and gives back its path.
        /// </summary>
        public static string Export(string path, IEnumerable<MeshGeometry> geometry)
        {
            if (string.IsNullOrEmpty(path))
            {
                throw new ArgumentException("No file path is given.", nameof(path));
            }

            int index = 0;
            JArray objects = new JArray((geometry ?? Enumerable.Empty<MeshGeometry>()).Select(g => new JObject
            {
                ["type"] = nameof(Part),
                ["id"] = "P" + (++index),
                ["name"] = g.Name,
                ["vertices"] = JArray.FromObject(g.Vertices),
                ["triangles"] = JArray.FromObject(g.Triangles)
            }));

            string directory = System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(path));
            Directory.CreateDirectory(directory);
            File.WriteAllText(path, new JObject { ["objects"] = objects }.ToString(Formatting.Indented));
            return path;
        }
    }

    /// <summary>
    /// A triangle mesh: vertex coordinates and triangles of vertex indices.
    /// </summary>
    public class MeshGeometry
    {
        public MeshGeometry(string name, IEnumerable<double[]> vertices, IEnumerable<int[]> triangles)
        {
            Name = name;
            Vertices = vertices.Select(v => (double[])v.Clone()).ToList();
            Triangles = triangles.Select(t => (int[])t.Clone()).ToList();
        }

        public string Name { get; }
        public IList<double[]> Vertices { get; }
        public IList<int[]> Triangles { get; }

        public override string ToString()
        {
            return "Mesh(" + Name + ", " + Triangles.Count + " triangles)";
        }
    }
}
