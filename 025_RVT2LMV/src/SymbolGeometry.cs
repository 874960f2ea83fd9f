using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace RVT2LMV
{
    /// <summary>
    /// The meshes and curves of one symbol, shared by the instances of the symbol within an element.
    /// </summary>
    public class SymbolGeometry
    {
        public const long InvalidSymbolId = -1;

        public SymbolGeometry(string symbolUniqueId)
        {
            SymbolUniqueId = symbolUniqueId;
        }

        public string SymbolUniqueId { get; private set; }
        public List<MeshGeometry> Geometry { get; set; }
        public List<IList<XYZ>> CurvesList { get; set; }
    }

    /// <summary>
    /// What the export knows of a symbol across elements: how many instances of it were written.
    /// </summary>
    public class SharedSymbolData
    {
        public SharedSymbolData(string symbolUniqueId)
        {
            SymbolUniqueId = symbolUniqueId;
        }

        public string SymbolUniqueId { get; private set; }
        public int InstanceCount { get; set; }
    }

    /// <summary>
    /// One mesh: its points, the triangles (three point indices each) and its material index.
    /// </summary>
    public class MeshGeometry
    {
        public MeshGeometry(int materialIndex)
        {
            MaterialIndex = materialIndex;
        }

        public int MaterialIndex { get; private set; }
        public List<XYZ> Points { get; } = new List<XYZ>();
        public List<int> Indices { get; } = new List<int>();
    }
}
