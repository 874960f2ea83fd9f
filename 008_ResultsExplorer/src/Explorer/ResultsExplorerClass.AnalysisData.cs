/*
 * Builds and refreshes the analysis lists that the results dialog shows, and reacts when analyses
 * are added, renamed or removed. Per-model maps of analysis GUIDs to names come from the ExtEvent
 * dictionaries or straight from Revit's ResultsAccess. A view is then built by choosing a model
 * and an analysis, reading an SdxHeader, and filling load cases, units and physical results in
 * that order. The add, modify and remove handlers update the DataCache_* stores and
 * Dialog_DataSet, and refresh the form combos with its event handling switched off.
 * Visualizer_Apply either asks the external event to clear the visualization or queues
 * Visualizer_CheckAndRun.
 */
namespace ResultsExplorer.Explorer
{
  using System;
  using System.Collections.Generic;
  using System.IO;
  using System.Linq;
  using System.Runtime.InteropServices;
  using System.Windows.Forms;
  using ResultsExplorer;
  using ResultsExplorer.Dialog;
  using ResultsExplorer.Forms;
  using ResultsExplorer.Sdx;
  using Autodesk.Revit.DB;
  using Autodesk.Revit.DB.ExtensibleStorage;
  using Autodesk.Revit.DB.ResultsBuilder;
  using Autodesk.Revit.DB.ResultsBuilder.RemoteResults;
  using Autodesk.Revit.UI;
  using Autodesk.Revit.UI.Events;

  public partial class ResultsExplorerClass : ResultsExplorer.Avf.AvfClient, IWin32Window, IDisposable
  {
#region Open and Download

    // Implemented from ExtEvent thread
    protected bool Project_GetNitrogenAnalysisDataNEW(DialogDataProject data)
    {
      // The analysis map is replaced outright, and each model gets a new inner dictionary filled
      // entry by entry. Adding or removing entries in DataAnalysisExtEvent later therefore does
      // not change the dialog's map.
      data.DataAnalysis = new Dictionary<string, Dictionary<Guid, string>>();
      // ToList takes a snapshot of the keys before the loop starts.
      foreach (string dataModelKey in DataAnalysisExtEvent.Keys.ToList())
      {
        Dictionary<Guid, string> customAnalysis = DataAnalysisExtEvent[dataModelKey];
        Dictionary<Guid, string> localCustomAnalysis = new Dictionary<Guid, string>();
        foreach (Guid dataAnalysisKey in customAnalysis.Keys.ToList())
        {
          localCustomAnalysis.Add(dataAnalysisKey, customAnalysis[dataAnalysisKey]);
        }

        data.DataAnalysis.Add(dataModelKey, localCustomAnalysis);
      }

      // Only AnalysisInfo is carried into a fresh AnalysisParameters for each GUID. Any other
      // members keep the values a new instance starts with.
      data.DataAnalysisParameters = new Dictionary<Guid, DialogDataProject.AnalysisParameters>();
      DialogDataProject.AnalysisParameters parameters = new DialogDataProject.AnalysisParameters();
      foreach (Guid guid in DataAnalysisParametersExtEvent.Keys.ToList())
      {
        parameters = DataAnalysisParametersExtEvent[guid];

        DialogDataProject.AnalysisParameters analysisParameters = new DialogDataProject.AnalysisParameters();
        analysisParameters.AnalysisInfo = parameters.AnalysisInfo;
        data.DataAnalysisParameters.Add(guid, analysisParameters);
      }

      // No failure path exists here, so the result is true whenever the method returns.
      return true;
    }

    /// <summary>
    /// Reads straight from the document's ResultsAccess and groups entries by ModelName.
    /// Descriptors are added first, then packages. Dictionary.Add throws ArgumentException if the
    /// same GUID turns up twice under one model, or twice in the parameters map.
    /// </summary>
    protected bool Project_GetNitrogenAnalysisData(DialogDataProject data, DelegateToGetBool isCancelled)
    {
      ResultsAccess resultsAccess = ResultsAccess.CreateResultsAccess(this.RevitDocument);
      data.DataAnalysis = new Dictionary<string, Dictionary<Guid, string>>();

      var resultsPackageDescriptors = resultsAccess.ResultsDescriptors.ToList();
      CustomResultsPackageDescriptorComparer comparer1 = new CustomResultsPackageDescriptorComparer();
      // Sorting fixes the order in which analyses are added to each model.
      // Project_GetDialogDataView later takes the first key as the default analysis.
      resultsPackageDescriptors.Sort(comparer1);

      foreach (ResultsPackageDescriptor resultsPackageDescriptor in resultsPackageDescriptors)
      {
        // Example: descriptors A and B under model M1 and C under M2 give {M1: {A, B}, M2: {C}}. A
        // package D under M1 then extends that entry to {A, B, D}.
        if (!data.DataAnalysis.Keys.Contains(resultsPackageDescriptor.ModelName))
        {
          Dictionary<Guid, string> customAnalysis = new Dictionary<Guid, string>();
          customAnalysis.Add(resultsPackageDescriptor.PackageGuid, resultsPackageDescriptor.AnalysisName);
          data.DataAnalysis.Add(resultsPackageDescriptor.ModelName, customAnalysis);
        }
        else
        {
          data.DataAnalysis[resultsPackageDescriptor.ModelName].Add(resultsPackageDescriptor.PackageGuid, resultsPackageDescriptor.AnalysisName);
        }
      }

      var resultsPackages = resultsAccess.ResultsPackages.ToList();
      CustomResultsPackageComparer comparer = new CustomResultsPackageComparer();
      resultsPackages.Sort(comparer);

      foreach (ResultsPackage resultsPackage in resultsPackages)
      {
        if (!data.DataAnalysis.Keys.Contains(resultsPackage.ModelName))
        {
          Dictionary<Guid, string> customAnalysis = new Dictionary<Guid, string>();
          customAnalysis.Add(resultsPackage.GUID, resultsPackage.AnalysisName);
          data.DataAnalysis.Add(resultsPackage.ModelName, customAnalysis);
        }
        else
        {
          data.DataAnalysis[resultsPackage.ModelName].Add(resultsPackage.GUID, resultsPackage.AnalysisName);
        }
      }

      // Parameters are keyed by package GUID alone, across all models, so a GUID appearing under
      // two models would also hit a duplicate Add.
      data.DataAnalysisParameters = new Dictionary<Guid, DialogDataProject.AnalysisParameters>();
      foreach (ResultsPackageDescriptor resultsPackageDescriptor in resultsPackageDescriptors)
      {
        DialogDataProject.AnalysisParameters analysisParameters = new DialogDataProject.AnalysisParameters()
        {
          AnalysisInfo = resultsPackageDescriptor.AnalysisInfo,
        };
        data.DataAnalysisParameters.Add(resultsPackageDescriptor.PackageGuid, analysisParameters);
      }

      foreach (ResultsPackage resultsPackage in resultsPackages)
      {
        DialogDataProject.AnalysisParameters analysisParameters = new DialogDataProject.AnalysisParameters()
        {
          AnalysisInfo = resultsPackage.AnalysisInfo,
        };
        data.DataAnalysisParameters.Add(resultsPackage.GUID, analysisParameters);
      }

      return true;
    }

    /// <summary>
    /// With no GUID from the results manager, it passes an empty model and Guid.Empty so the
    /// overload falls back to the first model and analysis. Otherwise the model name is taken from
    /// the local package, or from the cloud descriptor when no package exists.
    /// </summary>
    protected virtual bool Project_GetDialogDataView(DialogDataProject dataProject, out DialogDataView dataView)
    {
      if (this.GuidFromResultsManger.IsNullOrEmpty()) return this.Project_GetDialogDataView(dataProject, string.Empty, Guid.Empty, null, string.Empty, out dataView);

      RemoteResultsAccess resultsAccess = RemoteResultsAccess.CreateRemoteResultsAccess(this.RevitDocument);
      ResultsPackage resultsPackage = resultsAccess.GetResultsPackage(this.GuidFromResultsManger);
      ResultsPackageDescriptor resultsPackageDescriptor = resultsAccess.GetResultsPackageDescriptor(this.GuidFromResultsManger);
      string modelName = string.Empty;
      // If neither a package nor a descriptor is found, modelName stays empty. The overload then
      // picks the first model and discards this GUID.
      if (null == resultsPackage)
      {
        if (null != resultsPackageDescriptor)
        {
          modelName = resultsPackageDescriptor.ModelName;
        }
      }
      else
      {
        modelName = resultsPackage.ModelName;
      }

      return this.Project_GetDialogDataView(dataProject, modelName, this.GuidFromResultsManger, null, string.Empty, out dataView);
    }

    /// <summary>
    /// Resolves any missing selection to defaults, loads the analysis, and then tries to select the
    /// requested load case. It returns false for an empty project or when any loading step fails.
    /// </summary>
    protected virtual bool Project_GetDialogDataView(DialogDataProject dataProject, string idModel, Guid idAnalysis, ElementId? idLoadCase, string nameLoadCase, out DialogDataView dataView)
    {
      dataView = null;
      if (DialogDataProject.IsNullOrEmpty(dataProject))
      {
        return false;
      }

      // A requested analysis is dropped along with a missing model, because it might belong to
      // another model. The first analysis of the first model is used instead.
      if (string.IsNullOrEmpty(idModel) && dataProject.DataModel.Count > 0)
      {
        idModel = dataProject.DataModel.Keys.ElementAt(0);
        idAnalysis = Guid.Empty;
      }

      // If the model has no entry in DataAnalysis, idAnalysis stays empty and is passed on
      // unchanged.
      if (idAnalysis.IsNullOrEmpty() && dataProject.DataAnalysis.ContainsKey(idModel) && dataProject.DataAnalysis[idModel].Count > 0)
      {
        idAnalysis = dataProject.DataAnalysis[idModel].Keys.ElementAt(0);
      }

      // Project_GetAnalysisData has already selected the first load case. The requested one
      // replaces it only if its id exists for the selected analysis and its name matches exactly.
      // Otherwise the first load case stays selected and no error is raised.
      if (this.Project_GetAnalysisData(dataProject, idModel, idAnalysis, out dataView))
      {
        if (null != idLoadCase)
        {
          if (dataProject.DataLoadCase[dataView.SelectedAnalysisId].ContainsKey(idLoadCase) && nameLoadCase.Equals(dataProject.DataLoadCase[dataView.SelectedAnalysisId][idLoadCase]))
          {
            if (!this.Dialog_SetResultsDataPhysical(dataProject, dataView, this.Project_Header, idLoadCase, out string errorMessage))
            {
              HandleError(errorMessage);
              return false;
            }

            dataView.SelectedLoadCaseId = idLoadCase;
          }
        }

        return true;
      }
      else
      {
        return false;
      }
    }

    /// <summary>
    /// Handles an analysis added to a project. It works only on a cached project and touches the
    /// dialog only when it is showing that same project.
    /// </summary>
    public virtual void Project_UpdateDialogData_AddAnalysis_Handle(NitrogenId id)
    {
      bool isVisitedDoument = false;
      try
      {
        DialogDataProject dataProject = DataCache_GetProject(id.Project);
        // With no cached project, the verification entry for the current document path is dropped.
        // isVisitedDoument becomes true when the document still reports that path, and any
        // exception from reading it counts as false. The finally block then rebuilds the document
        // view.
        if (dataProject == null)
        {
          string documentPath = this.RevitDocument.PathName;
          if (!string.IsNullOrEmpty(documentPath))
          {
            DataCache_RemoveVerification(documentPath);
            try
            {
              isVisitedDoument = (null != this.RevitDocument && this.RevitDocument.PathName.Equals(documentPath));
            }
            catch
            {
              isVisitedDoument = false;
            }
          }

          return;
        }

        if (Project_UpdateDialogData_UpdateProjectData(dataProject, id.Project, id.Model, id.AnalysisGuid, id.Result))
        {
          DataCache_UpdateProject(id.Project, dataProject);
          // The cache is written back before the dialog is updated, so both hold the same updated
          // project.
          if (this.Dialog_IsVisible() && this.Dialog_DataSet.Project != null && this.Dialog_DataSet.Project.Id.Equals(id.Project))
          {
            // When the changed analysis is the one on screen, the dialog is switched to it again
            // so it shows the new data.
            if (this.Dialog_DataSet.View.SelectedAnalysisId == id.AnalysisGuid)
            {
              this.Dialog_OnChangeAnalysis(id.Model, id.AnalysisGuid);
            }

            // The Project reference is swapped under syncDialogDataSet.
            lock (this.syncDialogDataSet)
            {
              this.Dialog_DataSet.Project = dataProject;
            }

            // Both combo refreshes run between SetHandleEvents(false) and SetHandleEvents(true),
            // so repopulating them happens with the form's event handling off.
            Dialog_TryToInvoke(new DelegateToSetBool(Dialog_ResultsForm.SetHandleEvents), false);
            Dialog_TryToInvoke(new Action(Dialog_ResultsForm.UpdateComboModel));
            Dialog_TryToInvoke(new Action(Dialog_ResultsForm.UpdateComboAnalysis));
            Dialog_TryToInvoke(new DelegateToSetBool(Dialog_ResultsForm.SetHandleEvents), true);
          }
        }
      }
      finally
      {
        // The finally block also runs after the early return, so the document view is rebuilt in
        // that path too.
        if (isVisitedDoument)
        {
          Instance.Dialog_OnChangedDocumentView(RevitDocument, RevitView);
        }
      }
    }

    /// <summary>
    /// Handles a renamed or modified analysis. A name change is written straight into the cached
    /// project's map.
    /// </summary>
    protected virtual void Project_UpdateDialogData_ModifiedAnalysis_Handle(NitrogenId id)
    {
      try
      {
        DialogDataProject dataProject = DataCache_GetProject(id.Project);
        if (null == dataProject)
        {
          return;
        }

        bool isChangedName = false;
        // Indexing DataAnalysis by id.Model throws KeyNotFoundException when the cached project
        // has no such model.
        if (dataProject.DataAnalysis[id.Model].ContainsKey(id.AnalysisGuid))
        {
          if (!(dataProject.DataAnalysis[id.Model][id.AnalysisGuid] == id.AnalysisName))
          {
            dataProject.DataAnalysis[id.Model][id.AnalysisGuid] = id.AnalysisName;
            isChangedName = true;
          }
        }

        if (this.Dialog_IsVisible())
        {
          // Whenever the modified analysis is the selected one, Project_Header is replaced by a
          // newly read header. The success flag from GetSdxHeader is not checked.
          if (this.Dialog_DataSet.View.SelectedAnalysisId.Equals(id.AnalysisGuid))
          {
            this.GetSdxHeader(id.AnalysisGuid, out SdxHeader? header, out _);
            this.Project_Header = header;
          }

          // The analysis combo is repopulated only when the name actually changed.
          if (isChangedName)
          {
            Dialog_TryToInvoke(new DelegateToSetBool(Dialog_ResultsForm.SetHandleEvents), false);
            Dialog_TryToInvoke(new Action(Dialog_ResultsForm.UpdateComboAnalysis));
            Dialog_TryToInvoke(new DelegateToSetBool(Dialog_ResultsForm.SetHandleEvents), true);
          }
        }
      }
      finally
      {
      }
    }

    /// <summary>
    /// Which fields of id are set decides what was removed. An empty Model means the whole project.
    /// An empty AnalysisGuid means one model. Otherwise it is a single analysis.
    /// </summary>
    protected virtual void Project_UpdateDialogData_RemoveAnalysis_Handle(Document doc, NitrogenId? id)
    {
      if (id == null || string.IsNullOrEmpty(id.Project))
      {
        return;
      }

      bool isVisitedDoument = false;
      try
      {
        // Removing a whole project drops its project and view caches, plus the verification entry
        // for the current document path.
        if (string.IsNullOrEmpty(id.Model))
        {
          DataCache_RemoveProject(id.Project);
          DataCache_RemoveVerification(this.RevitDocument.PathName);
          DataCache_RemoveView(id.Project);

          if (this.Dialog_IsVisible())
          {
            // The view is rebuilt only if the dialog is showing the removed project.
            isVisitedDoument = Dialog_DataSet.Project.Id.Equals(id.Project);
          }
        }
        else
        {
          var project = DataCache_GetProject(id.Project);
          
          // With no usable cached project, only the views tied to this analysis are removed. The
          // dialog is closed once no cached views are left at all.
          if (DialogDataProject.IsNullOrEmpty(project))
          {
            if (!id.AnalysisGuid.IsNullOrEmpty())
            {
              DataCache_RemoveViewByAnalysis(id.Project, id.AnalysisGuid);
            }

            if (DataCacheView.Values.Count == 0)
            {
              if (this.Dialog_IsVisible())
              {
                Dialog_TryToInvoke(new Action(Dialog_ResultsForm.Close));
              }
            }
          }
          else
          {
            if (id.AnalysisGuid.IsNullOrEmpty())
            {
              Project_UpdateDialogData_RemoveModel(project, id.Model);
              // If models remain, the project is re-cached. When the removed model was the
              // selected one, the finally block rebuilds the whole view; otherwise only the model
              // combo is refreshed.
              if (project.DataModel.Count > 0)
              {
                DataCache_UpdateProject(id.Project, project);
                if (this.Dialog_IsVisible())
                {
                  isVisitedDoument = Dialog_DataSet.View.SelectedModelId.Equals(id.Model);
                  if (!isVisitedDoument)
                  {
                    Dialog_TryToInvoke(new DelegateToSetBool(Dialog_ResultsForm.SetHandleEvents), false);
                    Dialog_TryToInvoke(new Action(Dialog_ResultsForm.UpdateComboModel));
                    Dialog_TryToInvoke(new DelegateToSetBool(Dialog_ResultsForm.SetHandleEvents), true);
                  }
                }
              }
              else
              {
                // Removing the last model removes the project and forces a view rebuild.
                DataCache_RemoveProject(id.Project);
                isVisitedDoument = true;
              }
            }
            else
            {
              Project_UpdateDialogData_RemoveAnalysis(project, id.Model, id.AnalysisGuid);
              // An analysis removal that leaves its model empty also removes the model. If that
              // was the last model, the project is removed and the dialog is closed.
              if (project.DataAnalysis.ContainsKey(id.Model) && project.DataAnalysis[id.Model].Count == 0)
              {
                Project_UpdateDialogData_RemoveModel(project, id.Model);
                if (project.DataModel.Count > 0)
                {
                  DataCache_UpdateProject(id.Project, project);
                  if (this.Dialog_IsVisible())
                  {
                    isVisitedDoument = Dialog_DataSet.View.SelectedModelId.Equals(id.Model);
                    if (!isVisitedDoument)
                    {
                      Dialog_TryToInvoke(new DelegateToSetBool(Dialog_ResultsForm.SetHandleEvents), false);
                      Dialog_TryToInvoke(new Action(Dialog_ResultsForm.UpdateComboModel));
                      Dialog_TryToInvoke(new DelegateToSetBool(Dialog_ResultsForm.SetHandleEvents), true);
                    }
                  }
                }
                else
                {
                  DataCache_RemoveProject(id.Project);
                  isVisitedDoument = true;
                  if (this.Dialog_IsVisible())
                  {
                    Dialog_TryToInvoke(new Action(Dialog_ResultsForm.Close));
                  }
                }
              }
              else
              {
                // Other analyses are left, so the project is re-cached. A full rebuild happens
                // only if the removed analysis was the selected one.
                DataCache_UpdateProject(id.Project, project);
                if (this.Dialog_IsVisible())
                {
                  isVisitedDoument = Dialog_DataSet.View.SelectedAnalysisId.Equals(id.AnalysisGuid);
                  if (!isVisitedDoument)
                  {
                    Dialog_TryToInvoke(new DelegateToSetBool(Dialog_ResultsForm.SetHandleEvents), false);
                    Dialog_TryToInvoke(new Action(Dialog_ResultsForm.UpdateComboAnalysis));
                    Dialog_TryToInvoke(new DelegateToSetBool(Dialog_ResultsForm.SetHandleEvents), true);
                  }
                }
              }
            }
          }
        }
      }
      finally
      {
        // The rebuild uses the doc passed in rather than RevitDocument.
        if (isVisitedDoument)
        {
          Dialog_OnChangedDocumentView(doc, RevitView);
        }
      }
    }

    /// <summary>
    /// Builds a new view for one model and analysis in a fixed order: header, load cases, units,
    /// then physical results. Each later step reads what the earlier ones stored on dataProject or
    /// Project_Header. On failure the error goes to HandleError, false is returned, and dataView
    /// may be non-null but only partly filled.
    /// </summary>
    protected virtual bool Project_GetAnalysisData(DialogDataProject dataProject, string idModel, Guid idAnalysis, out DialogDataView dataView)
    {
      dataView = null;
      if (DialogDataProject.IsNullOrEmpty(dataProject))
      {
        return false;
      }

      dataView = new DialogDataView();
      dataView.SelectedModelId = idModel;
      dataView.SelectedAnalysisId = idAnalysis;
      
      string errorMessage;
      NitrogenId id = NitrogenId.GetSelected(dataProject, dataView);
      // The cached header is reused only when it belongs to the same package and still passes
      // IsValid. Otherwise the analysis GUID is stored in guidExtEvent and a new header is read.
      if (Project_Header == null || !Project_Header.CurrentPackageName.Equals(idAnalysis) || !Project_Header.IsValid())
      {
        this.guidExtEvent = idAnalysis;
        if (!this.GetSdxHeader(idAnalysis, out var header, out errorMessage))
        {
          HandleError(errorMessage);
          return false;
        }

        Project_Header = header;
      }

      if (!this.Dialog_SetResultsDataLoadCase(dataProject, this.Project_Header, idAnalysis, out errorMessage))
      {
        HandleError(errorMessage);
        return false;
      }

      if (!this.Dialog_SetResultsDataUnits(dataProject, this.Project_Header, idAnalysis, out errorMessage))
      {
        HandleError(errorMessage);
        return false;
      }

      ElementId? idLoadCase = null;

      // The first load case becomes the default selection. If the analysis has none, idLoadCase
      // stays null and is passed on as null.
      if (dataProject.DataLoadCase[idAnalysis].Count > 0)
        idLoadCase = dataProject.DataLoadCase[idAnalysis].Keys.ElementAt(0);

      if (!this.Dialog_SetResultsDataPhysical(dataProject, dataView, Project_Header, idLoadCase, out errorMessage))
      {
        HandleError(errorMessage);
        return false;
      }

      dataView.SelectedLoadCaseId = idLoadCase;
      return true;
    }

    /// <summary>
    /// Joins the document's directory and fileName with a backslash. Example: a document at
    /// C:\P\a.rvt with fileName r.sdx gives C:\P\r.sdx.
    /// </summary>
    protected string Project_GetLocalPath(NitrogenId id, string fileName, bool forceDownload = false)
    {
      return $"{Path.GetDirectoryName(RevitDocument.PathName)}\\{fileName}";
    }
#endregion

#region Dialog
    /// <summary>
    /// Sets Project_Header for a package, reading it from the local ResultsBuilder package first
    /// and from the cloud descriptor otherwise. If neither exists, no error is reported and the
    /// header is kept with only CurrentPackageName set.
    /// </summary>
    public void SetSdxHeader(Guid guid)
    {
      SdxHeader sdxHeader = SdxHeader.Create();
      sdxHeader.CurrentPackageName = guid;

      RemoteResultsAccess resultsAccess = RemoteResultsAccess.CreateRemoteResultsAccess(RevitDocument);
      ResultsPackage resultsPackage = resultsAccess.GetResultsPackage(guid);
      ResultsPackageDescriptor resultsPackageDescriptor = resultsAccess.GetResultsPackageDescriptor(guid);
      if (null != resultsPackage)
        sdxHeader.ReadResultsBuilder(resultsPackage, RevitDocument);
      else if (null != resultsPackageDescriptor)
        sdxHeader.ReadResultsFromCloud(resultsPackageDescriptor, RevitDocument);
      
      this.Project_Header = sdxHeader;
    }

    /// <summary>
    /// Uses the same lookup order as SetSdxHeader but reports failure. When neither a package nor a
    /// descriptor exists, it returns false with the PARSER_ERROR_CanNotSetReader text, and header
    /// is still the newly created, unread instance.
    /// </summary>
    protected bool GetSdxHeader(Guid packageGuid, out SdxHeader? header, out string error)
    {
      header = null;

      header = SdxHeader.Create();
      header.CurrentPackageName = packageGuid;

      RemoteResultsAccess resultsAccess = RemoteResultsAccess.CreateRemoteResultsAccess(RevitDocument);
      ResultsPackage resultsPackage = resultsAccess.GetResultsPackage(packageGuid);
      ResultsPackageDescriptor resultsPackageDescriptor = resultsAccess.GetResultsPackageDescriptor(packageGuid);
      if (null == resultsPackage && null == resultsPackageDescriptor)
      {
        error = Properties.Resources.PARSER_ERROR_CanNotSetReader;
        return false;
      }
      else if (null != resultsPackage)
        header.ReadResultsBuilder(resultsPackage, RevitDocument);
      else
        header.ReadResultsFromCloud(resultsPackageDescriptor, RevitDocument);

      error = string.Empty;
      return true;
    }

#endregion

#region Visualizer

    private bool Visualizer_IsShowNoModelMessage
    {
      get;
      set;
    }

    private bool Visualizer_IsShowNoResultMessage
    {
      get;
      set;
    }

    private List<DialogGridTreeResult> Visualizer_ResultRegular { get; set; }

    private List<DialogGridTreeResult> Visualizer_ResultComplementary { get; set; }

    private Dictionary<int, SdxPhysical> Visualizer_ResultRegularData { get; set; }

    private Dictionary<int, SdxPhysical> Visualizer_ResultComplementaryData { get; set; }

    private Dictionary<long, long> Visualizer_ElementAnalyticalId { get; set; }

    private Dictionary<long, long> Visualizer_SelectedElementAnalyticalId { get; set; }

    private bool Visualizer_UseSelection { get; set; }

    /// <summary>
    /// Each exit either raises the external event or calls InternalEvent_SignalFinished. The clear
    /// path does both.
    /// </summary>
    protected virtual void Visualizer_Apply()
    {
      if (null == this.Dialog_ResultsForm)
      {
        this.InternalEvent_SignalFinished();
        return;
      }

     // With no result checked, the cached view for this project and the current view's UniqueId is
     // removed, and the external event is asked to clear the visualization.
     if (!Dialog_DataSet.View.IsAnyResultChecked())
      {
        DataCache_RemoveView(this.Dialog_DataSet.Project.Id, this.RevitView.UniqueId.ToString());

        if (null != this.externalEvent)
        {
          this.externalAction = EActionExternal.OnClearVisualization;
          this.externalEvent.Raise();
        }

        this.InternalEvent_SignalFinished();
        return;
      }

      NitrogenId id = NitrogenId.GetSelected(this.Dialog_DataSet.Project, this.Dialog_DataSet.View);
      // The selected project must pass Project_IsFromNitrogen before any visualization is queued.
      if (!this.Project_IsFromNitrogen(id.Project))
      {
        HandleError(Properties.Resources.Exception_NoProject);
        this.InternalEvent_SignalFinished();
        return;
      }

      if (null != this.externalEvent)
      {
        // The action and its arguments are stored before Raise because Revit runs the external
        // event handler later, outside this call.
        this.externalAction = EActionExternal.OnExecuteAction;
        this.externalActionArgs = new ToHandleExternalAction(this.Visualizer_CheckAndRun);
        this.externalEvent.Raise();
      }
      else
      {
        this.InternalEvent_SignalFinished();
      }
    }

    #endregion
  }
}
