/*
 * Acts as a Revit export context: Revit calls its On... methods while walking a 3D view, and it
 * builds one InstanceGeometry tree per element and writes that tree out. Start opens a
 * property-database transaction. OnElementBegin resolves the element and creates a root node.
 * OnInstanceBegin and OnInstanceEnd move m_currentInstanceGeometry down into a child node and back
 * up through Parent. OnPolymesh and OnCurve fill the current node, unless geometry for the same
 * symbol is already cached in m_symbolGeometry. OnElementEnd collapses trivial wrapper nodes,
 * writes the result and clears the cache. Link-related stacks and native node stacks are shared
 * across callbacks, and Dispose releases both managed and native state.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using Autodesk.ExtractorUtility;
using AccumulativeLogTimer = Autodesk.ExtractorUtility.Log.AccumulativeLogTimer;
using Autodesk.Revit.DB;
using Autodesk.Revit.Exceptions;
using ExtractorToolkitInterop;
using log4net;
using log4net.Config;
using File = System.IO.File;

namespace RVT2LMV
{
    public partial class RevitExporter : IModelExportContext, IDisposable
    {
        /// <summary>
        /// Shared by every instance; all progress, debug and error output of the export goes
        /// through this logger.
        /// </summary>
        private static readonly ILog Log = LogManager.GetLogger(typeof(RevitExporter));

        /// <summary>
        /// Holds 65535, the largest value a ushort index can take.
        /// </summary>
        private static uint MaxMeshIndexSize = ushort.MaxValue;

        /// <summary>
        /// Returned as-is by IsCanceled, which Revit polls; nothing in this class sets it to true.
        /// </summary>
        private bool m_canceled;
        /// <summary>
        /// Gates ExportSpatialElements; rooms and spaces are exported only when this is true.
        /// </summary>
        private bool m_isMasterView;

        private int m_index;

        /// <summary>
        /// Collects one GeometryNodeMessage per element whose OnElementEnd threw, so a failing
        /// element does not stop the traversal. Cleanup clears it and sets it to null.
        /// </summary>
        private IList<GeometryNodeMessage> m_messages;
        private unsafe autodesk.cloudplatform.package.Package* m_package;
        private unsafe autodesk.cloudplatform.package.InstanceTreeNode* m_treeRoot;
        private unsafe autodesk.cloudplatform.package.InstanceTreeNode* m_nextNode;
        private MaterialManager m_matManager;
        /// <summary>
        /// Native node stacks. They are cleaned at the end of each view and each link, and fully
        /// released in VzgenCleanup, only when the pointer is non-null.
        /// </summary>
        private unsafe std.NodeStack* m_nodeStacks;
        /// <summary>
        /// Passed to VzgenExporter.FreeResabs on every VzgenCleanup, whether or not the node stacks
        /// were allocated.
        /// </summary>
        private float m_defaultResabs;

        private Document m_doc;
        private View3D m_view;
        /// <summary>
        /// Key under which LinkGNodeToPropertyDb records each element it matches in the property
        /// database.
        /// </summary>
        private string m_viewUniqueId;
        /// <summary>
        /// Element of the current callback. It is null when GetElement finds nothing; OnElementEnd
        /// then skips writing and only logs a warning.
        /// </summary>
        private Element m_currElem;
        /// <summary>
        /// Maps Revit length unit ids to unit names. Filled once by the static constructor and
        /// shared by every exporter.
        /// </summary>
        private static Dictionary<ForgeTypeId, string> m_rvtLmvUnitMap = new Dictionary<ForgeTypeId, string>();

        private BoundingBoxXYZ m_sectionBox;
        private int m_cuttingElementIndex;
        private bool m_isSectionBoxEnabled;
        /// <summary>
        /// Set per element by OnElementBegin. When true, the symbol geometry cache is neither read
        /// nor written for that element.
        /// </summary>
        private bool m_isCurrentElementCut;

        /// <summary>
        /// Created lazily by AddCamera and overwritten field by field on each call.
        /// </summary>
        ExtractorToolkitInterop.CameraInformation m_camera;

        Float3 m_sceneBboxMin;
        Float3 m_sceneBboxMax;
        /// <summary>
        /// Set by the first ExtendBy call, which marks the scene box as holding real geometry.
        /// </summary>
        private bool m_isSceneBboxInitialized;

        /// <summary>
        /// Top entry is the document that element ids currently resolve in; when empty, the host
        /// document m_doc is used.
        /// </summary>
        Stack<Document> m_linkedDocs = new Stack<Document>();
        /// <summary>
        /// Top entry identifies the link that LinkGNodeToPropertyDb uses when it builds global ids.
        /// OnElementBegin pushes here whenever the element is a RevitLinkInstance, and OnLinkEnd
        /// pops.
        /// </summary>
        Stack<RevitLinkInstance> m_links = new Stack<RevitLinkInstance>();

        /// <summary>
        /// Saves the instance-geometry cursor so that OnLinkEnd can restore it.
        /// </summary>
        Stack<InstanceGeometry> m_instanceGeometries = new Stack<InstanceGeometry>();
        /// <summary>
        /// Cursor into the current element's tree. OnPolymesh and OnCurve append to whatever node
        /// it points at.
        /// </summary>
        InstanceGeometry m_currentInstanceGeometry = null;

        IDictionary<string, SharedSymbolData> m_symbols = new Dictionary<string, SharedSymbolData>();
        /// <summary>
        /// Keyed by SymbolUniqueId and cleared at each OnElementEnd. Geometry is therefore only
        /// reused between instances of one symbol inside the same element.
        /// </summary>
        IDictionary<string, SymbolGeometry> m_symbolGeometry = new Dictionary<string, SymbolGeometry>();

        private string m_rootDir;
        /// <summary>
        /// May be null. In that case Start opens no transaction and LinkGNodeToPropertyDb returns
        /// -1 without linking anything.
        /// </summary>
        private IDbManager m_dbManager;

        /// <summary>
        /// Both feet formats map to "foot" and both inch formats to "inch", so they share a name.
        /// Length units that are not listed have no entry in the map.
        /// </summary>
        static RevitExporter()
        {
            m_rvtLmvUnitMap.Add(UnitTypeId.Meters, "meter");
            m_rvtLmvUnitMap.Add(UnitTypeId.Decimeters, "decimeter");
            m_rvtLmvUnitMap.Add(UnitTypeId.Centimeters, "centimeter");
            m_rvtLmvUnitMap.Add(UnitTypeId.Millimeters, "millimeter");
            m_rvtLmvUnitMap.Add(UnitTypeId.Feet, "foot");
            m_rvtLmvUnitMap.Add(UnitTypeId.FeetFractionalInches, "foot");
            m_rvtLmvUnitMap.Add(UnitTypeId.Inches, "inch");
            m_rvtLmvUnitMap.Add(UnitTypeId.FractionalInches, "inch");
        }

        /// <summary>
        /// Empties and nulls the collections, disposes the current geometry node, then frees native
        /// state. The callbacks dereference these fields, so this must only run after traversal is
        /// finished.
        /// </summary>
        private unsafe void Cleanup()
        {
            m_messages.Clear();
            (m_messages as IDisposable)?.Dispose();
            m_messages = null;

            m_linkedDocs.Clear();
            (m_linkedDocs as IDisposable)?.Dispose();
            m_linkedDocs = null;

            m_links.Clear();
            (m_links as IDisposable)?.Dispose();
            m_links = null;

            m_symbols.Clear();
            (m_symbols as IDisposable)?.Dispose();
            m_symbols = null;

            m_symbolGeometry.Clear();
            (m_symbolGeometry as IDisposable)?.Dispose();
            m_symbolGeometry = null;

            m_currentInstanceGeometry?.Dispose();

            // Native memory is released last, after the managed collections have been dropped.
            VzgenCleanup();
        }

        /// <summary>
        /// Releases native state only. This is the part that Dispose(false) runs.
        /// </summary>
        private unsafe void VzgenCleanup()
        {
            if (m_nodeStacks != null)
            {
                VzgenExporter.Cleanup(m_nodeStacks);
                // Frees the stack memory itself, once Cleanup has emptied its contents.
                VzgenExporter.delete(m_nodeStacks, 40);
            }

            VzgenExporter.FreeResabs(m_defaultResabs);
            // Keeps this object reachable until the native calls above have finished, so it cannot
            // be finalized while its pointers are in use.
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Exports rooms and spaces as separate elements. This only happens for the master view,
        /// and only when that view has a VIEW_PHASE parameter.
        /// </summary>
        private void ExportSpatialElements(View3D vi3d)
        {
            if (m_isMasterView && vi3d != null)
            {

                Autodesk.Revit.DB.Parameter param = vi3d.get_Parameter(BuiltInParameter.VIEW_PHASE);
                if (param != null)
                {
                    // The collector spans the view's whole document, not only the elements visible
                    // in the view. Phase matching is the only filter applied after it.
                    FilteredElementCollector spatial_ele_collector = new FilteredElementCollector(vi3d.Document);
                    spatial_ele_collector.OfClass(typeof(SpatialElement));
                    {
                        foreach (Element spatial_e in spatial_ele_collector)
                        {
                            if ((spatial_e is Autodesk.Revit.DB.Architecture.Room) || (spatial_e is Autodesk.Revit.DB.Mechanical.Space))
                            {
                                Autodesk.Revit.DB.Parameter phaseParam = spatial_e.get_Parameter(Autodesk.Revit.DB.BuiltInParameter.ROOM_PHASE);
                                if (phaseParam != null)
                                {
                                    // Phases are compared by their display strings. For example, a
                                    // room whose ROOM_PHASE reads "B" is skipped when the view
                                    // phase reads "A".
                                    string p_name = param.AsValueString();
                                    if (phaseParam.AsValueString() == p_name)
                                    {
                                        try
                                        {
                                            // m_currElem is pointed at the space so that the
                                            // shared state matches the element being written. The
                                            // finally block resets it.
                                            m_currElem = spatial_e;

                                            //Generate geometry instance
                                            m_currentInstanceGeometry = new InstanceGeometry(
                                                (int)RevitIdUtils.ElementIdToInt64(spatial_e.Id));
                                            // Each spatial element becomes its own root with
                                            // identity transform and no parent, just like a normal
                                            // element after OnElementEnd.
                                            m_currentInstanceGeometry.Transform = Transform.Identity;

                                            m_currentInstanceGeometry.AddSpatialElement(m_currElem as SpatialElement, vi3d);

                                            m_currentInstanceGeometry.Parent = null;

                                            m_currentInstanceGeometry.ElementId = RevitIdUtils.ElementIdToInt64(m_currElem.Id);
                                            m_currentInstanceGeometry.UniqueId = m_currElem.UniqueId;

                                            WriteInstanceGeometryIntoLMV(m_currElem,
                                                m_currentInstanceGeometry);
                                        }
                                        catch (System.Exception e)
                                        {
                                            // Index {1} is the element id and {0} is the view id;
                                            // the phase name is quoted as {2}.
                                            string str = String.Format("Error exporting spatial element {1} for view 3D {0} phase \"{2}\". Skip the spatial element."
                                                    , vi3d.Id.ToString(), spatial_e.Id.ToString(), param.AsValueString());
                                            Log.Warn(str, e);
                                            // The failure is logged and reported, then the loop
                                            // moves on to the next spatial element.
                                            ExtractorToolkitInterop.ExceptionReporter.Report(str, e);
                                        }
                                        finally
                                        {
                                            // Runs on success and on failure. Geometry and
                                            // m_currElem from one space therefore never remain for
                                            // later callbacks.
                                            m_currentInstanceGeometry?.Dispose();
                                            m_currentInstanceGeometry = null;
                                            m_currElem = null;
                                        }
                                    }
                                }
                            }
                            // Each collected element is disposed, whether or not it passed the
                            // room/space and phase checks.
                            spatial_e?.Dispose();
                        }
                        ((IDisposable)spatial_ele_collector)?.Dispose();
                    }
                }
            }
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Fills m_camera from the node's CameraInfo and from m_view's orientation. Every read that
        /// throws is logged and reported, and the value becomes 0. Each value is then narrowed to
        /// float, and values outside float range become 0 instead of being clamped. For example, an
        /// eye X of 1e40 is stored as 0, while 12.5 is stored as 12.5f. NaN fails both comparisons
        /// and passes through as float NaN.
        /// </summary>
        private void AddCamera(ViewNode node)
        {
            if (m_camera == null)
            {
                m_camera = new ExtractorToolkitInterop.CameraInformation();
            }

            CameraInfo camInfo = node.GetCameraInfo();

            ViewOrientation3D viewOrientation = m_view.GetOrientation();

            string stringViewOrientation = JsonSerializer.Stringify<ViewOrientation3D>(viewOrientation);
            string stringCameraInfo = JsonSerializer.Stringify<CameraInfo>(camInfo);
            Log.DebugFormat(@"Camera Information: ViewNode::GetCameraInfo() = {0}, View3D::GetOrientation() = {1}", stringCameraInfo, stringViewOrientation);

            // The 64-bit view id is truncated to int. It is only used in error messages.
            int revitViewId = (int)node.ViewId.Value;

            m_camera.IsPerspective = camInfo.IsPespective;

            double eyex, eyey, eyez;
            try
            {
                eyex = viewOrientation.EyePosition.X;
                eyey = viewOrientation.EyePosition.Y;
                eyez = viewOrientation.EyePosition.Z;
            }
            catch (Exception ex)
            {
                eyez = eyey = eyex = 0;
                string msg =
                    String.Format("Invalid camera eye position for view {0}",
                        revitViewId);
                Log.Error(msg, ex);
                ExtractorToolkitInterop.ExceptionReporter.Report(msg, ex);
            }

            m_camera.CameraPosition.Set(
                eyex > Convert.ToDouble(float.MaxValue) ? 0 :
                eyex < Convert.ToDouble(float.MinValue) ? 0 : (float)eyex,
                eyey > Convert.ToDouble(float.MaxValue) ? 0 :
                eyey < Convert.ToDouble(float.MinValue) ? 0 : (float)eyey,
                eyez > Convert.ToDouble(float.MaxValue) ? 0 :
                eyez < Convert.ToDouble(float.MinValue) ? 0 : (float)eyez);

            double targetDistance;
            try
            {
                targetDistance = camInfo.TargetDistance;
            }
            catch (Exception ex)
            {
                targetDistance = 0;
                string msg =
                    String.Format("Invalid camera target distance for view {0}",
                        revitViewId);
                Log.Error(msg, ex);
                ExtractorToolkitInterop.ExceptionReporter.Report(msg, ex);
            }

            m_camera.TargetDistance =
                (targetDistance > Convert.ToDouble(float.MaxValue) ? 0 :
                targetDistance < Convert.ToDouble(float.MinValue) ? 0 : (float)targetDistance);

            double fieldOfView = 0f;

            // Orthographic views keep a field of view of 0.
            if (camInfo.IsPespective)
            {
                try
                {
                    // Full angle from the half-width over the target distance. For example, an
                    // extent of 2 at a distance of 1 gives 2·atan(1) = π/2 ≈ 1.5708 rad.
                    fieldOfView = 2.0 * Math.Atan(camInfo.HorizontalExtent / (camInfo.TargetDistance * 2));
                }
                catch (Exception ex)
                {
                    fieldOfView = 0;
                    string msg =
                        String.Format("Invalid camera field of view for view {0}",
                            revitViewId);
                    Log.Error(msg, ex);
                    ExtractorToolkitInterop.ExceptionReporter.Report(msg, ex);
                }
            }
            m_camera.FOV =
                (fieldOfView > Convert.ToDouble(float.MaxValue) ? 0 :
                fieldOfView < Convert.ToDouble(float.MinValue) ? 0 : (float)fieldOfView);

            double forwardx, forwardy, forwardz;
            try
            {
                forwardx = viewOrientation.ForwardDirection.X;
                forwardy = viewOrientation.ForwardDirection.Y;
                forwardz = viewOrientation.ForwardDirection.Z;

            }
            catch (Exception ex)
            {
                forwardz = forwardy = forwardx = 0;
                string msg =
                    String.Format("Invalid camera forward direction for view {0}",
                        revitViewId);
                Log.Error(msg, ex);
                ExtractorToolkitInterop.ExceptionReporter.Report(msg, ex);
            }
            m_camera.ForwardDirection.Set(
                forwardx > Convert.ToDouble(float.MaxValue) ? 0 :
                forwardx < Convert.ToDouble(float.MinValue) ? 0 : (float)forwardx,
                forwardy > Convert.ToDouble(float.MaxValue) ? 0 :
                forwardy < Convert.ToDouble(float.MinValue) ? 0 : (float)forwardy,
                forwardz > Convert.ToDouble(float.MaxValue) ? 0 :
                forwardz < Convert.ToDouble(float.MinValue) ? 0 : (float)forwardz);

            double upx, upy, upz;
            try
            {
                upx = viewOrientation.UpDirection.X;
                upy = viewOrientation.UpDirection.Y;
                upz = viewOrientation.UpDirection.Z;
            }
            catch (Exception ex)
            {
                upz = upy = upx = 0;
                string msg =
                    String.Format("Invalid camera up direction for view {0}",
                        revitViewId);
                Log.Error(msg, ex);
                ExtractorToolkitInterop.ExceptionReporter.Report(msg, ex);
            }
            m_camera.UpDirection.Set(
                upx > Convert.ToDouble(float.MaxValue) ? 0 :
                upx < Convert.ToDouble(float.MinValue) ? 0 : (float)upx,
                upy > Convert.ToDouble(float.MaxValue) ? 0 :
                upy < Convert.ToDouble(float.MinValue) ? 0 : (float)upy,
                upz > Convert.ToDouble(float.MaxValue) ? 0 :
                upz < Convert.ToDouble(float.MinValue) ? 0 : (float)upz);

            double aspectRatio;
            try
            {
                // Double division does not throw. A zero VerticalExtent yields Infinity, and the
                // range check below then stores 0.
                aspectRatio = camInfo.HorizontalExtent / camInfo.VerticalExtent;
            }
            catch (Exception ex)
            {
                aspectRatio = 0;
                string msg =
                    String.Format("Invalid camera aspect ratio for view {0}",
                        revitViewId);
                Log.Error(msg, ex);
                ExtractorToolkitInterop.ExceptionReporter.Report(msg, ex);
            }
            m_camera.AspectRatio = (aspectRatio > Convert.ToDouble(float.MaxValue) ? 0 :
                aspectRatio < Convert.ToDouble(float.MinValue) ? 0 : (float)aspectRatio);

            double orthoHeight;
            try
            {
                // For orthographic views, the vertical extent is used directly as the view height.
                orthoHeight = camInfo.VerticalExtent;
            }
            catch (Exception ex)
            {
                orthoHeight = 0;
                string msg =
                    String.Format("Invalid camera ortho height for view {0}",
                        revitViewId);
                Log.Error(msg, ex);
                ExtractorToolkitInterop.ExceptionReporter.Report(msg, ex);
            }
            m_camera.OrthoHeight = (orthoHeight > Convert.ToDouble(float.MaxValue) ? 0 :
                orthoHeight < Convert.ToDouble(float.MinValue) ? 0 : (float)orthoHeight);

            // The final, range-checked camera is serialized to the debug log so it can be compared
            // with the raw values logged earlier.
            string cameraInformation = JsonSerializer.Stringify(m_camera);
            string sc = @"Camera Information: CameraInformation = {0}";
            Log.DebugFormat(sc, cameraInformation);

            GC.KeepAlive(this);
        }

        /// <summary>
        /// Returns -1 when there is no database manager and 0 when the element has no entity in the
        /// database; both cases leave pNode untouched. Any other value is the entity id, which is
        /// stored on the node and recorded against the view.
        /// </summary>
        private unsafe long LinkGNodeToPropertyDb(Element elem, autodesk.cloudplatform.package.InstanceTreeNode* pNode)
        {
            if (m_dbManager == null)
            {
                return -1;
            }

            // Host-document elements pass null here; elements inside a link pass the innermost
            // link instance, so the same element id in different links gives different global ids.
            var documentGuid = m_links.Count > 0 ? m_links.Peek() : null;
            var globalId = RevitIdUtils.GenerateGlobalUniqueId(documentGuid, elem);
            var gid = m_dbManager.FindEntityId(globalId);
            if (gid == 0)
            {
                Log.DebugFormat("Can't get property db id for element:{0}", elem.Id);
            }
            else
            {
                VzgenExporter.SetNodeDbId(pNode, (ulong)gid);
                m_dbManager.AddViewableToElement(m_viewUniqueId, globalId);
            }

            GC.KeepAlive(this);
            return gid;
        }

        /// <summary>
        /// Decides whether the current element is cut, either by the enabled section box or by
        /// cutting solids or void instances. Any exception, including a null m_currElem, gives
        /// false.
        /// </summary>
        private bool CalculateIsCurrentElementCut()
        {
            try
            {
                bool isCut = false;

                // Elements without a bounding box are never treated as cut by the section box.
                // Only the cutting-element check can mark them.
                if (m_isSectionBoxEnabled)
                {
                    var boundingBox = m_currElem.get_BoundingBox(null);
                    if (boundingBox != null)
                    {
                        VzgenExporter.initializeEmpty(boundingBox, 1e-8);
                        isCut = IsBoundingBoxIntersectWithSectionBox(boundingBox);
                    }
                }

                // It's much cheaper to check available geometry info before checking
                // for cutting elements.
                if (!isCut && ((SolidSolidCutUtils.GetCuttingSolids(m_currElem).Count > 0) || (InstanceVoidCutUtils.GetCuttingVoidInstances(m_currElem).Count > 0)))
                {
                    isCut = true;
                }

                GC.KeepAlive(this);
                return isCut;
            }
            catch (Exception)
            {
                return false;
            }
        }


        /// <summary>
        /// Opens the database transaction before any geometry arrives and returns true so that
        /// Revit proceeds with the export.
        /// </summary>
        public virtual bool Start()
        {
            using (AccumulativeLogTimer.Accumulator temp_timer = new AccumulativeLogTimer.Accumulator(
                "RVT2LMV::RevitExporter::Start"))
            {
                if (m_dbManager != null)
                {
                    m_dbManager.BeginTransaction();
                }

                const string msg = "Start exporting geometry...";
                Log.Info(msg);
                GC.KeepAlive(this);
                return true;
            }
        }

        public virtual bool IsCanceled()
        {
            return m_canceled;
        }

        /// <summary>
        /// Resets the native node stacks so that the next view starts from empty stacks.
        /// </summary>
        public virtual unsafe void OnViewEnd(ElementId elementId)
        {

            using (
                AccumulativeLogTimer.Accumulator temp_timer = new AccumulativeLogTimer.Accumulator(
                    "RVT2LMV::RevitExporter::OnViewEnd"))
            {
                VzgenExporter.Clean(m_nodeStacks);
                string msg = "RVT2LMV::RevitExporter::OnViewEnd {0}";
                Log.DebugFormat(msg, elementId);
            }
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Prepares per-element state before Revit streams the element's instances, materials and
        /// meshes. Always returns Proceed.
        /// </summary>
        public virtual RenderNodeAction OnElementBegin(ElementId elementId)
        {
            Log.DebugFormat("RVT2LMV::RevitExporter::OnElementBegin {0}", elementId);

            using (
                AccumulativeLogTimer.Accumulator temp_timer = new AccumulativeLogTimer.Accumulator(
                    "RVT2LMV::RevitExporter::OnElementBegin"))
            {
                // Resolves the id in the innermost linked document when inside a link, because ids
                // are only meaningful in their own document.
                m_currElem = GetCurrentDocument().GetElement(elementId);

                var link = m_currElem as RevitLinkInstance;

                if (link != null)
                {
                    // Link instances are also pushed here; OnLinkEnd pops them again.
                    m_links.Push(link);
                }

                // Must be computed before any OnPolymesh or OnCurve call, since those read this
                // flag to decide whether to use the symbol cache.
                m_isCurrentElementCut = CalculateIsCurrentElementCut();

                // The 64-bit element id is truncated to int for the root node's constructor. The
                // full id is stored later in ElementId.
                m_currentInstanceGeometry = new InstanceGeometry((int)RevitIdUtils.ElementIdToInt64(elementId));
                m_currentInstanceGeometry.Transform = Transform.Identity;

                GC.KeepAlive(this);
            }

            return RenderNodeAction.Proceed;
        }

        /// <summary>
        /// Finishes the element's tree and writes it when it holds valid geometry. Exceptions
        /// become entries in m_messages rather than propagating. The symbol cache is cleared in
        /// every case.
        /// </summary>
        public virtual void OnElementEnd(ElementId elementId)
        {
            using (
                AccumulativeLogTimer.Accumulator temp_timer = new AccumulativeLogTimer.Accumulator(
                    "RVT2LMV::RevitExporter::OnElementEnd"))
            {
                try
                {
                    if (m_currElem != null)
                    {
                        // Collapses wrapper nodes. While a node has no geometry of its own,
                        // exactly one child and no effective transform, the child replaces it. For
                        // example, root → identity instance → mesh node is reduced to just the
                        // mesh node.
                        while (!m_currentInstanceGeometry.IsValid() &&
                                m_currentInstanceGeometry.SubInstanceCount == 1 &&
                                (m_currentInstanceGeometry.Transform == null || m_currentInstanceGeometry.Transform.IsIdentity))
                        {
                            IList<InstanceGeometry> snodes = m_currentInstanceGeometry.SubInstances;
                            m_currentInstanceGeometry = snodes[0];
                        }

                        // The surviving node becomes a root and takes the element's id and unique
                        // id, even when it was originally a nested instance.
                        m_currentInstanceGeometry.Parent = null;

                        m_currentInstanceGeometry.ElementId = RevitIdUtils.ElementIdToInt64(elementId);
                        m_currentInstanceGeometry.UniqueId = m_currElem.UniqueId;

                        if (m_currentInstanceGeometry != null && InstanceGeometry.IsValid(m_currentInstanceGeometry))
                        {
                            this.WriteInstanceGeometryIntoLMV(m_currElem, m_currentInstanceGeometry);
                        }
                    }
                    else
                    {
                        string msg = "Can't get element from Id : {0}";
                        Log.WarnFormat(msg, elementId);
                    }
                }
                catch (Exception e)
                {
                    string msg = "Error in RevitExporter::OnElementEnd";
                    Log.Error(msg, e);
                    var exceptionError = new GeometryNodeMessage(GeometryNodeMessageType.Error,
                        ErrorCodes.GeneralError, elementId.ToString(), e.Message);
                    // The error is recorded against the element id and the export continues with
                    // the next element.
                    m_messages.Add(exceptionError);
                }

                m_currentInstanceGeometry?.Dispose();
                m_currentInstanceGeometry = null;

                // Cleared per element, so cached symbol geometry never crosses into another
                // element.
                m_symbolGeometry.Clear();

                Log.DebugFormat("RVT2LMV::RevitExporter::OnElementEnd {0}", elementId);
            }

            GC.KeepAlive(this);
        }

        /// <summary>
        /// Method to be called at the beginning of a node that corresponds to a face.
        /// </summary>
        /// <param name="node">Revit FaceNode object.</param>
        /// <returns>Status whether further processing should be stopped or continue for this node.</returns>
        public virtual RenderNodeAction OnFaceBegin(FaceNode node)
        {
            return RenderNodeAction.Proceed;
        }

        /// <summary>
        /// Method to be called at the end of a node that corresponds to a face.
        /// </summary>
        /// <param name="node">Revit FaceNode object.</param>
        public virtual void OnFaceEnd(FaceNode node)
        {
        }

        /// <summary>
        /// Method to be called at the beginning of a node that corresponds to an instance.
        /// </summary>
        /// <param name="node">Revit InstanceNode object.</param>
        /// <returns>Status whether further processing should be stopped or continue for this node.</returns>
        public virtual RenderNodeAction OnInstanceBegin(InstanceNode node)
        {
            SymbolGeometryId geometryId = node.GetSymbolGeometryId();
            ElementId symbolId = geometryId.SymbolId;

            Log.DebugFormat("RVT2LMV::RevitExporter::OnInstanceBegin for symbol {0}", symbolId);

            using (
                AccumulativeLogTimer.Accumulator temp_timer = new AccumulativeLogTimer.Accumulator(
                    "RVT2LMV::RevitExporter::OnInstanceBegin"))
            {
                // The parent's current child count is passed in, so the first child gets 0 and the
                // second gets 1.
                InstanceGeometry Node = new InstanceGeometry(
                    m_currentInstanceGeometry.SubInstanceCount);
                Node.SymbolId = RevitIdUtils.ElementIdToInt64(symbolId);
                Node.SymbolUniqueId = geometryId.AsUniqueIdentifier();
                Node.Transform = node.GetTransform();

                // After linking, the cursor descends into the new node; OnInstanceEnd climbs back
                // up by following Parent.
                m_currentInstanceGeometry.AddSubInstance(Node);
                m_currentInstanceGeometry = Node;
            }

            return RenderNodeAction.Proceed;
        }

        /// <summary>
        /// Method to be called at the end of a node that corresponds to an instance.
        /// </summary>
        /// <param name="node">Revit InstanceNode object.</param>
        public virtual void OnInstanceEnd(InstanceNode node)
        {
            using (
                AccumulativeLogTimer.Accumulator temp_timer = new AccumulativeLogTimer.Accumulator(
                    "RVT2LMV::RevitExporter::OnInstanceEnd"))
            {
                // Another instance of this symbol already supplied geometry in this element, so
                // the cached mesh and curves are shared. OnPolymesh and OnCurve skipped filling
                // this node for the same reason.
                if (!string.IsNullOrEmpty(m_currentInstanceGeometry.SymbolUniqueId) &&
                    m_symbolGeometry.ContainsKey(m_currentInstanceGeometry.SymbolUniqueId) &&
                    !m_isCurrentElementCut)
                {
                    var existSymbolData = m_symbolGeometry[m_currentInstanceGeometry.SymbolUniqueId];
                    m_currentInstanceGeometry.Geometry = existSymbolData.Geometry;
                    m_currentInstanceGeometry.CurvesList = existSymbolData.CurvesList;
                }
                else if (!string.IsNullOrEmpty(m_currentInstanceGeometry.SymbolUniqueId) &&
                    !m_symbolGeometry.ContainsKey(m_currentInstanceGeometry.SymbolUniqueId) &&
                    !m_isCurrentElementCut)
                {
                    SymbolGeometry symbolData = new SymbolGeometry(m_currentInstanceGeometry.SymbolUniqueId);
                    symbolData.Geometry = m_currentInstanceGeometry.Geometry;
                    symbolData.CurvesList = m_currentInstanceGeometry.CurvesList;
                    m_symbolGeometry[m_currentInstanceGeometry.SymbolUniqueId] = symbolData;
                }

                // A node without geometry and without a transform gets the invalid symbol id.
                if (!m_currentInstanceGeometry.IsValid() &&
                                m_currentInstanceGeometry.Transform == null)
                {
                    m_currentInstanceGeometry.SymbolId = SymbolGeometry.InvalidSymbolId;
                    m_currentInstanceGeometry.Transform = null;
                }

                // At the root, Parent is null, so the cursor stays on the root.
                if (m_currentInstanceGeometry.Parent != null)
                {
                    m_currentInstanceGeometry = m_currentInstanceGeometry.Parent;
                }

                ElementId symbolId = node.GetSymbolGeometryId().SymbolId;

                Log.DebugFormat("RVT2LMV::RevitExporter::OnInstanceEnd for symbol {0}", symbolId);
            }

            GC.KeepAlive(this);
        }

        /// <summary>
        /// Each of the three stacks is popped once, so every link must have pushed to all three
        /// before this call. Otherwise Pop throws on an empty stack.
        /// </summary>
        public virtual unsafe void OnLinkEnd(LinkNode node)
        {
            using (
                AccumulativeLogTimer.Accumulator temp_timer = new AccumulativeLogTimer.Accumulator(
                    "RVT2LMV::RevitExporter::OnLinkEnd"))
            {
                VzgenExporter.Clean(m_nodeStacks);
                m_linkedDocs.Pop();

                m_links.Pop();

                // Restores the cursor that was active before the link's content was traversed.
                m_currentInstanceGeometry = m_instanceGeometries.Pop();

                string fileName = node.GetDocument().PathName;
                Log.DebugFormat("RVT2LMV::RevitExporter::OnLinkEnd of document {0}", fileName);
            }

            GC.KeepAlive(this);
        }

        public virtual void OnLight(LightNode node)
        {
        }


        public virtual void OnRPC(RPCNode node)
        {
        }

        /// <summary>
        /// Registers the material for the current element in the current document. OnPolymesh later
        /// tags meshes with m_matManager.currentIndex, so this must come before the meshes it
        /// applies to. Requires m_currElem to be non-null.
        /// </summary>
        public virtual void OnMaterial(MaterialNode node)
        {
            using (
                AccumulativeLogTimer.Accumulator temp_timer = new AccumulativeLogTimer.Accumulator(
                    "RVT2LMV::RevitExporter::OnMaterial"))
            {
                m_matManager.AddMaterial(GetCurrentDocument(), m_currElem.Id, node);
            }
            GC.KeepAlive(this);
        }


        /// <summary>
        /// Method to be processed when corresponding processor methods returns RenderNodeAction.Proceed.
        /// </summary>
        /// <param name="node">Revit PolymeshTopology object containing geometry information to be processed.</param>
        public virtual void OnPolymesh(PolymeshTopology node)
        {
            // Skips meshes for a symbol already cached in this element; OnInstanceEnd will share
            // the cached geometry instead.
            if (!string.IsNullOrEmpty(m_currentInstanceGeometry.SymbolUniqueId) &&
                m_symbolGeometry.ContainsKey(m_currentInstanceGeometry.SymbolUniqueId) &&
                !m_isCurrentElementCut)
            {
                return;
            }

            using (
                AccumulativeLogTimer.Accumulator temp_timer = new AccumulativeLogTimer.Accumulator(
                    "RVT2LMV::RevitExporter::OnPolymesh"))
            {
                try
                {
                    m_currentInstanceGeometry.AppendMesh(m_matManager.currentIndex, node);
                }
                catch (Autodesk.Revit.Exceptions.ArgumentException e)
                {
                    // Only Revit argument errors are rewrapped so that the message carries the
                    // element id. Other exceptions propagate unchanged.
                    throw new Exception(
                        string.Format("Error exporting polymesh for element {0}", m_currElem.Id.Value), e);
                }
            }
            GC.KeepAlive(this);
        }

        /// <summary>
        /// A node corresponding to a curve, called prior to all of the points of the curve are sent
        /// by sequential calls to OnPolyline.
        /// </summary>
        /// <param name="node">Revit CurveNode object.</param>
        public virtual RenderNodeAction OnCurve(CurveNode node)
        {
            // Same cache test as OnPolymesh. Proceed is still returned, so Revit continues with
            // the curve's sub-nodes.
            if (!string.IsNullOrEmpty(m_currentInstanceGeometry.SymbolUniqueId) &&
              m_symbolGeometry.ContainsKey(m_currentInstanceGeometry.SymbolUniqueId) &&
                                !m_isCurrentElementCut)
            {
                return RenderNodeAction.Proceed;
            }

            using (
                AccumulativeLogTimer.Accumulator temp_timer = new AccumulativeLogTimer.Accumulator(
                    "RVT2LMV::RevitExporter::OnCurve"))
            {
                var curve = node.GetCurve();

                // The curve is stored through CacheCurve.
                CacheCurve(curve);
            }

            return RenderNodeAction.Proceed;
        }

        /// <summary>
        /// Method to be called at the beginning of a node that corresponds to a polyline.
        /// </summary>
        /// <param name="node">Revit PolylineNode object.</param>
        /// <returns>Status whether further processing should be stopped or continue for this node.</returns>
        public virtual RenderNodeAction OnPolyline(PolylineNode node)
        {
            // Returns Proceed without recording anything; curves are captured in OnCurve instead.
            return RenderNodeAction.Proceed;
        }

        /// <summary>
        ///  A node corresponding to a point is being rendered in rendering in-session operating mode.
        /// </summary>
        /// <param name="node">Revit PointNode object.</param>
        public virtual RenderNodeAction OnPoint(PointNode node)
        {
            return RenderNodeAction.Proceed;
        }

        /// <summary>
        /// A node corresponding to a single line segment of a polyline which is being traversed in forward order, from start to end.
        /// </summary>
        /// <param name="node">Revit LineSegment object.</param>
        public virtual void OnLineSegment(LineSegment node)
        {
        }

        /// <summary>
        /// A node corresponding to a complete polyline object, the same as when desiring curve segments in reverse order.
        /// </summary>
        /// <param name="node">Revit PolylineSegments object.</param>
        public virtual void OnPolylineSegments(PolylineSegments node)
        {
        }

        /// <summary>
        /// Method to be called at the beginning of a node that corresponds to a text.
        /// </summary>
        /// <param name="node">Revit TextNode object.</param>
        public virtual void OnText(TextNode node)
        {
        }

        /// <summary>
        /// Returns the innermost linked document while inside a link, and the host document
        /// otherwise.
        /// </summary>
        private Document GetCurrentDocument()
        {
            Document doc = m_doc;
            if (m_linkedDocs.Count > 0)
            {
                doc = m_linkedDocs.Peek();
            }

            GC.KeepAlive(this);
            return doc;
        }

        /// <summary>
        /// Grows the scene box component by component. For example, a box of min (0,0,0) and max
        /// (1,1,1), extended by min (-2,0.5,0) and max (0.5,3,1), becomes min (-2,0,0) and max
        /// (1,3,1).
        /// </summary>
        private void ExtendBy(Float3 min, Float3 max)
        {
            m_isSceneBboxInitialized = true;

            m_sceneBboxMin.Set(Math.Min(m_sceneBboxMin.Get(0), min.Get(0)), Math.Min(m_sceneBboxMin.Get(1), min.Get(1)), Math.Min(m_sceneBboxMin.Get(2), min.Get(2)));
            m_sceneBboxMax.Set(Math.Max(m_sceneBboxMax.Get(0), max.Get(0)), Math.Max(m_sceneBboxMax.Get(1), max.Get(1)), Math.Max(m_sceneBboxMax.Get(2), max.Get(2)));

            GC.KeepAlive(this);
        }

        #region IDisposable Support

        /// <summary>
        /// With true, managed collections and native state are released. With false, only native
        /// state is released, and the managed fields are not touched.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                Cleanup();
            }
            else
            {
                VzgenCleanup();
            }
        }

        /// <summary>
        /// Releases everything, then suppresses finalization so that the native memory is not freed
        /// a second time.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
            GC.KeepAlive(this);
        }
        #endregion
    }
}
