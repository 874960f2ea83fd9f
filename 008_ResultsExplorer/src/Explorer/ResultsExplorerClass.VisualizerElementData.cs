/*
 * Turns structural analysis results into Revit analysis-visualization input. It draws a bar's
 * local X, Y and Z axes along its curve, and a surface's span direction on its face. It also fills
 * a VisualizationData's parallel per-measure arrays with names, styles, units, values and points,
 * and resolves analytical ids to geometry and references. The two Create methods first keep only
 * the geometry kind they can draw; if none is left, they fall back to the ids of visible elements,
 * passed through Visualizer_GetGeometry. Visualizer_SetElementResultData sizes and fills
 * PhysicalMeasureIdArr and PhysicalMeasureNameArr. Visualizer_SetElementResultValues checks both
 * arrays and Visualizer_SetElementResultUnits reads the id array, so
 * Visualizer_SetElementResultData comes first. Project_Header and
 * Visualizer_SelectedElementAnalyticalId are shared state read throughout.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Analysis;
using Autodesk.Revit.DB.Structure;


namespace ResultsExplorer.Explorer {
  public partial class ResultsExplorerClass : ResultsExplorer.Avf.AvfClient, IWin32Window, IDisposable {
    #region Visualization helpers

    /// <summary>
    /// Draws three false-result visualizations per bar, one for each local axis, on the bar's curve
    /// and reference. A selection with no Curve geometry is dropped in favour of visible bars. If
    /// nothing can be plotted even then, it returns without a message.
    /// </summary>
    private void Visualier_CreateLocalSystem(
      Autodesk.Revit.UI.UIApplication app, SpatialFieldManager sfm, Dictionary<long, KeyValuePair<GeometryObject, Reference>> elementGeometryReference) {

      IEnumerable<KeyValuePair<long, KeyValuePair<GeometryObject, Reference>>> onlyBars = null;

      //does user have selection which can be plotted?
      if(!elementGeometryReference.IsNullOrEmpty()) {
        // Where is lazy, so each Count() below walks the dictionary again; only entries whose
        // geometry object is a Curve count as bars.
        onlyBars = elementGeometryReference.Where(pair => pair.Value.Key is Curve);
        if(onlyBars == null || onlyBars.Count() == 0) {
          // Nulling the selection makes the next IsNullOrEmpty test true, so a selection of faces
          // or points is replaced by the visible-bar fallback.
          elementGeometryReference = null;
        }
      }

      //selection is empty or has no bars...
      if(elementGeometryReference.IsNullOrEmpty()) {

        //try adding visible elements
        Dictionary<long, long> elementIdsByAnalytical;
        if(Visualizer_GetBarElementIds(app, out elementIdsByAnalytical)) {
          Dictionary<long, KeyValuePair<GeometryObject, Reference>> elemGeomRef, elemZeroGeomRef;
          // Only the geometry keyed by non-zero analytical ids is used here; the set built for a
          // zero id is not taken.
          if(Visualizer_GetGeometry(app.ActiveUIDocument.Document, elementIdsByAnalytical, out elemGeomRef, out elemZeroGeomRef)) {
            //since this methode ignores 0-value results, it is necessary to add visible elements in any cases
            //even if there are predefined elements...
            elementGeometryReference = elemGeomRef;
          }
        }
      }

      //after this, we need to re-check if there are elements that we can plot (we still don't have any?)
      if(elementGeometryReference.IsNullOrEmpty()) {
        // Nothing to draw: unlike the span-direction path, no message is shown here.
        return;
      }

      //find the bars (only bars!)
      onlyBars = elementGeometryReference.Where(pair => pair.Value.Key is Curve);

      //there are elements but no bars => so ignore them
      if(onlyBars == null || onlyBars.Count() == 0) {
        // Reached when geometry was found but none of it is a Curve.
        Visualizer_ShowNoModelMessage(new KeyValuePair<string, string>(Properties.Resources.String_CaptionWarning, Properties.Resources.Dialog_Verification_NoResults_Part_Selection));
        return;
      }

      // The manager is fetched only when the caller passed none; the reassignment stays local to
      // this call.
      if(sfm == null) {
        sfm = Visualizer_GetSpatialFieldManager(app);
      }

      string styleName = string.Empty;

      foreach(KeyValuePair<long, KeyValuePair<GeometryObject, Reference>> lcs in onlyBars) {
        long idRevit = lcs.Key;
        Curve curve = lcs.Value.Key as Curve;
        // Stays 0 for every bar and is passed only to GetLocalPlane.
        double normalized = 0.0f;// normalized parameter position (e.g. for nonlinear bars created from multiple analytic segments)
        Element element = app.ActiveUIDocument.Document.GetElement(new ElementId(idRevit));
        AnalyticalMember aMember = element as AnalyticalMember;
        BuiltInCategory bic = (BuiltInCategory)element.Category.Id.Value;
        Transform localSystem = Transform.Identity;

        //try to find how the local system of analytical member transform to global system
        if(aMember != null) {
          // An analytical member supplies its own local-to-global transform; any other element
          // gets a frame built by GetLocalPlane from its curve.
          localSystem = aMember.GetTransform();
        } else {
          localSystem = GetLocalPlane(curve, element, normalized);
        }

        // The transform's basis vectors are the local axes in global coordinates and become the
        // direction drawn for each axis.
        XYZ x = localSystem.BasisX;
        XYZ y = localSystem.BasisY;
        XYZ z = localSystem.BasisZ;

        // Each axis gets its own style from its false-physical code, so the three overlays on one
        // curve can be told apart.
        styleName = GetStyle((int)ResultsExplorer.Sdx.SdxData.EFalsePhysical.I_FLS_LOCAL_SYSTEM_DIR_X, 0, false);
        Visualization_CreateFalseResultVisualization(
          sfm, ResultsExplorer.Sdx.SdxData.EFalsePhysical.I_FLS_LOCAL_SYSTEM_DIR_X, lcs.Value.Key as Curve, lcs.Value.Value, x, styleName);

        styleName = GetStyle((int)ResultsExplorer.Sdx.SdxData.EFalsePhysical.I_FLS_LOCAL_SYSTEM_DIR_Y, 0, false);
        Visualization_CreateFalseResultVisualization(
          sfm, ResultsExplorer.Sdx.SdxData.EFalsePhysical.I_FLS_LOCAL_SYSTEM_DIR_Y, lcs.Value.Key as Curve, lcs.Value.Value, y, styleName);

        styleName = GetStyle((int)ResultsExplorer.Sdx.SdxData.EFalsePhysical.I_FLS_LOCAL_SYSTEM_DIR_Z, 0, false);
        Visualization_CreateFalseResultVisualization(
          sfm, ResultsExplorer.Sdx.SdxData.EFalsePhysical.I_FLS_LOCAL_SYSTEM_DIR_Z, lcs.Value.Key as Curve, lcs.Value.Value, z, styleName);
      }
    }

    /// <summary>
    /// Draws one span-direction arrow set per face, taking the direction from the element's stored
    /// local system rather than from Revit geometry. Selections without Face geometry fall back to
    /// visible surfaces. If nothing is left, it shows the partial-selection warning when a
    /// selection exists and the no-results message otherwise.
    /// </summary>
    private void Visualizer_CreateSpanDirection(
      Autodesk.Revit.UI.UIApplication app, SpatialFieldManager sfm, Dictionary<long, KeyValuePair<GeometryObject, Reference>> elementGeometryReference) {
      
      IEnumerable<KeyValuePair<long, KeyValuePair<GeometryObject, Reference>>> onlyPlanes = null;
      
      //does user have selection which can be plotted?
      if (!elementGeometryReference.IsNullOrEmpty()) {
        // Keeps only entries whose geometry object is a Face; a selection of bars alone is
        // therefore discarded below.
        onlyPlanes = elementGeometryReference.Where(pair => pair.Value.Key is Face);
        if(onlyPlanes == null || onlyPlanes.Count() == 0) {
          elementGeometryReference = null;
        }
      }

      //selection is empty or has no surfaces...
      if(elementGeometryReference.IsNullOrEmpty()) {

        //try adding visible elements
        Dictionary<long, long> elementIdsByAnalytical;
        if(Visualizer_GetSurfacesElementIds(app, out elementIdsByAnalytical)) {
          Dictionary<long, KeyValuePair<GeometryObject, Reference>> elemGeomRef, elemZeroGeomRef;
          if(Visualizer_GetGeometry(app.ActiveUIDocument.Document, elementIdsByAnalytical, out elemGeomRef, out elemZeroGeomRef)) {
            //since this methode ignores 0-value results, it is necessary to add visible elements in any cases
            //even if there are predefined elements...
            elementGeometryReference = elemGeomRef;
          }
        }
      }

      //after this, we need to re-check if there are elements that we can plot (we still don't have any?)
      if(elementGeometryReference.IsNullOrEmpty()) {
        // A non-empty analytical selection means the user picked elements that cannot be drawn,
        // hence the partial-selection wording.
        if(!Visualizer_SelectedElementAnalyticalId.IsNullOrEmpty()) {
          Visualizer_ShowNoModelMessage(new KeyValuePair<string, string>(Properties.Resources.String_CaptionWarning, Properties.Resources.Dialog_Verification_NoResults_Part_Selection));
        } else {
          Visualizer_ShowNoModelMessage(new KeyValuePair<string, string>(Properties.Resources.String_CaptionWarning, Properties.Resources.Info_NoResults));
        }
        return;
      }

      //find the face (only faces!)
      onlyPlanes = elementGeometryReference.Where(pair => pair.Value.Key is Face);

      //there are elements but no surfaces => so ignore them
      if(onlyPlanes == null || onlyPlanes.Count() == 0) {
        // Geometry exists but none of it is a Face.
        Visualizer_ShowNoModelMessage(new KeyValuePair<string, string>(Properties.Resources.String_CaptionWarning, Properties.Resources.Dialog_Verification_NoResults_Part_Selection));
        return;
      }

      if(sfm == null) {
        sfm = Visualizer_GetSpatialFieldManager(app);
      }

      // One style serves every face, so it is looked up once outside the loop.
      string styleName = GetStyle((int)ResultsExplorer.Sdx.SdxData.EFalsePhysical.I_FLS_SPAN_DIRECTION, 0, false);

      foreach (KeyValuePair<long, KeyValuePair<GeometryObject, Reference>> lcs in onlyPlanes) {
        long id = lcs.Key;
        // The dictionary key is used as the Project_Header element key; only the stored BasisX is
        // drawn, as the span direction.
        Sdx.SdxLcs sdxLcs = Project_Header.Element[id].Lcs;
        XYZ x = new XYZ(sdxLcs.BasisX.X, sdxLcs.BasisX.Y, sdxLcs.BasisX.Z);
        Visualization_CreateFalseResultVisualization(
          sfm, ResultsExplorer.Sdx.SdxData.EFalsePhysical.I_FLS_SPAN_DIRECTION, lcs.Value.Key as Face, lcs.Value.Value, x, styleName);
      }
    }
    
    /// <summary>
    /// Fills PhysicalMeasureUnitsArr with the preferred unit list for each measure, looked up by
    /// analysis id and then measure type. It returns false only for null inputs. A measure whose
    /// units are not found keeps a null slot, and the method still returns true.
    /// </summary>
    private bool Visualizer_SetElementResultUnits(
      VisualizationData data, Dialog.DialogDataProject dataProject, Dialog.DialogDataView dataView) {
      if(data == null || dataProject == null || dataView == null) {
        return false;
      }

      int counter = data.PhysicalMeasureCount();
      data.PhysicalMeasureUnitsArr = new List<KeyValuePair<string, double>>[counter];

      for(int i = 0; i < counter; i++) {

        //find real physical type - units depends on it, not only the measure type
        ResultsExplorer.Sdx.SdxData.EPhysical physical;
        int physicalId = data.PhysicalMeasureIdArr[i];
        // Ids below O_RES1_NODE are EPhysical values themselves. Ids from O_RES1_NODE up to
        // O_RES1_BAR map to the node "other" type, then to the bar and surface ones in the next
        // two ranges, and anything from O_RES1_OTHER up to the scalar type. For example, an id
        // just above O_RES1_BAR resolves to I_RES_OTHER_BAR.
        if(physicalId < (int)ResultsExplorer.Sdx.SdxData.EPhysical.O_RES1_NODE) {
          physical = (ResultsExplorer.Sdx.SdxData.EPhysical)physicalId;
        } else if(physicalId >= (int)ResultsExplorer.Sdx.SdxData.EPhysical.O_RES1_NODE && physicalId < (int)ResultsExplorer.Sdx.SdxData.EPhysical.O_RES1_BAR) {
          physical = ResultsExplorer.Sdx.SdxData.EPhysical.I_RES_OTHER_NODE;
        } else if(physicalId >= (int)ResultsExplorer.Sdx.SdxData.EPhysical.O_RES1_BAR && physicalId < (int)ResultsExplorer.Sdx.SdxData.EPhysical.O_RES1_SURF) {
          physical = ResultsExplorer.Sdx.SdxData.EPhysical.I_RES_OTHER_BAR;
        } else if(physicalId >= (int)ResultsExplorer.Sdx.SdxData.EPhysical.O_RES1_SURF && physicalId < (int)ResultsExplorer.Sdx.SdxData.EPhysical.O_RES1_OTHER) {
          physical = ResultsExplorer.Sdx.SdxData.EPhysical.I_RES_OTHER_SURF;
        } else {
          physical = ResultsExplorer.Sdx.SdxData.EPhysical.I_RES_OTHER_SCALAR;
        }

        // The resolved physical type, not the raw id, selects the measure, so every user-defined
        // bar result shares one unit choice.
        ResultsExplorer.Sdx.SdxData.EMeasure measure = ResultsExplorer.Sdx.SdxData.PhysicalMeasure[physical];

        Dictionary<int, List<KeyValuePair<string, double>>> units;

        List<KeyValuePair<string, double>> prefferedUnit;

        // Both lookups must succeed: the selected analysis must have a unit table, and that table
        // must hold the measure.
        if(dataProject.DataUnits.TryGetValue(dataView.SelectedAnalysisId, out units) && units.TryGetValue((int)measure, out prefferedUnit)) {
          data.PhysicalMeasureUnitsArr[i] = prefferedUnit;
        }
      }
      return true;
    }

    /// <summary>
    /// Copies values, points and deformation vectors for element data.Id into arrays indexed
    /// [measure][segment][point]. It returns false on missing input, or when a measure id is absent
    /// from result; arrays already filled stay as they are. A measure with no entry for this
    /// element is skipped, and its slots stay null.
    /// </summary>
    private bool Visualizer_SetElementResultValues(VisualizationData data, Dictionary<int, Sdx.SdxPhysical> result) {
      if(data == null || data.PhysicalMeasureIdArr.IsNullOrEmpty() || data.PhysicalMeasureNameArr.IsNullOrEmpty()) {
        return false;
      }

      Visualizer_GetEnvelopedValueHandler envelopedValueHandler = null;
      bool isEnvelope = false;

      Sdx.SdxLoadCase loadCase;
      if(Project_Header.LoadCase.Count > 0) {
        // result must be non-empty, and exactly one load case must match the load case of its
        // first entry; otherwise ElementAt or Single throws.
        loadCase = Project_Header.LoadCase.Single(lc => lc.Id.Equals(result.Values.ElementAt(0).IdLoadCase));
        isEnvelope = loadCase.IsEnvelope;
        if(loadCase.IsEnvelope) {
          /*ignore*/
        }
      }

      // The outer dimension of each array is the measure index j, matching PhysicalMeasureIdArr.
      data.m_MojeNowePunkty = new XYZ[data.PhysicalMeasureCount()][][];
      data.PhysicalMeasureValuesArr = new double[data.PhysicalMeasureCount()][][][];
      data.MojeValueDeformationArr = new XYZ[data.PhysicalMeasureCount()][][];

      for(int j = 0; j < data.PhysicalMeasureCount(); j++) {
        int physicalId = data.PhysicalMeasureIdArr[j];
        Sdx.SdxPhysical physical;
        if(!result.TryGetValue(physicalId, out physical)) {
          return false;
        }

        List<SortedList<int, Sdx.SdxPhysicalValue>> segments = null;
        SortedList<int, Sdx.SdxPhysicalValue> segmentValues = null;
        // No values for this element under this measure: its per-measure slots remain null.
        if(!physical.Value.TryGetValue(data.Id, out segments))
          continue;


        // segmentValues is overwritten by the loop below before any read, so this assignment has no
        // effect on the result.
        segmentValues = segments[segments.Count - 1];



        int t = segments.Count; //t > 1 => nelinearni bary (u nas je to vzdy 2)
        data.m_MojeNowePunkty[j] = new XYZ[t][];
        data.PhysicalMeasureValuesArr[j] = new double[t][][];
        // PointsArr has no measure dimension and is reallocated for each measure, so after the
        // loop it holds the points of the last measure processed.
        data.PointsArr = new XYZ[t][];
        data.MojeValueDeformationArr[j] = new XYZ[t][];
        for(int i = 0; i < t; i++) {
          segmentValues = segments[i];

          bool isInitialValue = Project_Header.Result[(int)physical.Id].HasEnvelope;

          // Each segment's arrays are sized by its value count; the sorted keys are expected to
          // run 1..Count without gaps, or the writes below go out of range.
          data.PhysicalMeasureValuesArr[j][i] = new double[segmentValues.Count][]; //dictionary index -> element analysis id dependencies, id

          data.PointsArr[i] = new XYZ[segmentValues.Count]; //dopsano kvuli pozichovani textu s hodnotou

          //body v lok. souradnicich tykajici se primo kazde jednotlive hodnoty
          data.m_MojeNowePunkty[j][i] = new XYZ[segmentValues.Count];

          // ValueDeformationArr is replaced for every segment, so it ends up holding only the last
          // segment of the last measure; MojeValueDeformationArr keeps all of them.
          data.ValueDeformationArr = new XYZ[segmentValues.Count];
          data.MojeValueDeformationArr[j][i] = new XYZ[segmentValues.Count];

          foreach(int valuesIndex in segmentValues.Keys) {
            Sdx.SdxPhysicalValue physicalValue = segmentValues[valuesIndex];

            double value = physicalValue.Value;
            // Keys are 1-based: a segment keyed 1..5 fills slots 0..4. Each value is wrapped in a
            // one-element array.
            data.PhysicalMeasureValuesArr[j][i][valuesIndex - 1] = new double[] { value };

            double hodnotaX = physicalValue.Point.X;
            double hodnotaY = physicalValue.Point.Y;
            double hodnotaZ = physicalValue.Point.Z;

            data.PointsArr[i][valuesIndex - 1] = new XYZ(hodnotaX, hodnotaY, hodnotaZ);
            // The same deformation vector is written to both arrays; only the second keeps it per
            // measure and segment.
            data.ValueDeformationArr[valuesIndex - 1] = new XYZ(physicalValue.ValueXYZ.X, physicalValue.ValueXYZ.Y, physicalValue.ValueXYZ.Z);
            data.MojeValueDeformationArr[j][i][valuesIndex - 1] = new XYZ(physicalValue.ValueXYZ.X, physicalValue.ValueXYZ.Y, physicalValue.ValueXYZ.Z);

            // m_MojeNowePunkty repeats PointsArr but with the measure dimension, so points of
            // earlier measures survive.
            data.m_MojeNowePunkty[j][i][valuesIndex - 1] = new XYZ(hodnotaX, hodnotaY, hodnotaZ);
          }
        }
      }

      return true;
    }

    /// <summary>
    /// Sizes and fills the per-measure metadata arrays of data for the result ids that this element
    /// actually has. It returns false when the element is unknown or none of its results match. The
    /// style, unit-name, scale, minimum and maximum dictionaries are read with the indexer, so each
    /// must hold every kept physical id.
    /// </summary>
    private bool Visualizer_SetElementResultData(VisualizationData data, Dictionary<int, Sdx.SdxPhysical> result,
      Dictionary<int, string> styleName, Dictionary<int, string> unitName, Dictionary<int, double> unitMultiplier, Dictionary<int, double> scaleFactor, 
      Dictionary<int, double> minValue, Dictionary<int, double> maxValue, bool isComplementary) {

     Sdx.SdxModelItem modelItem;
      if(!Project_Header.Element.TryGetValue(data.Id, out modelItem)) {
        return false;
      }

      //search if there really are any results for element
      //this is important, because since we run analysis for each Revit view, if there are none results, the data in
      //Explorer shows results even from different Revit view
      List<int> physicalIds = new List<int>();
      // Measure order follows the enumeration order of result.Keys; every array filled below uses
      // that same index i.
      foreach(int physicalId in result.Keys) {
        if(modelItem.Result.Keys.Contains(physicalId)) {
          physicalIds.Add(physicalId);
        }
      }

      //so no physicals? skip this element
      if(physicalIds.IsNullOrEmpty()) {
        return false;
      }

      //prepare collections, some which are not collection WILL be assigned in calling methode as some sort of collection, so they have to be assigned here as collection as well
      data.IdRevit = modelItem.IdRevitMy;
      // Every parallel array gets the same length, the number of matching ids; later methods index
      // them together.
      data.PhysicalMeasureIdArr = new int[physicalIds.Count];
      data.PhysicalMeasureNameArr = new string[physicalIds.Count];
      data.PhysicalMeasureStyleNameArr = new string[physicalIds.Count];
      data.PhysicalMeasureUnitNameArr = new string[physicalIds.Count];
      data.PhysicalMeasureScaleFactorArr = new double[physicalIds.Count];
      data.IsPhysicalMeasureVectorArr = new bool[physicalIds.Count];
      data.PhysicalMeasureVectorArr = new XYZ[physicalIds.Count];
      data.PhysicalMeasureDisplayArr = new ResultsExplorer.Sdx.SdxData.EDisplaType[physicalIds.Count];
      data.PhysicalMeasureAbsoluteMaximumArr = new double[physicalIds.Count];

      for(int i = 0; i < physicalIds.Count; i++) {
        int physicalId = physicalIds[i];
        
        //find real physical type - units depends on it, not only the measure type
        ResultsExplorer.Sdx.SdxData.EPhysical physical = ResultsExplorer.Sdx.SdxData.EPhysical.I_NULL;
        if(physicalId < (int)ResultsExplorer.Sdx.SdxData.EPhysical.O_RES1_NODE) {
          physical = (ResultsExplorer.Sdx.SdxData.EPhysical)physicalId;
        } else if(physicalId >= (int)ResultsExplorer.Sdx.SdxData.EPhysical.O_RES1_NODE && physicalId < (int)ResultsExplorer.Sdx.SdxData.EPhysical.O_RES1_BAR) {
          physical = ResultsExplorer.Sdx.SdxData.EPhysical.I_RES_OTHER_NODE;
        } else if(physicalId >= (int)ResultsExplorer.Sdx.SdxData.EPhysical.O_RES1_BAR && physicalId < (int)ResultsExplorer.Sdx.SdxData.EPhysical.O_RES1_SURF) {
          physical = ResultsExplorer.Sdx.SdxData.EPhysical.I_RES_OTHER_BAR;
        } else if(physicalId >= (int)ResultsExplorer.Sdx.SdxData.EPhysical.O_RES1_SURF && physicalId < (int)ResultsExplorer.Sdx.SdxData.EPhysical.O_RES1_OTHER) {
          physical = ResultsExplorer.Sdx.SdxData.EPhysical.I_RES_OTHER_SURF;
        } else {
          physical = ResultsExplorer.Sdx.SdxData.EPhysical.I_RES_OTHER_SCALAR;
        }

        //save physical name
        if(physicalId < (int)ResultsExplorer.Sdx.SdxData.EPhysical.O_RES1_NODE) {
          // Built-in results are named by Visualizer_GetResultName, which takes isComplementary
          // into account; user-defined ones (O_RES1_NODE and above) use the name stored with the
          // element's result.
          data.PhysicalMeasureNameArr[i] = Visualizer_GetResultName(physicalId, isComplementary);
        } else {
          data.PhysicalMeasureNameArr[i] = modelItem.Result[physicalId].PhysicalName;
        }

        data.PhysicalMeasureIdArr[i] = physicalId;
        data.PhysicalMeasureStyleNameArr[i] = styleName[physicalId];
        data.PhysicalMeasureUnitNameArr[i] = unitName[physicalId];
        data.PhysicalMeasureScaleFactorArr[i] = scaleFactor[physicalId];
        data.IsPhysicalMeasureVectorArr[i] = modelItem.Result[physicalId].IsVector;
        data.PhysicalMeasureDisplayArr[i] = modelItem.Result[physicalId].DisplayType;
        Sdx.SdxXyz direction = modelItem.Result[physicalId].Direction;
        // The stored direction is normalized so only its orientation is carried.
        data.PhysicalMeasureVectorArr[i] = new XYZ(direction.X, direction.Y, direction.Z).Normalize();

        ResultsExplorer.Sdx.SdxData.EMeasure measure = ResultsExplorer.Sdx.SdxData.PhysicalMeasure[physical];

        // The larger magnitude of the two bounds, e.g. min -12.5 and max 8 give 12.5, so a
        // symmetric scale can be built around zero.
        data.PhysicalMeasureAbsoluteMaximumArr[i] = Math.Max(Math.Abs(minValue[physicalId]), Math.Abs(maxValue[physicalId]));
      }

      // The element's stored local axes, each normalized, in X, Y, Z order.
      data.Lcs = new XYZ[] {
        new XYZ(modelItem.Lcs.BasisX.X, modelItem.Lcs.BasisX.Y, modelItem.Lcs.BasisX.Z).Normalize(),
        new XYZ(modelItem.Lcs.BasisY.X, modelItem.Lcs.BasisY.Y, modelItem.Lcs.BasisY.Z).Normalize(),
        new XYZ(modelItem.Lcs.BasisZ.X, modelItem.Lcs.BasisZ.Y, modelItem.Lcs.BasisZ.Z).Normalize()
      };

      return true;
    }
        
    #endregion

    #region Helpers

    /// <summary>
    /// dictionary=(key=analytical id, value=geometry object and its reference)
    /// </summary>
    private bool Visualizer_GetGeometry(Document document, Dictionary<long, long> elemAnalyticalId, out Dictionary<long, KeyValuePair<GeometryObject, Reference>> elemGeomRef,
      out Dictionary<long, KeyValuePair<GeometryObject, Reference>> elemZeroGeomRef) {
      
      // The outputs start null, so a false return for empty input leaves both of them null. Each
      // non-zero key is resolved on its own. A zero key asks for all nodes: it fills
      // elemZeroGeomRef with the visible, and where a selection exists also selected, node
      // geometry. It returns false with a message when the analytical model is hidden, or when a
      // request made of one key finds nothing visible.
      elemGeomRef = null;
      elemZeroGeomRef = null;

      if(elemAnalyticalId.IsNullOrEmpty()) {
        return false;
      }

      elemGeomRef = new Dictionary<long, KeyValuePair<GeometryObject, Reference>>(elemAnalyticalId.Count);

      bool zeroGeom = false;

      foreach (long analyticalId in elemAnalyticalId.Keys) {
        // Only keys are read; the value paired with each analytical id is not used here.
        if(analyticalId == 0) {
          zeroGeom = true;
        } else {

          GeometryObject geomObject;
          Reference geomReference;
          if(Visualizer_GetGeometry(document, analyticalId, out geomObject, out geomReference)) {
            elemGeomRef[analyticalId] = new KeyValuePair<GeometryObject, Reference>(geomObject, geomReference);
          } else {
            // Failed lookups are still recorded, with a null reference, so every non-zero input
            // key appears in elemGeomRef.
            elemGeomRef[analyticalId] = new KeyValuePair<GeometryObject, Reference>(geomObject, null);
          }
        }
      }

      // The zero-id expansion needs project nodes; with none, elemZeroGeomRef stays null while the
      // method still returns true.
      if(zeroGeom && Project_Header.Node.Count > 0) {

        //get all model ids
        SortedList<long, Sdx.SdxNode> nodes = Project_Header.Node[0];
        List<long> modelRealIds = new List<long>(nodes.Count);
        foreach(long key in nodes.Keys) {
          modelRealIds.Add(nodes[key].IdRelative);//lose idMy? => but we are requesting ALL nodes so who cares
        }

        List<long> visibleAnalyticalModel;
        // Fails when no analytical element is visible in the active view; the user is warned and
        // nothing is returned.
        if(!RevitHelpers.GetVisibleModelElementId(document.ActiveView, typeof(AnalyticalElement), out visibleAnalyticalModel)) {
          HandleMessage(new KeyValuePair<string, string>(Properties.Resources.String_CaptionWarning, Properties.Resources.Info_AnalyticalModelHidden));
          return false;
        }

        //get analutical ids
        Dictionary<long, long> elementIdsByAnalytical = RevitHelpers.GetElementAnalyticalModelIds(document, modelRealIds);

        //filter analytical ids, just the visible ones
        IEnumerable<KeyValuePair<long, long>> visibleElementIdsByAnalytical = elementIdsByAnalytical.Where(pair => visibleAnalyticalModel.Contains(pair.Value));
        
        //check if analytical model is visible at all
        if(!Visualizer_SelectedElementAnalyticalId.IsNullOrEmpty()) {
          // A lone selection entry with value -1 marks an opened explorer project and disables the
          // selection filter.
          if(Visualizer_SelectedElementAnalyticalId.Count == 1 && Visualizer_SelectedElementAnalyticalId.Values.Contains(-1)) {
            //case wehe if explorer project is opened
          } else
            //only visible and selected ones
            visibleElementIdsByAnalytical = visibleElementIdsByAnalytical.Where(pair => Visualizer_SelectedElementAnalyticalId.Contains(pair));
        }

        //check again if analytical model is visible
        if(elemAnalyticalId.Count == 1 && visibleElementIdsByAnalytical.Count() == 0) {
          HandleMessage(new KeyValuePair<string, string>(Properties.Resources.String_CaptionWarning, Properties.Resources.Info_AnalyticalModelHiddenForSet));
          return false;
        }

        //get geometry
        elemZeroGeomRef = new Dictionary<long, KeyValuePair<GeometryObject, Reference>>(visibleElementIdsByAnalytical.Count());
        foreach(KeyValuePair<long, long> pair in visibleElementIdsByAnalytical) {
    
          KeyValuePair<GeometryObject, Reference> geomRef;
          // Geometry already resolved for a non-zero id is reused instead of being fetched twice.
          if(!elemGeomRef.TryGetValue(pair.Key, out geomRef)) {
            GeometryObject geomObject;
            Reference geomReference;
            if(Visualizer_GetGeometry(document, pair.Key, out geomObject, out geomReference)) {
              geomRef = new KeyValuePair<GeometryObject, Reference>(geomObject, geomReference);
            }
          }
          // When lookup fails, geomRef keeps its default of two nulls and is still stored.
          elemZeroGeomRef[pair.Key] = geomRef;

        }
      }



      return true;
    }
    
    /// <summary>
    /// Resolves one Revit element id to its geometry object and reference through
    /// RevitHelpers.GetGeometryObject, returning false when the document has no such element.
    /// </summary>
    private bool Visualizer_GetGeometry(Document document, long idRevit, out GeometryObject geomObject, out Reference geomReference) {

      geomObject = null;
      geomReference = null;

      if(idRevit == 0) {
        // Zero counts as success with no geometry, which lets callers treat the "all nodes" id
        // without a lookup.
        return true;
      }

      Element element = document.GetElement(new ElementId(idRevit));

      if(element == null) {
        return false;
      }

      return RevitHelpers.GetGeometryObject(element, out geomObject, out geomReference);
    }
    #endregion
  }
}
