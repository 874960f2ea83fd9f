/*
 * Opens cloud-hosted Revit models for the UI: either the current cloud model, or a chosen past
 * version saved as a local file. OpenModel first reuses an open document with the same region,
 * project GUID and model GUID. Otherwise it asks the optional upgrade detector, checks single-user
 * ownership and opens the cloud path. OpenModelAtVerison asks the user for a target file, writes
 * the version there, opens it detached and saves it over itself. Each open runs inside an
 * OpenModelScope created before the open call, so its event handlers see the load, and failures
 * are passed to that scope's handleError.
 */
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.CloudWorksharing.UI.Views;
using Autodesk.Revit.DB;
using Autodesk.Revit.Exceptions;
using Autodesk.Revit.UI;
using System;
using System.Collections.Generic;
using System.IO;

namespace Autodesk.Revit.CloudWorksharing.UI.DataOperations
{
    public class CloudWorksharingDataOperationsUiService: ICloudWorksharingDataOperationsUiService
    {
        /// <summary>
        /// Suffix added by OpenModel and GetVersionFileName. The EndsWith check in OpenModel is
        /// case-sensitive, so "Model.RVT" becomes "Model.RVT.rvt".
        /// </summary>
        const string sRvtExtension = ".rvt";

        private readonly UIApplication _uiApplication;
        /// <summary>
        /// May be null. OpenModel then treats the model as not an upgrade candidate.
        /// </summary>
        private readonly IInPlaceUpgradeDetection _inPlaceUpgradeDetection;

        public CloudWorksharingDataOperationsUiService(UIApplication uiApplication, IInPlaceUpgradeDetection inPlaceUpgradeDetection)
        {
            _uiApplication = uiApplication;
            _inPlaceUpgradeDetection = inPlaceUpgradeDetection;
        }

        /// <summary>
        /// Returns the cloud path of the first open cloud document whose region, project GUID and
        /// model GUID all equal the arguments. The region is compared with case-sensitive Equals.
        /// Returns null when there is no Application or no match, and OpenModel takes null as the
        /// signal to open the model fresh.
        /// </summary>
        private ModelPath isCloudModelAlreadyOpened(string region, Guid projectGuid, Guid modelGuid)
        {
            if (null != _uiApplication.Application)
            {
                DocumentSet documents = _uiApplication.Application.Documents;
                foreach (Document doc in documents)
                {
                    if (doc.IsModelInCloud)
                    {
                        ModelPath modelPath = doc.GetCloudModelPath();

                        if (modelPath.Region.Equals(region))
                        {
                            if (modelPath.GetProjectGUID().Equals(projectGuid))
                            {
                                if (modelPath.GetModelGUID().Equals(modelGuid))
                                {
                                    return modelPath;
                                }
                            }
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// oopts is changed in place: an upgrade candidate gets ToOpenCloudCentralModel set on the
        /// caller's object before the open reads it.
        /// </summary>
        public void OpenModel(string region, Guid projectGuid, Guid modelGuid, string modelType, string displayName, OpenOptions oopts)
        {
            if (!displayName.EndsWith(sRvtExtension))
            {
                displayName += sRvtExtension;
            }

            // Only the exact lowercase string "singleuser" selects single-user handling; any other
            // model type is treated as workshared.
            bool isSingleUser = modelType == "singleuser";
            ModelPath path = isCloudModelAlreadyOpened(region, projectGuid, modelGuid);

            if (null != path)
            {
                // Model is already opened - so just show the open document and return.
                try
                {
                    // Switches to the document that is already open instead of opening a second
                    // copy. A scope is built only if this throws, and only to show the error.
                    _uiApplication.OpenAndActivateDocument(path, oopts, false);
                }
                catch(Exception openingDocEx)
                {
                    using (OpenModelScope openModelScope = new OpenModelScope(_uiApplication, displayName, isSingleUser))
                    {
                        openModelScope.handleError(openingDocEx, _uiApplication.Application);
                    }
                }
                return;
            }

            // Determine whether the cloud central model may need an in-place upgrade.
            // Detection failures fall back to a normal open.
            bool isUpgradeCandidate = false;
            try
            {
                // A null detector and a thrown exception both leave isUpgradeCandidate false. The
                // exception is only journaled, so detection never blocks the open.
                isUpgradeCandidate = _inPlaceUpgradeDetection != null
                    && _inPlaceUpgradeDetection.IsInPlaceUpgradeCandidate(region, projectGuid, modelGuid);
            }
            catch (Exception detectionEx)
            {
                _uiApplication.Application.WriteJournalComment(
                    string.Format("InPlaceSync: candidate detection failed ({0}: {1}) — using normal open", detectionEx.GetType().Name, detectionEx.Message),
                    false);
            }

            // The scope must exist before OpenAndActivateDocument because its constructor
            // subscribes to the opening events. Disposing it runs any deferred completion and
            // unsubscribes.
            using (OpenModelScope openModelScope = new OpenModelScope(_uiApplication, displayName, isSingleUser))
            {
                try
                {
                    Application.ValidateUserConfigurationSettings(true);

                    path = new CloudPath(region, projectGuid, modelGuid);

                    string owner = string.Empty;
                    if (isSingleUser)
                    {
                        // An empty owner means nobody holds the single-user session. Example: if
                        // the owner is "userA" and Username is "userB", the in-use message is
                        // shown and the method returns without opening. If the owner equals
                        // Username, the model opens normally.
                        owner = ModelUtils.GetSingleUserModelCurrentSessionOwner(path).ToString();
                        if (owner != string.Empty)
                        {
                            if (owner != _uiApplication.Application.Username)
                            {
                                string notificationMessage = string.Format(Properties.Resources.String_Revit_ModelinUseMainInstruction, owner, displayName);

                                openModelScope.handleError(notificationMessage, Properties.Resources.String_Revit_ModelinUseMainContent);

                                return;
                            }
                        }
                    }

                    if (isUpgradeCandidate)
                    {
                        _uiApplication.Application.WriteJournalComment(
                            "InPlaceSync: opening the cloud central model in place", false);
                        oopts.ToOpenCloudCentralModel = true;
                    }

                    _uiApplication.OpenAndActivateDocument(path, oopts, false);
                }
                catch (Exception ex)
                {
                    // Any failure in validation, the ownership lookup or the open is reported
                    // through the scope's UI and is not rethrown.
                    openModelScope.handleError(ex, _uiApplication.Application);
                    return;
                }
            }
        }

        /// <summary>
        /// Returns silently if the dialog is not confirmed. It also returns, after a notice, when
        /// the chosen path is already open; the path is compared case-insensitively with each
        /// document's PathName.
        /// </summary>
        public void OpenModelAtVerison(string region, Guid projectGuid, Guid modelGuid, string modelType, int modelVersion, string displayName, string strDisplayTime, 
                                       int displayVersion, OpenOptions oopts)
        {
            bool isSingleUser = modelType == "singleuser";

            FileSaveDialog saveAsDlg = new FileSaveDialog(Properties.Resources.FileSaveDialogRevit);
            // Computed before the dialog shows. DateTime.Parse in GetVersionFileName throws on an
            // unparsable time string, and that exception is raised outside the scope's error
            // handling.
            saveAsDlg.InitialFileName = GetVersionFileName(displayName, strDisplayTime, displayVersion);
            ModelPath selectedModelPath;
            using (saveAsDlg)
            {
                if (saveAsDlg.Show() != ItemSelectionDialogResult.Confirmed)
                    return;

                selectedModelPath = saveAsDlg.GetSelectedModelPath();
                foreach (Document document in _uiApplication.Application.Documents)
                {
                    if (string.Compare(document.PathName, selectedModelPath.GetPath(), StringComparison.InvariantCultureIgnoreCase) == 0)
                    {
                        TaskDialog template = new TaskDialog(Properties.Resources.FileSaveDialogAlreadyOpenedTitle);
                        template.TitleAutoPrefix = false;
                        template.MainInstruction = Properties.Resources.FileSaveDialogAlreadyOpenedInstruction;
                        template.MainContent = Properties.Resources.FileSaveDialogAlreadyOpenedDescription;
                        template.Show();
                        return;
                    }
                }
            }

            // Created only after the dialog is disposed, so the error UI and event tracking cover
            // just the version creation, open and save.
            using (OpenModelScope openModelScope = new OpenModelScope(_uiApplication, displayName, isSingleUser))
            {
                try
                {
                    ModelPath modelPath = ModelPathUtils.ConvertCloudGUIDsToCloudPath(region, projectGuid, modelGuid);

                    // Set the flag to allow to open the local file later
                    oopts.AllowOpeningLocalByWrongUser = true;

                    // Writes the requested cloud version to the user's chosen path. Any result
                    // other than OK becomes an exception, so it reaches handleError below.
                    RelatedFileResult res = RelatedFileUtils.CreateFileFromCloudVersion(modelPath, selectedModelPath, 
                                                                                        modelVersion: modelVersion);

                    if (res == RelatedFileResult.RelatedFileResult_OK)
                    {
                        SaveAsOptions saveAsOptions;
                        // Both branches detach and preserve worksets. They differ only in workset
                        // configuration: single-user reopens the last viewed worksets, and
                        // workshared closes them all.
                        if (isSingleUser)
                        {
                            WorksetConfiguration opt = new WorksetConfiguration(WorksetConfigurationOption.OpenLastViewed);
                            oopts.SetOpenWorksetsConfiguration(opt);
                            oopts.DetachFromCentralOption = DetachFromCentralOption.DetachAndPreserveWorksets;
                        }
                        else
                        {
                            WorksetConfiguration opt = new WorksetConfiguration(WorksetConfigurationOption.CloseAllWorksets);
                            oopts.SetOpenWorksetsConfiguration(opt);
                            oopts.DetachFromCentralOption = DetachFromCentralOption.DetachAndPreserveWorksets;
                        }

                        // Opening makes the new file the active document, which
                        // SaveCloudModelAsLocalFile relies on because it works on
                        // ActiveUIDocument.
                        _uiApplication.OpenAndActivateDocument(selectedModelPath, oopts, false);

                        saveAsOptions = new SaveAsOptions();
                        saveAsOptions.OverwriteExistingFile = true;
                        if (!isSingleUser)
                        {
                            // A workshared version is saved as a new central with all worksets
                            // closed by default. A single-user version is saved as a plain file,
                            // overwriting itself.
                            saveAsOptions.SetWorksharingOptions(new WorksharingSaveAsOptions {SaveAsCentral = true, OpenWorksetsDefault = SimpleWorksetConfiguration.CloseAll});
                        }
                        
                        SaveCloudModelAsLocalFile(selectedModelPath, saveAsOptions);
                    }
                    else
                    {
                        throw new Autodesk.Revit.Exceptions.InvalidOperationException("File from cloud version not created!");
                    }
                    return;
                }
                catch (Exception openingDocEx)
                {
                    openModelScope.handleError(openingDocEx, _uiApplication.Application);
                    return;
                }
            }
        }

        /// <summary>
        /// Saves the active document to modelPath after unloading each loaded workshared link. On
        /// any failure it journals the error, deletes the file at modelPath if present and
        /// rethrows. The caller's handleError then shows the error, and no partly written local
        /// file is left.
        /// </summary>
        private void SaveCloudModelAsLocalFile(ModelPath modelPath, SaveAsOptions saveAsOptions)
        {
            try
            {
                // isWorkshared true with isEditableOnly false gathers workshared links whether or
                // not they are editable.
                IList<ElementId> linkIds = RevitLinkType.GetLinks(_uiApplication.ActiveUIDocument.Document, isWorkshared: true, isEditableOnly: false);
                foreach (ElementId linkId in linkIds)
                {
                    // Unload the link to avoid save link as relative path that is unable to open later -> can't open new local file in version.
                    if (RevitLinkType.IsLoaded(_uiApplication.ActiveUIDocument.Document, linkId))
                        if (_uiApplication.ActiveUIDocument.Document.GetElement(linkId) is RevitLinkType link)
                        {
                            link.Unload(null); // unload here - the link is not saved anyway (it was never saved cause it is to version of a cloud model).
                        }
                }

                _uiApplication.ActiveUIDocument.Document.SaveAs(modelPath, saveAsOptions);
            }
            catch (Exception ex)
            {
                // If can't save document with links, remove file.
                string fileName = modelPath.GetPath();

                _uiApplication.Application.WriteJournalComment($"Can't save document to: {fileName} {Environment.NewLine} {ex.Message}", true);

                if (File.Exists(fileName))
                {
                    File.Delete(fileName);
                    _uiApplication.Application.WriteJournalComment("Deleted document from: " + fileName, true);
                }
                throw;
            }
        }

        /// <summary>
        /// Builds the suggested name from the display name without its extension, the version
        /// number and the parsed time. The format dMMMyyy_HHmm gives day without leading zero,
        /// abbreviated month name, a year of at least three digits and 24-hour time. For
        /// "Tower.rvt" and version 3, the result is "Tower_version_3_" followed by that stamp and
        /// ".rvt". Parsing and month names follow the current culture.
        /// </summary>
        private string GetVersionFileName(string displayName, string strDisplayTime, int displayVersion)
        {
            string fileName = Path.GetFileNameWithoutExtension(displayName);
            DateTime dateTime = DateTime.Parse(strDisplayTime);
            return $"{fileName}_version_{displayVersion}_{dateTime.ToString("dMMMyyy_HHmm")}{sRvtExtension}";
        }
    }
}
