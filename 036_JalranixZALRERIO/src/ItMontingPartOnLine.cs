/*
 * Places mounting-part family instances where model lines meet Part edges, then adds them to the
 * assemblies of the hit parts. After init supplies the document and lines, Create casts rays from
 * both ends of each straight line inside a transaction that is rolled back, and turns valid edge
 * hits into IntersectionData. It then places one instance per hit and queues each one in
 * addToAssemblyList. A later transaction adds the queued instances to the hit element's assembly
 * and records the changed assemblies in m_assemblyUpdater. Those records decide whether position
 * numbers are created.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using RalraNia;
using Autodesk.Revit.DB;
using Jalranix.ZALRERIO.Geometry;

namespace Jalranix.ZALRERIO
{
    public class ItMontingPartOnLine
    {
        public enum Result
        {
            ResultNone,
            ResultSuccess,
            ResultCancelled,
            ResultFamilyLoadError,
            ResultNoIntersections,
            ResultFamilyFileNotFoundError,

            // Names the placing command uses for the values above.
            Ok = ResultSuccess,
            Cancelled = ResultCancelled,
            MountingPartNotFound = ResultFamilyFileNotFoundError,
            NoPartsSelected = ResultNoIntersections
        }

        protected Document m_doc;
        protected IEnumerable<ModelLine> m_lines;
        private const string strTempTransaction = "tempTransaction";
        private const string strIntendedRollBack = "intended Rollback";
        protected ProductType m_productType;
        protected bool m_bugfixForFirstCreate;
        private AssembliesContainer m_assemblyUpdater;

        /// <summary>
        /// Runs three separate transactions: placement, assembly membership, then position numbers.
        /// A failure while placing rolls back every instance and ends here with a failure, so the
        /// later steps do not run.
        /// </summary>
        public virtual Result Create(FamilySymbol symbol)
        {
            // init must have run first, because the hit search reads m_doc and m_lines.
            var data = getIntersectionDataList();

            if (data.none())
            {
                return Result.ResultNoIntersections;
            }

            using (var trans = ItTransactionManager.Instance.start(m_doc, Localisation.Localise("transactionNameCreateMountingParts")))
            {
                try
                {
                    foreach (var intersectionData in data)
                    {
                        // Any exception from a placement is reported as ResultFamilyLoadError,
                        // whatever its cause.
                        createInstance(intersectionData, symbol, m_bugfixForFirstCreate);
                    }

                    trans.commit();
                }
                catch (Exception e)
                {
                    trans.rollback(e.Message);
                    return Result.ResultFamilyLoadError;
                }
            }

            // Assembly membership runs in its own transaction after all instances are committed;
            // the container is created first, and the assembly step fills it with the assemblies
            // it changes.
            m_assemblyUpdater = new AssembliesContainer(m_doc);
            using (var trans =
              ItTransactionManager.Instance.start(m_doc, Localisation.Localise("transactionNameCreateMountingParts")))
            {
                addMountingPartsToAssembly();
                trans.commit();
            }

            // Position numbers are created only when the assembly step changed at least one
            // assembly; otherwise success is returned without a third transaction.
            if (!m_assemblyUpdater.AssembliesToUpdate.Any())
            {
                return Result.ResultSuccess;
            }
            using (var trans = ItTransactionManager.Instance.start(m_doc, Localisation.Localise("transactionNameCreateMountingParts")))
            {
                ItPosNrCreator posNrCreator = new ItPosNrCreator(m_doc, m_productType.elementType());
                posNrCreator.createPosNumbers(m_assemblyUpdater.AssembliesToUpdate);
                trans.commit();
            }
            return Result.ResultSuccess;
        }

        protected virtual IList<IntersectionData> getIntersectionDataList()
        {
            var intersectionDataList = new List<IntersectionData>();
            // Everything done inside this transaction, including the 3D view visibility changes
            // needed for ray casting, is discarded by the rollback below; only the collected hit
            // data survives in the returned list.
            using (var ttt = ItTransactionManager.Instance.start(m_doc, strTempTransaction))
            {
                foreach (var modelLine in m_lines)
                {
                    // Model lines whose geometry is not a straight Line are skipped.
                    var line = modelLine.GeometryCurve as Line;
                    if (line == null)
                    {
                        continue;
                    }
                    // The sketch plane normal is passed on to pick which face of a hit edge is
                    // used.
                    var normal = (modelLine).SketchPlane.GetPlane().Normal.asVector();
                    var startPoint = line.GetEndPoint(0);
                    var endPoint = line.GetEndPoint(1);
                    // Rays run from each end toward the other, and length limits hits to the
                    // segment, so an edge is looked for from both sides.
                    var direction0 = (endPoint - startPoint).Normalize();
                    var direction1 = (startPoint - endPoint).Normalize();
                    var length = Math.Abs((endPoint - startPoint).GetLength());
                    var view3D = m_doc.find3DView(true);
                    // Parts are shown and lines unhidden because ReferenceIntersector only finds
                    // elements visible in its view.
                    view3D.setPartsVisible(CategoryExtensions.getCategory(BuiltInCategory.OST_Parts, m_doc), true);
                    view3D.SetCategoryHidden(CategoryExtensions.getCategory(BuiltInCategory.OST_Lines, m_doc).Id, false);
                    ReferenceIntersector intersector = new ReferenceIntersector(view3D);

                    var intersectionData0 = getIntersectionDatas(intersector, startPoint, direction0, length, normal);
                    var intersectionData1 = getIntersectionDatas(intersector, endPoint, direction1, length, normal);

                    intersectionDataList.AddRange(intersectionData0);
                    intersectionDataList.AddRange(intersectionData1);
                }

                ttt.rollback(strIntendedRollBack);
            }
            return intersectionDataList;
        }

        public virtual void init(Document document, IEnumerable<ModelLine> lines)
        {
            m_doc = document;
            m_lines = lines;

        }

        protected IEnumerable<IntersectionData> getIntersectionDatas(ReferenceIntersector intersector, XYZ startpoint, XYZ direction, double length, ItGeVector3d normal)
        {
            IList<ReferenceWithContext> intersections = intersector.Find(startpoint, direction);

            // Hits at zero proximity, which lie at the ray origin itself, are dropped.
            var intersectionData = intersections.Where(ctx => (ctx.Proximity > 0.0));
            var references = intersectionData.Select(ctx => ctx.GetReference());

            var validRefs = references.Where(r => isReferenceValid(length, startpoint, r));

            var ret = getIntersections(validRefs, direction, normal);
            return ret;
        }

        protected bool isReferenceValid(double length, XYZ startpoint, Reference reference)
        {
            // A reference counts only if it is a linear (edge) reference of a Part and its hit
            // point lies no farther from the start than the line length; for a 3-unit line, a hit
            // 3.5 units away is rejected.
            return reference.ElementReferenceType == ElementReferenceType.REFERENCE_TYPE_LINEAR && m_doc.GetElement(reference.ElementId) is Part
                   && Math.Abs((reference.GlobalPoint - startpoint).GetLength()) <= length;

        }

        protected IEnumerable<IntersectionData> getIntersections(IEnumerable<Reference> references, XYZ direction, ItGeVector3d normal)
        {
            // Each reference is resolved to its element and edge, and the edge to a face picked
            // using the sketch normal. A hit is kept only if a point 0.01 units further along the
            // ray still projects onto that face, that is, if the face lies ahead of the hit; for a
            // ray along +X hitting at x=5, the test point is x=5.01.
            IEnumerable<IntersectionData> iSolidResult =
              references.Select(reference => new { reference, element = m_doc.GetElement(reference) })
                .Select(a => new { a, globalPoint = a.reference.GlobalPoint })
                .Select(a1 => new { a1, edge = a1.a.element.GetGeometryObjectFromReference(a1.a.reference) as Edge })
                .Select(a2 => new { a2, face = a2.edge.getFace(normal) })
                .Select(a3 => new { a3, testPoint = a3.a2.a1.globalPoint + direction * 0.01 })
                .Select(a4 => new { a4, isRightDirection = a4.a3.face.Project(a4.testPoint) != null })
                .Where(a5 => a5.isRightDirection)
                .Select(a6 => new IntersectionData(a6.a4.a3.a2.a1.globalPoint, a6.a4.a3.face, direction, a6.a4.a3.a2.a1.a.element));

            // ToList runs the chain once, so each IntersectionData is built a single time rather
            // than on every enumeration.
            return iSolidResult.ToList();
        }

        protected void createInstance(IntersectionData data, FamilySymbol symbol, bool firstOne)
        {
            // Regenerating first brings the model up to date with instances placed earlier in the
            // same transaction before the face is used.
            m_doc.Regenerate();
            var origin = data.point;
            var updir = data.direction;
            var itFace = data.face;
            var face = itFace.FaceForRevitFunctions;
            var instance =
                m_doc.createNewFamilyInstance(face, origin, updir, symbol);
            // The instance is only queued here; it joins an assembly in the separate transaction
            // that Create opens after placement commits.
            addMountingPartsToAssemblyList(data, instance);
            // The Part that owns the face reference is passed on to set the new instance's shell
            // type.
            var element = m_doc.GetElement(face.Reference) as Part;
            instance.setShellType(element);
            instance.setMountingPartSide();
        }

        private void addMountingPartsToAssemblyList(IntersectionData data, FamilyInstance inst)
        {
            addToAssemblyList.Add(Tuple.Create(data, inst.Id));
        }

        private void addMountingPartsToAssembly()
        {
            foreach (var addToAssemblyTuple in addToAssemblyList)
            {
                IntersectionData data = addToAssemblyTuple.Item1;
                ElementId newInstanceId = addToAssemblyTuple.Item2;
                var element = data.element;
                // Hits on elements outside any assembly are skipped, and their instances stay
                // unassigned.
                var assemblyInstanceId = element.AssemblyInstanceId;
                if (assemblyInstanceId.isValid())
                {
                    var assembly = element.Document.GetElement(assemblyInstanceId) as AssemblyInstance;
                    if (assembly == null)
                    {
                        return;
                    }
                    assembly.AddMemberIds(new Collection<ElementId> { newInstanceId });

                    // Recording the assembly lets Create decide whether position numbers must be
                    // generated.
                    m_assemblyUpdater.addAssembly(assembly);
                }
            }
        }

        /// <summary>
        /// Pairs each hit with the id of the instance placed for it; createInstance fills it and
        /// addMountingPartsToAssembly reads it.
        /// </summary>
        private List<Tuple<IntersectionData, ElementId>> addToAssemblyList = new List<Tuple<IntersectionData, ElementId>>();
    }
}
