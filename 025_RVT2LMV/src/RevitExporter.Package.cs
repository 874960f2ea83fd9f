using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.ExtractorUtility;
using AccumulativeLogTimer = Autodesk.ExtractorUtility.Log.AccumulativeLogTimer;
using Autodesk.Revit.DB;
using File = System.IO.File;

namespace RVT2LMV
{
    public partial class RevitExporter
    {
        /// <summary>
        /// Exports one 3-D view into a viewer package under rootDir, tying each written element to
        /// its entry in the property database (when one is given).
        /// </summary>
        public unsafe RevitExporter(Document doc, View3D view, string rootDir, IDbManager dbManager, bool isMasterView)
        {
            if (doc == null)
            {
                throw new ArgumentNullException("doc");
            }
            if (view == null)
            {
                throw new ArgumentNullException("view");
            }

            m_doc = doc;
            m_view = view;
            m_viewUniqueId = view.UniqueId;
            m_rootDir = rootDir;
            m_dbManager = dbManager;
            m_isMasterView = isMasterView;
            m_canceled = false;
            m_index = 0;

            m_messages = new List<GeometryNodeMessage>();
            m_matManager = new MaterialManager();
            m_package = Module1.NewPackage();
            m_treeRoot = Module1.Package_AddNode(m_package, null, doc.Title);
            m_nextNode = m_treeRoot;
            m_nodeStacks = VzgenExporter.NewNodeStack();
            m_defaultResabs = VzgenExporter.SetResabs(1e-6f);

            m_sceneBboxMin = new Float3(float.MaxValue, float.MaxValue, float.MaxValue);
            m_sceneBboxMax = new Float3(float.MinValue, float.MinValue, float.MinValue);
            m_isSceneBboxInitialized = false;

            m_isSectionBoxEnabled = view.IsSectionBoxActive;
            m_sectionBox = m_isSectionBoxEnabled ? view.GetSectionBox() : null;
            m_cuttingElementIndex = 0;
        }

        public RevitExporter(Document doc, View3D view, string rootDir, IDbManager dbManager)
            : this(doc, view, rootDir, dbManager, true)
        {
        }

        /// <summary>The messages about the geometry of the exported elements.</summary>
        public IList<GeometryNodeMessage> Messages
        {
            get { return m_messages; }
        }

        /// <summary>The package file written by Finish.</summary>
        public string PackagePath { get; private set; }

        /// <summary>The geometry messages written by Finish.</summary>
        public string MessagesPath { get; private set; }

        public void Cancel()
        {
            m_canceled = true;
        }

        public virtual unsafe void Finish()
        {
            using (AccumulativeLogTimer.Accumulator temp_timer = new AccumulativeLogTimer.Accumulator(
                "RVT2LMV::RevitExporter::Finish"))
            {
                ExportSpatialElements(m_view);

                foreach (string material in m_matManager.Materials)
                {
                    Module1.Package_AddMaterial(m_package, material);
                }
                Module1.Package_SetCamera(m_package, m_camera);

                string unit;
                ForgeTypeId lengthUnit = m_doc.GetUnits().GetFormatOptions(SpecTypeId.Length).GetUnitTypeId();
                if (m_rvtLmvUnitMap.TryGetValue(lengthUnit, out unit))
                {
                    Module1.Package_SetUnit(m_package, unit);
                }

                if (m_isSceneBboxInitialized)
                {
                    Module1.Package_SetBounds(m_package, new float[]
                    {
                        m_sceneBboxMin.Get(0), m_sceneBboxMin.Get(1), m_sceneBboxMin.Get(2),
                        m_sceneBboxMax.Get(0), m_sceneBboxMax.Get(1), m_sceneBboxMax.Get(2)
                    });
                }

                PackagePath = Module1.Package_Save(m_package, m_rootDir);
                MessagesPath = Path.Combine(m_rootDir, "messages.json");
                File.WriteAllText(MessagesPath, JsonSerializer.Stringify(m_messages));

                if (m_dbManager != null)
                {
                    m_dbManager.CommitTransaction();
                }

                foreach (SharedSymbolData symbol in m_symbols.Values)
                {
                    Log.DebugFormat("Symbol {0} written for {1} instances.", symbol.SymbolUniqueId, symbol.InstanceCount);
                }
                Log.InfoFormat("Finished exporting geometry: {0} fragments, {1} messages.", m_index, m_messages.Count);
            }
            GC.KeepAlive(this);
        }

        public virtual unsafe RenderNodeAction OnViewBegin(ViewNode node)
        {
            using (AccumulativeLogTimer.Accumulator temp_timer = new AccumulativeLogTimer.Accumulator(
                "RVT2LMV::RevitExporter::OnViewBegin"))
            {
                AddCamera(node);
                // The view's elements hang below the document's root node until OnViewEnd.
                VzgenExporter.Push(m_nodeStacks, m_treeRoot);
                Log.DebugFormat("RVT2LMV::RevitExporter::OnViewBegin {0}", node.ViewId);
            }
            GC.KeepAlive(this);
            return RenderNodeAction.Proceed;
        }

        public virtual unsafe RenderNodeAction OnLinkBegin(LinkNode node)
        {
            using (AccumulativeLogTimer.Accumulator temp_timer = new AccumulativeLogTimer.Accumulator(
                "RVT2LMV::RevitExporter::OnLinkBegin"))
            {
                Document linkedDoc = node.GetDocument();
                m_linkedDocs.Push(linkedDoc);
                // The host element's instance tree is kept aside while the link's elements are
                // written, and restored in OnLinkEnd.
                m_instanceGeometries.Push(m_currentInstanceGeometry);

                autodesk.cloudplatform.package.InstanceTreeNode* parent = VzgenExporter.Top(m_nodeStacks);
                m_nextNode = Module1.Package_AddNode(m_package, parent != null ? parent : m_treeRoot, linkedDoc.Title);
                VzgenExporter.Push(m_nodeStacks, m_nextNode);

                Log.DebugFormat("RVT2LMV::RevitExporter::OnLinkBegin of document {0}", linkedDoc.PathName);
            }
            GC.KeepAlive(this);
            return RenderNodeAction.Proceed;
        }

        /// <summary>
        /// Writes an element's instance tree into the package: one tree node for the element, tied
        /// to its property-database entry, and one fragment for each of its meshes and curves.
        /// </summary>
        private unsafe void WriteInstanceGeometryIntoLMV(Element elem, InstanceGeometry geometry)
        {
            autodesk.cloudplatform.package.InstanceTreeNode* parent = VzgenExporter.Top(m_nodeStacks);
            autodesk.cloudplatform.package.InstanceTreeNode* pNode =
                Module1.Package_AddNode(m_package, parent != null ? parent : m_treeRoot, elem.Name);

            long gid = LinkGNodeToPropertyDb(elem, pNode);
            if (gid == 0)
            {
                m_messages.Add(new GeometryNodeMessage(GeometryNodeMessageType.Warning, ErrorCodes.LMV_ERROR_WARNING,
                    geometry.ElementId.ToString(), "The element has no entry in the property database."));
            }

            WriteInstanceGeometry(pNode, geometry, Transform.Identity);
            GC.KeepAlive(this);
        }

        private unsafe void WriteInstanceGeometry(autodesk.cloudplatform.package.InstanceTreeNode* pNode, InstanceGeometry geometry, Transform parentTransform)
        {
            Transform transform = geometry.Transform == null ? parentTransform : parentTransform.Multiply(geometry.Transform);
            float[] placement = new float[]
            {
                (float)transform.BasisX.X, (float)transform.BasisX.Y, (float)transform.BasisX.Z,
                (float)transform.BasisY.X, (float)transform.BasisY.Y, (float)transform.BasisY.Z,
                (float)transform.BasisZ.X, (float)transform.BasisZ.Y, (float)transform.BasisZ.Z,
                (float)transform.Origin.X, (float)transform.Origin.Y, (float)transform.Origin.Z
            };

            if (!string.IsNullOrEmpty(geometry.SymbolUniqueId))
            {
                SharedSymbolData symbol;
                if (!m_symbols.TryGetValue(geometry.SymbolUniqueId, out symbol))
                {
                    symbol = new SharedSymbolData(geometry.SymbolUniqueId);
                    m_symbols[geometry.SymbolUniqueId] = symbol;
                }
                symbol.InstanceCount++;
            }

            foreach (MeshGeometry mesh in geometry.Geometry)
            {
                WriteMesh(pNode, mesh, transform, placement);
            }

            foreach (IList<XYZ> curve in geometry.CurvesList)
            {
                List<int> indices = new List<int>();
                for (int i = 1; i < curve.Count; i++)
                {
                    indices.Add(i - 1);
                    indices.Add(i);
                }
                Module1.Package_AddFragment(m_package, pNode, ToFloats(curve), indices.ToArray(), -1, placement);
                ExtendBy(curve, transform);
                m_index++;
            }

            foreach (InstanceGeometry sub in geometry.SubInstances)
            {
                WriteInstanceGeometry(pNode, sub, transform);
            }
        }

        /// <summary>
        /// Writes a mesh as fragments of at most MaxMeshIndexSize points each, dropping triangles
        /// smaller than the tolerance.
        /// </summary>
        private unsafe void WriteMesh(autodesk.cloudplatform.package.InstanceTreeNode* pNode, MeshGeometry mesh, Transform transform, float[] placement)
        {
            List<XYZ> points = new List<XYZ>();
            List<int> indices = new List<int>();
            Dictionary<int, int> map = new Dictionary<int, int>();
            double minArea = (double)VzgenExporter.Resabs * VzgenExporter.Resabs;

            for (int t = 0; t + 2 < mesh.Indices.Count; t += 3)
            {
                XYZ a = mesh.Points[mesh.Indices[t]];
                XYZ b = mesh.Points[mesh.Indices[t + 1]];
                XYZ c = mesh.Points[mesh.Indices[t + 2]];
                if ((b - a).CrossProduct(c - a).GetLength() / 2 < minArea)
                {
                    continue;
                }

                if (points.Count + 3 > MaxMeshIndexSize)
                {
                    WriteFragment(pNode, points, indices, mesh.MaterialIndex, transform, placement);
                    points = new List<XYZ>();
                    indices = new List<int>();
                    map = new Dictionary<int, int>();
                }

                for (int k = 0; k < 3; k++)
                {
                    int source = mesh.Indices[t + k];
                    int target;
                    if (!map.TryGetValue(source, out target))
                    {
                        target = points.Count;
                        points.Add(mesh.Points[source]);
                        map[source] = target;
                    }
                    indices.Add(target);
                }
            }

            if (indices.Count > 0)
            {
                WriteFragment(pNode, points, indices, mesh.MaterialIndex, transform, placement);
            }
        }

        private unsafe void WriteFragment(autodesk.cloudplatform.package.InstanceTreeNode* pNode, List<XYZ> points, List<int> indices, int material, Transform transform, float[] placement)
        {
            Module1.Package_AddFragment(m_package, pNode, ToFloats(points), indices.ToArray(), material, placement);
            ExtendBy(points, transform);
            m_index++;
        }

        private static float[] ToFloats(IList<XYZ> points)
        {
            float[] values = new float[points.Count * 3];
            for (int i = 0; i < points.Count; i++)
            {
                values[3 * i] = (float)points[i].X;
                values[3 * i + 1] = (float)points[i].Y;
                values[3 * i + 2] = (float)points[i].Z;
            }
            return values;
        }

        private void ExtendBy(IList<XYZ> points, Transform transform)
        {
            if (points.Count == 0)
            {
                return;
            }
            IList<XYZ> world = points.Select(p => transform.OfPoint(p)).ToList();
            ExtendBy(new Float3((float)world.Min(p => p.X), (float)world.Min(p => p.Y), (float)world.Min(p => p.Z)),
                     new Float3((float)world.Max(p => p.X), (float)world.Max(p => p.Y), (float)world.Max(p => p.Z)));
        }

        /// <summary>
        /// Keeps a curve's tessellation (in the current node's coordinates) with the node.
        /// </summary>
        private void CacheCurve(Curve curve)
        {
            if (curve == null)
            {
                return;
            }
            IList<XYZ> points = curve.Tessellate();
            if (points != null && points.Count > 1)
            {
                m_currentInstanceGeometry.CurvesList.Add(points);
            }
            GC.KeepAlive(this);
        }

        /// <summary>
        /// True when the element's box crosses the boundary of the section box: partly inside and
        /// partly outside, so the section box cuts it.
        /// </summary>
        private bool IsBoundingBoxIntersectWithSectionBox(BoundingBoxXYZ boundingBox)
        {
            if (m_sectionBox == null)
            {
                return false;
            }

            Transform toSection = m_sectionBox.Transform == null ? Transform.Identity : m_sectionBox.Transform.Inverse;
            Transform fromElement = boundingBox.Transform == null ? Transform.Identity : boundingBox.Transform;
            List<XYZ> corners = new List<XYZ>();
            for (int i = 0; i < 8; i++)
            {
                XYZ corner = new XYZ((i & 1) == 0 ? boundingBox.Min.X : boundingBox.Max.X,
                                     (i & 2) == 0 ? boundingBox.Min.Y : boundingBox.Max.Y,
                                     (i & 4) == 0 ? boundingBox.Min.Z : boundingBox.Max.Z);
                corners.Add(toSection.OfPoint(fromElement.OfPoint(corner)));
            }

            XYZ min = m_sectionBox.Min;
            XYZ max = m_sectionBox.Max;
            bool overlaps = corners.Min(p => p.X) <= max.X && corners.Max(p => p.X) >= min.X &&
                            corners.Min(p => p.Y) <= max.Y && corners.Max(p => p.Y) >= min.Y &&
                            corners.Min(p => p.Z) <= max.Z && corners.Max(p => p.Z) >= min.Z;
            bool inside = corners.All(p => p.X >= min.X && p.X <= max.X &&
                                           p.Y >= min.Y && p.Y <= max.Y &&
                                           p.Z >= min.Z && p.Z <= max.Z);
            GC.KeepAlive(this);
            return overlaps && !inside;
        }
    }
}
