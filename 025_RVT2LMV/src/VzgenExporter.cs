using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace RVT2LMV
{
    /// <summary>
    /// The native side of the viewer-package export: the node stack of the instance tree (the
    /// enclosing link nodes), property-database ids on tree nodes, the geometric tolerance (resabs)
    /// and bounding-box set-up.
    /// </summary>
    public static unsafe class VzgenExporter
    {
        private static float s_resabs = 1e-6f;

        /// <summary>The tolerance in use: triangles smaller than it are dropped as degenerate.</summary>
        public static float Resabs
        {
            get { return s_resabs; }
        }

        /// <summary>Sets the tolerance and returns the one it replaces, for FreeResabs.</summary>
        public static float SetResabs(float resabs)
        {
            float previous = s_resabs;
            s_resabs = resabs;
            return previous;
        }

        /// <summary>Gives back the tolerance SetResabs replaced.</summary>
        public static void FreeResabs(float previous)
        {
            s_resabs = previous;
        }

        internal static std.NodeStack* NewNodeStack()
        {
            std.NodeStack* stack = Module1.NewTable<std.NodeStack>();
            Module1.TableSet(stack, "stack", new List<IntPtr>());
            return stack;
        }

        internal static void Push(std.NodeStack* stack, autodesk.cloudplatform.package.InstanceTreeNode* node)
        {
            ((List<IntPtr>)Module1.TableFind(stack, "stack")).Add((IntPtr)node);
        }

        /// <summary>The innermost node on the stack, null when it is empty.</summary>
        internal static autodesk.cloudplatform.package.InstanceTreeNode* Top(std.NodeStack* stack)
        {
            List<IntPtr> nodes = (List<IntPtr>)Module1.TableFind(stack, "stack");
            return nodes.Count == 0 ? null : (autodesk.cloudplatform.package.InstanceTreeNode*)nodes[nodes.Count - 1];
        }

        /// <summary>Pops the innermost node: a view or link that ends takes its nodes with it.</summary>
        internal static void Clean(std.NodeStack* stack)
        {
            List<IntPtr> nodes = (List<IntPtr>)Module1.TableFind(stack, "stack");
            if (nodes.Count > 0)
            {
                nodes.RemoveAt(nodes.Count - 1);
            }
        }

        internal static void Cleanup(std.NodeStack* stack)
        {
            Module1.DestroyTable((std.TableBase*)stack);
        }

        internal static void delete(std.NodeStack* stack, int size)
        {
            Module1.delete((void*)stack, (ulong)size);
        }

        internal static void SetNodeDbId(autodesk.cloudplatform.package.InstanceTreeNode* node, ulong dbId)
        {
            Module1.Package_SetNodeDbId(node, dbId);
        }

        /// <summary>
        /// Widens the box by the tolerance on every side, so a flat or empty box still has extent.
        /// </summary>
        public static void initializeEmpty(BoundingBoxXYZ box, double tolerance)
        {
            XYZ t = new XYZ(tolerance, tolerance, tolerance);
            box.Min = box.Min - t;
            box.Max = box.Max + t;
        }
    }
}
