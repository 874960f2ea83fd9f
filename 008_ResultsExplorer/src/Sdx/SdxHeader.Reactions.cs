/*
 * Builds the result descriptions in an SdxHeader from Revit elements and results-builder
 * measurement descriptions. It covers envelope headers, reactions on bars, surfaces, boundary
 * conditions and foundations, and element coordinate systems. Measurement names and result types
 * become SdxData.EPhysical values through SdxData lookup tables, and envelope requests widen a
 * value into BOTTOM and TOP variants. The bar and surface reaction methods share one model item
 * kept in Element under key 0L and create it on first use, while SetHeaderElementsReactions makes
 * a new item per boundary-condition or foundation element. Each item entry goes through
 * SetModelItemResultInfo before it joins the item's Result, and SetElementLcsBar can later replace
 * an item's coordinate system from a Revit element.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ResultsBuilder;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace ResultsExplorer.Sdx
{
    public partial class SdxHeader : SdxMultiFormatItem
    {

        /// <summary>
        /// Registers in the header's Result one entry per envelope physical derived from the
        /// measurements. Each measurement becomes a base physical from its result type and name,
        /// and the switch widens that base into its BOTTOM and TOP pair. Returns false only for an
        /// empty list. Otherwise it returns true, even if no entry was added.
        /// </summary>
        protected bool SetHeaderResultsForEnvelope(IList<MeasurementDescription> measurements)
        {
            // An empty list is the only case reported as false, so a true result does not mean
            // that any entry was added to Result.
            if (measurements.Count == 0)
                return false;

            //
            // add the header result info
            //

            foreach (MeasurementDescription measurement in measurements)
            {
                // I_NULL remains for any result type other than Bar or SurfaceByNode. It matches
                // no case of the switch below, so such a measurement adds nothing.
                SdxData.EPhysical physical = SdxData.EPhysical.I_NULL;
                // Bar measurements are looked up in the bar table and surface-by-node measurements
                // in the surface table. Both tables yield the same enum, so one switch below
                // serves both.
                switch (measurement.ResultType)
                {
                    case MeasurementResultType.Bar:
                        // The name is indexed directly, with none of the key test the element
                        // methods below make first. A bar measurement handed to this method must
                        // therefore have its name in ResultBarToPhysical.
                        physical = SdxData.ResultBarToPhysical[measurement.Name];
                        break;

                    case MeasurementResultType.SurfaceByNode:
                        // Same rule for surface-by-node measurements: the name must be a key of
                        // ResultSurfaceToPhysical.
                        physical = SdxData.ResultSurfaceToPhysical[measurement.Name];
                        break;
                }

                // Receives the envelope pair for the base physical. For example, a bar measurement
                // mapped to I_EVT_FORCE_BAR_FX yields [I_EVT_FORCE_BAR_FX_BOTTOM,
                // I_EVT_FORCE_BAR_FX_TOP]. A base with no case here, I_NULL included, leaves the
                // list empty and the measurement is passed over.
                List<SdxData.EPhysical> physicals = new List<SdxData.EPhysical>() { };
                switch (physical)
                {

                    //
                    // forces
                    //
                    case SdxData.EPhysical.I_EVT_FORCE_BAR_FX:
                        // Every case adds BOTTOM before TOP, and that is the order in which new
                        // entries reach Result.
                        physicals.Add(SdxData.EPhysical.I_EVT_FORCE_BAR_FX_BOTTOM);
                        physicals.Add(SdxData.EPhysical.I_EVT_FORCE_BAR_FX_TOP);
                        break;

                    case SdxData.EPhysical.I_EVT_FORCE_BAR_FY:
                        physicals.Add(SdxData.EPhysical.I_EVT_FORCE_BAR_FY_BOTTOM);
                        physicals.Add(SdxData.EPhysical.I_EVT_FORCE_BAR_FY_TOP);
                        break;

                    case SdxData.EPhysical.I_EVT_FORCE_BAR_FZ:
                        physicals.Add(SdxData.EPhysical.I_EVT_FORCE_BAR_FZ_BOTTOM);
                        physicals.Add(SdxData.EPhysical.I_EVT_FORCE_BAR_FZ_TOP);
                        break;

                    case SdxData.EPhysical.I_EVT_FORCE_BAR_MX:
                        physicals.Add(SdxData.EPhysical.I_EVT_FORCE_BAR_MX_BOTTOM);
                        physicals.Add(SdxData.EPhysical.I_EVT_FORCE_BAR_MX_TOP);
                        break;

                    case SdxData.EPhysical.I_EVT_FORCE_BAR_MY:
                        physicals.Add(SdxData.EPhysical.I_EVT_FORCE_BAR_MY_BOTTOM);
                        physicals.Add(SdxData.EPhysical.I_EVT_FORCE_BAR_MY_TOP);
                        break;

                    case SdxData.EPhysical.I_EVT_FORCE_BAR_MZ:
                        physicals.Add(SdxData.EPhysical.I_EVT_FORCE_BAR_MZ_BOTTOM);
                        physicals.Add(SdxData.EPhysical.I_EVT_FORCE_BAR_MZ_TOP);
                        break;


                    //
                    // displacements
                    //

                    case SdxData.EPhysical.I_EVT_DISPLACEMENT_BAR_UX:
                        // Bar displacements follow the force pattern: the base itself is never
                        // stored, only its two envelope variants.
                        physicals.Add(SdxData.EPhysical.I_EVT_DISPLACEMENT_BAR_UX_BOTTOM);
                        physicals.Add(SdxData.EPhysical.I_EVT_DISPLACEMENT_BAR_UX_TOP);
                        break;


                    case SdxData.EPhysical.I_EVT_DISPLACEMENT_BAR_UY:
                        physicals.Add(SdxData.EPhysical.I_EVT_DISPLACEMENT_BAR_UY_BOTTOM);
                        physicals.Add(SdxData.EPhysical.I_EVT_DISPLACEMENT_BAR_UY_TOP);
                        break;

                    case SdxData.EPhysical.I_EVT_DISPLACEMENT_BAR_UZ:
                        physicals.Add(SdxData.EPhysical.I_EVT_DISPLACEMENT_BAR_UZ_BOTTOM);
                        physicals.Add(SdxData.EPhysical.I_EVT_DISPLACEMENT_BAR_UZ_TOP);
                        break;

                    //
                    // rotations
                    //
                    case SdxData.EPhysical.I_EVT_ROTATION_BAR_RX:
                        physicals.Add(SdxData.EPhysical.I_EVT_ROTATION_BAR_RX_BOTTOM);
                        physicals.Add(SdxData.EPhysical.I_EVT_ROTATION_BAR_RX_TOP);
                        break;

                    case SdxData.EPhysical.I_EVT_ROTATION_BAR_RY:
                        physicals.Add(SdxData.EPhysical.I_EVT_ROTATION_BAR_RY_BOTTOM);
                        physicals.Add(SdxData.EPhysical.I_EVT_ROTATION_BAR_RY_TOP);
                        break;

                    case SdxData.EPhysical.I_EVT_ROTATION_BAR_RZ:
                        physicals.Add(SdxData.EPhysical.I_EVT_ROTATION_BAR_RZ_BOTTOM);
                        physicals.Add(SdxData.EPhysical.I_EVT_ROTATION_BAR_RZ_TOP);
                        break;

                    //
                    // stresses
                    //
                    // Sigma max
                    //
                    case SdxData.EPhysical.I_EVT_STRESS_BAR_SMAX:
                        // Each stress base, including the variants with MY and MZ suffixes,
                        // expands to its own separate pair. Nothing combines the SMAX entries with
                        // one another.
                        physicals.Add(SdxData.EPhysical.I_EVT_STRESS_BAR_SMAX_BOTTOM);
                        physicals.Add(SdxData.EPhysical.I_EVT_STRESS_BAR_SMAX_TOP);
                        break;

                    case SdxData.EPhysical.I_EVT_STRESS_BAR_SMAX_MY:
                        physicals.Add(SdxData.EPhysical.I_EVT_STRESS_BAR_SMAX_MY_BOTTOM);
                        physicals.Add(SdxData.EPhysical.I_EVT_STRESS_BAR_SMAX_MY_TOP);
                        break;

                    case SdxData.EPhysical.I_EVT_STRESS_BAR_SMAX_MZ:
                        physicals.Add(SdxData.EPhysical.I_EVT_STRESS_BAR_SMAX_MZ_BOTTOM);
                        physicals.Add(SdxData.EPhysical.I_EVT_STRESS_BAR_SMAX_MZ_TOP);
                        break;

                    //
                    // Sigma min
                    //
                    case SdxData.EPhysical.I_EVT_STRESS_BAR_SMIN:
                        physicals.Add(SdxData.EPhysical.I_EVT_STRESS_BAR_SMIN_BOTTOM);
                        physicals.Add(SdxData.EPhysical.I_EVT_STRESS_BAR_SMIN_TOP);
                        break;

                    case SdxData.EPhysical.I_EVT_STRESS_BAR_SMIN_MY:
                        physicals.Add(SdxData.EPhysical.I_EVT_STRESS_BAR_SMIN_MY_BOTTOM);
                        physicals.Add(SdxData.EPhysical.I_EVT_STRESS_BAR_SMIN_MY_TOP);
                        break;

                    case SdxData.EPhysical.I_EVT_STRESS_BAR_SMIN_MZ:
                        physicals.Add(SdxData.EPhysical.I_EVT_STRESS_BAR_SMIN_MZ_BOTTOM);
                        physicals.Add(SdxData.EPhysical.I_EVT_STRESS_BAR_SMIN_MZ_TOP);
                        break;

                    //
                    // Sigma x
                    //
                    case SdxData.EPhysical.I_EVT_STRESS_BAR_SFX:
                        // Only the x component of the bar stress has a case here. Any other bar
                        // stress base that the table might return falls through to an empty list.
                        physicals.Add(SdxData.EPhysical.I_EVT_STRESS_BAR_SFX_BOTTOM);
                        physicals.Add(SdxData.EPhysical.I_EVT_STRESS_BAR_SFX_TOP);
                        break;

                    //
                    // shear stress
                    //

                    case SdxData.EPhysical.I_EVT_STRESS_BAR_SHEAR_Y:
                        physicals.Add(SdxData.EPhysical.I_EVT_STRESS_BAR_SHEAR_Y_BOTTOM);
                        physicals.Add(SdxData.EPhysical.I_EVT_STRESS_BAR_SHEAR_Y_TOP);
                        break;

                    case SdxData.EPhysical.I_EVT_STRESS_BAR_SHEAR_Z:
                        physicals.Add(SdxData.EPhysical.I_EVT_STRESS_BAR_SHEAR_Z_BOTTOM);
                        physicals.Add(SdxData.EPhysical.I_EVT_STRESS_BAR_SHEAR_Z_TOP);
                        break;

                    //
                    // FRT surface results
                    //

                    //
                    // membrane force
                    //
                    case SdxData.EPhysical.I_FRT_DETAILED_NXX:
                        // Surface bases arrive here through ResultSurfaceToPhysical, under the FRT
                        // family of physicals, and expand the same way as bar bases.
                        physicals.Add(SdxData.EPhysical.I_FRT_DETAILED_NXX_BOTTOM);
                        physicals.Add(SdxData.EPhysical.I_FRT_DETAILED_NXX_TOP);
                        break;

                    case SdxData.EPhysical.I_FRT_DETAILED_NYY:
                        physicals.Add(SdxData.EPhysical.I_FRT_DETAILED_NYY_BOTTOM);
                        physicals.Add(SdxData.EPhysical.I_FRT_DETAILED_NYY_TOP);
                        break;

                    case SdxData.EPhysical.I_FRT_DETAILED_NXY:
                        physicals.Add(SdxData.EPhysical.I_FRT_DETAILED_NXY_BOTTOM);
                        physicals.Add(SdxData.EPhysical.I_FRT_DETAILED_NXY_TOP);
                        break;

                    //
                    // membrane moment
                    //

                    case SdxData.EPhysical.I_FRT_DETAILED_MXX:
                        physicals.Add(SdxData.EPhysical.I_FRT_DETAILED_MXX_BOTTOM);
                        physicals.Add(SdxData.EPhysical.I_FRT_DETAILED_MXX_TOP);
                        break;

                    case SdxData.EPhysical.I_FRT_DETAILED_MYY:
                        physicals.Add(SdxData.EPhysical.I_FRT_DETAILED_MYY_BOTTOM);
                        physicals.Add(SdxData.EPhysical.I_FRT_DETAILED_MYY_TOP);
                        break;

                    case SdxData.EPhysical.I_FRT_DETAILED_MXY:
                        physicals.Add(SdxData.EPhysical.I_FRT_DETAILED_MXY_BOTTOM);
                        physicals.Add(SdxData.EPhysical.I_FRT_DETAILED_MXY_TOP);
                        break;

                    //
                    // transversal force
                    //
                    case SdxData.EPhysical.I_FRT_DETAILED_QXX:
                        // Transversal force has only the XX and YY components. Other shear-type
                        // bases match no case.
                        physicals.Add(SdxData.EPhysical.I_FRT_DETAILED_QXX_BOTTOM);
                        physicals.Add(SdxData.EPhysical.I_FRT_DETAILED_QXX_TOP);
                        break;

                    case SdxData.EPhysical.I_FRT_DETAILED_QYY:
                        physicals.Add(SdxData.EPhysical.I_FRT_DETAILED_QYY_BOTTOM);
                        physicals.Add(SdxData.EPhysical.I_FRT_DETAILED_QYY_TOP);
                        break;

                    //
                    // stress
                    //
                    case SdxData.EPhysical.I_FRT_DETAILED_SXX:
                        physicals.Add(SdxData.EPhysical.I_FRT_DETAILED_SXX_BOTTOM);
                        physicals.Add(SdxData.EPhysical.I_FRT_DETAILED_SXX_TOP);
                        break;

                    case SdxData.EPhysical.I_FRT_DETAILED_SYY:
                        physicals.Add(SdxData.EPhysical.I_FRT_DETAILED_SYY_BOTTOM);
                        physicals.Add(SdxData.EPhysical.I_FRT_DETAILED_SYY_TOP);
                        break;

                    case SdxData.EPhysical.I_FRT_DETAILED_SXY:
                        physicals.Add(SdxData.EPhysical.I_FRT_DETAILED_SXY_BOTTOM);
                        physicals.Add(SdxData.EPhysical.I_FRT_DETAILED_SXY_TOP);
                        break;

                    //
                    // shear stress
                    //

                    case SdxData.EPhysical.I_FRT_DETAILED_TXX:
                        physicals.Add(SdxData.EPhysical.I_FRT_DETAILED_TXX_BOTTOM);
                        physicals.Add(SdxData.EPhysical.I_FRT_DETAILED_TXX_TOP);
                        break;

                    case SdxData.EPhysical.I_FRT_DETAILED_TYY:
                        physicals.Add(SdxData.EPhysical.I_FRT_DETAILED_TYY_BOTTOM);
                        physicals.Add(SdxData.EPhysical.I_FRT_DETAILED_TYY_TOP);
                        break;

                    //
                    // displacements
                    //

                    case SdxData.EPhysical.I_FRT_DISPLACEMENT_NODE_UX:
                        // Surface node displacements keep the FRT prefix and the same BOTTOM/TOP
                        // pairing as the bar displacements above.
                        physicals.Add(SdxData.EPhysical.I_FRT_DISPLACEMENT_NODE_UX_BOTTOM);
                        physicals.Add(SdxData.EPhysical.I_FRT_DISPLACEMENT_NODE_UX_TOP);
                        break;

                    case SdxData.EPhysical.I_FRT_DISPLACEMENT_NODE_UY:
                        physicals.Add(SdxData.EPhysical.I_FRT_DISPLACEMENT_NODE_UY_BOTTOM);
                        physicals.Add(SdxData.EPhysical.I_FRT_DISPLACEMENT_NODE_UY_TOP);
                        break;

                    case SdxData.EPhysical.I_FRT_DISPLACEMENT_NODE_UZ:
                        physicals.Add(SdxData.EPhysical.I_FRT_DISPLACEMENT_NODE_UZ_BOTTOM);
                        physicals.Add(SdxData.EPhysical.I_FRT_DISPLACEMENT_NODE_UZ_TOP);
                        break;
                }

                // Physicals already present in Result are skipped. A second measurement that maps
                // to the same base, or a repeated call, leaves the existing entries untouched and
                // adds no second copy.
                foreach (SdxData.EPhysical physical_bis in physicals)
                {

                    int physical_int = (int)physical_bis;
                    // The presence test uses the enum's integer value, which is the same value
                    // later stored in IdPhysical.
                    if (!Result.Keys.Contains(physical_int))
                    {
                        // The info is created against Result but only becomes part of it through
                        // the Add below.
                        SdxResultInfo resultInfo = SdxResultInfo.Create(Result);
                        resultInfo.Physical = physical_bis;
                        resultInfo.IdPhysical = (int)resultInfo.Physical;
                        // HasEnvelope and the measure type are evaluated for the expanded
                        // physical, for example FX_TOP, not for the base FX.
                        resultInfo.HasEnvelope = HasEnvelope(resultInfo.Physical);
                        // PhysicalMeasure is indexed directly, so every BOTTOM and TOP physical
                        // listed in the switch needs an entry there.
                        resultInfo.MeasureType = (int)SdxData.PhysicalMeasure[resultInfo.Physical];

                        Result.Add(resultInfo);
                    }
                }
            }
            // True whenever the list was non-empty, however many entries were actually added.
            return true;
        }

        /// <summary>
        /// Adds vector result entries for bar results to the shared model item under key 0L in
        /// Element. That item gathers results for all elements together, not one item per element.
        /// The element list only decides whether any bar-like element is present. The entries come
        /// from the measurements whose names are keys of ResultBarToPhysical.
        /// </summary>
        protected bool SetHeaderElementsReactionsBars(ICollection<ElementId> elements, Document revitDoc, List<MeasurementDescription> measurements)
        {
            // we keep at root all result for elements, and a model item for all boundary conditions.


            foreach (ElementId id in elements)
            {

                // Ids that no longer resolve to an element are skipped rather than treated as a
                // failure.
                Element elem = revitDoc.GetElement(id);
                if (elem == null)
                {
                    continue;
                }

                // The category id value is compared against BuiltInCategory members. An element
                // whose category matches none of the tests below is passed over.
                BuiltInCategory builtIn_cat = (BuiltInCategory)elem.Category.Id.Value;

                //
                // bars or columns
                //

                if (builtIn_cat == BuiltInCategory.OST_AnalyticalMember ||
                    builtIn_cat == BuiltInCategory.OST_StructuralColumns ||
                    builtIn_cat == BuiltInCategory.OST_StructuralFraming ||
                    builtIn_cat == BuiltInCategory.OST_ColumnAnalytical ||
                    builtIn_cat == BuiltInCategory.OST_BraceAnalytical ||
                    builtIn_cat == BuiltInCategory.OST_BeamAnalytical)
                {
                    // Reuses the shared item under key 0L when it exists, for example one already
                    // filled by SetHeaderElementsReactionsSurfaces. Results from both methods then
                    // accumulate on a single item.
                    SdxModelItem modelItem = null;
                    if (Element.Keys.Contains(0L))
                    {
                        modelItem = Element[0L];
                    }
                    else
                    {
                        // A newly made shared item gets IdRevit 0, matching its key, and the
                        // global coordinate system.
                        modelItem = SdxModelItem.Create(this);
                        modelItem.IdRevit = 0l;
                        modelItem.Lcs = SdxLcs.Global(modelItem);
                    }

                    // Read before the item is added to Element, so it is true exactly when the
                    // else branch above created the item.
                    bool isNewItem = !Element.Keys.Contains(0L);
                    foreach (MeasurementDescription measurement in measurements)
                    {
                        // Names absent from ResultBarToPhysical are skipped here.
                        // SetHeaderResultsForEnvelope, by contrast, indexes the same table without
                        // this test.
                        if (SdxData.ResultBarToPhysical.Keys.Contains(measurement.Name))
                        {
                            SdxResultItemInfo resultItemInfo = SdxResultItemInfo.Create(modelItem);
                            SdxData.EPhysical physical = SdxData.ResultBarToPhysical[measurement.Name];
                            resultItemInfo.Physical = physical;
                            resultItemInfo.IdPhysical = (int)physical;
                            // Every reaction entry built in this file is displayed as a vector.
                            resultItemInfo.DisplayType = SdxData.EDisplaType.VECTOR;
                            resultItemInfo.PhysicalName = SdxData.PhysicaName[physical];

                            // Called before the entry joins modelItem.Result. Every call in this
                            // file passes false as the third argument.
                            SetModelItemResultInfo(modelItem, resultItemInfo, false);


                            modelItem.Result.Add(resultItemInfo);
                        }
                    }

                    // Only a freshly created item is added, because an existing one is already
                    // held by Element.
                    if (isNewItem)
                        Element.Add(modelItem);
                    // Leaves the element loop after the first bar-like element. The measurements
                    // are therefore added once per call, however many bar elements are listed, and
                    // not at all when none matches.
                    break;

                }
            }
            // Returns true in every case, including an empty element list or one with no bar-like
            // element.
            return true;
        }

        /// <summary>
        /// Surface counterpart of SetHeaderElementsReactionsBars. It fills the same shared 0L item
        /// from ResultSurfaceToPhysical once the first panel, floor, wall or foundation element is
        /// found. packageType matters only for one substitution of the vertical reaction.
        /// </summary>
        protected bool SetHeaderElementsReactionsSurfaces(ResultsPackageTypes packageType, ICollection<ElementId> elements, Document revitDoc, List<MeasurementDescription> measurements)
        {
            // we keep at root all result for elements, and a model item for all boundary conditions.

            foreach (ElementId id in elements)
            {

                // As in the bar method, unresolved ids are skipped.
                Element elem = revitDoc.GetElement(id);
                if (elem == null)
                {
                    continue;
                }

                BuiltInCategory builtIn_cat = (BuiltInCategory)elem.Category.Id.Value;


                //
                // panels, floors, walls or foundations
                //

                if (builtIn_cat == BuiltInCategory.OST_AnalyticalPanel ||
                    builtIn_cat == BuiltInCategory.OST_Floors ||
                    builtIn_cat == BuiltInCategory.OST_Walls ||
                    builtIn_cat == BuiltInCategory.OST_StructuralFoundation)
                {
                    // Same get-or-create on key 0L as the bar method, so bar and surface entries
                    // end up on one item whichever method runs first.
                    SdxModelItem modelItem = null;
                    if (Element.Keys.Contains(0L))
                    {
                        modelItem = Element[0L];
                    }
                    else
                    {
                        modelItem = SdxModelItem.Create(this);
                        modelItem.IdRevit = 0l;
                        modelItem.Lcs = SdxLcs.Global(modelItem);
                    }

                    foreach (MeasurementDescription measurement in measurements)
                    {
                        // Measurement names that are not keys of ResultSurfaceToPhysical are
                        // skipped.
                        if (SdxData.ResultSurfaceToPhysical.Keys.Contains(measurement.Name))
                        {
                            SdxResultItemInfo resultItemInfo = SdxResultItemInfo.Create(modelItem);
                            SdxData.EPhysical physical = SdxData.ResultSurfaceToPhysical[measurement.Name];
                            // For ForceNodes packages, a name that maps to I_EVT_REACTION_FZ is
                            // recorded as I_LTD_REACTIONS_POINT instead. Every other physical, and
                            // every other package type, keeps the mapped value.
                            if (packageType == ResultsPackageTypes.ForceNodes)
                            {
                                if (physical == SdxData.EPhysical.I_EVT_REACTION_FZ)
                                    physical = SdxData.EPhysical.I_LTD_REACTIONS_POINT;
                            }
                            resultItemInfo.Physical = physical;
                            resultItemInfo.IdPhysical = (int)physical;
                            resultItemInfo.DisplayType = SdxData.EDisplaType.VECTOR;
                            // The name is read for the final physical, so after the substitution
                            // above it is the name of I_LTD_REACTIONS_POINT.
                            resultItemInfo.PhysicalName = SdxData.PhysicaName[physical];


                            // Shares the same false argument and the same call order, before the
                            // Add, as the bar method.
                            SetModelItemResultInfo(modelItem, resultItemInfo, false);


                            modelItem.Result.Add(resultItemInfo);
                        }
                    }

                    // Element is not changed between the lookup above and this test, so the item
                    // is added exactly when it was created in this call.
                    if (!Element.Keys.Contains(0L))
                        Element.Add(modelItem);
                    // As in the bar method, only the first matching surface element is processed.
                    break;
                }
            }
            return true;
        }

        /// <summary>
        /// Creates a separate model item for each boundary-condition or structural-foundation
        /// element and fills it with reaction and node displacement entries chosen by measurement
        /// name. When isEnvelope is true, each axis gives a BOTTOM/TOP pair instead of a single
        /// value.
        /// </summary>
        protected bool SetHeaderElementsReactions(bool isEnvelope, ICollection<ElementId> elements, Document revitDoc, List<MeasurementDescription> measurements)
        {
            // we keep at root all result for elements, and a model item for all boundary conditions.

            foreach (ElementId id in elements)
            {

                // Unresolved ids are skipped, and each remaining element is tested against the two
                // categories below.
                Element elem = revitDoc.GetElement(id);
                if (elem == null)
                {
                    continue;
                }

                BuiltInCategory builtIn_cat = (BuiltInCategory)elem.Category.Id.Value;


                //
                // boundary conditions
                //
                if (builtIn_cat == BuiltInCategory.OST_BoundaryConditions)
                {
                    // Unlike the bar and surface methods, this makes a new item for every matching
                    // element instead of sharing one under key 0L, although its IdRevit is still
                    // 0.
                    SdxModelItem modelItem = SdxModelItem.Create(this);
                    modelItem.IdRevit = 0l;
                    modelItem.Lcs = SdxLcs.Global(modelItem);

                    foreach (MeasurementDescription measurement in measurements)
                    {
                        List<SdxData.EPhysical> physicals = new List<SdxData.EPhysical>() { };
                        // Only the four names below are recognised, and any other name leaves the
                        // list empty. Example: "Force" adds six entries when isEnvelope is true
                        // (FX, FY and FZ, each as BOTTOM then TOP). It adds four when isEnvelope
                        // is false (FX, FY, FZ, then I_LTD_REACTIONS_POINT).
                        switch (measurement.Name)
                        {
                            case "Force":
                                if (isEnvelope)
                                {
                                    physicals.Add(SdxData.EPhysical.I_EVT_REACTION_FX_BOTTOM);
                                    physicals.Add(SdxData.EPhysical.I_EVT_REACTION_FX_TOP);
                                    physicals.Add(SdxData.EPhysical.I_EVT_REACTION_FY_BOTTOM);
                                    physicals.Add(SdxData.EPhysical.I_EVT_REACTION_FY_TOP);
                                    physicals.Add(SdxData.EPhysical.I_EVT_REACTION_FZ_BOTTOM);
                                    physicals.Add(SdxData.EPhysical.I_EVT_REACTION_FZ_TOP);
                                }
                                else
                                {
                                    physicals.Add(SdxData.EPhysical.I_EVT_REACTION_FX);
                                    physicals.Add(SdxData.EPhysical.I_EVT_REACTION_FY);
                                    physicals.Add(SdxData.EPhysical.I_EVT_REACTION_FZ);
                                    // Only the non-envelope force case adds the point-reaction
                                    // physical. No envelope list includes it.
                                    physicals.Add(SdxData.EPhysical.I_LTD_REACTIONS_POINT);
                                }
                                break;
                            case "Moment":
                                if (isEnvelope)
                                {
                                    physicals.Add(SdxData.EPhysical.I_EVT_REACTION_MX_BOTTOM);
                                    physicals.Add(SdxData.EPhysical.I_EVT_REACTION_MX_TOP);
                                    physicals.Add(SdxData.EPhysical.I_EVT_REACTION_MY_BOTTOM);
                                    physicals.Add(SdxData.EPhysical.I_EVT_REACTION_MY_TOP);
                                    physicals.Add(SdxData.EPhysical.I_EVT_REACTION_MZ_BOTTOM);
                                    physicals.Add(SdxData.EPhysical.I_EVT_REACTION_MZ_TOP);
                                }
                                else
                                {
                                    physicals.Add(SdxData.EPhysical.I_EVT_REACTION_MX);
                                    physicals.Add(SdxData.EPhysical.I_EVT_REACTION_MY);
                                    // Moment, Displacement and Rotation give three entries each
                                    // without envelope and six with it.
                                    physicals.Add(SdxData.EPhysical.I_EVT_REACTION_MZ);

                                }
                                break;

                            case "Displacement":
                                if (isEnvelope)
                                {
                                    physicals.Add(SdxData.EPhysical.I_EVT_DISPLACEMENT_NODE_UX_BOTTOM);
                                    physicals.Add(SdxData.EPhysical.I_EVT_DISPLACEMENT_NODE_UX_TOP);
                                    physicals.Add(SdxData.EPhysical.I_EVT_DISPLACEMENT_NODE_UY_BOTTOM);
                                    physicals.Add(SdxData.EPhysical.I_EVT_DISPLACEMENT_NODE_UY_TOP);
                                    physicals.Add(SdxData.EPhysical.I_EVT_DISPLACEMENT_NODE_UZ_BOTTOM);
                                    physicals.Add(SdxData.EPhysical.I_EVT_DISPLACEMENT_NODE_UZ_TOP);
                                }
                                else
                                {
                                    physicals.Add(SdxData.EPhysical.I_EVT_DISPLACEMENT_NODE_UX);
                                    physicals.Add(SdxData.EPhysical.I_EVT_DISPLACEMENT_NODE_UY);
                                    physicals.Add(SdxData.EPhysical.I_EVT_DISPLACEMENT_NODE_UZ);
                                }
                                break;

                            case "Rotation":
                                if (isEnvelope)
                                {
                                    // Rotations are expressed with the node displacement physicals
                                    // on the R axes, not with a separate rotation family.
                                    physicals.Add(SdxData.EPhysical.I_EVT_DISPLACEMENT_NODE_RX_BOTTOM);
                                    physicals.Add(SdxData.EPhysical.I_EVT_DISPLACEMENT_NODE_RX_TOP);
                                    physicals.Add(SdxData.EPhysical.I_EVT_DISPLACEMENT_NODE_RY_BOTTOM);
                                    physicals.Add(SdxData.EPhysical.I_EVT_DISPLACEMENT_NODE_RY_TOP);
                                    physicals.Add(SdxData.EPhysical.I_EVT_DISPLACEMENT_NODE_RZ_BOTTOM);
                                    physicals.Add(SdxData.EPhysical.I_EVT_DISPLACEMENT_NODE_RZ_TOP);
                                }
                                else
                                {
                                    physicals.Add(SdxData.EPhysical.I_EVT_DISPLACEMENT_NODE_RX);
                                    physicals.Add(SdxData.EPhysical.I_EVT_DISPLACEMENT_NODE_RY);
                                    physicals.Add(SdxData.EPhysical.I_EVT_DISPLACEMENT_NODE_RZ);
                                }
                                break;
                        }

                        // Each listed physical becomes its own vector entry, in list order.
                        // PhysicalName is indexed directly, so every physical above needs a name
                        // in SdxData.PhysicaName.
                        foreach (SdxData.EPhysical physical in physicals)
                        {
                            SdxResultItemInfo resultItemInfo = SdxResultItemInfo.Create(modelItem);
                            resultItemInfo.Physical = physical;
                            resultItemInfo.IdPhysical = (int)physical;
                            resultItemInfo.DisplayType = SdxData.EDisplaType.VECTOR;
                            resultItemInfo.PhysicalName = SdxData.PhysicaName[physical];
                            resultItemInfo.DisplayType = SdxData.EDisplaType.VECTOR;


                            SetModelItemResultInfo(modelItem, resultItemInfo, false);


                            modelItem.Result.Add(resultItemInfo);
                        }

                    }

                    // Element.Add runs once per boundary-condition element, so n such elements
                    // give n items.
                    Element.Add(modelItem);
                }
                else if (builtIn_cat == BuiltInCategory.OST_StructuralFoundation)
                {
                    // Structural foundations get the same lists per measurement name and envelope
                    // flag as boundary conditions. The same category is also accepted by
                    // SetHeaderElementsReactionsSurfaces, so a foundation can feed both methods.
                    SdxModelItem modelItem = SdxModelItem.Create(this);
                    modelItem.IdRevit = 0l;
                    modelItem.Lcs = SdxLcs.Global(modelItem);

                    foreach (MeasurementDescription measurement in measurements)
                    {
                        List<SdxData.EPhysical> physicals = new List<SdxData.EPhysical>() { };
                        switch (measurement.Name)
                        {
                            case "Force":
                                if (isEnvelope)
                                {
                                    physicals.Add(SdxData.EPhysical.I_EVT_REACTION_FX_BOTTOM);
                                    physicals.Add(SdxData.EPhysical.I_EVT_REACTION_FX_TOP);
                                    physicals.Add(SdxData.EPhysical.I_EVT_REACTION_FY_BOTTOM);
                                    physicals.Add(SdxData.EPhysical.I_EVT_REACTION_FY_TOP);
                                    physicals.Add(SdxData.EPhysical.I_EVT_REACTION_FZ_BOTTOM);
                                    physicals.Add(SdxData.EPhysical.I_EVT_REACTION_FZ_TOP);
                                }
                                else
                                {
                                    physicals.Add(SdxData.EPhysical.I_EVT_REACTION_FX);
                                    physicals.Add(SdxData.EPhysical.I_EVT_REACTION_FY);
                                    physicals.Add(SdxData.EPhysical.I_EVT_REACTION_FZ);
                                    physicals.Add(SdxData.EPhysical.I_LTD_REACTIONS_POINT);
                                }
                                break;
                            case "Moment":
                                if (isEnvelope)
                                {
                                    physicals.Add(SdxData.EPhysical.I_EVT_REACTION_MX_BOTTOM);
                                    physicals.Add(SdxData.EPhysical.I_EVT_REACTION_MX_TOP);
                                    physicals.Add(SdxData.EPhysical.I_EVT_REACTION_MY_BOTTOM);
                                    physicals.Add(SdxData.EPhysical.I_EVT_REACTION_MY_TOP);
                                    physicals.Add(SdxData.EPhysical.I_EVT_REACTION_MZ_BOTTOM);
                                    physicals.Add(SdxData.EPhysical.I_EVT_REACTION_MZ_TOP);
                                }
                                else
                                {
                                    physicals.Add(SdxData.EPhysical.I_EVT_REACTION_MX);
                                    physicals.Add(SdxData.EPhysical.I_EVT_REACTION_MY);
                                    physicals.Add(SdxData.EPhysical.I_EVT_REACTION_MZ);
                                }
                                break;

                            case "Displacement":
                                if (isEnvelope)
                                {
                                    physicals.Add(SdxData.EPhysical.I_EVT_DISPLACEMENT_NODE_UX_BOTTOM);
                                    physicals.Add(SdxData.EPhysical.I_EVT_DISPLACEMENT_NODE_UX_TOP);
                                    physicals.Add(SdxData.EPhysical.I_EVT_DISPLACEMENT_NODE_UY_BOTTOM);
                                    physicals.Add(SdxData.EPhysical.I_EVT_DISPLACEMENT_NODE_UY_TOP);
                                    physicals.Add(SdxData.EPhysical.I_EVT_DISPLACEMENT_NODE_UZ_BOTTOM);
                                    physicals.Add(SdxData.EPhysical.I_EVT_DISPLACEMENT_NODE_UZ_TOP);
                                }
                                else
                                {
                                    physicals.Add(SdxData.EPhysical.I_EVT_DISPLACEMENT_NODE_UX);
                                    physicals.Add(SdxData.EPhysical.I_EVT_DISPLACEMENT_NODE_UY);
                                    physicals.Add(SdxData.EPhysical.I_EVT_DISPLACEMENT_NODE_UZ);
                                }
                                break;

                            case "Rotation":
                                if (isEnvelope)
                                {
                                    physicals.Add(SdxData.EPhysical.I_EVT_DISPLACEMENT_NODE_RX_BOTTOM);
                                    physicals.Add(SdxData.EPhysical.I_EVT_DISPLACEMENT_NODE_RX_TOP);
                                    physicals.Add(SdxData.EPhysical.I_EVT_DISPLACEMENT_NODE_RY_BOTTOM);
                                    physicals.Add(SdxData.EPhysical.I_EVT_DISPLACEMENT_NODE_RY_TOP);
                                    physicals.Add(SdxData.EPhysical.I_EVT_DISPLACEMENT_NODE_RZ_BOTTOM);
                                    physicals.Add(SdxData.EPhysical.I_EVT_DISPLACEMENT_NODE_RZ_TOP);
                                }
                                else
                                {
                                    physicals.Add(SdxData.EPhysical.I_EVT_DISPLACEMENT_NODE_RX);
                                    physicals.Add(SdxData.EPhysical.I_EVT_DISPLACEMENT_NODE_RY);
                                    physicals.Add(SdxData.EPhysical.I_EVT_DISPLACEMENT_NODE_RZ);
                                }
                                break;
                        }

                        // Same entry construction as the boundary-condition branch, apart from the
                        // display type being set only once.
                        foreach (SdxData.EPhysical physical in physicals)
                        {
                            SdxResultItemInfo resultItemInfo = SdxResultItemInfo.Create(modelItem);
                            resultItemInfo.Physical = physical;
                            resultItemInfo.IdPhysical = (int)physical;
                            resultItemInfo.DisplayType = SdxData.EDisplaType.VECTOR;
                            resultItemInfo.PhysicalName = SdxData.PhysicaName[physical];


                            SetModelItemResultInfo(modelItem, resultItemInfo, false);


                            modelItem.Result.Add(resultItemInfo);
                        }

                    }

                    // One item per foundation element, as for boundary conditions.
                    Element.Add(modelItem);
                }

            }
            // Returns true regardless of how many elements or measurements matched.
            return true;
        }

        /// <summary>
        /// Sets modelItem.Lcs from elem. Boundary conditions get the global axes at the origin, and
        /// bar-like elements get the analytical member's transform axes with the origin at the
        /// curve start. Any other category, or a bar-like element without an analytical member,
        /// leaves modelItem.Lcs as it was.
        /// </summary>
        public void SetElementLcsBar(SdxModelItem modelItem, Element elem)
        {
            // Unlike SetHeaderElementsReactionsBars, the bar-like list here also includes
            // OST_StructuralFoundation.
            BuiltInCategory builtIn_cat = (BuiltInCategory)elem.Category.Id.Value;

            //
            // boundary conditions
            //
            if (builtIn_cat == BuiltInCategory.OST_BoundaryConditions)
            {
                // Boundary conditions get a fresh system with unit axes and a zero origin, taken
                // from nothing on the element.
                modelItem.Lcs = SdxLcs.Create(modelItem);
                modelItem.Lcs.BasisX.Set(1, 0, 0);
                modelItem.Lcs.BasisY.Set(0, 1, 0);
                modelItem.Lcs.BasisZ.Set(0, 0, 1);
                modelItem.Lcs.Origin.Set(0, 0, 0);

            }
            //
            // bars
            //
            else if (builtIn_cat == BuiltInCategory.OST_AnalyticalMember ||
                builtIn_cat == BuiltInCategory.OST_StructuralColumns ||
                builtIn_cat == BuiltInCategory.OST_StructuralFraming ||
                builtIn_cat == BuiltInCategory.OST_StructuralFoundation ||
                builtIn_cat == BuiltInCategory.OST_ColumnAnalytical ||
                builtIn_cat == BuiltInCategory.OST_BraceAnalytical ||
                builtIn_cat == BuiltInCategory.OST_BeamAnalytical)
            {
                // Bar-like elements are handled as analytical members here, for both the curve and
                // the transform; a physical element through its associated analytical member.
                Autodesk.Revit.DB.Structure.AnalyticalMember member = elem as Autodesk.Revit.DB.Structure.AnalyticalMember
                    ?? Autodesk.Revit.DB.Structure.AnalyticalToPhysicalRelationship.GetCounterpart(elem.Document, elem.Id) as Autodesk.Revit.DB.Structure.AnalyticalMember;
                // A bar-like element that is neither an analytical member nor linked to one
                // returns without touching Lcs. The item keeps whatever system it had, such as the
                // global one given to items created in this file.
                if (member == null)
                    return;
                Autodesk.Revit.DB.Curve curve = member.GetCurve();
                // The identity value is replaced on the next line, so all axes written below come
                // from the member's transform.
                Autodesk.Revit.DB.Transform transform = Autodesk.Revit.DB.Transform.Identity;
                transform = member.GetTransform();


                // A new system is created before the axes are copied in, rather than the item's
                // existing Lcs being modified.
                modelItem.Lcs = SdxLcs.Create(modelItem);
                // The transform's BasisX, BasisY and BasisZ are copied component by component as
                // the local X, Y and Z axes.
                modelItem.Lcs.BasisX.Set(transform.BasisX.X, transform.BasisX.Y, transform.BasisX.Z);
                modelItem.Lcs.BasisY.Set(transform.BasisY.X, transform.BasisY.Y, transform.BasisY.Z);
                modelItem.Lcs.BasisZ.Set(transform.BasisZ.X, transform.BasisZ.Y, transform.BasisZ.Z);
                // GetEndPoint(0) is the start of the member curve, so the origin sits at that end.
                // For example, a member running from (0,0,0) to (10,0,0) gets origin (0,0,0).
                Autodesk.Revit.DB.XYZ xyz = curve.GetEndPoint(0);
                modelItem.Lcs.Origin.Set(xyz.X, xyz.Y, xyz.Z);
            }
        }

    }
}
