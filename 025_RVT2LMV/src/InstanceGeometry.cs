using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace RVT2LMV
{
    /// <summary>
    /// The geometry of one node of an element's instance tree: its own meshes and curves, its
    /// transform relative to the parent node, and the nested instances below it.
    /// </summary>
    public class InstanceGeometry : IDisposable
    {
        private List<InstanceGeometry> m_subInstances = new List<InstanceGeometry>();

        public InstanceGeometry(int index)
        {
            Index = index;
            SymbolId = SymbolGeometry.InvalidSymbolId;
            Geometry = new List<MeshGeometry>();
            CurvesList = new List<IList<XYZ>>();
        }

        /// <summary>The node's number among its siblings (or the element id for a root node).</summary>
        public int Index { get; private set; }
        public Transform Transform { get; set; }
        public InstanceGeometry Parent { get; set; }
        public long ElementId { get; set; }
        public string UniqueId { get; set; }
        public long SymbolId { get; set; }
        public string SymbolUniqueId { get; set; }
        public List<MeshGeometry> Geometry { get; set; }
        public List<IList<XYZ>> CurvesList { get; set; }

        public IList<InstanceGeometry> SubInstances
        {
            get { return m_subInstances; }
        }

        public int SubInstanceCount
        {
            get { return m_subInstances.Count; }
        }

        public void AddSubInstance(InstanceGeometry node)
        {
            node.Parent = this;
            m_subInstances.Add(node);
        }

        /// <summary>True when the node has geometry of its own.</summary>
        public bool IsValid()
        {
            return (Geometry != null && Geometry.Any(m => m.Indices.Count > 0)) ||
                   (CurvesList != null && CurvesList.Any(c => c.Count > 1));
        }

        /// <summary>True when the node or any node below it has geometry.</summary>
        public static bool IsValid(InstanceGeometry node)
        {
            return node != null && (node.IsValid() || node.SubInstances.Any(IsValid));
        }

        /// <summary>
        /// Appends a polymesh in the node's coordinates to the mesh of the same material.
        /// </summary>
        public void AppendMesh(int materialIndex, PolymeshTopology polymesh)
        {
            IList<XYZ> points = polymesh.GetPoints();
            MeshGeometry mesh = Geometry.FirstOrDefault(m => m.MaterialIndex == materialIndex);
            if (mesh == null)
            {
                mesh = new MeshGeometry(materialIndex);
                Geometry.Add(mesh);
            }

            int offset = mesh.Points.Count;
            foreach (PolymeshFacet facet in polymesh.GetFacets())
            {
                if (facet.V1 >= points.Count || facet.V2 >= points.Count || facet.V3 >= points.Count)
                {
                    throw new Autodesk.Revit.Exceptions.ArgumentException("A facet refers to a point the polymesh does not have.", "polymesh");
                }
                mesh.Indices.Add(offset + facet.V1);
                mesh.Indices.Add(offset + facet.V2);
                mesh.Indices.Add(offset + facet.V3);
            }
            mesh.Points.AddRange(points);
        }

        /// <summary>
        /// The geometry of a room or space as it shows in the view: the faces of its solids.
        /// </summary>
        public void AddSpatialElement(SpatialElement spatialElement, View3D view)
        {
            GeometryElement geometry = spatialElement.get_Geometry(new Options { View = view });
            if (geometry == null)
            {
                return;
            }

            foreach (Solid solid in geometry.OfType<Solid>())
            {
                MeshGeometry mesh = Geometry.FirstOrDefault(m => m.MaterialIndex == -1);
                if (mesh == null)
                {
                    mesh = new MeshGeometry(-1);
                    Geometry.Add(mesh);
                }
                foreach (Face face in solid.Faces)
                {
                    Mesh triangles = face.Triangulate();
                    for (int i = 0; i < triangles.NumTriangles; i++)
                    {
                        MeshTriangle triangle = triangles.get_Triangle(i);
                        for (int j = 0; j < 3; j++)
                        {
                            mesh.Indices.Add(mesh.Points.Count);
                            mesh.Points.Add(triangle.get_Vertex(j));
                        }
                    }
                }
            }
        }

        public void Dispose()
        {
            foreach (InstanceGeometry sub in m_subInstances)
            {
                sub.Dispose();
            }
            m_subInstances.Clear();
        }
    }
}
