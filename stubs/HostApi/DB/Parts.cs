// Stand-in for the host API's parts and assemblies: Part (a piece of a divided element), PartMaker
// and its division method, PartUtils (creating parts from walls and floors, one a layer of their
// compound structure, and dividing parts by lines or reference planes: the part's solid is cut by
// the vertical plane through each line, the division gap left between the pieces), AssemblyInstance
// and AssemblyType.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public class Part : Element
    {
        /// <summary>The elements this part was made from.</summary>
        internal List<ElementId> SourceIds { get; set; } = new List<ElementId>();
        /// <summary>The material of the part (of the layer it was made from).</summary>
        internal ElementId MaterialId { get; set; } = ElementId.InvalidElementId;
        public ICollection<LinkElementId> GetSourceElementIds() => SourceIds.Select(id => new LinkElementId(id)).ToList();
        /// <summary>The offsets given to the part's faces (by the face's reference).</summary>
        private readonly Dictionary<string, double> m_faceOffsets = new Dictionary<string, double>();
        public bool CanOffsetFace(Face face) => face is PlanarFace && face.Reference?.ElementId == Id;
        public double GetFaceOffset(Face face) => m_faceOffsets.TryGetValue(FaceKey(face), out double offset) ? offset : 0.0;
        public void SetFaceOffset(Face face, double offset)
        {
            if (!CanOffsetFace(face))
                throw new Autodesk.Revit.Exceptions.ArgumentException("The face of the part cannot be offset.", nameof(face));
            Document.CheckModifiable();
            m_faceOffsets[FaceKey(face)] = offset;
            Document.NoteModified(Id);
        }
        public void ResetFaceOffset(Face face) => SetFaceOffset(face, 0.0);
        /// <summary>Takes back the changes made to the part's shape (its face offsets).</summary>
        public void ResetPartShape() { Document.CheckModifiable(); m_faceOffsets.Clear(); Document.NoteModified(Id); }
        private static string FaceKey(Face face) => face.Reference?.Stable ?? string.Empty;
        public bool Excluded { get => m_excluded; set { Document?.CheckModifiable(); m_excluded = value; Document?.NoteModified(Id); } }
        private bool m_excluded;
    }

    public class LinkElementId
    {
        public LinkElementId(ElementId hostElementId) { HostElementId = hostElementId; }
        public ElementId HostElementId { get; }
    }

    public class PartMakerMethodToDivideVolumes
    {
        private double m_gap;
        /// <summary>The gap left between the divided parts, half of it on each side of each division plane: setting it cuts the parts anew.</summary>
        public double DivisionGap { get => m_gap; set { Maker?.Document.CheckModifiable(); m_gap = value; Maker?.Divide(); } }
        internal PartMaker Maker { get; set; }
        public ElementId ProfileType { get; set; } = ElementId.InvalidElementId;
        public PartEdgeConditionOrientation ProfileMatch { get; set; }
    }

    /// <summary>The element that made parts: from an element (creation) or from parts (division).</summary>
    public class PartMaker : Element
    {
        internal List<ElementId> SourceIds { get; } = new List<ElementId>();
        internal List<ElementId> MadeIds { get; } = new List<ElementId>();
        /// <summary>The division method; null for a maker that created parts from an element.</summary>
        internal PartMakerMethodToDivideVolumes Division { get; set; }
        /// <summary>The planes the division cuts along.</summary>
        internal List<Plane> Planes { get; } = new List<Plane>();
        public ICollection<LinkElementId> GetSourceElementIds() => SourceIds.Select(id => new LinkElementId(id)).ToList();

        /// <summary>Cuts each source part along the planes into pieces the division gap apart: the made parts get the pieces in order (new parts at the first division).</summary>
        internal void Divide()
        {
            int next = 0;
            foreach (ElementId id in SourceIds)
            {
                var part = (Part)Document.GetElement(id);
                // Copies, as for parts made from an element: a divided part keeps its own faces.
                List<Solid> pieces = part.OwnGeometry.OfType<Solid>().Select(SolidUtils.Clone).ToList();
                foreach (Plane plane in Planes)
                    pieces = pieces.SelectMany(s => PartUtils.Split(s, plane, Division.DivisionGap)).ToList();
                foreach (Solid piece in pieces.DefaultIfEmpty(null))
                {
                    Part child;
                    if (next == MadeIds.Count)
                    {
                        child = Document.AddElement(new Part { Category = part.Category, SourceIds = new List<ElementId> { id }, MaterialId = part.MaterialId, LevelId = part.LevelId });
                        MadeIds.Add(child.Id);
                    }
                    else if ((child = Document.GetElement(MadeIds[next]) as Part) != null)
                    {
                        child.OwnGeometry.Clear();
                        Document.NoteModified(child.Id);
                    }
                    next++;
                    if (piece != null) child?.AddSolid(piece);
                    // A made part divided in its turn gives its own parts their pieces anew.
                    if (child != null && PartUtils.GetAssociatedPartMaker(Document, child.Id)?.Division != null)
                        PartUtils.GetAssociatedPartMaker(Document, child.Id).Divide();
                }
            }
        }
    }

    public static class PartUtils
    {
        /// <summary>The parts made from the element; all descendants when includeAllChildren, and parts that were divided again only when includePartsWithAssociatedParts.</summary>
        public static ICollection<ElementId> GetAssociatedParts(Document document, ElementId elementId, bool includePartsWithAssociatedParts, bool includeAllChildren)
        {
            var result = new List<Part>();
            var next = new Queue<ElementId>(new[] { elementId });
            while (next.Count > 0)
            {
                ElementId id = next.Dequeue();
                foreach (Part child in document.Elements.OfType<Part>().Where(p => p.SourceIds.Contains(id)))
                {
                    result.Add(child);
                    if (includeAllChildren) next.Enqueue(child.Id);
                }
            }
            return result.Where(p => includePartsWithAssociatedParts || !document.Elements.OfType<Part>().Any(c => c.SourceIds.Contains(p.Id))).Select(p => p.Id).ToList();
        }

        public static bool HasAssociatedParts(Document document, ElementId elementId) => document.Elements.OfType<Part>().Any(p => p.SourceIds.Contains(elementId));

        public static bool AreElementsValidForCreateParts(Document document, ICollection<ElementId> elementIds) =>
            elementIds.Count > 0 && elementIds.All(id => document.GetElement(id) is HostObject && !HasAssociatedParts(document, id));

        public static void CreateParts(Document document, ICollection<ElementId> elementIds)
        {
            document.CheckModifiable();
            if (!AreElementsValidForCreateParts(document, elementIds))
                throw new Autodesk.Revit.Exceptions.ArgumentException("The elements cannot be divided into parts.", nameof(elementIds));
            foreach (ElementId id in elementIds)
            {
                var host = (HostObject)document.GetElement(id);
                var maker = document.AddElement(new PartMaker());
                maker.SourceIds.Add(id);
                foreach ((Solid solid, ElementId material) in LayerSolids(host))
                {
                    Part part = document.AddElement(new Part { Category = document.GetCategory(BuiltInCategory.OST_Parts), SourceIds = new List<ElementId> { id }, MaterialId = material, LevelId = host.LevelId });
                    if (solid != null) part.AddSolid(solid);
                    maker.MadeIds.Add(part.Id);
                }
            }
        }

        /// <summary>The element's solid cut into its compound-structure layers (exterior first for walls, top first for floors).</summary>
        private static List<(Solid, ElementId)> LayerSolids(HostObject host)
        {
            // A copy: the parts get faces of their own, the host's faces keep their references to the host.
            Solid solid = host.OwnGeometry.OfType<Solid>().Select(SolidUtils.Clone).FirstOrDefault();
            IList<CompoundStructureLayer> layers = (host.Document.GetElement(host.TypeId) as HostObjAttributes)?.GetCompoundStructure()?.GetLayers() ?? new List<CompoundStructureLayer>();
            if (layers.Count == 0)
                return new List<(Solid, ElementId)> { (solid, ElementId.InvalidElementId) };
            if (solid == null || layers.Count == 1 || !solid.IsConvex)
                return new List<(Solid, ElementId)> { (solid, layers[0].MaterialId) };
            XYZ outward = host is Wall wall ? wall.Orientation.Normalize() : XYZ.BasisZ;
            List<XYZ> vertices = solid.FaceLoops.SelectMany(f => f.SelectMany(l => l)).ToList();
            double top = vertices.Max(v => v.DotProduct(outward)), bottom = vertices.Min(v => v.DotProduct(outward));
            double scale = (top - bottom) / Math.Max(layers.Sum(l => l.Width), 1e-9);
            var result = new List<(Solid, ElementId)>();
            double at = top;
            foreach (CompoundStructureLayer layer in layers)
            {
                double below = at - layer.Width * scale;
                Solid piece = BooleanOperationsUtils.CutWithHalfSpace(solid, Plane.CreateByNormalAndOrigin(outward.Negate(), outward.Multiply(at)));
                piece = BooleanOperationsUtils.CutWithHalfSpace(piece, Plane.CreateByNormalAndOrigin(outward, outward.Multiply(below)));
                result.Add((piece, layer.MaterialId));
                at = below;
            }
            return result;
        }

        /// <summary>Divides the parts by the lines (in the sketch plane) and the reference planes; each piece becomes a new part of its part.</summary>
        public static PartMaker DivideParts(Document document, ICollection<ElementId> elementIdsToDivide, ICollection<ElementId> intersectingReferenceIds, IList<Curve> curveArray, ElementId sketchPlaneId)
        {
            document.CheckModifiable();
            if (elementIdsToDivide.Count == 0 || elementIdsToDivide.Any(id => !(document.GetElement(id) is Part) || HasAssociatedParts(document, id)))
                throw new Autodesk.Revit.Exceptions.ArgumentException("Only parts without parts of their own can be divided.", nameof(elementIdsToDivide));
            XYZ up = (document.GetElement(sketchPlaneId) as SketchPlane)?.GetPlane().Normal ?? XYZ.BasisZ;
            var planes = new List<Plane>();
            foreach (Curve c in curveArray)
            {
                XYZ a = c.GetEndPoint(0), b = c.GetEndPoint(1);
                if (a.DistanceTo(b) > 1e-9) planes.Add(Plane.CreateByNormalAndOrigin((b - a).CrossProduct(up).Normalize(), a));
            }
            foreach (ElementId id in intersectingReferenceIds)
            {
                if (document.GetElement(id) is ReferencePlane rp && rp.BubbleEnd.DistanceTo(rp.FreeEnd) > 1e-9)
                    planes.Add(Plane.CreateByNormalAndOrigin((rp.FreeEnd - rp.BubbleEnd).CrossProduct(XYZ.BasisZ).Normalize(), rp.BubbleEnd));
                else if (document.GetElement(id) is Level level)
                    planes.Add(Plane.CreateByNormalAndOrigin(XYZ.BasisZ, new XYZ(0, 0, level.Elevation)));
            }
            var maker = document.AddElement(new PartMaker());
            maker.Division = new PartMakerMethodToDivideVolumes { Maker = maker };
            maker.Planes.AddRange(planes);
            maker.SourceIds.AddRange(elementIdsToDivide);
            maker.Divide();
            return maker;
        }

        /// <summary>The pieces of a convex solid on both sides of the plane, the gap apart (the solid itself when the plane misses it).</summary>
        internal static IEnumerable<Solid> Split(Solid solid, Plane plane, double gap)
        {
            if (!solid.IsConvex) return new[] { solid };
            List<XYZ> vertices = solid.FaceLoops.SelectMany(f => f.SelectMany(l => l)).ToList();
            IEnumerable<double> side = vertices.Select(v => plane.Normal.DotProduct(v - plane.Origin));
            if (side.Min() > -1e-9 || side.Max() < 1e-9) return new[] { solid };
            XYZ half = plane.Normal * (gap / 2);
            return new[] { BooleanOperationsUtils.CutWithHalfSpace(solid, Plane.CreateByNormalAndOrigin(plane.Normal, plane.Origin + half)),
                           BooleanOperationsUtils.CutWithHalfSpace(solid, Plane.CreateByNormalAndOrigin(plane.Normal.Negate(), plane.Origin - half)) };
        }

        /// <summary>The maker of the parts made from the element (the division of a divided part), as GetAssociatedParts gives them; a maker whose parts are all deleted is gone.</summary>
        public static PartMaker GetAssociatedPartMaker(Document document, ElementId elementId) =>
            document.Elements.OfType<PartMaker>().FirstOrDefault(m => m.SourceIds.Contains(elementId) && m.MadeIds.Any(id => document.GetElement(id) != null));

        public static PartMakerMethodToDivideVolumes GetPartMakerMethodToDivideVolumeFW(PartMaker partMaker) => partMaker?.Division;
    }

    public class AssemblyType : ElementType { }

    public class AssemblyInstance : Element
    {
        internal List<ElementId> MemberIds { get; set; } = new List<ElementId>();
        /// <summary>An assembly is named by its type: renaming the type renames it.</summary>
        public override string Name
        {
            get => (Document?.GetElement(TypeId) as AssemblyType)?.Name ?? base.Name;
            set { if (Document?.GetElement(TypeId) is AssemblyType type) type.Name = value; base.Name = value; }
        }
        public string AssemblyTypeName { get => Name; set { Name = value; Document?.NoteModified(Id); } }
        public ElementId NamingCategoryId { get; set; } = ElementId.InvalidElementId;
        /// <summary>The origin of the assembly (its location point).</summary>
        internal XYZ Origin { get; set; } = XYZ.Zero;
        /// <summary>The members still in the document: a deleted element leaves its assembly (an undo brings it back).</summary>
        public ICollection<ElementId> GetMemberIds() => MemberIds.Where(id => Document?.GetElement(id) != null).ToList();
        /// <summary>The assembly's coordinate system: axes of the model, origin at the assembly's origin.</summary>
        public Transform GetTransform() => m_transform ?? Transform.CreateTranslation(Origin);
        private Transform m_transform;
        /// <summary>Sets the assembly's coordinate system (its origin and axes); the members stay where they are.</summary>
        public void SetTransform(Transform transform)
        {
            Document.CheckModifiable();
            if (transform == null || !transform.IsConformal)
                throw new Autodesk.Revit.Exceptions.ArgumentException("The transform must be conformal.", nameof(transform));
            m_transform = transform;
            Origin = transform.Origin;
            Document.NoteModified(Id);
        }

        /// <summary>Whether the elements may go into the assembly (or a new one): model elements of the document in no other assembly.</summary>
        public static bool AreElementsValidForAssembly(Document document, ICollection<ElementId> elementIds, ElementId assemblyInstanceId) =>
            elementIds.Count > 0 && elementIds.All(id =>
            {
                Element e = document.GetElement(id);
                return e != null && !(e is ElementType) && !(e is View) && !(e is AssemblyInstance) && e.OwnerViewId == ElementId.InvalidElementId
                    && (e.AssemblyInstanceId == ElementId.InvalidElementId || e.AssemblyInstanceId == assemblyInstanceId);
            });

        public static AssemblyInstance Create(Document document, ICollection<ElementId> assemblyMemberIds, ElementId namingCategoryId)
        {
            document.CheckModifiable();
            if (!AreElementsValidForAssembly(document, assemblyMemberIds, ElementId.InvalidElementId))
                throw new Autodesk.Revit.Exceptions.ArgumentException("The elements cannot form an assembly.", nameof(assemblyMemberIds));
            Category naming = Category.GetCategory(document, namingCategoryId);
            int number = document.Elements.OfType<AssemblyType>().Count() + 1;
            AssemblyType type = document.AddElement(new AssemblyType { Name = "Assembly " + number.ToString("000"), Category = document.GetCategory(BuiltInCategory.OST_Assemblies) });
            var assembly = new AssemblyInstance { NamingCategoryId = namingCategoryId, TypeId = type.Id, Category = document.GetCategory(BuiltInCategory.OST_Assemblies) };
            assembly.Name = type.Name;
            // A new assembly is not locked (its built-in lock parameter reads 0).
            assembly.AddParameter(BuiltInParameter.ASSEMBLY_VIEW_ASSEMBLY_LOCKED.ToString(), StorageType.Integer).Init(0);
            // Its built-in precast modeling property and the flag that freezes it for the precast
            // updater (not frozen), both writable.
            assembly.AddParameter(BuiltInParameter.ZALRERIO_ASSEMBLY_MODELING_PROPERTY.ToString(), StorageType.Integer).Init(0);
            assembly.AddParameter(BuiltInParameter.DWG_FAMILY_IGNORED.ToString(), StorageType.Integer).Init(0);
            document.AddElement(assembly);
            assembly.AddMemberIds(assemblyMemberIds);
            assembly.Origin = assembly.GetCenter();
            return assembly;
        }

        public void AddMemberIds(ICollection<ElementId> memberIds)
        {
            Document.CheckModifiable();
            if (!AreElementsValidForAssembly(Document, memberIds, Id))
                throw new Autodesk.Revit.Exceptions.ArgumentException("The elements cannot be added to the assembly.", nameof(memberIds));
            foreach (ElementId id in memberIds.Where(i => !MemberIds.Contains(i)))
            {
                MemberIds.Add(id);
                Document.GetElement(id).AssemblyInstanceId = Id;
            }
            Document.NoteModified(Id);
        }

        /// <summary>Frees the members and deletes the assembly; the ids of the former members.</summary>
        public ICollection<ElementId> Disassemble()
        {
            Document.CheckModifiable();
            List<ElementId> members = MemberIds.Where(id => Document.GetElement(id) != null).ToList();
            foreach (ElementId id in members)
                Document.GetElement(id).AssemblyInstanceId = ElementId.InvalidElementId;
            MemberIds.Clear();
            Document.Delete(Id);
            return members;
        }

        public bool AllowsAssemblyViewCreation() => MemberIds.Any(id => Document.GetElement(id) != null);

        /// <summary>The centre of the members' boxes.</summary>
        public XYZ GetCenter()
        {
            List<BoundingBoxXYZ> boxes = MemberIds.Select(id => Document.GetElement(id)?.get_BoundingBox(null)).Where(b => b != null).ToList();
            if (boxes.Count == 0) return Origin;
            var min = new XYZ(boxes.Min(b => b.Min.X), boxes.Min(b => b.Min.Y), boxes.Min(b => b.Min.Z));
            var max = new XYZ(boxes.Max(b => b.Max.X), boxes.Max(b => b.Max.Y), boxes.Max(b => b.Max.Z));
            return (min + max) / 2;
        }
    }
}
