// Stand-in for the host API's placing and loading of family instances: Document.Create's
// NewFamilyInstance (at a point, on a host, on a face or a face reference (projected onto it), along a line on a face,
// in a view; each instance gets its symbol's geometry and its family's shared parameters), Document.LoadFamily(path)
// and LoadFamilySymbol.
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB.Structure;

namespace Autodesk.Revit.DB.Structure
{
    public enum StructuralMaterialType { Undefined, Steel, Concrete, Wood, Other, PrecastConcrete, Generic, Aluminum }
}

namespace Autodesk.Revit.DB
{
    public partial class Document
    {
        public bool LoadFamily(string filePath) => LoadFamily(filePath, null, out Family _);

        /// <summary>Loads one type of a family file; false when the file or the type is missing.</summary>
        public bool LoadFamilySymbol(string filePath, string symbolName, IFamilyLoadOptions options, out FamilySymbol symbol)
        {
            symbol = null;
            if (!LoadFamily(filePath, options, out Family family) && family == null)
            {
                string name = System.IO.Path.GetFileNameWithoutExtension(filePath);
                family = Elements.OfType<Family>().FirstOrDefault(f => f.Name == name);
            }
            if (family == null)
                return false;
            ElementId familyId = family.Id;
            symbol = Elements.OfType<FamilySymbol>().FirstOrDefault(s => s.FamilyId == familyId && s.Name == symbolName);
            return symbol != null;
        }

        public bool LoadFamilySymbol(string filePath, string symbolName, out FamilySymbol symbol) => LoadFamilySymbol(filePath, symbolName, null, out symbol);
    }

    public partial class FamilyInstance
    {
        /// <summary>The line of a line-based instance (placed along a line), else null.</summary>
        internal Curve LocationLine { get; set; }
        /// <summary>The face the instance is placed on, else null.</summary>
        public Reference HostFace { get; internal set; }
        private StructuralMaterialType m_structuralMaterialType = StructuralMaterialType.Undefined;
        /// <summary>The instance's structural material: its own where set, else its type's, as the host takes it from the type.</summary>
        public StructuralMaterialType StructuralMaterialType { get => m_structuralMaterialType != StructuralMaterialType.Undefined ? m_structuralMaterialType : Symbol?.StructuralMaterialType ?? StructuralMaterialType.Undefined; internal set => m_structuralMaterialType = value; }
        public StructuralType StructuralType { get; internal set; } = StructuralType.NonStructural;
    }

    public partial class Family
    {
        public FamilyPlacementType FamilyPlacementType { get; internal set; } = FamilyPlacementType.OneLevelBased;
    }
}

namespace Autodesk.Revit.Creation
{
    using Autodesk.Revit.DB;

    public partial class Document
    {
        private FamilyInstance Place(FamilySymbol symbol, XYZ location, XYZ handDirection, XYZ facing, Element host = null, Reference hostFace = null, ElementId viewId = null)
        {
            m_document.CheckModifiable();
            if (symbol == null || symbol.Document != m_document)
                throw new Autodesk.Revit.Exceptions.ArgumentException("The symbol is not in the document.", nameof(symbol));
            if (!symbol.IsActive)
                throw new Autodesk.Revit.Exceptions.ArgumentException("The symbol is not active.", nameof(symbol));
            FamilyInstance instance = symbol.Family?.FamilyCategory?.Id == new ElementId(BuiltInCategory.OST_GenericAnnotation) ? new AnnotationSymbol() : new FamilyInstance();
            instance.TypeId = symbol.Id;
            instance.Name = symbol.Name;
            instance.Category = symbol.Category ?? symbol.Family?.FamilyCategory;
            instance.Point = location;
            instance.HandOrientation = handDirection.Normalize();
            instance.FacingOrientation = facing.Normalize();
            instance.HostId = host?.Id ?? ElementId.InvalidElementId;
            instance.HostFace = hostFace;
            instance.LevelId = host?.LevelId ?? ElementId.InvalidElementId;
            if (viewId != null) instance.OwnerViewId = viewId;
            instance.StructuralMaterialType = symbol.StructuralMaterialType;
            m_document.AddElement(instance);
            // The family's shared parameters (a model file gives them on the family under their GUIDs) with their values.
            foreach (Parameter p in symbol.Family?.Parameters.Where(p => System.Guid.TryParse(p.Definition.Name, out _)) ?? Enumerable.Empty<Parameter>())
                instance.AddParameter(p.Definition.Name, p.StorageType).Init(p.StorageType == StorageType.Double ? p.AsDouble() : p.StorageType == StorageType.Integer ? p.AsInteger() : p.StorageType == StorageType.String ? p.AsString() : (object)p.AsElementId());
            // The symbol's own geometry (its box in the model file) is the instance's, placed by its transform.
            foreach (Solid solid in symbol.GeometryObjects.OfType<Solid>())
                instance.AddSolid(solid.Transformed(Transform.Identity));
            return instance;
        }

        public FamilyInstance NewFamilyInstance(XYZ location, FamilySymbol symbol, StructuralType structuralType)
        {
            FamilyInstance fi = Place(symbol, location, XYZ.BasisX, XYZ.BasisY);
            fi.StructuralType = structuralType;
            return fi;
        }

        public FamilyInstance NewFamilyInstance(XYZ location, FamilySymbol symbol, Element host, StructuralType structuralType)
        {
            // A wall hosts the instance along its line, facing its exterior, upright.
            XYZ facing = host is Wall wall ? wall.Orientation : XYZ.BasisY;
            FamilyInstance fi = Place(symbol, location, facing.CrossProduct(XYZ.BasisZ), facing, host);
            fi.StructuralType = structuralType;
            return fi;
        }

        /// <summary>An instance on a face: at the location projected onto the face, its hand along the reference direction, facing along the face normal.</summary>
        public FamilyInstance NewFamilyInstance(Face face, XYZ location, XYZ referenceDirection, FamilySymbol symbol)
        {
            XYZ normal = face.ComputeNormal(face.Project(location)?.UVPoint ?? new UV(0, 0));
            Element owner = face.Reference == null ? null : m_document.GetElement(face.Reference.ElementId);
            return Place(symbol, OnFace(face, location), referenceDirection, normal, owner, face.Reference);
        }

        public FamilyInstance NewFamilyInstance(Reference reference, XYZ location, XYZ referenceDirection, FamilySymbol symbol)
        {
            Element owner = m_document.GetElement(reference.ElementId);
            Face face = owner?.GetGeometryObjectFromReference(reference) as Face;
            XYZ normal = face != null ? face.ComputeNormal(face.Project(location)?.UVPoint ?? new UV(0, 0)) : XYZ.BasisZ;
            return Place(symbol, OnFace(face, location), referenceDirection, normal, owner, reference);
        }

        /// <summary>The point where the host puts an instance placed on a face: the location projected onto the face's plane.</summary>
        private static XYZ OnFace(Face face, XYZ location) =>
            face is PlanarFace plane ? location - plane.FaceNormal * plane.FaceNormal.DotProduct(location - plane.Origin) : face?.Project(location)?.XYZPoint ?? location;

        /// <summary>A line-based instance on a face, from the start of the line along it (the line projected onto the face).</summary>
        public FamilyInstance NewFamilyInstance(Face face, Line position, FamilySymbol symbol)
        {
            XYZ start = position.GetEndPoint(0);
            FamilyInstance fi = NewFamilyInstance(face, start, position.Direction, symbol);
            fi.LocationLine = Line.CreateBound(fi.Point, OnFace(face, position.GetEndPoint(1)));
            return fi;
        }

        public FamilyInstance NewFamilyInstance(XYZ origin, FamilySymbol symbol, View specView)
        {
            if (specView == null)
                throw new Autodesk.Revit.Exceptions.ArgumentNullException(nameof(specView));
            return Place(symbol, origin, specView.RightDirection, specView.UpDirection, viewId: specView.Id);
        }
    }
}
