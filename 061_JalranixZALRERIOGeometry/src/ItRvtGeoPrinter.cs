/*
 * Turns Revit geometry objects into indented plain text. toString(object) empties a static buffer,
 * passes the object to the private overload for its runtime type, and returns the text that
 * overload wrote. The overloads walk down the object: a solid's faces, each face's edge loops,
 * each loop's edges, and each edge's tessellated points, one indent level deeper per step. Every
 * line goes through the string overload. The buffer and writer are static, so all instances share
 * them. supports accepts the same seven types that toString handles.
 */
using System;
using System.IO;
using System.CodeDom.Compiler;
using Autodesk.Revit.DB;

namespace Jalranix.ZALRERIO.Geometry
{
    /// <summary>
    /// Custom printer implementation for serialization
    /// of geometrical objects.
    /// </summary>
    public class ItRvtGeoPrinter : ItPrinter
    {
        /// <summary>
        /// getGuid returns this fixed value, and it is the same for every instance.
        /// </summary>
        private readonly Guid guid = new Guid("8708401A-51E5-43F4-9A04-77914A925AF9");
        /// <summary>
        /// The writer is static and cleared at the start of each toString(object) call, so each
        /// call returns only the text written for its own object.
        /// </summary>
        private static StringWriter stringWriter;
        private static IndentedTextWriter writer;
        /// <summary>
        /// Runs once for the type. The IndentedTextWriter wraps the StringWriter so that each line
        /// written gets a tab prefix for the current Indent level.
        /// </summary>
        static ItRvtGeoPrinter()
        {
            stringWriter = new StringWriter();
            writer = new IndentedTextWriter(stringWriter);
        }

        public override Guid getGuid()
        {
            return this.guid;
        }

        public override string toString(object o)
        {
            // This keeps the same builder instead of making a new writer, so the static writer
            // stays bound to the buffer that is read at the end.
            stringWriter.GetStringBuilder().Length = 0;
            // The type checks are separate if statements, not an else chain. An object of none of
            // the seven types writes nothing, so the method returns an empty string.
            Solid vSo = o as Solid;
            if (vSo != null)
                toString(vSo, 0);
            Transform vTr = o as Transform;
            if (vTr != null)
                toString(vTr, 0);
            Face vF = o as Face;
            if (vF != null)
                toString(vF, 0);
            EdgeArray vE = o as EdgeArray;
            if (vE != null)
                toString(vE, 0);
            Edge vEd = o as Edge;
            if (vEd != null)
                toString(vEd, 0);
            XYZ vX = o as XYZ;
            if (o as XYZ != null)
                toString(vX, 0);
            UV vUV = o as UV;
            if (o as UV != null)
                toString(vUV, 0);

            return stringWriter.ToString();
        }

        private static void toString(Solid obj, int indent)
        {
            // The indent argument sets the writer's indent level before the line is written.
            toString("solid-volume: " + obj.Volume.ToString(), indent);
            for (FaceSetIterator eFaces = obj.Faces.ForwardIterator();
                eFaces.MoveNext(); )
            {
                toString(eFaces.Current as Face, indent + 1);
            }
        }

        private static void toString(string obj, int indent)
        {
            writer.Indent = indent;
            writer.WriteLine(obj);
        }

        private static void toString(Transform obj, int indent)
        {
            toString("Transformation", indent);
            // The origin and the three basis vectors are each printed one level deeper than their
            // heading line.
            toString("Origin: ", indent);
            toString(obj.Origin, indent + 1);
            toString("Matrix: ", indent);
            toString(obj.BasisX, indent + 1);
            toString(obj.BasisY, indent + 1);
            toString(obj.BasisZ, indent + 1);
        }

        private static void toString(Face obj, int indent)
        {
            toString("face-area: " + obj.Area.ToString(), indent);
            // Each edge loop gets its own "edges:" block. For example, a face with one hole prints
            // two blocks at indent + 1.
            for (EdgeArrayArrayIterator it1 = obj.EdgeLoops.ForwardIterator();
                it1.MoveNext(); )
            {
                EdgeArray ie1 = it1.Current as EdgeArray;
                toString(ie1, indent + 1);
            }
        }

        private static void toString(EdgeArray obj, int indent)
        {
            toString("edges: " + obj.Size.ToString(), indent);
            for (EdgeArrayIterator it2 = obj.ForwardIterator();
                it2.MoveNext(); )
            {
                Edge ie2 = it2.Current as Edge;
                toString(ie2, indent + 1);
            }
        }

        private static void toString(Edge obj, int indent)
        {
            toString("Edge: ", indent);
            // The points come from Tessellate, so a straight edge prints its end points and a
            // curved edge prints many approximating points.
            System.Collections.Generic.IList<XYZ> xyzs = obj.Tessellate();
            for (System.Collections.Generic.IEnumerator<XYZ> lxyz = xyzs.GetEnumerator();
                lxyz.MoveNext(); )
            {
                toString(lxyz.Current, indent + 1);
            }
        }

        private static void toString(XYZ obj, int indent, IndentedTextWriter writer = null)
        {
            // The "0000.000" format pads to four integer digits and three decimals, so 1.5 prints
            // as 0001.500 and -12.25 prints as -0012.250. The decimal separator follows the
            // current culture.
            toString("( " +
                obj.X.ToString("0000.000") + " / " +
                obj.Y.ToString("0000.000") + " / " +
                obj.Z.ToString("0000.000") + " )", indent);
        }

        private static void toString(UV obj, int indent, IndentedTextWriter writer = null)
        {
            toString("( " +
                obj.U.ToString("0000.000") + " / " +
                obj.V.ToString("0000.000") + " )", indent);
        }
        
        /// <summary>
        /// Keep this list in step with the type checks in toString(object). A type accepted here
        /// but not handled there would print as an empty string.
        /// </summary>
        public override bool supports(object o)
        {
            if (o is Solid)
                return true;
            if (o is Transform)
                return true;
            if (o is Face)
                return true;
            if (o is EdgeArray)
                return true;
            if (o is Edge)
                return true;
            if (o is XYZ)
                return true;
            if (o is UV)
                return true;

            return false;
        }
    }
}
