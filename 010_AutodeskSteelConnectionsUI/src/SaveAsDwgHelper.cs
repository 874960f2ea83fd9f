using System;
using Autodesk.Revit.UI;
using Autodesk.SteelConnectionsDB;
using Microsoft.Win32;

namespace Autodesk.SteelConnectionsUI
{
    /// <summary>
    /// Helper class for saving Advance Steel DWG files that don't support saveAs within their app.
    /// </summary>
    internal static class SaveAsDwgHelper
    {
        /// <summary>
        /// Saves the current Advance Steel DWG file with a new name and/or location.
        /// </summary>
        /// <param name="uiApp">The Revit UIApplication.</param>
        internal static void SaveAs(Autodesk.Revit.UI.UIApplication uiApp)
        {
            UIDocument uiDoc = uiApp.ActiveUIDocument;
            Autodesk.Revit.DB.Document doc = uiDoc.Document;
            var att = SteelModelManager.Instance.GetAttachments(doc);
            
            var filename = string.Empty;
            using (var trans = new FabricationTransaction(doc, false, "Save as Advance Steel dwg file"))
            {
                // The attachments must exist and have a model id. Otherwise nothing is saved and a
                // message is shown instead.
                if (att != null && !string.IsNullOrEmpty(att.ExtModelId))
                {
                    // Indirect fill these object on dwb database to prevent to much memory consuption.
                    SerializeConcreteObjects(doc);
                    
                    var saveFileDialog = new SaveFileDialog();
                    saveFileDialog.Filter = "Advance Steel dwg file (*.dwg)|*.dwg";
                    var res = saveFileDialog.ShowDialog();
                    if (res == true)
                    {
                        filename = saveFileDialog.FileName;
                        
                        using (var source = SteelDwgServices.SafeSaveDwg(att))
                        {
                            try
                            {
                                // If file already exist delete it
                                if (System.IO.File.Exists(filename))
                                {
                                    System.IO.File.Delete(filename);
                                }

                                System.IO.File.Move(source.FilePath, filename);
                                
                                // The file has already been moved to the chosen path, so the
                                // temporary source must give up its claim on it. Otherwise
                                // disposing it could try to delete or reopen the moved file.
                                source.ReleaseFile();
                            }
                            catch (System.Exception ex)
                            {
                                SCAssert.Assert(false, $"Failed to overwrite existing file: {ex.Message}");
                                System.Windows.MessageBox.Show($"The Advance Steel dwg file could not be saved: {ex.Message}");
                                filename = string.Empty;
                            }
                        }
                    }
                }
                else
                {
                    System.Windows.MessageBox.Show("This model does not contain fabrication information compatible to Advance Steel");   
                }
                
                // The commit runs on every path, including a cancelled dialog, a failed move and a
                // model without fabrication data.
                trans.Commit();
            }
            
            // The filename is set only after the user confirms the dialog, so materials are mapped
            // only when a save was attempted. If the move failed, the filename is cleared and the
            // mapping is skipped.
            if (!string.IsNullOrEmpty(filename))
                SteelModelManager.MapMaterialsToAS(doc, filename, true);
        }
        
        
        internal static void SerializeConcreteObjects(Autodesk.Revit.DB.Document doc)
        {
            Autodesk.AdvanceSteel.CADLink.Database.ObjectId[] objectIds = null;

            // Create a ASDB filter to access Bolt, WeldLine, etc...
            Autodesk.AdvanceSteel.CADAccess.ClassTypeFilter acpFilter = new Autodesk.AdvanceSteel.CADAccess.ClassTypeFilter();

            // Add accepted type to the filter.
            // This filter are cummulative and can be complex using filter or negative filter(Not accepting this type)
            acpFilter.AppendAcceptedBaseClass(Autodesk.AdvanceSteel.CADAccess.FilerObject.eObjectType.kExternalConElement);

            Autodesk.AdvanceSteel.CADAccess.DatabaseManager.GetModelObjectIds(ref objectIds, acpFilter);

            // If there are no connection elements, the database is left as it is.
            if (objectIds != null && objectIds.Length > 0)
            {
                foreach (var objId in objectIds)
                {
                    var obj = Autodesk.AdvanceSteel.CADAccess.DatabaseManager.Open(objId) as Autodesk.AdvanceSteel.ConstructionTypes.ExternalConElement;
                    if (null != obj)
                    {
                        // Temporary solution for concrete < obj.CS = obj.CS; >
                        obj.CS = obj.CS;
                    }
                }
            }
        }
    }
}
