/*
 * Extension helpers that read a Revit assembly: they find its sheet, its main structural member,
 * its reinforcement and its mounted parts, and build a local transform for exporting geometry.
 * GetStructuralFramingElement and GetAssemblyTransform both resolve a Part to the non-Part element
 * it came from by following the host of its first source element. GetAssemblySteel reduces bars
 * that belong to a reinforcement system to one entry per system. Every lookup goes through the
 * assembly's own document.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using CNCExport.Utils.ElementUtils;

namespace CNCExport.Utils.AssemblyUtils
{
    public static class AssemblyExtensions
    {
        /// <summary>
        /// Scans every sheet in the document and keeps those tied to this assembly. Returns the
        /// first in collector order, or null when no sheet is associated.
        /// </summary>
        public static ViewSheet GetAssociatedAssemblyViewSheets(this AssemblyInstance assembly)
        {
            List<ViewSheet> listViewSheet =
                new FilteredElementCollector(assembly.Document).OfClass(typeof(ViewSheet))
                    .Cast<ViewSheet>().ToList()
                    .Where(vs => vs.AssociatedAssemblyInstanceId == assembly.Id).ToList();
            if (listViewSheet.Count > 0)
            {
                return listViewSheet.First();
            }

            return null;
        }

        /// <summary>
        /// Returns the first member, in GetMemberIds order, whose resolved source element is a
        /// wall, structural column, floor or structural framing. The member itself is returned, so
        /// a Part comes back as the Part and not its host. Returns null when no member qualifies.
        /// </summary>
        public static Element GetStructuralFramingElement(this AssemblyInstance assembly)
        {
            var doc = assembly.Document;

            var allAssemblyElements = assembly.GetMemberIds();
            foreach (var elementId in allAssemblyElements)
            {
                var elem = doc.GetElement(elementId);
                var origElement = elem;
                if (origElement is Part)
                {
                    // Parts can be made from other Parts, so the loop keeps stepping to the host
                    // of the first source element until it reaches a non-Part.
                    do
                    {
                        var hostElementId = (origElement as Part).GetSourceElementIds().First().HostElementId;
                        origElement = doc.GetElement(hostElementId);
                    } while (origElement is Part);
                }

                if (origElement.IsValidCategoryForGenCAM())
                {
                    return elem;
                }
            }

            return null;
        }


        public static List<Element> GetAssemblySteel(this AssemblyInstance assembly)
        {
            Document doc = assembly.Document;

            List<BuiltInCategory> lstBip = new List<BuiltInCategory>
            {
                BuiltInCategory.OST_Rebar,
                BuiltInCategory.OST_FabricReinforcement,
                BuiltInCategory.OST_PathRein, // Areas and Path Reinforcement
                BuiltInCategory.OST_AreaRein
            };
            ElementFilter multiCategoryFilter = new ElementMulticategoryFilter(lstBip);

            // Only the assembly's own members are searched, filtered to the four reinforcement
            // categories.
            List<Element> foundSteel = new FilteredElementCollector(doc, assembly.GetMemberIds())
                .WherePasses(multiCategoryFilter).ToList();

            var actualList = new List<Element>();
            // Holds the ids of systems already added, so the bars of one system yield a single
            // entry: three RebarInSystem bars of one area reinforcement give one AreaReinforcement
            // in the result.
            var addedSystems = new List<ElementId>();

            foreach (Element element in foundSteel)
            {
                var actualElement = element;
                if (element is RebarInSystem)
                {
                    var rebarInSystem = element as RebarInSystem;
                    if (addedSystems.Contains(rebarInSystem.SystemId))
                    {
                        continue;
                    }

                    // The bar is replaced by its owning system element, which then goes through
                    // the same type checks as any other element.
                    actualElement = doc.GetElement(rebarInSystem.SystemId);
                    addedSystems.Add(rebarInSystem.SystemId);
                }

                // Only these four types are kept; anything else the category filter matched is
                // dropped.
                if (actualElement is PathReinforcement)
                {
                    var pathReinforcement = actualElement as PathReinforcement;
                    actualList.Add(pathReinforcement);
                    continue;
                }

                if (actualElement is AreaReinforcement)
                {
                    var areaReinforcement = actualElement as AreaReinforcement;
                    actualList.Add(areaReinforcement);
                    continue;
                }

                if (actualElement is FabricSheet)
                {
                    var fabricSheet = actualElement as FabricSheet;
                    actualList.Add(fabricSheet);
                    continue;
                }

                if (actualElement is Rebar)
                {
                    var rebar = actualElement as Rebar;
                    actualList.Add(rebar);
                    continue;
                }
            }

            return actualList;
        }

        /// <summary>
        /// Returns the members in the nine listed categories as the collector yields them, with no
        /// Part or system resolution.
        /// </summary>
        public static List<Element> GetAssemblyMountPart(this AssemblyInstance assembly)
        {
            Document doc = assembly.Document;

            List<BuiltInCategory> lstBip2 = new List<BuiltInCategory>
            {
                BuiltInCategory.OST_ElectricalEquipment,
                BuiltInCategory.OST_GenericModel,
                BuiltInCategory.OST_SpecialityEquipment,
                BuiltInCategory.OST_ElectricalFixtures,
                BuiltInCategory.OST_LightingDevices,
                BuiltInCategory.OST_LightingFixtures,
                BuiltInCategory.OST_StructConnections,
                BuiltInCategory.OST_Conduit,
                BuiltInCategory.OST_Coupler,
            };
            ElementFilter multiCategoryFilter2 = new ElementMulticategoryFilter(lstBip2);

            List<Element> mountElems = new FilteredElementCollector(doc, assembly.GetMemberIds())
                .WherePasses(multiCategoryFilter2).ToList();
            return mountElems;
        }

        //GetAssemblyTransform
        public static Transform GetAssemblyTransform(this AssemblyInstance assembly, Element element)
        {
            Document doc = assembly.Document;
            Transform myTransform = null;


            var origElement = element;
            if (origElement is Part)
            {
                do
                {
                    var hostElementId = (origElement as Part).GetSourceElementIds().First().HostElementId;
                    origElement = doc.GetElement(hostElementId);
                } while (origElement is Part);
            }

            if (origElement is Wall)
            {
                var thisWall = origElement as Wall;
                var geomOptions = new Options
                {
                    ComputeReferences = false,
                    DetailLevel = ViewDetailLevel.Fine,
                    IncludeNonVisibleObjects = false
                };
                var elemGeom = thisWall.get_Geometry(geomOptions);
                Solid thisWallSolid = null;
                // Only the first top-level Solid is used; solids inside geometry instances are not
                // searched.
                foreach (GeometryObject geomObj in elemGeom)
                {
                    if (geomObj is Solid)
                    {
                        thisWallSolid = geomObj as Solid;
                        break;
                    }
                }

                var faceArray = thisWallSolid.Faces;

                PlanarFace wallFace = null;

                CylindricalFace cyclFace = null;


                // The scan stops at the first face that passes either test, so at most one of
                // wallFace and cyclFace is set. The planar test needs a normal that
                // Util.IsParallel finds parallel to the wall orientation but Util.IsEqual finds
                // different; the cylindrical test needs an axis parallel to vertical.
                foreach (Face face in faceArray)
                {
                    if (face is PlanarFace)
                    {
                        var planarFace = face as PlanarFace;
                        if (Util.IsParallel(planarFace.FaceNormal, thisWall.Orientation) &&
                            !Util.IsEqual(planarFace.FaceNormal, thisWall.Orientation))
                        {
                            wallFace = planarFace;
                            break;
                        }
                    }

                    if (face is CylindricalFace)
                    {
                        var cylindricalFace = face as CylindricalFace;
                        if (Util.IsParallel(cylindricalFace.Axis, XYZ.BasisZ))
                        {
                            cyclFace = cylindricalFace;
                            break;
                        }
                    }
                }


                if (wallFace != null)
                {
                    var lc = thisWall.Location as LocationCurve;

                    var wallLocVector = new XYZ();

                    var thisBoundingBox = thisWall.get_BoundingBox(null);

                    if (thisWall.Flipped)
                    {
                        wallLocVector = lc.Curve.GetEndPoint(0);
                    }
                    else
                    {
                        wallLocVector = lc.Curve.GetEndPoint(1);
                    }

                    wallLocVector = new XYZ(wallLocVector.X, wallLocVector.Y, thisBoundingBox.Min.Z);


                    wallLocVector = wallLocVector - (thisWall.Width * thisWall.Orientation / 2.0);

                    myTransform = Transform.CreateTranslation(wallLocVector);
                }
                else if (cyclFace != null)
                {
                    myTransform = Transform.CreateTranslation(cyclFace.Origin);
                }


                // CreateTranslation starts from identity bases, so the new Y axis becomes world
                // vertical (0,0,1) and Z becomes the wall orientation. X is Z turned a quarter
                // turn about vertical: orientation (0,1,0) gives X = (-1,0,0).
                myTransform.BasisY = myTransform.BasisZ;
                myTransform.BasisZ = thisWall.Orientation;
                myTransform.BasisX = new XYZ(-myTransform.BasisZ.Y, myTransform.BasisZ.X,
                    myTransform.BasisZ.Z);
            }
            else
            {
                myTransform = assembly.GetTransform();
            }

            // The origin is zeroed first, so the transform passed to
            // Util.getTransformedBoundingBox and used by OfPoint carries rotation only. The box
            // Min, mapped through the basis vectors, becomes the final origin.
            myTransform.Origin = new XYZ(0, 0, 0);

            myTransform.Origin = myTransform.OfPoint(Util.getTransformedBoundingBox(myTransform, element).Min);


            return myTransform;
        }

        /// <summary>
        /// Returns the elements for the given ids that are not assembly instances, in input order.
        /// An id that resolves to null is kept, because null is not an AssemblyInstance.
        /// </summary>
        public static List<Element> CheckAssemblyInstance(Document doc,
            ICollection<ElementId> listElementIds)
        {
            var listSubAssemblies = new List<Element>();
            foreach (var elementId in listElementIds)
            {
                var element = doc.GetElement(elementId);
                if (!(element is AssemblyInstance))
                {
                    listSubAssemblies.Add(element);
                }
            }

            return listSubAssemblies;
        }

        /// <summary>
        /// Counts every assembly instance in the document whose Name equals this one's, itself
        /// included; three same-named instances give 3 for each of them.
        /// </summary>
        public static int GetAssemblyPieceCount(this AssemblyInstance assembly)
        {
            var allAssemblyInstances = new FilteredElementCollector(assembly.Document)
                .OfClass(typeof(AssemblyInstance)).Cast<AssemblyInstance>();
            var count = 0;
            foreach (var ai in allAssemblyInstances)
            {
                if (ai.Name == assembly.Name)
                {
                    count++;
                }
            }

            return count;
        }
    }
}
