using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.Exceptions;
using Autodesk.Revit.UI;
using Autodesk.ADPDesktopSDK;
using Autodesk.ADPDesktopSDK.Facets;
using UserInterfaceUtility.Framework.ADP;
using UIFrameworkServices;
using Autodesk.UI.Windows.WebOnDesktop.Controls;

namespace ProjectBrowser
{
    /// <summary>
    /// Process-wide singleton; nothing is sent until SetApplication has supplied the add-in id and
    /// application.
    /// </summary>
    public class ProjectBrowserAdpAnalytics
    {
        private const string projectBrowserComponentName = "Rvt.ProjectBrowser";
        private const string projectBrowserComponentType = "waypoint";
        private const string att_searchKeyword = "Rvt.Attr.SearchKeyword";

        /// <summary>
        /// Lazy gives thread-safe creation of the single instance on first access.
        /// </summary>
        private static Lazy<ProjectBrowserAdpAnalytics> instance = new Lazy<ProjectBrowserAdpAnalytics>(() => new ProjectBrowserAdpAnalytics());
        private Autodesk.Revit.DB.AddInId addInId;
        private Autodesk.Revit.ApplicationServices.ControlledApplication application;

        private ProjectBrowserAdpAnalytics() { }

        /// <summary>
        /// Set Revit application environment.
        /// </summary>
        /// <param name="application"></param>
        public void SetApplication(UIControlledApplication application)
        {
            this.addInId = application.ActiveAddInId;
            this.application = application.ControlledApplication;
        }

        /// <summary>
        /// The global Instance the define the singleton object
        /// </summary>
        public static ProjectBrowserAdpAnalytics Instance => instance.Value;

        private void collectData(IDictionary<string, string> dataset)
        {
            // Calls made before SetApplication, or with a null dataset, are dropped silently.
            if (application == null || addInId == null || dataset == null)
            {
                return;
            }

            try
            {
                // A new Core is built per send, so attributes from an earlier call never carry
                // over.
                var core = new Core(null)
                {
                    Scope = Core.ScopeEnum.Product,         // Revit.eapp, Scope linked to product's ProductId
                    Type = Core.TypeEnum.Component          // Type = Component
                };
                var componentFacet = core.Facet<Component>();
                componentFacet.ComponentName = projectBrowserComponentName;
                componentFacet.ComponentType = projectBrowserComponentType;
                // Each dictionary key becomes one component attribute; an empty dataset still
                // sends the component name and type.
                foreach (var data in dataset)
                {
                    // Keep the Component.Attributes always be the prefix "Rvt.Attr." for easy autocompletion in the SQAP dashboard query language.
                    componentFacet.SetComponentAttribute(data.Key, data.Value);
                }

                // Exceptions are caught below so analytics never surfaces an error in the UI.
                application.SendAdpData(addInId, core);
            }
            catch (InvalidObjectException)
            {
                // ApplicationServices.Application.SendAdpData() has internal checks for disposed object accesses.
                // Caught and ignored here.
            }
            catch (Exception e)
            {
                application.WriteJournalComment($"Collect WebPB analytical data failed: {e.Message}", true);
            }
        }

        /// <summary>
        /// Sends the raw search text as a single attribute; a null string is passed on as the
        /// value.
        /// </summary>
        public void CollectSearchData(string searchString)
        {
            var dataSet = new Dictionary<string, string>();
            dataSet[att_searchKeyword] = searchString;
            collectData(dataSet);
        }


        /// <summary>
        /// Collect the web render process initialization result. 
        /// </summary>
        /// <param name="args">IsBrowerInitializedChangedEventArgs</param>
        public void collectBrowserInitializationResult(IsBrowerInitializedChangedEventArgs args)
        {
            collectData(UserInterfaceUtility.Framework.ADP.AdpUtility.ToAdpDataset(args));
        }


        /// <summary>
        /// Collect the web render process initialization failure.
        /// </summary>
        /// <param name="args">BrowserInitializationFailedArgs</param>
        public void collectBrowserInitializationResult(BrowserInitializationFailedArgs args)
        {
            collectData(UserInterfaceUtility.Framework.ADP.AdpUtility.ToAdpDataset(args));
        }
    }
}
