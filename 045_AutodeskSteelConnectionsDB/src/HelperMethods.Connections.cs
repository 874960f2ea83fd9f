using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AdvanceSteel.ConstructionTypes;
using Autodesk.AdvanceSteel.Geometry;
using Autodesk.AdvanceSteel.Modelling;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Document = Autodesk.Revit.DB.Document;

namespace Autodesk.SteelConnectionsDB
{
    internal static partial class HelperMethods
    {
        /// <summary>How far a new connection's box reaches around its input points.</summary>
        private const double ConnectionExtentsMargin = 100.0;

        /// <summary>
        /// Creates a connection of the given type on the steel objects (by unique id) at their
        /// points, in one fabrication transaction: the steel joint with its connection plate, and
        /// the host connection element linked to it. Returns the joint's unique id; Guid.Empty when the document has no such
        /// type or steel model, or an input is no object of the steel model.
        /// </summary>
        internal static Guid CreateConnectionByType(Document doc, string connectionName, string typeName, List<Tuple<string, Point3d>> input)
        {
            StructuralConnectionHandlerType type = new FilteredElementCollector(doc).OfClass(typeof(StructuralConnectionHandlerType)).Cast<StructuralConnectionHandlerType>()
                .FirstOrDefault(t => t.FamilyName.Equals(connectionName, StringComparison.InvariantCultureIgnoreCase) && t.Name.Equals(typeName, StringComparison.InvariantCultureIgnoreCase));
            SteelAttDocument att = SteelModelManager.Instance.GetAttachments(doc);
            if (type == null || att == null || input == null || input.Count == 0)
                return Guid.Empty;

            var uids = att.Db.getUidDictionary();
            var drivers = input.Select(i => Guid.TryParse(i.Item1, out Guid g) ? uids.GetHandle(g) : null).ToList();
            if (drivers.Any(h => h == null))
                return Guid.Empty;

            var extents = new Extents(input[0].Item2, input[0].Item2);
            foreach (var i in input)
                extents.Add(i.Item2);
            extents.Inflate(ConnectionExtentsMargin);

            using (var t = new FabricationTransaction(doc, false, "Create connection"))
            {
                var joint = new AutoConstructionObject();
                joint.AddToDb();
                joint.InputHandles.AddRange(drivers);
                joint.SetData("ConnectionName", type.FamilyName);
                joint.SetData("TypeName", type.Name);
                joint.GeomExtents = extents;

                var plate = new Plate();
                plate.AddToDb();
                plate.DrivingHandle = joint.Handle;
                joint.DrivenHandles.Add(plate.Handle);

                var handler = doc.AddElement(new StructuralConnectionHandler { Name = type.Name, TypeId = type.Id, Custom = type.IsCustom() });
                handler.Category = doc.GetCategory(BuiltInCategory.OST_StructConnections);
                att.RevitLink.Link(handler.Id, joint.GetUniqueId());
                t.Commit();
                return joint.GetUniqueId();
            }
        }
    }
}
