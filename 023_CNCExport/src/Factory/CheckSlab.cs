/*
 * Decides whether a Revit assembly can be exported by running a chain of checks on its members,
 * host element, solids, materials and ProdNo parameter. checkAssemblyValid stops at the first
 * failed check and records the assembly in the caller's list for that check. The one exception is
 * the ProdNo check, which records the assembly but does not fail it. isSlabZPrismatic resolves the
 * member element and assembly transform, then isRevitSlabZPrismatic and ifFaceValid test whether
 * each solid is a straight prism along the transform's Z axis.
 */
using Autodesk.Revit.DB;
using CNCExport.Utils;
using CNCExport.Utils.AssemblyUtils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using CNCExport.Utils.ElementUtils;


namespace CNCExport.Factory
{
    public class CheckSlab
    {
        //Returns true if everything is ok
        public static bool checkAssemblyValid(List<AssemblyInstance> containsUnsupportedElement, List<AssemblyInstance> nonWallOrSlab, List<AssemblyInstance> noLayerMaterials, List<AssemblyInstance> invalidEdgeType, List<AssemblyInstance> noProdNo, AssemblyInstance assemblyCandidate)
        {
          
            Document doc = assemblyCandidate.Document;

            // Any WallSweep member rejects the assembly before the other checks run.
            foreach (ElementId id in assemblyCandidate.GetMemberIds())
            {
                if (doc.GetElement(id) is WallSweep)
                {
                    containsUnsupportedElement.Add(assemblyCandidate);
                    return false;
                }
            }

            Element structuralFramingElement = assemblyCandidate.GetStructuralFramingElement();

            // Without a structural framing member, the first member is used. First throws on an
            // assembly with no members.
            if (structuralFramingElement == null)
            {
                ICollection<ElementId> memberIds = assemblyCandidate.GetMemberIds();
                structuralFramingElement = doc.GetElement(memberIds.First());
            }
            Element hostElement = structuralFramingElement;
            // A Part is followed back through its first source element until a non-Part is
            // reached. For example, a part cut from another part climbs two levels to the wall or
            // floor it came from.
            if (structuralFramingElement is Part)
            {
                while (hostElement is Part)
                {
                    //Get the parts Source Element as a LinkElementId
                    ElementId targetId = ((hostElement as Part).GetSourceElementIds().First()).HostElementId;

                    //Assign the part to the parent
                    hostElement = doc.GetElement(targetId);
                }
            }

            Element elementType = doc.GetElement(hostElement.GetTypeId());

            string consProd = hostElement.GetParameterAsString("CONSTRUCTION_PRODUCT");

            if (!hostElement.IsValidCategoryForGenCAM())
            {
                nonWallOrSlab.Add(assemblyCandidate);
                return false;
            }

            // Edges and materials are read from the member element itself, which may be a Part,
            // while the category and layer checks use the host.
            List<Solid> solids = structuralFramingElement.GetInstanceSolids();
            foreach (Solid solid in solids)
            {
                ElementId materialId = null;
                foreach (Face f in solid.Faces)
                {
                    foreach (EdgeArray edgeA in f.EdgeLoops)
                    {
                        foreach (Edge edge in edgeA)
                        {
                            Curve c = edge.AsCurve();
                            // Only straight and circular-arc edges are accepted, so a spline or
                            // ellipse edge anywhere in any solid rejects the assembly.
                            if (!(c is Line || c is Arc))
                            {
                                invalidEdgeType.Add(assemblyCandidate);
                                return false;
                            }
                        }
                    }
                }

                // Each solid's material is taken from its first face only, and that material must
                // have a structural asset.
                materialId = solid.Faces.get_Item(0).MaterialElementId;




                Material mat = doc.GetElement(materialId) as Material;
                if (mat == null || mat.StructuralAssetId == ElementId.InvalidElementId)
                {
                    noLayerMaterials.Add(assemblyCandidate);
                    return false;
                }
            }

            // Only Wall and Floor hosts provide a compound structure, so the layer check is
            // skipped for other hosts.
            CompoundStructure compoundStructure = null;
            if (hostElement is Wall)
            {
                compoundStructure = (hostElement as Wall).WallType.GetCompoundStructure();
            }
            else if (hostElement is Floor)
            {
                compoundStructure = (hostElement as Floor).FloorType.GetCompoundStructure();
            }

            if (compoundStructure != null)
            {
                foreach (var layer in compoundStructure.GetLayers())
                {
                    // A layer without a material has the id -1, and that rejects the assembly.
                    if (layer.MaterialId.ToString().Equals("-1"))
                    {
                        noLayerMaterials.Add(assemblyCandidate);
                        return false;
                    }
                }
            }

            // A missing or empty ProdNo adds the assembly to noProdNo, but execution still reaches
            // return true, so the assembly counts as valid.
            string Prodno = "";
            Parameter prodNoData = assemblyCandidate.LookupParameter("ProdNo");
            if (prodNoData != null)
            {
                Prodno = prodNoData.AsString();

                if (Prodno == "" || Prodno == null)
                {
                    noProdNo.Add(assemblyCandidate);
                }
            }
            else
            {
                noProdNo.Add(assemblyCandidate);
            }


          


            return true;
        }

        public static bool isSlabZPrismatic(AssemblyInstance assembly)
        {
           
            Element element = assembly.GetStructuralFramingElement();
            Document doc = assembly.Document;
            if (element == null)
            {
                ICollection<ElementId> memberIds = assembly.GetMemberIds();
                element = doc.GetElement(memberIds.First());

                // This SlabEdge check runs only when no structural framing element was found.
                foreach (ElementId id in memberIds)
                {
                    if (doc.GetElement(id) is SlabEdge)
                    {
                        return false;
                    }
                }
            }

            // The transform's BasisZ is the axis that every later face test compares against.
            Transform transform = assembly.GetAssemblyTransform(element);

            return isRevitSlabZPrismatic(assembly, element, transform);
        }

        public static bool isRevitSlabZPrismatic(AssemblyInstance assembly, Element element, Transform transform)
        {
           
            Document doc = assembly.Document;
            List<Solid> solids = element.GetInstanceSolids();

            foreach (Solid solid in solids)
            {
                FaceArray faceArray = solid.Faces;
                // depth holds the area of the first face whose normal at UV (0,0) is parallel to
                // BasisZ. For example, top and bottom faces of 2.0 each pass, but 2.0 and 1.5
                // return false.
                double depth = -1;
                foreach (Face rawFace in faceArray)
                {

                   
                    if ((rawFace.ComputeNormal(new UV()).IsParallel(transform.BasisZ) == true))
                    {
                        if (depth.IsEqual(-1))
                        {
                            depth = rawFace.Area;
                        }
                        else if (!depth.IsEqual(rawFace.Area))
                        {
                            return false;
                        }
                    }
                }
                // Exactly two planar faces parallel to Z are required per solid, so a stepped slab
                // with four horizontal faces fails even if every face passes ifFaceValid.
                int faceCounter = 0;
                foreach (Face f in faceArray)
                {
                    if (!ifFaceValid(f, transform))
                    {
                        return false;
                    }

                    if (f is PlanarFace && (f as PlanarFace).FaceNormal.IsParallel(transform.BasisZ))
                    {
                        faceCounter++;
                    }
                }
                if (faceCounter != 2)
                {
                    return false;
                }
            }
          
            return true;
        }

        static bool ifFaceValid(Face f, Transform transform)
        {
            // Planar faces must be exactly parallel or perpendicular to BasisZ. Non-planar faces
            // are checked edge by edge instead.
            PlanarFace face = f as PlanarFace;

            if (face != null)
            {
                if (face.FaceNormal.IsParallel(transform.BasisZ) == false && face.FaceNormal.IsPerpendicular(transform.BasisZ) == false)
                {
                    return false;
                }
               
            }
            else
            {
                foreach (EdgeArray edgeA in f.EdgeLoops)
                {
                    foreach (Edge edge in edgeA)
                    {
                        IList<XYZ> tessellatingEdgePoints = edge.Tessellate();
                        // a runs from the first tessellated point to the last, and b from the
                        // first to the point at index Count/2 (index 2 of 5 points). An edge fails
                        // only when both a and b are neither perpendicular nor parallel to Z.
                        XYZ a = tessellatingEdgePoints.FirstOrDefault() - tessellatingEdgePoints.LastOrDefault();
                        XYZ b = tessellatingEdgePoints.FirstOrDefault() - tessellatingEdgePoints[tessellatingEdgePoints.Count / 2];

                        if ((a.IsPerpendicular(transform.BasisZ) == false && a.IsParallel(transform.BasisZ) == false) && (b.IsPerpendicular(transform.BasisZ) == false && b.IsParallel(transform.BasisZ) == false))
                        {
                            return false;
                        }
                    }
                }
            }
            return true;
        }
    }
}
