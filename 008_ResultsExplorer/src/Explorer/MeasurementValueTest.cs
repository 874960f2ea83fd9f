/*
 * Sorts Revit results package descriptors and packages newest first, hands actions to Revit
 * through an external event, and holds the dialog's project and data-set state with emptiness
 * checks. Both comparers order by CreationTime.DateTime in descending order. The package comparer
 * breaks ties by putting Prepared packages first. ResultsBuilderExternalEvent stores one Action
 * and raises its event; when Revit calls back, it points ResultsExplorerClass.Instance at the
 * active document and runs that Action.
 */
using System;
using System.Collections.Generic;
using static System.String;

namespace ResultsExplorer.Explorer
{       
    /// <summary>
    /// Sorting with this comparer puts the newest descriptor first: for x created at 10:00 and y at
    /// 11:00, Compare returns 1, so x goes after y.
    /// </summary>
    internal class CustomResultsPackageDescriptorComparer 
        : IComparer<Autodesk.Revit.DB.ResultsBuilder.RemoteResults.ResultsPackageDescriptor>
    {
        public int Compare(Autodesk.Revit.DB.ResultsBuilder.RemoteResults.ResultsPackageDescriptor x, Autodesk.Revit.DB.ResultsBuilder.RemoteResults.ResultsPackageDescriptor y)
        {
            if (x.CreationTime.DateTime < y.CreationTime.DateTime)
            {
                // If x is earlier (less than) y, return a positive value.
                return 1;
            }
            else if (x.CreationTime.DateTime == y.CreationTime.DateTime)
            {
                // If x and y have equal creation time, return the 0.
                // Default algorithm prefers the newest version of the same result.
                return 0;
            }
            else if (x.CreationTime.DateTime > y.CreationTime.DateTime)

            {
                // If x is later (greater than) y, return a negative value.
                return -1;
            }
            else // Should never happen
            {
                return 0;
            }
        }
    }

    internal class CustomResultsPackageComparer : System.Collections.Generic.IComparer<Autodesk.Revit.DB.ResultsBuilder.ResultsPackage>
    {
        public int Compare(Autodesk.Revit.DB.ResultsBuilder.ResultsPackage x, Autodesk.Revit.DB.ResultsBuilder.ResultsPackage y)
        {
            if (x.CreationTime.DateTime < y.CreationTime.DateTime)
            {
                // If x is earlier (less than) y, return a positive value.
                return 1;
            }
            else if (x.CreationTime.DateTime == y.CreationTime.DateTime)
            {
                // If x and y have equal creation time second check for 
                // if ResultsPackageTypes is Prepared, i.e. new version available after analysis finished
                // download will happen for result file. 
                bool xPrepared = x.ResultsPackageType == Autodesk.Revit.DB.ResultsBuilder.ResultsPackageTypes.Prepared;
                bool yPrepared = y.ResultsPackageType == Autodesk.Revit.DB.ResultsBuilder.ResultsPackageTypes.Prepared;
                // Equal times return 0 when both or neither are Prepared; otherwise a Prepared x
                // returns -1, so the Prepared package sorts ahead of the other package with the
                // same time.
                if (xPrepared == yPrepared) return 0;
                if (xPrepared) return -1;

                else return 1;

            }
            else if (x.CreationTime.DateTime > y.CreationTime.DateTime)

            {
                // If x is later (greater than) y, return a negative value.
                return -1;
            }
            else // Should never happen
            {
                return 0;
            }
        }
    }

    /// <summary>
    /// Lets other code hand work to Revit: Execute(Action) stores the delegate and raises the
    /// event, and Revit later calls Execute(UIApplication), which runs the stored delegate.
    /// </summary>
    public class ResultsBuilderExternalEvent
           : System.Windows.Threading.DispatcherObject
           , Autodesk.Revit.UI.IExternalEventHandler
    {
        Autodesk.Revit.UI.ExternalEvent m_ExternalEvent;
        const string name = "RESULTS_EXPLORER_USE_RESULTS_BUILDER_EXTERNAL_EVENT";

        public ResultsBuilderExternalEvent()
        {
            m_ExternalEvent = Autodesk.Revit.UI.ExternalEvent.Create(this);            
        }

        public void Wait()
        {            
        }

        public bool IsWait()
        {
            // True after Raise until Revit has picked up the event, so callers can poll it to see
            // whether the stored Action is still waiting.
            return m_ExternalEvent.IsPending;
        }
             
        public void Execute(Autodesk.Revit.UI.UIApplication app)
        {
            // The document is set before the Action runs so the Action can use
            // ResultsExplorerClass.Instance.RevitDocument for the currently active document.
            ResultsExplorerClass.Instance.RevitDocument = app.ActiveUIDocument.Document;
            Action.Invoke();
        }
                
        public void Execute(Action action)
        {
            // Only one Action is held; calling this again before Revit runs the handler replaces
            // the earlier Action.
            Action = action;           
            m_ExternalEvent.Raise();
        }

        public Action Action { get; set; }
        public string GetName()
        {
            return name;
        }
    }    
}

namespace ResultsExplorer.Dialog
{
    /// <summary>
    /// DataAnalysis maps a model id to that model's analyses keyed by Guid, which is how
    /// NitrogenId.GetSelected reads it together with DataModel.
    /// </summary>
    public class DialogDataProject
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public Dictionary<string, string> DataModel { get; set; }        
        public Dictionary<string, Dictionary<Guid, string>> DataAnalysis { get; set; }        
        public Dictionary<Guid, Dictionary<Autodesk.Revit.DB.ElementId, string>> DataLoadCase { get; set; }
        public Dictionary<Guid, AnalysisParameters> DataAnalysisParameters { get; set; }        
        public Dictionary<Guid, Dictionary<Autodesk.Revit.DB.ElementId, int>> DataEnvelope { get; set; }

        public Dictionary<Guid, Dictionary<int, List<KeyValuePair<string, double>>>> DataUnits { get; set; }
        public Dictionary<int, List<string>> DataStyle { get; set; }
        public double MaxDiagramLenght { get; set; }
        public static bool IsNullOrEmpty(DialogDataProject dataProject)
        {
            // Null is tested first so DataModel and DataAnalysis are only read on a real object.
            // The project counts as empty when either dictionary passes the IsNullOrEmpty
            // extension check, and no other member is looked at.
            return ((dataProject == null) || (dataProject.DataModel.IsNullOrEmpty()) || (dataProject.DataAnalysis.IsNullOrEmpty()));
        }
        public bool IsValid()
        {
            return (!IsNullOrEmpty(this));
        }

        public class AnalysisParameters
        {
            public string ProfileName { get; set; }
            public string DeadLoadCaseName { get; set; }
            public string AnalysisInfo { get; set; }
        }
    }

    public class DialogDataSet
    {
        public DialogDataProject Project { get; set; }
        public DialogDataView View { get; set; }

        public static bool IsNullOrEmpty(DialogDataSet dataSet)
        {
            if (dataSet == null)
            {
                return true;
            }
            else
            {
                // A set is empty when its project or its view is empty; the project check runs
                // first and short-circuits the view check.
                return (IsNullOrEmpty(dataSet.Project, dataSet.View));
            }
        }

        public static bool IsNullOrEmpty(DialogDataProject dataProject, DialogDataView dataView)
        {
            return ((DialogDataProject.IsNullOrEmpty(dataProject)) || (DialogDataView.IsNullOrEmpty(dataView)));
        }
    }
}
