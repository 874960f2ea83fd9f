/*
 * Creates Revit rebars in a host from geometry curves or points, tags each one with owner data,
 * and keeps the created rebars in one static list. createEdgeLineRebar and CreateLinesFromCurves
 * check 2D curves, transform them with a matrix and reduce each to a straight line between its end
 * points. SketchIndividualRebar and SketchFreeFormRebar make the rebar, clear its unobscured flag
 * in non-template views, save an ItReinforcement record on it and add it to the shared list. A
 * later call to setLengthParameters copies each listed rebar's length into a shared parameter and
 * empties the list; resetCreatedRebars empties it without writing. getBarType finds, creates and
 * caches bar types by diameter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Jalranix.ZALRERIO.Exceptions;
using RalraNia;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Jalranix.ZALRERIO.Reinforcement;

namespace Jalranix.ZALRERIO
{
    public class ItCreateIron : ItBase
    {
        /// <summary>
        /// Numeric format giving two decimals for the millimetre value in generated bar type names.
        /// </summary>
        private const string strFormat = "F2";
        private readonly Element m_owner;
        /// <summary>
        /// Shared parameter that setLengthParameters fills with each rebar's built-in element
        /// length.
        /// </summary>
        public static readonly Guid REBARLENGTHPARAM = new Guid("ef8482fe-c8a9-4c70-b3c1-89d24d196ad6");
        /// <summary>
        /// Static, so every instance adds to the same list; it only shrinks when
        /// setLengthParameters or resetCreatedRebars clears it.
        /// </summary>
        private static readonly List<Rebar> createdRebars = new List<Rebar>();
        private readonly ReinforcementType reinforcementType;
        /// <summary>
        /// Per-instance cache keyed by the diameter times 10000, truncated to int; see getBarType.
        /// </summary>
        private Dictionary<int, RebarBarType> barTypes = new Dictionary<int, RebarBarType>();

        /// <summary>
        /// A null owner makes the creation methods record the host as owner instead (m_owner ??
        /// host).
        /// </summary>
        public ItCreateIron(Element owner = null, ReinforcementType reinfType = ReinforcementType.NotDefined)
        {
            m_owner = owner;
            reinforcementType = reinfType;
        }

        /// <summary>
        /// Returns null for a null curve, a curve that fails checkValidity, or a curve without both
        /// end points. Only the transformed start and end are kept, so the result is always one
        /// straight segment.
        /// </summary>
        public static Rebar createEdgeLineRebar(RevitElement<Part> host, Jalranix.ZALRERIO.Geometry.ItGeCurve2d curve2d, Jalranix.ZALRERIO.Geometry.ItGeMatrix3d ecsToWcs, RebarBarType barType, Jalranix.ZALRERIO.Geometry.ItGeVector3d normal, AssemblyInstance assembly)
        {
            if (curve2d == null)
                return null;
            if (!checkValidity(curve2d))
                return null;
            bool bRebarOk = Get3dStartEndPoint(curve2d, ecsToWcs, out Jalranix.ZALRERIO.Geometry.ItGePoint3d start, out Jalranix.ZALRERIO.Geometry.ItGePoint3d end);
            if (!bRebarOk)
                return null;

            // The host is the owner in the saved record, and every rebar made here is tagged as
            // EdgeReinfWall.
            ItCreateIron Iron = new ItCreateIron(host, ReinforcementType.EdgeReinfWall);
            List<Curve> curves = new List<Curve>();
            Line line = Line.CreateBound(start, end);
            curves.Add(line);

            Rebar rebar = Iron.SketchIndividualRebar(host, barType, curves, normal);
            // The rebar joins the assembly only when both the assembly and the rebar exist.
            if (assembly is object && rebar is object)
                assembly.AddMemberIds(new List<ElementId> { rebar.Id });
            return rebar;
        }

        public static bool checkValidity(Jalranix.ZALRERIO.Geometry.ItGeCurve2d curve2d)
        {
            // Rejects a curve whose len fails the Lt check against RebarMinLength, and any type
            // other than circle or line.
            if (curve2d.len.Lt(ItConstants.RebarMinLength) || !isValidCurveType(curve2d.type()))
                return false;
            return true;
        }

        private static bool Get3dStartEndPoint(Jalranix.ZALRERIO.Geometry.ItGeCurve2d curve2d, Jalranix.ZALRERIO.Geometry.ItGeMatrix3d ecsToWcs, out Jalranix.ZALRERIO.Geometry.ItGePoint3d startPt, out Jalranix.ZALRERIO.Geometry.ItGePoint3d endPt)
        {
            startPt = null;
            endPt = null;
            if (curve2d == null)
                return false;
            Jalranix.ZALRERIO.Geometry.ItGeCurve3d curve3d = curve2d.copy3d() as Jalranix.ZALRERIO.Geometry.ItGeCurve3d;
            // The as-cast yields null when copy3d returns something that is not an ItGeCurve3d, so
            // this test also catches that case.
            if (curve3d.isNull())
                return false;
            curve3d.transformBy(ecsToWcs);
            bool bRebarOk = curve3d.hasStartPoint(out startPt);
            // The &= keeps a missing start point as a failure even when the end point is found.
            bRebarOk &= curve3d.hasEndPoint(out endPt);
            if (!bRebarOk)
                return false;
            return true;
        }

        /// <summary>
        /// The flag starts as whether the list has any items, so an empty input returns an empty
        /// list with false. The first curve that fails stops the loop and returns the lines built
        /// so far: with three curves where the second is too short, one line comes back with false.
        /// </summary>
        public static List<Curve> CreateLinesFromCurves(List<Jalranix.ZALRERIO.Geometry.ItGeCurve2d> curves2d, Jalranix.ZALRERIO.Geometry.ItGeMatrix3d ecs, out bool bCurvesAreValid)
        {
            List<Curve> res = new List<Curve>();
            bCurvesAreValid = curves2d.any();
            foreach (Jalranix.ZALRERIO.Geometry.ItGeCurve2d curve2d in curves2d)
            {
                bCurvesAreValid = checkValidity(curve2d);
                if (!bCurvesAreValid)
                    return res;

                bCurvesAreValid = Get3dStartEndPoint(curve2d, ecs, out Jalranix.ZALRERIO.Geometry.ItGePoint3d start, out Jalranix.ZALRERIO.Geometry.ItGePoint3d end);
                if (!bCurvesAreValid)
                    return res;

                Line line = Line.CreateBound(start, end);
                res.Add(line);
            }
            return res;
        }

        public static bool isValidCurveType(Jalranix.ZALRERIO.Geometry.EntityId crvType)
        {
            if (crvType == Jalranix.ZALRERIO.Geometry.EntityId.EntityCircle || crvType == Jalranix.ZALRERIO.Geometry.EntityId.EntityLine)
                return true;
            return false;
        }

        public Rebar createSingleIron(Part part, Jalranix.ZALRERIO.Geometry.ItGePoint3d ptStart, Jalranix.ZALRERIO.Geometry.ItGePoint3d ptEnd, Jalranix.ZALRERIO.Geometry.ItGeVector3d normal, RebarBarType barType)
        {
            return createSingleIron(part, barType, Jalranix.ZALRERIO.Geometry.XYZExtension.asXYZ(ptStart), Jalranix.ZALRERIO.Geometry.XYZExtension.asXYZ(ptEnd), Jalranix.ZALRERIO.Geometry.XYZExtension.asXYZ(normal));
        }

        public Rebar createSingleIron(Part part, RebarBarType barType, XYZ ptStart, XYZ ptEnd, XYZ normal)
        {
            Element owner = (m_owner ?? part);
            List<Curve> curves = new List<Curve>();
            Line line = Line.CreateBound(ptStart, ptEnd);
            curves.Add(line);
            Rebar rebar = null;
            // SketchIndividualRebar chooses the owner itself, falling back to part when no owner
            // was given to the constructor.
            rebar = SketchIndividualRebar(part, barType, curves, normal);
            return rebar;
        }

        /// <summary>
        /// Returns null for an empty curve list, for a validation result other than Success, or
        /// after an exception, which is reported as a ReinforcementFailed failure on the host.
        /// </summary>
        public Rebar SketchFreeFormRebar(Element host, RebarBarType barType, List<IList<Curve>> curves)
        {
            if (curves.none())
                return null;

            Element owner = (m_owner ?? host);
            Rebar res = null;
            try
            {
                RebarFreeFormCreationResult result = Rebar.CreateFreeForm(host.Document, barType, host, curves, RebarStyle.Standard);
                // Returning here skips visibility, data saving and tracking, which only happen for
                // a rebar that was created.
                if (result.Error != RebarFreeFormValidationResult.Success)
                    return null;
                res = result.Rebar;
            }
            catch (Exception e)
            {
                e.unused();
                ItFailures.PostFailure(ItFailures.ReinforcementFailed, host.Id);
            }

            if (res.isNotNull())
            {
                this.setVisible(res);
                SaveXDataInRebar(res, owner, host as Part);
                createdRebars.Add(res);
            }

            return res;
        }

        public Rebar SketchIndividualRebar(Element host, RebarBarType barType, List<Curve> curves, XYZ normal)
        {
            if (!curves.any())
                return null;

            Element owner = (m_owner ?? host);
            Rebar res = null;

            try
            {
                // Terminations are oriented left at the start and right at the end before the
                // rebar is made from the curves.
                BarTerminationsData data = new BarTerminationsData(host.Document)
                {
                    TerminationOrientationAtStart = RebarTerminationOrientation.Left,
                    TerminationOrientationAtEnd = RebarTerminationOrientation.Right
                };

                res = Rebar.CreateFromCurves(host.Document, RebarStyle.Standard, barType, host, normal, curves, data, true, true);
            }
            catch (Exception e)
            {
                e.unused();
                ItFailures.PostFailure(ItFailures.ReinforcementFailed, host.Id);
            }

            if (res is object)
            {
                RebarShapeDrivenAccessor srfa = null;
                // Without a shape-driven accessor the rebar comes back untouched: it gets no saved
                // record, is not tracked and so gets no length value.
                if (!res.GetShapeAccessor(out srfa))
                    return res;
                // Lays the rebar out as a single bar rather than a set.
                srfa.SetLayoutAsSingle();

                this.setVisible(res);
                SaveXDataInRebar(res, owner, (host as Part));
                createdRebars.Add(res);
            }
            return res;
        }

        /// <summary>
        /// Does nothing when rebar or owner is null. Both UniqueId and the numeric Id are stored
        /// because deleteReinforcement matches on either, and the shell type is set only when the
        /// host is a Part.
        /// </summary>
        private void SaveXDataInRebar(Rebar rebar, Element owner, Part shellType)
        {
            if (rebar.isNull() || owner.isNull())
                return;
            ItReinforcement reinforcement = new ItReinforcement();
            reinforcement.uniqueOwner = owner.UniqueId;
            reinforcement.owner = owner.Id.Value;
            reinforcement.reinforcementType = reinforcementType;
            rebar.save(reinforcement, ItBase.guid);
            if (shellType.isNotNull())
                ((Element)rebar).setShellType(shellType);
        }

        public void setVisible(Rebar rebar)
        {
            setVisible(rebar.Document, rebar);
        }

        /// <summary>
        /// Visits every View in the document, skipping templates, and clears the rebar's unobscured
        /// flag in each.
        /// </summary>
        public static void setVisible(Document doc, Rebar rebar)
        {
            FilteredElementCollector coll = new FilteredElementCollector(doc);
            coll.OfClass(typeof(View));
            foreach (Element element in coll)
            {
                if (element as View is View view && !view.IsTemplate)
                {
                    rebar.SetUnobscuredInView(view, false);
                }
            }
        }

        /// <summary>
        /// Lets rebars made outside this class receive the length value in setLengthParameters.
        /// </summary>
        public static void addToCreatedRebars(Rebar rebar)
        {
            createdRebars.Add(rebar);
        }

        /// <summary>
        /// Looks in the cache first, then in the document; when neither has a match it duplicates
        /// the type the document returned or creates a new one, named with a localised prefix plus
        /// the diameter in millimetres. A diameter of 0.03937 gives key 393, so diameters closer
        /// than 0.0001 can share an entry.
        /// </summary>
        public RebarBarType getBarType(Document doc, double dDiameter)
        {
            int id = (int) (dDiameter * 10000);
            RebarBarType? type = null;
            if (!barTypes.TryGetValue(id, out type))
            {
                bool bExist = doc.getRebarBarType(dDiameter, out type);
                if (!bExist)
                {
                    var barName = Localisation.Localise("HCS_RebarTypeName") + (dDiameter * ItConstants.FeetToMM).ToString(strFormat) + "mm";
                    if (type is object)
                        type = type.Duplicate(barName) as RebarBarType;
                    else
                    {
                        type = RebarBarType.Create(doc);
                        type.Name = barName;
                    }
                    try
                    {
                        BarTypeDiameterOptions opt = new BarTypeDiameterOptions();
                        opt.BarModelDiameter = dDiameter;
                        opt.BarNominalDiameter = dDiameter;                        
                        // Each bend diameter is twice the bar diameter but no more than 99; for
                        // 0.04 that is 0.08.
                        opt.StandardBendDiameter = (dDiameter * 2) < 99 ? (dDiameter * 2) : 99;
                        opt.StandardHookBendDiameter = (dDiameter * 2) < 99 ? (dDiameter * 2) : 99;
                        opt.StirrupTieBendDiameter = (dDiameter * 2) < 99 ? (dDiameter * 2) : 99;
                        type.SetBarTypeDiameters(opt);
                    }
                    catch
                    {
                        // When setting the diameters fails, the new type is deleted and null is
                        // returned; null is not cached, so a later call tries again.
                        doc.Delete(type.Id);
                        type = null;
                    }
                }

                // Types already present in the document are cached too, not only newly created
                // ones.
                if (type is object)
                    barTypes[id] = type;
            }
            return type;
        }

        /// <summary>
        /// Deletes every rebar in the host's document whose saved record matches the owner: by
        /// unique id when sOwnerUniqueId is given, otherwise by numeric id. Rebars with no record
        /// are skipped, and all matches go to one Delete call.
        /// </summary>
        public static void deleteReinforcement(Element host, long iOwnerId, string sOwnerUniqueId = null)
        {
            ElementClassFilter rebarFilter = new ElementClassFilter(typeof(Rebar));
            FilteredElementCollector rebarCollector = new FilteredElementCollector(host.Document);
            IEnumerable<Rebar> rebars = rebarCollector.WherePasses(rebarFilter).ToElements().OfType<Rebar>();

            List<ElementId> deleteIds = new List<ElementId>();
            foreach (Rebar rebar in rebars)
            {
                ItReinforcement reinf = rebar.load<ItReinforcement>(ItBase.guid);
                if (reinf is object)
                {
                    if ((sOwnerUniqueId is object && sOwnerUniqueId == reinf.uniqueOwner) || (sOwnerUniqueId is (null) && iOwnerId == reinf.owner))
                    {
                        deleteIds.Add(rebar.Id);
                    }
                }
            }

            if (deleteIds.Any())
                host.Document.Delete(deleteIds);
        }

        /// <summary>
        /// For each still-valid tracked rebar whose REBAR_ELEMENT_LENGTH has a value, copies that
        /// value into the REBARLENGTHPARAM parameter, binding it if needed. A read-only parameter
        /// counts as a type parameter and throws, which leaves the list uncleared.
        /// </summary>
        public static void setLengthParameters()
        {
            foreach (Rebar rebar in createdRebars.Where(r => r.isValid()))
            {
                Parameter rebarRealLengthParam = rebar.get_Parameter(BuiltInParameter.REBAR_ELEMENT_LENGTH);
                if (rebarRealLengthParam is object && rebarRealLengthParam.HasValue)
                {
                    Parameter technicalRebarLengthParam = ItParameter.getParameter(rebar, REBARLENGTHPARAM, bindIfNecessary: true);
                    if (technicalRebarLengthParam is object)
                    {
                        if (technicalRebarLengthParam.IsReadOnly)
                        {
                            throw new ItSharedParameterIsTypeInsteadOfInstanceParam(Localisation.Localise("errormessage_is_type_param", "rebarlengthparamname"));
                        }
                        technicalRebarLengthParam.Set(rebarRealLengthParam.AsDouble());
                    }
                }
            }
            createdRebars.Clear();
        }
        
        /// <summary>
        /// Drops the tracked rebars without writing any lengths.
        /// </summary>
        public static void resetCreatedRebars()
        {
            createdRebars.Clear();
        }
    }
}
