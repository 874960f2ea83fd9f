/*
 * Builds the results header for a Revit structural analysis. It registers load cases and
 * combinations, creates one model item per bar-like element with a result entry for each
 * measurement, and adds bottom/top result pairs for envelopes to bar and surface items that are
 * looked up by id. GetTree then assembles a group → measure → physical tree that keeps only
 * physicals present in a header's Result. SetHeaderElementsBars fills Element through Element.Add,
 * and the bar envelope method reads it back through Element[id], so bars must be registered before
 * the bar envelope pass. Both envelope passes need an item to already exist in Element under the
 * id they compute.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ResultsExplorer.Sdx;
public partial class SdxHeader : SdxMultiFormatItem
{
    /// <summary>
    /// Walks the nested data list (group, then measures, then physicals) and builds a three-level
    /// tree owned by header. A node is attached to its parent only when it ends up non-empty, so
    /// groups and measures with no surviving physicals are dropped. For example, a group whose
    /// physicals are all missing from header.Result adds nothing to the returned list.
    /// </summary>
    public SdxList<SdxTreeGroup> GetTree(List<string> measureNode, List<string> measureBar, List<string> measureSurf, SdxHeader header, List<KeyValuePair<SdxData.EGroup, List<KeyValuePair<SdxData.EMeasure, List<SdxData.EPhysical>>>>> data)
    {
        // The root list is always returned, even when every group is filtered out, so callers get
        // an empty list rather than null when data or header.Result yields nothing.
        SdxList<SdxTreeGroup> treeL_1 = new SdxList<SdxTreeGroup>(header, "s_tree");

        for (int i = 0; i < data.Count; i++)
        {
            var groups = data[i];
            // The group node is created against treeL_1 but only joins it through treeL_1.Add
            // further down, after its measures have been checked.
            SdxTreeGroup group = new SdxTreeGroup(treeL_1, "el");
            group.Group = groups.Key;

            for (int m = 0; m < groups.Value.Count; m++)
            {
                var quantities = groups.Value[m];
                SdxTreeMeasure measure = new SdxTreeMeasure(group, "qnt");
                measure.Measure = quantities.Key;

                for (int p = 0; p < quantities.Value.Count; p++)
                {
                    // Each physical node is created before the Result check; a node that fails the
                    // check is simply not added to measure.
                    SdxTreePhysical physical = new SdxTreePhysical(measure, "res");
                    physical.Physical = quantities.Value[p];


                    // Only the three "other" physicals get a display name from the caller's lists.
                    // The name is picked by p, the position within this measure's physical list,
                    // and falls back to index 0 when p is past the end. For example, with two bar
                    // names and p = 3, measureBar[0] is used. An empty list leaves PhysicalName
                    // unset.
                    switch (physical.Physical)
                    {
                        case SdxData.EPhysical.I_RES_OTHER_BAR:
                            if (measureBar.Count > 0)
                                physical.PhysicalName = measureBar[(p > measureBar.Count - 1) ? 0 : p];
                            break;
                        case SdxData.EPhysical.I_RES_OTHER_SURF:
                            if (measureSurf.Count > 0)
                                physical.PhysicalName = measureSurf[(p > measureSurf.Count - 1) ? 0 : p];
                            break;
                        case SdxData.EPhysical.I_RES_OTHER_NODE:
                            if (measureNode.Count > 0)
                                physical.PhysicalName = measureNode[(p > measureNode.Count - 1) ? 0 : p];
                            break;
                    }

                    // Keeps a physical only when header.Result has an entry under its enum value
                    // cast to int, so the tree lists only results that the header actually
                    // registered.
                    if (header.Result.ContainsKey((int)physical.Physical))
                    {
                        measure.Add(physical);
                    }
                }

                // Empty measures are skipped so that the group's Count reflects only measures with
                // at least one kept physical.
                if (measure.Count > 0)
                {
                    group.Add(measure);
                }              
            }

            // The same pruning one level up: a group whose measures were all dropped never reaches
            // the tree.
            if (group.Count > 0)
            {
                treeL_1.Add(group);
            }    
           
        }

        return treeL_1;

    }


    /// <summary>
    /// Set Information about loads and combination from Revit
    /// </summary>
    /// <param name="elems">All items were calculated.</param>
    /// <param name="revitDoc">Paramater based on Revit document.</param>
    /// <returns>Set Information.</returns>
    protected bool SetHeaderLoadCases(ICollection<Autodesk.Revit.DB.ElementId> elems, Autodesk.Revit.DB.Document revitDoc)
	{

		// Registers every load case in the Revit document, not only those in elems. elems decides
		// only whether a case is flagged as having results.
		var ids = new Autodesk.Revit.DB.FilteredElementCollector(revitDoc)
			.OfClass(typeof(Autodesk.Revit.DB.Structure.LoadCase))
			.ToElementIds();

		foreach (var id in ids)
		{
			var revitLoadCase = revitDoc.GetElement(id);
			// Envelope is false for plain load cases; only combinations can be envelopes further
			// down.
			SdxLoadCase loadCase = SdxLoadCase.Create(this);
			loadCase.Id = id;

			loadCase.IsEnvelope = false;
            // The variable is true when the case's id is among the calculated items, and that
            // value becomes IsNotEmpty, so uncalculated cases are kept but flagged as empty.
            bool empty = elems.Contains(id);
            loadCase.IsNotEmpty = empty;
            loadCase.Name = revitLoadCase.Name;
            LoadCase.Add(loadCase);
        }

        // Combinations are read in a second pass, so every load case is added to LoadCase before
        // any combination.
        var combinationIds = new Autodesk.Revit.DB.FilteredElementCollector(revitDoc)
            .OfClass(typeof(Autodesk.Revit.DB.Structure.LoadCombination))
            .ToElementIds();

        foreach (var id in combinationIds)
        {
            var revitLoadCombination = revitDoc.GetElement(id);
            Autodesk.Revit.DB.Structure.LoadCombination loadCombination = revitLoadCombination as Autodesk.Revit.DB.Structure.LoadCombination;
            SdxLoadCase loadCase = SdxLoadCase.Create(this);
            loadCase.Id = id;
            // A combination is flagged as an envelope or as a combination according to its Revit
            // type. A type that matches neither leaves both flags as Create set them.
            loadCase.IsEnvelope = loadCombination.Type == Autodesk.Revit.DB.Structure.LoadCombinationType.Envelope;
            loadCase.IsCombination = loadCombination.Type == Autodesk.Revit.DB.Structure.LoadCombinationType.Combination;
            bool empty = elems.Contains(id);
            // Combinations are marked non-empty whatever elems contains; the membership result
            // computed just above does not affect them.
            loadCase.IsNotEmpty = true;
            loadCase.Name = revitLoadCombination.Name;
            LoadCase.Add(loadCase);
        }

       
        // Returns true on every path that finishes; a failure would surface only as an exception
        // from the Revit calls.
        return true;
    }

  
    


    /// <summary>
    /// Adds the bottom/top envelope variants of each bar measurement to bar items that already
    /// exist in Element. Unlike SetHeaderElementsBars it accepts no boundary conditions and creates
    /// no model items; it only appends results to items found by id.
    /// </summary>
    protected bool SetHeaderElementsBarsEnvelope(ICollection<Autodesk.Revit.DB.ElementId> elements, Autodesk.Revit.DB.Document revitDoc, List<Autodesk.Revit.DB.ResultsBuilder.MeasurementDescription> measurements)
    {
        foreach (var idElement in elements)//eleement iD
        {
            var element = revitDoc.GetElement(idElement);
            if (element == null) continue;
            // The category id value is cast to BuiltInCategory so it can be compared against the
            // built-in enum constants below.
            Autodesk.Revit.DB.BuiltInCategory categoryBuiltIn = (Autodesk.Revit.DB.BuiltInCategory)element.Category.Id.Value;

            if (categoryBuiltIn == Autodesk.Revit.DB.BuiltInCategory.OST_AnalyticalMember
                || categoryBuiltIn == Autodesk.Revit.DB.BuiltInCategory.OST_StructuralColumns
                || categoryBuiltIn == Autodesk.Revit.DB.BuiltInCategory.OST_StructuralFraming
                || categoryBuiltIn == Autodesk.Revit.DB.BuiltInCategory.OST_BeamAnalytical
                || categoryBuiltIn == Autodesk.Revit.DB.BuiltInCategory.OST_ColumnAnalytical
                || categoryBuiltIn == Autodesk.Revit.DB.BuiltInCategory.OST_BraceAnalytical)//a structural beams
            {
                // Physical framing, column and analytical member items are looked up under their
                // own Revit id value.
                Int64 id = idElement.Value;
                // Analytical beam, column and brace items were registered without a Revit id, so
                // they are looked up under id -1, as analytical surfaces are.
                if (categoryBuiltIn == Autodesk.Revit.DB.BuiltInCategory.OST_BeamAnalytical
                    || categoryBuiltIn == Autodesk.Revit.DB.BuiltInCategory.OST_ColumnAnalytical
                    || categoryBuiltIn == Autodesk.Revit.DB.BuiltInCategory.OST_BraceAnalytical)
                {
                    id = -1;
                }
                
                // The indexer must find an item under this id, so SetHeaderElementsBars has to
                // have run for the same elements first.
                SdxModelItem modelItem = Element[id];

                
                foreach (var measurement in measurements)
                {

                    // A fresh list per measurement; if the mapped physical has no case in the
                    // switch below, the list stays empty and nothing is added for that
                    // measurement.
                    List<SdxData.EPhysical> physicals = new List<SdxData.EPhysical>();


                    // Measurements whose name has no entry in ResultBarToPhysical are ignored
                    // here. SetHeaderElementsBars instead stores such measurements as "other" bar
                    // results.
                    if (SdxData.ResultBarToPhysical.Keys.Contains(measurement.Name))
                    {
                        var curPhysical = SdxData.ResultBarToPhysical[measurement.Name];


                        // Each base force, displacement, rotation or stress physical expands into
                        // its BOTTOM and TOP variants, which become two separate result entries.
                        switch (curPhysical)
                        {
                            case SdxData.EPhysical.I_EVT_FORCE_BAR_FX:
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
                            case SdxData.EPhysical.I_EVT_DISPLACEMENT_BAR_UX:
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
                            case SdxData.EPhysical.I_EVT_STRESS_BAR_SMAX:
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
                            case SdxData.EPhysical.I_EVT_STRESS_BAR_SFX:
                                physicals.Add(SdxData.EPhysical.I_EVT_STRESS_BAR_SFX_BOTTOM);
                                physicals.Add(SdxData.EPhysical.I_EVT_STRESS_BAR_SFX_TOP);
                                break;
                            case SdxData.EPhysical.I_EVT_STRESS_BAR_SHEAR_Y:
                                physicals.Add(SdxData.EPhysical.I_EVT_STRESS_BAR_SHEAR_Y_BOTTOM);
                                physicals.Add(SdxData.EPhysical.I_EVT_STRESS_BAR_SHEAR_Y_TOP);
                                break;
                            case SdxData.EPhysical.I_EVT_STRESS_BAR_SHEAR_Z:
                                physicals.Add(SdxData.EPhysical.I_EVT_STRESS_BAR_SHEAR_Z_BOTTOM);
                                physicals.Add(SdxData.EPhysical.I_EVT_STRESS_BAR_SHEAR_Z_TOP);
                                break;
                        }

                        foreach (var c in physicals)
                        {
                            int i = (int)c;
                            // Checks by integer id so that a variant already on the item is not
                            // added twice. This also covers several items sharing id -1 and
                            // repeated calls.
                            if (!modelItem.Result.Keys.Contains(i))
                            {
                                SdxResultItemInfo item = SdxResultItemInfo.Create(modelItem);
                                item.DisplayType = SdxData.EDisplaType.DIAGRAM;
                                item.Physical = c;
                                item.IdPhysical = i;
                                item.PhysicalName = SdxData.PhysicaName[c];
                                // Envelope entries pass false as the third argument whatever the
                                // element's category, unlike the column-dependent flag used in
                                // SetHeaderElementsBars.
                                SetModelItemResultInfo(modelItem, item, false);

                                modelItem.Result.Add(item);
                            }
                        }

                    }

                }

                
            }
        }

        return true;
    }

    /// <summary>
    /// Creates one model item per bar-like element (framing, columns, analytical members and line
    /// boundary conditions) and gives it one result entry per measurement. It then adds each item
    /// to Element, where the envelope pass later finds it.
    /// </summary>
    protected bool SetHeaderElementsBars(ICollection<Autodesk.Revit.DB.ElementId> elements, Autodesk.Revit.DB.Document revitDoc, List<Autodesk.Revit.DB.ResultsBuilder.MeasurementDescription> measurements)
    {
        foreach (var idElement in elements)//eleement iD
        {
            
            var element = revitDoc.GetElement(idElement);
            if (element == null) continue;
            Autodesk.Revit.DB.BuiltInCategory categoryBuiltIn = (Autodesk.Revit.DB.BuiltInCategory)element.Category.Id.Value;

            if (categoryBuiltIn == Autodesk.Revit.DB.BuiltInCategory.OST_AnalyticalMember
                    || categoryBuiltIn == Autodesk.Revit.DB.BuiltInCategory.OST_StructuralColumns
                    || categoryBuiltIn == Autodesk.Revit.DB.BuiltInCategory.OST_StructuralFraming
                    || categoryBuiltIn == Autodesk.Revit.DB.BuiltInCategory.OST_BeamAnalytical
                    || categoryBuiltIn == Autodesk.Revit.DB.BuiltInCategory.OST_ColumnAnalytical
                    || categoryBuiltIn == Autodesk.Revit.DB.BuiltInCategory.OST_BraceAnalytical
                    || categoryBuiltIn == Autodesk.Revit.DB.BuiltInCategory.OST_BoundaryConditions)//a structural beams
            {

                // True only for physical and analytical columns; this value is passed to
                // SetModelItemResultInfo for every measurement entry of the item except the
                // deformation entry.
                bool empty = (((categoryBuiltIn == Autodesk.Revit.DB.BuiltInCategory.OST_StructuralColumns) || (categoryBuiltIn == Autodesk.Revit.DB.BuiltInCategory.OST_ColumnAnalytical)));
                // Only line boundary conditions are kept. Point and area conditions hit continue
                // before a model item is created, so they leave no trace in Element.
                if (categoryBuiltIn == Autodesk.Revit.DB.BuiltInCategory.OST_BoundaryConditions)
                {
                    var lbc = element as Autodesk.Revit.DB.Structure.BoundaryConditions;
                    if(lbc.GetBoundaryConditionsType() != Autodesk.Revit.DB.Structure.BoundaryConditionsType.Line)
                    {
                        continue;
                    }
                }
                

                SdxModelItem modelItem = SdxModelItem.Create(this);

                // Analytical beams, columns and braces get no IdRevit and no local coordinate
                // system here; the item is created and filled with results only.
                if (categoryBuiltIn == Autodesk.Revit.DB.BuiltInCategory.OST_BeamAnalytical
                    || categoryBuiltIn == Autodesk.Revit.DB.BuiltInCategory.OST_ColumnAnalytical
                    || categoryBuiltIn == Autodesk.Revit.DB.BuiltInCategory.OST_BraceAnalytical)
                {
                    

                }
                else if (categoryBuiltIn == Autodesk.Revit.DB.BuiltInCategory.OST_BoundaryConditions)
                {
                    var lbc = element as Autodesk.Revit.DB.Structure.BoundaryConditions;
                    // A line boundary condition is stored under its host element's id, not its
                    // own, and takes its local coordinate system from the condition element.
                    modelItem.IdRevit = lbc.HostElementId.Value;
                    modelItem.IdRevitMy = lbc.HostElementId;
                    SetElementLcsBar(modelItem, element);

                }
                else
                {
                    modelItem.IdRevit = idElement.Value;
                    modelItem.IdRevitMy = idElement;
                    SetElementLcsBar(modelItem, element);
                }


                // Restarts at zero for each element. Unmapped measurements get consecutive ids
                // starting at I_RES_OTHER_BAR: the first gets the base value, the second base + 1,
                // and so on, in measurement order.
                Int32 additionalResultsCounter = 0;
                // set  the measurement
                foreach (var measurement in measurements)
                {
                    if (SdxData.ResultBarToPhysical.Keys.Contains(measurement.Name))
                    {
                        SdxResultItemInfo item = SdxResultItemInfo.Create(modelItem);
                        var curPhysical = SdxData.ResultBarToPhysical[measurement.Name];
                        item.Physical = curPhysical;
                        item.IdPhysical = (int)curPhysical;
                        item.PhysicalName = SdxData.PhysicaName[curPhysical];

                        // Only linear diagrams and vectors at parameters set DisplayType. Any
                        // other result type keeps whatever SdxResultItemInfo.Create gave the item.
                        switch (measurement.ResultType)
                        {
                            case Autodesk.Revit.DB.ResultsBuilder.MeasurementResultType.LinearDiagram:
                                item.DisplayType = SdxData.EDisplaType.DIAGRAM;
                                break;
                            case Autodesk.Revit.DB.ResultsBuilder.MeasurementResultType.LinearVectorsAtParameters:
                                item.DisplayType = SdxData.EDisplaType.VECTOR;
                                break;

                        }



                        SetModelItemResultInfo(modelItem, item, empty);
                        modelItem.Result.Add(item);

                        // A reduction-factors measurement also brings a companion
                        // reduction-percentage entry, always shown as a diagram, added right after
                        // it.
                        if (curPhysical == SdxData.EPhysical.I_LTD_REDUCTION_FACTORS)
                        {
                            item = SdxResultItemInfo.Create(modelItem);
                            curPhysical = SdxData.EPhysical.I_LTD_REDUCTION_PERCENTAGE;
                            item.Physical = curPhysical;                          
                            item.IdPhysical = (int)curPhysical;
                            item.PhysicalName = SdxData.PhysicaName[curPhysical];
                            item.DisplayType = SdxData.EDisplaType.DIAGRAM;
                            SetModelItemResultInfo(modelItem, item, empty);
                            modelItem.Result.Add(item);
                        }

                    }
                    else
                    {
                        
                            // Measurements with no known physical are still kept. They are stored
                            // as "other" bar results that carry the Revit measurement name as
                            // their display name.
                            SdxResultItemInfo item = SdxResultItemInfo.Create(modelItem);
                            item.Physical = SdxData.EPhysical.I_RES_OTHER_BAR;
                            item.PhysicalName = measurement.Name;
                            item.IdPhysical = (int)item.Physical+additionalResultsCounter;
                        switch (measurement.ResultType)
                        {
                            case Autodesk.Revit.DB.ResultsBuilder.MeasurementResultType.LinearDiagram:
                                item.DisplayType = SdxData.EDisplaType.DIAGRAM;
                                break;
                            case Autodesk.Revit.DB.ResultsBuilder.MeasurementResultType.LinearVectorsAtParameters:
                                item.DisplayType = SdxData.EDisplaType.VECTOR;
                                break;

                        }
                        SetModelItemResultInfo(modelItem, item, empty);
                        modelItem.Result.Add(item);
                        additionalResultsCounter++;
                        
                    }

                }
                // One deformation entry is added per element when at least one measurement with
                // results is a total or local beam translational displacement. Two such
                // measurements still add only one entry.
                if (measurements.Where(m => m.HasResults && (m.Name == Autodesk.Revit.DB.ResultsBuilder.LinearResultType.BeamTotalTranslationalDisplacementMagnitude.ToString() || m.Name == Autodesk.Revit.DB.ResultsBuilder.LinearResultType.BeamLocalTranslationalDisplacements.ToString())).ToList().Count > 0)
                {
                    var item = SdxResultItemInfo.Create(modelItem);
                    item.Physical = SdxData.EPhysical.I_RES_DEFORMATION;
                    item.PhysicalName = "Deformation";
                    item.DisplayType = SdxData.EDisplaType.DEFORMATION;
                    item.IdPhysical = 3500;
                    // The deformation entry passes false rather than the column flag and uses the
                    // fixed id 3500 instead of an enum-derived one.
                    SetModelItemResultInfo(modelItem, item, false);
                    modelItem.Result.Add(item);
                }


                // Every element that passed the category and boundary-condition checks is added,
                // even if no measurement produced a result entry.
                Element.Add(modelItem);
            }
        }

        return true;
    }



    /// <summary>
    /// Adds bottom/top map results for surface measurements to surface items already held in
    /// Element. The items are looked up by their element id, or by -1 for analytical floor, wall
    /// and foundation slab categories.
    /// </summary>
    protected bool SetHeaderElementsSurfacesEnvelope(ICollection<Autodesk.Revit.DB.ElementId> elements, Autodesk.Revit.DB.Document revitDoc, List<Autodesk.Revit.DB.ResultsBuilder.MeasurementDescription> measurements)
    {
        foreach (var idElement in elements)
        {
            var element = revitDoc.GetElement(idElement);
            if (element == null) continue;
            Autodesk.Revit.DB.BuiltInCategory categoryBuiltIn = (Autodesk.Revit.DB.BuiltInCategory)element.Category.Id.Value;

            // Uses the non-short-circuit | operator. For bool operands every comparison is
            // evaluated, but the result is the same as with ||.
            if (categoryBuiltIn == Autodesk.Revit.DB.BuiltInCategory.OST_AnalyticalPanel
                | categoryBuiltIn == Autodesk.Revit.DB.BuiltInCategory.OST_FoundationSlabAnalytical
                | categoryBuiltIn == Autodesk.Revit.DB.BuiltInCategory.OST_WallAnalytical
                | categoryBuiltIn == Autodesk.Revit.DB.BuiltInCategory.OST_FloorAnalytical
                | categoryBuiltIn == Autodesk.Revit.DB.BuiltInCategory.OST_StructuralFoundation
                | categoryBuiltIn == Autodesk.Revit.DB.BuiltInCategory.OST_FloorsAnalyticalGeometry
                | categoryBuiltIn == Autodesk.Revit.DB.BuiltInCategory.OST_WallsAnalyticalGeometry
                | categoryBuiltIn == Autodesk.Revit.DB.BuiltInCategory.OST_Floors
                | categoryBuiltIn == Autodesk.Revit.DB.BuiltInCategory.OST_Walls)
            {
                // Analytical floor, wall and foundation slab categories keep -1 and so all resolve
                // to one shared item. Analytical panels, physical floors, walls and structural
                // foundations use their own id.
                Int64 modelId = -1;
                
                if (!(categoryBuiltIn == Autodesk.Revit.DB.BuiltInCategory.OST_FloorAnalytical
                    || categoryBuiltIn == Autodesk.Revit.DB.BuiltInCategory.OST_FloorsAnalyticalGeometry
                    || categoryBuiltIn == Autodesk.Revit.DB.BuiltInCategory.OST_WallAnalytical
                    || categoryBuiltIn == Autodesk.Revit.DB.BuiltInCategory.OST_FoundationSlabAnalytical
                    || categoryBuiltIn == Autodesk.Revit.DB.BuiltInCategory.OST_WallsAnalyticalGeometry))
                {
                    modelId = idElement.Value;
                }
                // The indexer must find an item under modelId; this method only appends results
                // and never creates the item.
                SdxModelItem modelItem = Element[modelId];


                foreach (var measurement in measurements)
                {
                    List<SdxData.EPhysical> physicals = new List<SdxData.EPhysical>();

                    // Surface measurements missing from ResultSurfaceToPhysical are skipped; no
                    // "other" surface entry is created here.
                    if (SdxData.ResultSurfaceToPhysical.Keys.Contains(measurement.Name))
                    {
                        

                        var curPhysical = SdxData.ResultSurfaceToPhysical[measurement.Name];
                        // Each detailed force, moment, stress or nodal displacement physical
                        // expands into BOTTOM and TOP variants. A mapped physical without a case
                        // here adds nothing.
                        switch (curPhysical)
                        {
                            case SdxData.EPhysical.I_FRT_DETAILED_NXX:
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
                            case SdxData.EPhysical.I_FRT_DETAILED_QXX:
                                physicals.Add(SdxData.EPhysical.I_FRT_DETAILED_QXX_BOTTOM);
                                physicals.Add(SdxData.EPhysical.I_FRT_DETAILED_QXX_TOP);
                                break;
                            case SdxData.EPhysical.I_FRT_DETAILED_QYY:
                                physicals.Add(SdxData.EPhysical.I_FRT_DETAILED_QYY_BOTTOM);
                                physicals.Add(SdxData.EPhysical.I_FRT_DETAILED_QYY_TOP);
                                break;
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
                            case SdxData.EPhysical.I_FRT_DISPLACEMENT_NODE_UX:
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
                            case SdxData.EPhysical.I_FRT_DETAILED_TXX:
                                physicals.Add(SdxData.EPhysical.I_FRT_DETAILED_TXX_BOTTOM);
                                physicals.Add(SdxData.EPhysical.I_FRT_DETAILED_TXX_TOP);
                                break;
                            case SdxData.EPhysical.I_FRT_DETAILED_TYY:
                                physicals.Add(SdxData.EPhysical.I_FRT_DETAILED_TYY_BOTTOM);
                                physicals.Add(SdxData.EPhysical.I_FRT_DETAILED_TYY_TOP);
                                break;
                        }

                        foreach (var item in physicals)
                        {
                            int i = (int)item;
                            // The integer-id check stops duplicates when several elements share
                            // the -1 item or when measurements map to the same physical.
                            if (!modelItem.Result.Keys.Contains(i))
                            {
                                SdxResultItemInfo rezItem = SdxResultItemInfo.Create(modelItem);
                                rezItem.DisplayType = SdxData.EDisplaType.MAP;
                                rezItem.Physical = item;
                                rezItem.IdPhysical = (int)item;
                                rezItem.PhysicalName = SdxData.PhysicaName[item];
                                // Surface results are stored as scalar maps with a fixed +Z
                                // direction. Unlike the bar passes, SetModelItemResultInfo is not
                                // called for them.
                                rezItem.Direction.Set(0, 0, 1);
                                rezItem.IsVector = false;
                                rezItem.DisplayType = SdxData.EDisplaType.MAP;
                                modelItem.Result.Add(rezItem);
                            }
                        }
                    }

                }         
            }
        }
        // Like the other setters, returns true on every path that completes.
        return true;
    }





}
