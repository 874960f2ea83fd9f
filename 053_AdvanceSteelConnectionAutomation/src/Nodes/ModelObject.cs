/*
 * Small data holders for model elements. ModelObject carries an object handle and a Revit handle
 * and compares objects by handle. BeamData draws a member as a straight line from Start to End,
 * SectionShape pairs a display name with an internal name, and StructuralFabricationStandard keeps
 * a list of fabrication types with no duplicates, each recording the standard's name.
 */
using Autodesk.DesignScript.Geometry;
using Autodesk.DesignScript.Runtime;
using System.Collections.Generic;
using System.Linq;

namespace AdvanceSteel.ConnectionAutomation.Nodes
{
    [IsVisibleInDynamoLibrary(false)]
    public class ModelObject : BaseObject
    {
        protected string ObjectHandle;
        protected string RvtHandle;

        [IsVisibleInDynamoLibrary(false)]
        public string Handle
        {
            get => ObjectHandle;
            set => ObjectHandle = value;
        }

        /// <summary>
        /// Two objects are equivalent when their handle strings are equal, which includes both
        /// handles being null; other itself must not be null.
        /// </summary>
        internal bool IsEquivalent(ModelObject other)
        {
            return Handle == other.Handle;
        }
    }

    [IsVisibleInDynamoLibrary(false)]
    public class SectionShape
    {
        public string Name { get; set; }
        public string InternalName { get; set; }
    }

    [IsVisibleInDynamoLibrary(false)]
    public class BeamData : StructureData
    {
        public override void Tessellate(Autodesk.DesignScript.Interfaces.IRenderPackage package, Autodesk.DesignScript.Interfaces.TessellationParameters parameters)
        {
            // The temporary Dynamo line is disposed after tessellation, while Start and End stay
            // owned by the StructureData.
            using (var geometry = Line.ByStartPointEndPoint(Start, End))
            {
                geometry.Tessellate(package, parameters);
            }
        }
    }

    [IsVisibleInDynamoLibrary(false)]
    public class StructuralFabricationType
    {
        public string Name { get; set; }

        public string Standard { get; set; }
    }

    [IsVisibleInDynamoLibrary(false)]
    public class StructuralFabricationStandard
    {
        public string Name { get; set; }

        protected List<StructuralFabricationType> types = new List<StructuralFabricationType>();
        /// <summary>
        /// Type names are compared exactly, including case. Returns true when a type was added and
        /// false for a duplicate. The new type copies the standard's current Name, so a later
        /// rename does not reach it.
        /// </summary>
        internal bool AddType(string fabricationType)
        {
            if (types.FirstOrDefault(t => t.Name == fabricationType) == null)
            {
                types.Add(new StructuralFabricationType() { Name = fabricationType, Standard = Name });
                return true;
            }

            return false;
        }

        /// <summary>
        /// Spreads the list into a new array, so changing the returned array does not change the
        /// stored types.
        /// </summary>
        public StructuralFabricationType[] GetSubTypes() => [.. types];
    }
}
