// Stand-in for the host's proxies over the native core's basic DB objects (Autodesk.Revit.Proxy.DB):
// the document, a view, an element id, a point, a transform, a color and an outline. On the stand-in
// the native object behind a document or view proxy is the stand-in's own Document or View; the
// value objects keep their values.
namespace Autodesk.Revit.Proxy.DB
{
    internal class DocumentProxy
    {
        private unsafe global::ControlledConstDocAccess* m_constAccess;

        internal DocumentProxy(Autodesk.Revit.DB.Document document) { Document = document; }
        internal Autodesk.Revit.DB.Document Document { get; }

        /// <summary>The native read access to the document, made on first use; it holds the document's handle.</summary>
        internal unsafe global::ControlledConstDocAccess* getNativeObjectAsControlledConstDocAccess()
        {
            if (m_constAccess == null)
            {
                m_constAccess = (global::ControlledConstDocAccess*)global::Module1.@new((ulong)sizeof(global::ControlledConstDocAccess));
                m_constAccess->Document = (System.IntPtr)System.Runtime.InteropServices.GCHandle.Alloc(Document, System.Runtime.InteropServices.GCHandleType.Weak);
            }
            return m_constAccess;
        }
    }

    internal class ViewProxy
    {
        internal ViewProxy(Autodesk.Revit.DB.View view) { View = view; }
        internal Autodesk.Revit.DB.View View { get; }
    }

    internal class ElementIdProxy
    {
        internal ElementIdProxy(long value) { Value = value; }
        internal long Value { get; }
    }

    internal class XYZProxy
    {
        internal XYZProxy(double x, double y, double z) { X = x; Y = y; Z = z; }
        internal double X { get; }
        internal double Y { get; }
        internal double Z { get; }
    }

    internal class TransformProxy
    {
        private unsafe global::Trf* m_native;

        internal TransformProxy(XYZProxy origin, XYZProxy basisX, XYZProxy basisY, XYZProxy basisZ) { Origin = origin; BasisX = basisX; BasisY = basisY; BasisZ = basisZ; }

        ~TransformProxy() { unsafe { if (m_native != null) global::Native.Hospice.Add(global::Native.Hospice.Instance, m_native); } }

        /// <summary>The native transform: origin and the three basis vectors, made on first use.</summary>
        internal unsafe global::Trf* getNativeObjectAsTrf()
        {
            if (m_native == null)
            {
                m_native = (global::Trf*)global::Module1.@new((ulong)sizeof(global::Trf));
                XYZProxy[] rows = { Origin, BasisX, BasisY, BasisZ };
                for (int i = 0; i < 4; i++)
                {
                    m_native->m_values[3 * i] = rows[i].X;
                    m_native->m_values[3 * i + 1] = rows[i].Y;
                    m_native->m_values[3 * i + 2] = rows[i].Z;
                }
            }
            return m_native;
        }
        internal XYZProxy Origin { get; }
        internal XYZProxy BasisX { get; }
        internal XYZProxy BasisY { get; }
        internal XYZProxy BasisZ { get; }
    }

    internal class ColorProxy
    {
        internal ColorProxy(byte red, byte green, byte blue) { Red = red; Green = green; Blue = blue; }
        /// <summary>From the native color word: red in the low byte, then green, then blue.</summary>
        internal ColorProxy(uint color) : this((byte)(color & 0xFF), (byte)((color >> 8) & 0xFF), (byte)((color >> 16) & 0xFF)) { }
        internal uint getAColor() => Red | (uint)Green << 8 | (uint)Blue << 16;
        internal byte Red { get; }
        internal byte Green { get; }
        internal byte Blue { get; }
    }

    internal class OutlineProxy
    {
        internal OutlineProxy(XYZProxy minimumPoint, XYZProxy maximumPoint) { MinimumPoint = minimumPoint; MaximumPoint = maximumPoint; }
        internal XYZProxy MinimumPoint { get; }
        internal XYZProxy MaximumPoint { get; }
    }
}
