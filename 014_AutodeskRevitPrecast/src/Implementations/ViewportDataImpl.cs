using System.Collections.Generic;

using Autodesk.Revit.DB;
using m = Jalranix.ZALRERIO.ShopDrawing;
using Autodesk.RevitPrecast.ShopDrawing;

namespace Autodesk.RevitPrecast.Implementations
{
    /// <summary>
    /// Represents preliminary information about viewport
    /// that will be placed on a drawing sheet.
    /// </summary>
    internal sealed class ViewportDataImpl : ViewportData
    {
        /// <summary>
        /// CreatingView is the only status that allows ViewId to be set; None keeps the wrapper
        /// read-only.
        /// </summary>
        internal enum ViewportDataStatus
        {
            None,
            CreatingView,

            // Names the shop drawing event args use: creating events give Init, the created event Complete.
            Init = CreatingView,
            Complete = None
        }

        /// <summary>
        /// Data source.
        /// </summary>
        private readonly m.ViewportData _data;
        private readonly Document _document;

        /// <summary>
        /// Status of instance, determines which members can be called in throw the instance.
        /// </summary>
        private readonly ViewportDataStatus _status;


        #region Members implementation.

        /// <summary>
        ///  Viewport object on a sheet. Not null only after drawing generation.
        /// </summary>
        public override ElementId ViewportId => _data.mViewport?.Id;

        /// <summary>
        /// Sheet. Not null only after drawing generation.
        /// </summary>
        public override ElementId SheetInstanceId => _data.mSheetInstance?.Id;

        /// <summary>
        /// View
        /// </summary>
        public override ElementId ViewId
        {
            get => _data.mView?.Id;
            set
            {
                // The status check comes before the element lookup, so a write outside
                // CreatingView fails with InvalidOperationException whatever the value is.
                if (_status != ViewportDataStatus.CreatingView)
                {
                    throw new System.InvalidOperationException("Can not write to IViewportData.View at this time!");
                }
                // Catches both ids that resolve to nothing and ids of non-View elements, before
                // the internal data is touched.
                if (!(_document.GetElement(value) is View view))
                {
                    throw new System.ArgumentException("IViewportData.ViewId must be the Id of a valid View.", nameof(value));
                }
                // Writes go through to the shared internal data, so the change is visible to the
                // generation code that owns it.
                _data.mView = view;
            }
        }

        public override bool IsSchedule => _data.mIsSchedule;

        public override bool IsMainView => _data.mIsMainView;

        public override bool Is3DView => _data.mIs3DView;

        /// <summary>
        /// A fresh box is returned on each read so callers cannot change the stored extents.
        /// </summary>
        public override BoundingBoxXYZ ViewportExtents => CopyBoundingBox(_data.mViewportExtents);

        public override BoundingBoxXYZ ViewportExtentsAnnotated => CopyBoundingBox(_data.mViewportExtentsAnnotated);

        public override ElementId TemplateViewportId => _data.TemplateViewportId;

        public override UV MinPos => _data.mMinPos;

        public override UV MaxPos => _data.mMaxPos;


        public override AssemblyDetailViewOrientation? ViewOrientation => _data.mViewOrientation;

        public override string Template => _data.mTemplate;

        /// <summary>
        /// Allowed scales for the viewport.
        /// Empty list means any scale is allowed.
        /// </summary>
        public override IReadOnlyCollection<int> AllowedScales => _data.mScales;

        public override string Name => _data.Name;

        /// <summary>
        /// Get a copy of parameters dictionary.
        /// </summary>
        public override Dictionary<string, IEnumerable<string>> Parameters => CopyParameters(_data.Parameters);

        #endregion

        #region Constructors

        /// <summary>
        /// Private ctor.
        /// </summary>
        /// <param name="data"></param>
        private ViewportDataImpl(
            Document document,
            m.ViewportData data,
            ViewportDataStatus status
            )
        {
            _document = document;
            _data = data;
            _status = status;
        }

        internal static ViewportDataImpl Create(
            Document document,
            m.ViewportData data,
            ViewportDataStatus status
            )
        {
            // A missing document or missing data gives a null wrapper instead of an exception.
            if (document == null || data == null)
            {
                return null;
            }
            return new ViewportDataImpl(document, data, status);
        }

        #endregion


        #region Helpers

        private static BoundingBoxXYZ CopyBoundingBox(BoundingBoxXYZ box)
        {
            if (box == null)
            {
                return null;
            }
            return new BoundingBoxXYZ
            {
                Transform = box.Transform,
                Min = box.Min,
                Max = box.Max,
                Enabled = box.Enabled
            };
        }

        /// <summary>
        /// The values are copied as new lists, so callers can change the result freely.
        /// </summary>
        private static Dictionary<string, IEnumerable<string>> CopyParameters(Dictionary<string, List<string>> source)
        {
            var parameters = new Dictionary<string, IEnumerable<string>>(source.Count);
            foreach (var kvp in source)
            {
                parameters.Add(kvp.Key, new List<string>(kvp.Value));
            }
            return parameters;
        }

        #endregion
    }
}
