using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace RVT2LMV
{
    /// <summary>
    /// The materials met during the export, in the order they were first met; currentIndex is the
    /// one the following meshes use.
    /// </summary>
    public class MaterialManager
    {
        private readonly List<string> m_materials = new List<string>();
        private readonly Dictionary<string, int> m_indices = new Dictionary<string, int>();

        public int currentIndex { get; private set; } = -1;

        public IList<string> Materials
        {
            get { return m_materials; }
        }

        /// <summary>
        /// Makes the node's material current. A node without a material element of the document
        /// gets the element's category name as its material (the host draws it in the category's
        /// look).
        /// </summary>
        public void AddMaterial(Document doc, ElementId elemId, MaterialNode node)
        {
            Material material = doc.GetElement(node.MaterialId) as Material;
            string name;
            if (material != null)
            {
                name = material.Name;
            }
            else
            {
                Element elem = doc.GetElement(elemId);
                name = (elem != null && elem.Category != null) ? elem.Category.Name : string.Empty;
            }

            int index;
            if (!m_indices.TryGetValue(name, out index))
            {
                index = m_materials.Count;
                m_materials.Add(name);
                m_indices[name] = index;
            }
            currentIndex = index;
        }
    }
}
