/*
 * Nested helper types for ResultsExplorerClass: static lock objects and the instance field, a
 * download manager that tracks one-shot download jobs, a Revit external event wrapper, an
 * identifier for a project/model/analysis/result/load-case selection, a polling WinForms timer,
 * delegate signatures, and a container of per-element visualization arrays.
 * DownloadCallbackManager builds each download, wires in its handler, names its progress callback
 * after the file and records it in Downloads; AsyncDownload.Execute then runs the handler once.
 * SafeTimer ticks until its check passes, then stops and calls its method. VisualizationData
 * answers IAvfClientData queries by indexing into its arrays, switching between single-element and
 * multiple-element lookup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using static System.String;

namespace ResultsExplorer.Explorer
{
    public partial class ResultsExplorerClass
        : ResultsExplorer.Avf.AvfClient, System.Windows.Forms.IWin32Window, IDisposable
    {
        /// <summary>
        /// These lock objects and the instance field are static, so one set is shared by every
        /// ResultsExplorerClass object.
        /// </summary>
        private static object syncDataCacheProject = new object();
        private static object syncDataCacheView = new object();
        private static object syncDataCacheVerification = new object();

        private static ResultsExplorerClass objInstance = null;
        private static object syncInstance = new object();
        private static readonly object syncStaticEvent = new object();


        /// <summary>
        /// Reads Dialog_DataSet.View, so the data set and its view must be assigned before any load
        /// case is tested.
        /// </summary>
        private bool IsSelectedLoadCase(ResultsExplorer.Sdx.SdxLoadCase lc) => lc.Id == Dialog_DataSet.View.SelectedLoadCaseId;

        /// <summary>
        /// Builds AsyncDownload objects and keeps each in Downloads; nothing here removes entries,
        /// so the list grows with every download created through this manager.
        /// </summary>
        protected internal class DownloadCallbackManager
            : ResultsExplorer.Dialog.DialogProgressCallbackManager
        {
            public DownloadCallbackManager()
            {
                Downloads = new List<AsyncDownload>();
            }

            public List<AsyncDownload> Downloads { get; private set; }

            internal AsyncDownload CreateAsyncDownload(NitrogenId id, ResultsExplorer.Dialog.DialogGridTreeFile resultFile, AsyncDownload.OnRunDownloadHandler handler)
            {
                // Each download gets a fresh progress callback from the base class
                // CreateProgressCallback.
                return CreateAsyncDownload(id, resultFile, handler, CreateProgressCallback());
            }
            internal AsyncDownload CreateAsyncDownload(NitrogenId id, ResultsExplorer.Dialog.DialogGridTreeFile resultFile, AsyncDownload.OnRunDownloadHandler handler, Callback callback)
            {
                var download = new AsyncDownload(id, resultFile, callback);

                download.Manager = this;
                // OnRunDownload is a delegate property combined with +=, so a handler attached
                // later is chained after this one and both run on Execute.
                download.OnRunDownload += handler;

                Downloads.Add(download);
                return download;
            }

            public class AsyncDownload
            {
                public delegate void OnRunDownloadHandler(AsyncDownload download);

                internal AsyncDownload(NitrogenId id, ResultsExplorer.Dialog.DialogGridTreeFile resultFile, Callback callback)
                {
                    Id = id;
                    ResultFile = resultFile;
                    Callback = callback;
                    // Callback and resultFile must be non-null here, since the progress callback
                    // is named after the result file's FileName.
                    Callback.Name = resultFile.FileName;
                    IsExecuted = false;
                }

                public OnRunDownloadHandler OnRunDownload { get; set; }

                public NitrogenId Id { get; set; }
                public ResultsExplorer.Dialog.DialogGridTreeFile ResultFile { get; set; }
                public Callback Callback { get; set; }
                public DownloadCallbackManager Manager { get; set; }
                public bool IsExecuted { get; private set; }

                public virtual void Execute()
                {
                    // Guarded by IsExecuted so repeated Execute calls run the handler once. The
                    // flag is set only after the handler returns, so if the handler throws,
                    // IsExecuted stays false and a later Execute tries again.
                    if (!IsExecuted)
                    {
                        if (OnRunDownload != null)
                        {
                            OnRunDownload(this);
                        }

                        IsExecuted = true;
                    }
                }
            }
        }

        private class ExternalEventHandler
            : Autodesk.Revit.UI.IExternalEventHandler
        {
            private const string HandlerName = "RESULTS_EXPLORER_EXTERNAL_EVENT_HANDLER";

            public delegate void HandlerMethodDelegate(Autodesk.Revit.UI.UIApplication app);

            public ExternalEventHandler(HandlerMethodDelegate methodToExecute)
            {
                HandlerMethod = methodToExecute;
            }

            public HandlerMethodDelegate HandlerMethod { get; set; }

            /// <summary>
            /// Forwards Revit's callback to the stored delegate; with no HandlerMethod the call
            /// does nothing.
            /// </summary>
            public void Execute(Autodesk.Revit.UI.UIApplication app)
            {
                if (HandlerMethod != null)
                {
                    HandlerMethod(app);
                }
            }

            public string GetName()
            {
                return HandlerName;
            }
        }

        private enum EActionExternal
        {
            /// <summary>
            /// Null is 0 and the other members follow as 1 to 5 in declaration order.
            /// </summary>
            Null = 0,
            OnInitializeStyles,
            OnClearVisualization,
            OnExecuteAction,
            OnCreateVisualization,
            OnExecuteManager
        }

        private delegate bool ToHandleExternalAction
            (Autodesk.Revit.UI.UIApplication app);

        protected class InternalEvent
        {
            public InternalEvent(Action<object> doWork, object args)
            {
                DoWork = doWork;
                Args = args;
            }

            /// <summary>
            /// Private, so code outside the class has to supply both DoWork and Args through the
            /// public constructor.
            /// </summary>
            private InternalEvent()
            {
            }

            public Action<object> DoWork { get; set; }
            public object Args { get; set; }
        }

        public class NitrogenId
        {
            public NitrogenId()
            {
            }

            /// <summary>
            /// Copies Project, Model, AnalysisGuid, Result, LoadCase and Physical from id; a null
            /// id gives an instance with default values.
            /// </summary>
            public NitrogenId(NitrogenId id)
            {
                if (id != null)
                {
                    Project = id.Project;
                    Model = id.Model;
                    AnalysisGuid = id.AnalysisGuid;
                    Result = id.Result;
                    LoadCase = id.LoadCase;
                    Physical = id.Physical;
                }
            }

            public string Project { get; set; }
            public string Model { get; set; }
            public Guid AnalysisGuid { get; set; }
            public string AnalysisName { get; set; }
            public string Result { get; set; }
            public Autodesk.Revit.DB.ElementId LoadCase { get; set; }
            public string Physical { get; set; }

            public static NitrogenId GetSelected(ResultsExplorer.Dialog.DialogDataProject dataProject, ResultsExplorer.Dialog.DialogDataView dataView)
            {
                if (dataProject == null || dataView == null)
                {
                    return null;
                }
                else
                {
                    NitrogenId id = new NitrogenId();

                    id.Project = dataProject.Id;
                    // If the selected model is no longer in the project, selection falls back to
                    // the first model and that model's first analysis, and dataView is changed in
                    // place. Example: keys {"A","B"} with "C" selected become "A" with the first
                    // Guid of DataAnalysis["A"]. This needs a non-empty DataModel and an entry
                    // with at least one analysis for that model, or ElementAt or the indexer
                    // throws. A selected model that is present keeps its SelectedAnalysisId
                    // unchecked.
                    if (!dataProject.DataModel.Keys.Contains(dataView.SelectedModelId))
                    {
                        dataView.SelectedModelId = dataProject.DataModel.Keys.ElementAt<string>(0);
                        dataView.SelectedAnalysisId = dataProject.DataAnalysis[dataView.SelectedModelId].Keys.ElementAt<Guid>(0);
                    }
                    id.Model = dataView.SelectedModelId;
                    id.AnalysisGuid = dataView.SelectedAnalysisId;
                    // Result starts empty and AnalysisName and Physical are left unset, so
                    // IsNullOrEmpty reports the returned id as empty until those are filled in.
                    id.Result = Empty;
                    id.LoadCase = dataView.SelectedLoadCaseId;

                    return id;
                }
            }

            public static bool IsNullOrEmpty(NitrogenId id)
            {
                // AnalysisGuid, LoadCase and Physical are not checked; only the four string
                // members decide emptiness.
                return id == null || string.IsNullOrEmpty(id.Project) || string.IsNullOrEmpty(id.Model) || string.IsNullOrEmpty(id.AnalysisName) || string.IsNullOrEmpty(id.Result);
            }

            public string ToStringData()
            {
                System.Text.StringBuilder builder = new System.Text.StringBuilder();
                // Pads each label to 10 characters, left aligned, then adds one space: "PROJECT"
                // gets three pad spaces and "LOAD CASE" gets one. Null values print as nothing
                // after the label, and each of the six entries ends with a line break.
                string format = "{0, -10} {1}";

                builder.AppendLine(Format(format, "PROJECT", Project));
                builder.AppendLine(Format(format, "MODEL", Model));
                builder.AppendLine(Format(format, "ANALYSIS", AnalysisGuid));
                builder.AppendLine(Format(format, "RESULT", Result));
                builder.AppendLine(Format(format, "LOAD CASE", LoadCase));
                builder.AppendLine(Format(format, "PHYSICAL", Physical));

                return builder.ToString();
            }
        }

        /// <summary>
        /// A WinForms timer whose Tick runs on the UI thread. On each tick it tests CheckMethod
        /// and, once that returns true or is unset, stops and calls CallMethod with CallMethodArgs,
        /// so each Start yields at most one call.
        /// </summary>
        public class SafeTimer
            : System.Windows.Forms.Timer
        {
            /// <summary>
            /// A separate lock for each property lets CheckMethod, CallMethod and CallMethodArgs be
            /// swapped from other threads without one setter blocking the others.
            /// </summary>
            private object syncCallMethod = new object();
            private object syncCallMethodArgs = new object();
            private object syncCheckMethod = new object();

            private CheckHandler methodToCheck = null;
            private CallHandler methodToCall = null;
            /// <summary>
            /// Starts as a plain object rather than null, so CallMethod receives a non-null
            /// argument until one is assigned.
            /// </summary>
            private object methodToCallArgs = new object();

            public delegate bool CheckHandler();
            public delegate void CallHandler(object args);

            public SafeTimer(int interval)
            {
                Interval = interval;
                Tick += new EventHandler(CheckAndCall);
            }

            [System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Visible)]
            public CheckHandler CheckMethod
            {
                get
                {
                    lock (syncCheckMethod)
                    {
                        return methodToCheck;
                    }
                }
                set
                {
                    lock (syncCheckMethod)
                    {
                        methodToCheck = value;
                    }
                }
            }

            [System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Visible)]
            public CallHandler CallMethod
            {
                get
                {
                    lock (syncCallMethod)
                    {
                        return methodToCall;
                    }
                }
                set
                {
                    lock (syncCallMethod)
                    {
                        methodToCall = value;
                    }
                }
            }

            [System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Visible)]
            public object CallMethodArgs
            {
                get
                {
                    lock (syncCallMethodArgs)
                    {
                        return methodToCallArgs;
                    }
                }
                set
                {
                    lock (syncCallMethodArgs)
                    {
                        methodToCallArgs = value;
                    }
                }
            }

            private void CheckAndCall(object sender, EventArgs e)
            {
                if (!(sender is SafeTimer timer))
                {
                    return;
                }

                if ((timer.CheckMethod == null) || (timer.CheckMethod() == true))
                {
                    // Stopping before the call keeps later ticks from re-entering CallMethod while
                    // it is still running, for example when it shows a dialog that pumps messages.
                    timer.Stop();
                    if (timer.CallMethod != null)
                    {
                        timer.CallMethod(timer.CallMethodArgs);
                    }
                }
            }
        }

        protected delegate bool DelegateToGetBool();
        protected delegate void DelegateToSetBool(bool value);

        protected delegate void DelegateToSetCursor(System.Windows.Forms.Cursor cursor);
        protected delegate void DelegateToSetDialogVerificationBreak(int index, string info);
        protected delegate void DelegateToSetDialogVerificationPanel(List<string> labels, ResultsExplorer.Controls.VerificationTablePanel.VerificationState state);
        protected delegate void DelegateToSetDialogVerificationState(int index, ResultsExplorer.Controls.VerificationTablePanel.VerificationState state);
        protected delegate void DelegateToSetDialogVerificationStateAll(ResultsExplorer.Controls.VerificationTablePanel.VerificationState state);
        protected delegate void DelegateToSetDialogVerificationData(ResultsExplorer.Controls.VerificationTablePanel.VerificationData data);
        protected delegate void DelegateToSetDialogVerificationText(List<string> text);
        protected delegate void DelegateToSetElementId(Autodesk.Revit.DB.ElementId id);
        protected delegate void DelegateToSetGuid(Guid guid);
        protected delegate void DelegateToSetText(string text);

        private delegate double Visualizer_GetEnvelopedValueHandler(double a, double b);
        /// <summary>
        /// Orders pairs by Key ascending using double.CompareTo and ignores Value: (1.0, 3) sorts
        /// before (2.5, 7), and pairs with equal keys compare as 0.
        /// </summary>
        private class Visualizer_NodeComparerByDistance : Comparer<KeyValuePair<double, int>>
        {
            public override int Compare(KeyValuePair<double, int> x, KeyValuePair<double, int> y)
            {
                return x.Key.CompareTo(y.Key);
            }
        }

        /// <summary>
        /// Holds one visualization's data as arrays indexed by physical measure and supplies them
        /// through IAvfClientData accessors. The arrays must be filled before any accessor is
        /// called, and an out-of-range index throws.
        /// </summary>
        private class VisualizationData
     : ResultsExplorer.Avf.IAvfClientData
        {
            public Autodesk.Revit.DB.XYZ[][][] m_MojeNowePunkty;
            public VisualizationData(long id)
            {
                Id = id;
            }

            public long Id { get; private set; }
            public Autodesk.Revit.DB.ElementId IdRevit { get; set; }
            public Autodesk.Revit.DB.XYZ[] Lcs { get; set; }
            public int[] PhysicalMeasureIdArr { get; set; }
            public string[] PhysicalMeasureNameArr { get; set; }
            public Autodesk.Revit.DB.XYZ[][] PointsArr { get; set; }
            public double[][][][] PhysicalMeasureValuesArr { get; set; }
            public Autodesk.Revit.DB.XYZ[][][] MojeValueDeformationArr { get; set; }
            public Autodesk.Revit.DB.XYZ[] ValueDeformationArr { get; set; }
            public string[] PhysicalMeasureStyleNameArr { get; set; }
            public string[] PhysicalMeasureUnitNameArr { get; set; }
            public double[] PhysicalMeasureScaleFactorArr { get; set; }
            public Dictionary<long, KeyValuePair<Autodesk.Revit.DB.GeometryObject, Autodesk.Revit.DB.Reference>> ElementGeometryReferenceCollection { get; set; }
            public Dictionary<long, List<int>> ElementPointIndicesCollection { get; set; }

            public bool[] IsPhysicalMeasureVectorArr { get; set; }
            public ResultsExplorer.Sdx.SdxData.EDisplaType[] PhysicalMeasureDisplayArr { get; set; }
            public Autodesk.Revit.DB.XYZ[] PhysicalMeasureVectorArr { get; set; }
            public double[] PhysicalMeasureAbsoluteMaximumArr { get; set; }
            public List<KeyValuePair<string, double>>[] PhysicalMeasureUnitsArr { get; set; }

            public int PhysicalMeasureCount()
            {

                // The measure count comes from PhysicalMeasureIdArr alone, so every other
                // per-measure array has to be at least this long.
                return PhysicalMeasureIdArr.Count();
            }

            public string PhysicalMeasureId(int index)
            {

                // The numeric id is returned as text, for example 12 becomes "12".
                return PhysicalMeasureIdArr[index].ToString();
            }

            public string PhysicalMeasureName(int index)
            {

                return PhysicalMeasureNameArr[index];
            }

            public Autodesk.Revit.DB.XYZ[] Points(int id)
            {

                return PointsArr[id];
            }

            public Autodesk.Revit.DB.XYZ[] MojeNowePunkty(int index, int id)
            {
                return m_MojeNowePunkty[index][id];

            }

            public double[][] PhysicalMeasureValues(int index, int id)
            {

                return PhysicalMeasureValuesArr[index][id];
            }

            public int NumIndenticalElems(int index)
            {
                int output = 0;
                // A null entry for this index counts as zero instead of throwing.
                if (m_MojeNowePunkty[index] != null)
                {
                    output = m_MojeNowePunkty[index].Count();
                }

                return output;
            }

            public Autodesk.Revit.DB.XYZ[] MojaDeformacja(int index, int id)
            {

                return MojeValueDeformationArr[index][id];
            }

            public Autodesk.Revit.DB.XYZ[] ValueDeformation()
            {

                return ValueDeformationArr;
            }

            public string PhysicalMeasureStyleName(int index)
            {

                return PhysicalMeasureStyleNameArr[index];
            }

            public string PhysicalMeasureUnitName(int index)
            {

                return PhysicalMeasureUnitNameArr[index];
            }

            public double PhysicalMeasureScaleFactor(int index)
            {

                return PhysicalMeasureScaleFactorArr[index];
            }
            public Autodesk.Revit.DB.Reference ElementReference()
            {
                // Passes key 0, which is only used in multiple element mode; in single element
                // mode the lookup uses Id instead.
                return ElementReference(0);
            }

            public Autodesk.Revit.DB.Reference ElementReference(long idRevit)
            {
                // Multiple element mode keys the geometry dictionary by the given idRevit;
                // otherwise the entry stored under this object's Id is used and idRevit is
                // ignored. A missing key throws KeyNotFoundException.
                if (IsMultipleElementMode())
                {
                    return ElementGeometryReferenceCollection[idRevit].Value;
                }

                return ElementGeometryReferenceCollection[Id].Value;
            }

            public Autodesk.Revit.DB.GeometryObject ElementGeometry()
            {
                return ElementGeometry(0);
            }

            public Autodesk.Revit.DB.GeometryObject ElementGeometry(long idRevit)
            {
                if (IsMultipleElementMode())
                {
                    return ElementGeometryReferenceCollection[idRevit].Key;
                }

                return ElementGeometryReferenceCollection[Id].Key;
            }

            public bool IsMultipleElementMode()
            {
                // The mode depends only on whether per-element point indices exist, not on how
                // many geometry entries are stored.
                return (!ElementPointIndicesCollection.IsNullOrEmpty());
            }

            public long[] MultipleElementIds()
            {
                if (ElementGeometryReferenceCollection.IsNullOrEmpty())
                {
                    return null;
                }

                return ElementGeometryReferenceCollection.Keys.ToArray();
            }

            public int[] MultipleElementPointIndices(long idRevit)
            {
                List<int> pointIndexList = null;

                if (ElementPointIndicesCollection.IsNullOrEmpty())
                {
                    return null;
                }

                // Returns null when there are no indices at all, no list for idRevit, or an empty
                // list; otherwise it returns the list copied into a new array.
                if (ElementPointIndicesCollection.TryGetValue(idRevit, out pointIndexList) && !pointIndexList.IsNullOrEmpty())
                {
                    return pointIndexList.ToArray();
                }

                return null;
            }

            public bool IsPhysicalMeasureVector(int index)
            {
                return IsPhysicalMeasureVectorArr[index];
            }

            public Autodesk.Revit.DB.XYZ PhysicalMeasureVector(int index)
            {
                return PhysicalMeasureVectorArr[index];
            }

            public ResultsExplorer.Sdx.SdxData.EDisplaType PhysicalMeasureDisplay(int index)
            {
                return PhysicalMeasureDisplayArr[index];
            }

            public double PhysicalMeasureAbsoluteMaximum(int index)
            {
                return PhysicalMeasureAbsoluteMaximumArr[index];
            }

            public List<KeyValuePair<string, double>> PhysicalMeasureUnits(int index)
            {
                return PhysicalMeasureUnitsArr[index];
            }

            public Autodesk.Revit.DB.ElementId ElementId()
            {
                return IdRevit;
            }
        }
    }
}
