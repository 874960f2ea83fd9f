// Stand-in for the host API's family editing: new family documents, the family manager's types and
// parameters, extrusions and alignments made in a family, saving a family to a file and loading it
// into a project (a family file here holds the family's name, category and type names), the
// reference planes, and the in-house debug warnings.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;

namespace Autodesk.Revit.DB
{
    public partial class Document
    {
        private FamilyManager m_familyManager;
        private FamilyItemFactory m_familyCreate;

        /// <summary>The family document's types and parameters (null in a project).</summary>
        public FamilyManager FamilyManager => IsFamilyDocument ? m_familyManager ?? (m_familyManager = new FamilyManager(this)) : null;

        /// <summary>What creates the family's own elements (null in a project).</summary>
        public FamilyItemFactory FamilyCreate => IsFamilyDocument ? m_familyCreate ?? (m_familyCreate = new FamilyItemFactory(this)) : null;

        /// <summary>Writes the family document to a family file.</summary>
        public void SaveAs(string filePath, SaveAsOptions options)
        {
            if (File.Exists(filePath) && (options == null || !options.OverwriteExistingFile))
                throw new Autodesk.Revit.Exceptions.InvalidOperationException("The file already exists.");
            var file = new FamilyFile
            {
                Name = Path.GetFileNameWithoutExtension(filePath),
                Types = FamilyManager?.Types.Select(t => t.Name).ToList() ?? new List<string>(),
            };
            File.WriteAllText(filePath, JsonConvert.SerializeObject(file));
            PathName = filePath;
        }

        /// <summary>Loads a family file; false when the family is already in the document.</summary>
        public bool LoadFamily(string filePath, out Family family) => LoadFamily(filePath, null, out family);

        /// <summary>Loads a family file; a family already in the document is reloaded when the options say so.</summary>
        public bool LoadFamily(string filePath, IFamilyLoadOptions options, out Family family)
        {
            CheckModifiable();
            family = null;
            if (!File.Exists(filePath))
                return false;
            FamilyFile file = JsonConvert.DeserializeObject<FamilyFile>(File.ReadAllText(filePath));
            Family existing = Elements.OfType<Family>().FirstOrDefault(f => f.Name == file.Name);
            if (existing != null)
            {
                bool overwrite;
                if (options == null || !options.OnFamilyFound(false, out overwrite))
                    return false;
                family = existing;
            }
            else
            {
                family = AddElement(new Family { Name = file.Name });
            }
            ElementId familyId = family.Id;
            foreach (string type in file.Types)
            {
                if (!Elements.OfType<FamilySymbol>().Any(s => s.FamilyId == familyId && s.Name == type))
                    AddElement(new FamilySymbol { Name = type, FamilyName = file.Name, FamilyId = familyId });
            }
            return true;
        }

        private class FamilyFile
        {
            public string Name;
            public List<string> Types;
        }
    }


    public class FamilyType
    {
        internal FamilyType(string name) { Name = name; }
        public string Name { get; }
    }

    public class FamilyParameter
    {
        internal FamilyParameter(string name, ForgeTypeId group, ForgeTypeId spec, bool isInstance) { Name = name; GroupTypeId = group; SpecTypeId = spec; IsInstance = isInstance; }
        public string Name { get; }
        public ForgeTypeId GroupTypeId { get; }
        public ForgeTypeId SpecTypeId { get; }
        public bool IsInstance { get; }
    }

    public class FamilyManager
    {
        private readonly Document m_doc;
        internal FamilyManager(Document doc) { m_doc = doc; }

        public List<FamilyType> Types { get; } = new List<FamilyType>();
        public List<FamilyParameter> Parameters { get; } = new List<FamilyParameter>();
        public FamilyType CurrentType { get; private set; }

        public FamilyType NewType(string name)
        {
            m_doc.CheckModifiable();
            if (Types.Any(t => t.Name == name))
                throw new Autodesk.Revit.Exceptions.ArgumentException("The name is already used by a type of the family.", "typeName");
            CurrentType = new FamilyType(name);
            Types.Add(CurrentType);
            return CurrentType;
        }

        public FamilyParameter AddParameter(string name, ForgeTypeId group, ForgeTypeId spec, bool isInstance)
        {
            m_doc.CheckModifiable();
            if (Parameters.Any(p => p.Name == name))
                throw new Autodesk.Revit.Exceptions.ArgumentException("The family already has a parameter of this name.", "parameterName");
            var p = new FamilyParameter(name, group, spec, isInstance);
            Parameters.Add(p);
            return p;
        }
    }

    public class Sketch : Element
    {
        public SketchPlane SketchPlane { get; internal set; }
        public CurveArrArray Profile { get; internal set; }
    }

    /// <summary>A solid (or void) made by extruding a profile from StartOffset to EndOffset along its sketch plane's normal.</summary>
    public class Extrusion : Element
    {
        public bool IsSolid { get; internal set; } = true;
        public Sketch Sketch { get; internal set; }
        public double StartOffset { get; set; }
        public double EndOffset { get; set; }
    }

    public class ReferencePlane : Element
    {
        public XYZ BubbleEnd { get; internal set; } = XYZ.Zero;
        public XYZ FreeEnd { get; internal set; } = XYZ.BasisX;
        private XYZ m_normal;
        /// <summary>The plane's normal; unless set, the plane stands vertically on its line from the bubble end to the free end.</summary>
        public XYZ Normal { get => m_normal ?? (FreeEnd - BubbleEnd).CrossProduct(XYZ.BasisZ).Normalize(); internal set => m_normal = value; }
        public Plane GetPlane() => Plane.CreateByNormalAndOrigin(Normal, BubbleEnd);
        public Reference GetReference() => new Reference(Id);
    }

    public class CurveArrArray : IEnumerable<CurveArray>
    {
        private readonly List<CurveArray> m_items = new List<CurveArray>();
        public int Size => m_items.Count;
        public bool IsEmpty => m_items.Count == 0;
        public CurveArray get_Item(int index) => m_items[index];
        public void Append(CurveArray item) => m_items.Add(item);
        public IEnumerator<CurveArray> GetEnumerator() => m_items.GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => m_items.GetEnumerator();
    }

    /// <summary>Creates the elements of a family document.</summary>
    public class FamilyItemFactory
    {
        private readonly Document m_doc;
        internal FamilyItemFactory(Document doc) { m_doc = doc; }

        public Extrusion NewExtrusion(bool isSolid, CurveArrArray profile, SketchPlane sketchPlane, double end)
        {
            m_doc.CheckModifiable();
            if (profile == null || profile.IsEmpty)
                throw new Autodesk.Revit.Exceptions.ArgumentException("The profile is empty.", "profile");
            var sketch = m_doc.AddElement(new Sketch { SketchPlane = sketchPlane, Profile = profile });
            return m_doc.AddElement(new Extrusion { IsSolid = isSolid, Sketch = sketch, StartOffset = 0, EndOffset = end });
        }

        /// <summary>An alignment: a dimension that keeps two references together.</summary>
        public Dimension NewAlignment(View view, Reference reference1, Reference reference2)
        {
            m_doc.CheckModifiable();
            if (reference1 == null || reference2 == null)
                throw new Autodesk.Revit.Exceptions.ArgumentNullException("reference");
            return m_doc.AddElement(new Dimension { Value = 0, OwnerViewId = view?.Id ?? ElementId.InvalidElementId });
        }
    }

    /// <summary>An element holding a material asset (structural or thermal).</summary>
    public class PropertySetElement : Element
    {
        public StructuralAsset StructuralAsset { get; set; }
        public StructuralAsset GetStructuralAsset() => StructuralAsset;
        public ThermalAsset ThermalAsset { get; set; }
        public ThermalAsset GetThermalAsset() => ThermalAsset;
    }
}

namespace Autodesk.Revit.DB.Structure
{
    /// <summary>A steel connection element.</summary>
    public class StructuralConnectionHandler : Element
    {
        public bool Custom { get; set; }
        public bool IsCustom() => Custom;
    }

    public partial class StructuralConnectionHandlerType
    {
        private byte[] m_templateData;
        private string m_templateHash;
        private Guid m_templateId;

        /// <summary>The unique id of the custom connection template of the type (false when it has none).</summary>
        public bool GetCustomConnectionTemplateUniqueId(ref Guid templateId)
        {
            if (m_templateData == null) return false;
            templateId = m_templateId;
            return true;
        }

        public bool GetCustomConnectionTemplateDataHash(ref string hash)
        {
            if (m_templateData == null) return false;
            hash = m_templateHash;
            return true;
        }

        public int GetCustomConnectionTemplateDataSize() => m_templateData?.Length ?? 0;

        public void GetCustomConnectionTemplateData(IntPtr buffer, int size)
        {
            if (m_templateData != null)
                System.Runtime.InteropServices.Marshal.Copy(m_templateData, 0, buffer, Math.Min(size, m_templateData.Length));
        }

        public void SetCustomConnectionTemplateData(IntPtr buffer, int size, string hash, Guid templateId)
        {
            m_templateData = new byte[size];
            System.Runtime.InteropServices.Marshal.Copy(buffer, m_templateData, 0, size);
            m_templateHash = hash;
            m_templateId = templateId;
        }
    }
}

namespace Autodesk.Revit.ApplicationServices
{
    using Autodesk.Revit.DB;

    public partial class Application
    {
        /// <summary>A new family document made from a family template (the template's name becomes its title).</summary>
        public Document NewFamilyDocument(string templateFileName)
        {
            var doc = new Document(this, Path.GetFileNameWithoutExtension(templateFileName), "") { IsFamilyDocument = true };
            m_documents.Add(doc);
            return doc;
        }

        /// <summary>Posts an in-house debug warning (kept with the debug information).</summary>
        public static void PostInHouseDbgWarn(string message, string user, string date, int line = 0, string file = null)
        {
            PostInHouseDbgInfo("Warning: " + message, user, date, line, file);
        }
    }
}
