/*
 * Wraps the active Revit document for the energy-analysis commands. It reads energy settings, site
 * and weather-station data, and keeps the model id and name in an extensible-storage entity on
 * ProjectInformation under one fixed schema. It also creates per-user and temporary folders,
 * exports a gbXML energy model, and gates work behind the terms-of-use check stored by
 * `CEATermsOfUse`. Nearly every member reads `ActiveUIDocument.Document`, so an active document is
 * required.
 */
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Analysis;
using Autodesk.Revit.DB.ExtensibleStorage;

using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Windows.Forms;
using EnergyAnalysis.Exceptions;
using EnergyAnalysis.Dialogs;

namespace EnergyAnalysis.Helpers
{
    public class RevitApiHelper
    {
        private UIApplication _uiapp;

        public RevitApiHelper(UIApplication uiapp)
        {
            _uiapp = uiapp;
        }

        public AnalysisMode GetAnalysisType()
        {
            // The initial value is always replaced by the document's setting before it is
            // returned.
            AnalysisMode analysisType = AnalysisMode.ConceptualMassesAndBuildingElements;
            EnergyDataSettings energyDataSettings = EnergyDataSettings.GetFromDocument(_uiapp.ActiveUIDocument.Document);
            analysisType = energyDataSettings.AnalysisType;

            return analysisType;
        }

        public int GetAnalysisTypeInt()
        {
            int analysisType = (int)AnalysisMode.ConceptualMassesAndBuildingElements;
            EnergyDataSettings energyDataSettings = EnergyDataSettings.GetFromDocument(_uiapp.ActiveUIDocument.Document);
            analysisType = (int)energyDataSettings.AnalysisType;

            return analysisType;
        }

        public int GetBuildingTypeId()
        {
            // The literal is always replaced by the document's BuildingType before it is returned.
            int buildingType = 19;
            EnergyDataSettings energyDataSettings = EnergyDataSettings.GetFromDocument(_uiapp.ActiveUIDocument.Document);
            buildingType = (int)energyDataSettings.BuildingType;

            return buildingType;
        }
        
        public int GetBuildingOperatingScheduleId()
        {
            int buildingOperatingScheduleId = 0;
            EnergyDataSettings energyDataSettings = EnergyDataSettings.GetFromDocument(_uiapp.ActiveUIDocument.Document);
            // Adds one to the enum's integer value, so the enum value 0 returns 1.
            buildingOperatingScheduleId = (int) energyDataSettings.BuildingOperatingSchedule + 1;

            return buildingOperatingScheduleId;
        }

        public double GetLongitude()
        {
            return _uiapp.ActiveUIDocument.Document.SiteLocation.Longitude;
        }

        public double GetLatitude()
        {
            return _uiapp.ActiveUIDocument.Document.SiteLocation.Latitude;
        }

        //Format is <weatherstationId>_<year>.
        public int GetWeatherStationId()
        {
            // Takes the part before the first underscore: "100_2010" gives 100, while "abc_2010",
            // null or blank gives -1.
            string weatherStationName = _uiapp.ActiveUIDocument.Document.SiteLocation.WeatherStationName;
            if (weatherStationName != null && weatherStationName.Trim().Length > 0)
            {
                string[] weatherInfo = weatherStationName.Trim().Split('_');
                int stationId = -1;
                if (Int32.TryParse(weatherInfo[0], out stationId))
                {
                    return stationId;
                }
            }

            return -1;
        }

        public int GetWeatherStationYear()
        {
            string weatherStationName = _uiapp.ActiveUIDocument.Document.SiteLocation.WeatherStationName;
            if (weatherStationName != null && weatherStationName.Trim().Length > 0)
            {
                string[] weatherInfo = weatherStationName.Trim().Split('_');
                int stationYear = -1;
                // Needs a second part: "100_2010" gives 2010, while "100" alone gives -1.
                if (weatherInfo.Length > 1 && Int32.TryParse(weatherInfo[1], out stationYear))
                {
                    return stationYear;
                }
            }

            return -1;
        }

        public int GetModelId()
        {
            int modelId = -1;
            int modelIdInRevitFile;

            // Returns -1 when the schema, the field or the entity cannot be found, or when reading
            // fails.
            if (this._TryGetFieldValue<int>(s_Insight360Schema, "Insight360ModelId", out modelIdInRevitFile))
            {
                modelId = modelIdInRevitFile;
            }

            return modelId;
        }

        /// <summary>
        /// Reads one field of the schema's entity on ProjectInformation. Schema.Lookup returns null
        /// when the schema is not registered in this session, which produces false. Any exception
        /// is written to the journal and ignored, and `value` is set to default(T) before returning
        /// false.
        /// </summary>
        private bool _TryGetFieldValue<T>(Guid schemaGuid, string fieldName, out T value)
        {
            try
            {
                Schema schema = Schema.Lookup(schemaGuid);

                if (schema != null)
                {

                    Field field = schema.GetField(fieldName);
                    if (field != null)
                    {
                        Entity entity = _uiapp.ActiveUIDocument.Document.ProjectInformation.GetEntity(schema);
                        if (entity != null)
                        {
                            value = entity.Get<T>(field);
                            return true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                var logHelper = new LogCommentToJournal(_uiapp);
                logHelper.LogException(ex.ToString());
            }

            value = default(T);
            return false;
        }

        public void SaveModelId(int modelId)
        {
            var doc = _uiapp.ActiveUIDocument.Document;

            // Disposing a transaction that was started but not committed rolls it back, so an
            // exception before Commit leaves the document unchanged.
            using (Transaction transaction = new Transaction(doc))
            {
                // If the transaction does not start, nothing is saved and no error is raised.
                if (TransactionStatus.Started == transaction.Start("Saving"))
                {
                    //get the current schema
                    Schema schema = GetInsight360Schema();
                    // If there is no entity yet, a new one is created; otherwise the existing
                    // entity is updated in place, so a stored model name survives a change of the
                    // id.
                    Entity entity = doc.ProjectInformation.GetEntity(schema);

                    //if it isn't found, create a new entity
                    if (!entity.IsValid())
                    {
                        entity = new Entity(schema);
                    }

                    //save model Id
                    entity.Set<int>("Insight360ModelId", modelId);
                    doc.ProjectInformation.SetEntity(entity);

                    transaction.Commit();
                }
            }
        }

        public void DeleteModelId()
        {
            var doc = _uiapp.ActiveUIDocument.Document;
            using (Transaction transaction = new Transaction(doc))
            {
                if (TransactionStatus.Started == transaction.Start("Saving"))
                {
                    //get the current schema
                    Schema schema = GetInsight360Schema();

                    // Removes the whole entity, clearing both the stored id and the stored name.
                    doc.ProjectInformation.DeleteEntity(schema);

                    transaction.Commit();
                }
            }
        }
        
        public string GetModelName()
        {
            var modelName = string.Empty;

            //get the current schema
            Schema schema = GetInsight360Schema();
            Entity entity = _uiapp.ActiveUIDocument.Document.ProjectInformation.GetEntity(schema);
            
            if ((entity != null) && (entity.IsValid()))
            {
                var field = schema.GetField("Insight360ModelName");
                if (field != null)
                {
                    modelName = entity.Get<string>(field);
                }
            }

            return modelName;
        }

        public void SaveModelName(string modelName)
        {
            var doc = _uiapp.ActiveUIDocument.Document;

            using (Transaction transaction = new Transaction(doc))
            {
                if (TransactionStatus.Started == transaction.Start("Saving"))
                {
                    //get the current schema
                    Schema schema = GetInsight360Schema();
                    Entity entity = doc.ProjectInformation.GetEntity(schema);

                    //if it isn't found, create a new entity
                    if (!entity.IsValid())
                    {
                        entity = new Entity(schema);
                    }

                    //save model name
                    entity.Set<string>("Insight360ModelName", modelName);
                    doc.ProjectInformation.SetEntity(entity);

                    transaction.Commit();
                }
            }
        }

        /// <summary>
        /// Identifies the stored data. Changing the value would leave ids and names saved earlier
        /// unreachable.
        /// </summary>
        private static readonly Guid s_Insight360Schema = new Guid("CD69C847-6EB1-457E-BF1E-D08BE0F99033");

        /// <summary>
        /// Registers the schema with its two fields the first time it is needed, then looks it up
        /// again so that both paths return the registered schema.
        /// </summary>
        public Schema GetInsight360Schema()
        {
            Schema schema = Schema.Lookup(s_Insight360Schema);
            if (schema == null)
            {
                SchemaBuilder schemaBuilder = new SchemaBuilder(s_Insight360Schema);
                schemaBuilder.SetSchemaName("Insight360");
                schemaBuilder.AddSimpleField("Insight360ModelId", typeof(int));
                schemaBuilder.AddSimpleField("Insight360ModelName", typeof(string));
                schemaBuilder.Finish();
                schema = Schema.Lookup(s_Insight360Schema);
            }

            return schema;
        }

        public string GetInsight360DataFolderPath()
        {
            // CreateDirectory does nothing when the folder already exists, so repeated calls are
            // harmless.
            var userPath = _uiapp.Application.CurrentUsersDataFolderPath + @"\Insight360";
            Directory.CreateDirectory(userPath);

            return userPath;
        }

        public string GetInsight360AnalysisFolderPath()
        {
            var doc = _uiapp.ActiveUIDocument.Document;
            // The folder name is the document title plus a local timestamp; the format uses
            // 12-hour "hh" without AM/PM, so 13:05:09 writes its hour as 01. The result is "<data
            // folder>\<title>_<stamp>\<title>".
            var insight360AnalysisFolderPath = doc.Title + "_" + DateTime.Now.ToString("yyyyMMddhhmmss");
            var analysisFolder = Path.GetFullPath(Path.Combine(this.GetInsight360DataFolderPath(), insight360AnalysisFolderPath, doc.Title));
            Directory.CreateDirectory(analysisFolder);

            return analysisFolder;
        }

        public String GetUniqueTempDirectory()
        {
            // Each call makes a new GUID-named folder under the system temp path, so exports never
            // overwrite one another.
            string newTempDirectory = Path.GetFullPath(Path.Combine(System.IO.Path.GetTempPath(), Guid.NewGuid().ToString()));
            Directory.CreateDirectory(newTempDirectory);
            return newTempDirectory;
        }

        public XmlDocument ExportGbxml(UIApplication uiapp, string transactionTextCaption, string gbxmlName, ref string gbxmlPath)
        {
            UIDocument uidoc = uiapp.ActiveUIDocument;

            string tempDir = GetUniqueTempDirectory();
            Uri gbxmlUri = new Uri(string.Format("{0}\\{1}.xml", tempDir, gbxmlName));
            XmlDocument gbxml = new XmlDocument();

            try
            {
                GBXMLExportOptions gbxmlOptions = new GBXMLExportOptions
                {
                    ExportEnergyModelType = ExportEnergyModelType.EnergyAnalysisModel,
                    ExportAnalyticalSystems = true,
                };

                uidoc.Document.Export(tempDir, gbxmlName, gbxmlOptions);
                gbxml.Load(gbxmlUri.AbsoluteUri);
                gbxmlPath = gbxmlUri.AbsoluteUri;
            }
            catch (Exception e)
            {
                var logHelper = new LogCommentToJournal(_uiapp);
                logHelper.LogException(e.ToString());
                throw new Exception("Gbxml Export Failed.");
            }

            return gbxml;
            
        }

        public bool IsTOUAccepted()
        {
            bool isTOUAccepted = false;
            
            var recommitmentFilePath = GetInsight360DataFolderPath() + "\\RecommitmentLevels.xml";
            EnergyAnalysis.Dialogs.CEATermsOfUse touAcceptManager = new EnergyAnalysis.Dialogs.CEATermsOfUse(recommitmentFilePath);
            // The dialog appears only when the stored answer is not acceptance; this call also
            // creates the file that `TOUIsAccepted` reads below.
            if (touAcceptManager.IsTOUAccepted())
            {
                isTOUAccepted = true;
            }
            else
            {
                Dialogs.CEATermsOfUseDialog touForm = new Dialogs.CEATermsOfUseDialog();
                // Any result other than Yes, including closing the window, counts as a rejection,
                // and that rejection is stored too.
                if (touForm.ShowDialog() == DialogResult.Yes)
                {
                    isTOUAccepted = true;
                }
                else
                {
                    isTOUAccepted = false;
                }
                touAcceptManager.TOUIsAccepted(isTOUAccepted);
            }

            return isTOUAccepted;

        }

        /// <summary>
        /// Gets a list of mass elements in a Revit view.
        /// </summary>
        /// <param name="viewId">the view</param>
        /// <returns>The list of mass element id's in the view.</returns>
        public IList<ElementId> GetMassElemsInView(ElementId viewId)
        {
            var doc = _uiapp.ActiveUIDocument.Document;

            IList<ElementId> massElemsIdLst = new List<ElementId>();

            ElementCategoryFilter filter = new ElementCategoryFilter(BuiltInCategory.OST_Mass);
            var collector = new FilteredElementCollector(doc, viewId);
            IList<Element> elemLst = collector.WherePasses(filter).ToElements();

            foreach (Element elem in elemLst)
            {
                // Keeps only mass elements that are family instances, so other elements in the
                // Mass category are left out.
                var familyInstance = elem as FamilyInstance;
                if (familyInstance != null)
                {
                    massElemsIdLst.Add(elem.Id);
                }
            }
            return massElemsIdLst;

        }

        /// <summary>
        /// Gets a list of mass zones in a Revit view.
        /// </summary>
        /// <param name="viewId">the view</param>
        /// <returns>The list of mass zone id's in the view.</returns>
        public IList<ElementId> GetMassZonesInView(ElementId viewId)
        {
            var doc = _uiapp.ActiveUIDocument.Document;
            IList<ElementId> massZonesIdLst = new List<ElementId>();
            // Every element in the Mass Zone category that is visible in the view is returned,
            // with no type filter.
            ElementCategoryFilter filter = new ElementCategoryFilter(BuiltInCategory.OST_MassZone);
            var collector = new FilteredElementCollector(doc, viewId);
            IList<Element> elemLst = collector.WherePasses(filter).ToElements();

            foreach (Element elem in elemLst)
            {
                massZonesIdLst.Add(elem.Id);
            }

            return massZonesIdLst;
        }
    }
}
