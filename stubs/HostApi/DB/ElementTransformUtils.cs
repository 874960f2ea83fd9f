// Stand-in for the host API's ElementTransformUtils (moving, rotating and copying elements: a
// located element moves its location, a text note its point and direction, any other element its
// own geometry) and WallUtils (whether a wall end may join others).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Autodesk.Revit.DB
{
    public static partial class ElementTransformUtils
    {
        public static void MoveElement(Document document, ElementId elementId, XYZ translation) =>
            TransformElement(document, elementId, Transform.CreateTranslation(translation), e => e.Location.Move(translation));

        public static void MoveElements(Document document, ICollection<ElementId> elementIds, XYZ translation)
        {
            foreach (ElementId id in elementIds) MoveElement(document, id, translation);
        }

        public static void RotateElement(Document document, ElementId elementId, Line axis, double angle) =>
            TransformElement(document, elementId, Transform.CreateRotationAtPoint(axis.Direction, angle, axis.Origin), e => e.Location.Rotate(axis, angle));

        private static void TransformElement(Document document, ElementId elementId, Transform transform, Func<Element, bool> byLocation)
        {
            document.CheckModifiable();
            Element element = document.GetElement(elementId) ?? throw new Autodesk.Revit.Exceptions.ArgumentException("The element is not in the document.", nameof(elementId));
            if (element.Pinned)
                throw new Autodesk.Revit.Exceptions.ArgumentException("The element is pinned.", nameof(elementId));
            switch (element)
            {
                case TextNote note:
                    note.Coord = transform.OfPoint(note.Coord);
                    note.BaseDirection = transform.OfVector(note.BaseDirection).Normalize();
                    break;
                case IndependentTag tag:
                    tag.TagHeadPosition = transform.OfPoint(tag.TagHeadPosition);
                    break;
                case Dimension dimension when dimension.Curve != null:
                    dimension.Curve = dimension.Curve.CreateTransformed(transform);
                    break;
                default:
                    // A family instance's geometry follows its placement; any other element's own
                    // solids and curves move with it.
                    if (!byLocation(element) || !(element is FamilyInstance))
                    {
                        // Re-added in order, so the moved faces and edges keep their references.
                        List<GeometryObject> moved = element.OwnGeometry.Select(g => g is Solid solid ? solid.Transformed(transform) : g is Curve curve ? curve.CreateTransformed(transform) : g).ToList();
                        element.OwnGeometry.Clear();
                        foreach (GeometryObject g in moved)
                            if (g is Solid solid) element.AddSolid(solid); else element.OwnGeometry.Add(g);
                    }
                    break;
            }
            document.NoteModified(elementId);
        }

        /// <summary>Copies of the elements (parameters, storage and geometry copied), moved by the translation.</summary>
        public static ICollection<ElementId> CopyElements(Document document, ICollection<ElementId> elementIds, XYZ translation)
        {
            document.CheckModifiable();
            var copies = new List<ElementId>();
            foreach (ElementId id in elementIds)
            {
                Element source = document.GetElement(id) ?? throw new Autodesk.Revit.Exceptions.ArgumentException("The element is not in the document.", nameof(elementIds));
                Element copy = CopyInto(source, document);
                if (!translation.IsZeroLength())
                    MoveElement(document, copy.Id, translation);
                copies.Add(copy.Id);
            }
            return copies;
        }

        /// <summary>A copy of the element (its parameters, storage and geometry) added to the document.</summary>
        private static Element CopyInto(Element source, Document document)
        {
            Element copy = Clone(source);
            copy.UniqueGuid = Guid.NewGuid();
            document.AddElement(copy);
            foreach (Parameter p in source.m_parameters.Values)
                if (p.HasValue)
                    copy.AddParameter(p.Definition.Name, p.StorageType, p.IsReadOnly).Init(p.StorageType == StorageType.Double ? (object)p.AsDouble() : p.StorageType == StorageType.Integer ? (object)p.AsInteger() : p.StorageType == StorageType.String ? (object)p.AsString() : p.AsElementId());
                else
                    copy.AddParameter(p.Definition.Name, p.StorageType, p.IsReadOnly);
            foreach (GeometryObject g in source.OwnGeometry)
                if (g is Solid s) copy.AddSolid(s.Transformed(Transform.Identity));
                else if (g is GeometryInstance gi) foreach (Solid symbolSolid in gi.GetSymbolGeometry().OfType<Solid>()) copy.AddSolid(symbolSolid.Transformed(Transform.Identity));
                else copy.OwnGeometry.Add(g);
            return copy;
        }

        public static ICollection<ElementId> CopyElement(Document document, ElementId elementId, XYZ translation) => CopyElements(document, new List<ElementId> { elementId }, translation);

        /// <summary>A memberwise copy with its own (empty) parameter, storage, geometry and location tables.</summary>
        private static Element Clone(Element source)
        {
            var copy = (Element)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(source, null);
            for (Type t = typeof(Element); t != null; t = null)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.NonPublic))
                {
                    if (f.FieldType.IsGenericType && f.FieldType.GetConstructor(Type.EmptyTypes) != null && f.FieldType.Namespace == "System.Collections.Generic")
                        f.SetValue(copy, Activator.CreateInstance(f.FieldType));
                    else if (typeof(Location).IsAssignableFrom(f.FieldType))
                        f.SetValue(copy, null);
                }
            foreach (Autodesk.Revit.DB.ExtensibleStorage.Entity e in source.GetEntitySchemaGuids().Select(g => source.GetEntity(Autodesk.Revit.DB.ExtensibleStorage.Schema.Lookup(g))).Where(e => e != null && e.IsValid()))
                copy.InitEntity(e);
            return copy;
        }
    }

    public static class WallUtils
    {
        /// <summary>Whether the wall's end (0 start, 1 end) may join other walls (unless disallowed).</summary>
        public static bool IsWallJoinAllowedAtEnd(Wall wall, int end)
        {
            if (end != 0 && end != 1)
                throw new Autodesk.Revit.Exceptions.ArgumentOutOfRangeException(nameof(end));
            return !wall.JoinDisallowed[end];
        }

    }

    public partial class Wall
    {
        internal readonly bool[] JoinDisallowed = new bool[2];
    }
}
