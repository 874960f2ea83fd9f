using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Autodesk.RevitPrecast.ShopDrawing
{
    /// <summary>
    /// Interface that will describe the viewport that is created for a Precast Element or if not given will be created from the Template
    /// </summary>
    public abstract class ViewportData
    {
        /// <summary>
        /// List of allowable scales for the Viewports
        /// </summary>
        public abstract IReadOnlyCollection<int> AllowedScales { get; }

        /// <summary>
        /// Is this a View of a 3D View
        /// </summary>
        public abstract bool Is3DView { get; }

        /// <summary>
        /// Is this the main view of the PrecastElement
        /// </summary>
        public abstract bool IsMainView { get; }

        /// <summary>
        /// Is the View a Schedule
        /// </summary>
        public abstract bool IsSchedule { get; }

        /// <summary>
        /// Maximum Position of the Viewport in Sheet Space
        /// </summary>
        public abstract UV MaxPos { get; }

        /// <summary>
        /// Minimum Position of the Viewport in Sheet Space
        /// </summary>
        public abstract UV MinPos { get; }

        /// <summary>
        /// Sheet that contains the view
        /// </summary>
        public abstract ElementId SheetInstanceId { get; }

        /// <summary>
        /// The Viewport Id if created
        /// </summary>
        public abstract ElementId ViewportId { get; }

        /// <summary>
        /// Gets or sets the View that is supplied for the product
        /// </summary>
        public abstract ElementId ViewId
        {
            // ViewId is the only settable member. A handler can supply its own view here instead
            // of one created from the template.
            get;
            set;
        }
        
        /// <summary>
        /// Gets the Name of the Template used to define the Viewport
        /// </summary>
        public abstract string Template { get; }

        /// <summary>
        /// Gets if the View requires an aux direction
        /// </summary>
        public abstract AssemblyDetailViewOrientation? ViewOrientation { get; }

        /// <summary>
        /// Gets the Extents of all elements in the View
        /// </summary>
        public abstract BoundingBoxXYZ ViewportExtents { get; }

        /// <summary>
        /// Gets the Extents of the Annotation in the View
        /// </summary>
        public abstract BoundingBoxXYZ ViewportExtentsAnnotated { get; }

        /// <summary>
        /// The Viewports Type Id if created
        /// </summary>
        public abstract ElementId TemplateViewportId { get; }

        /// <summary>
        /// The name of the viewport used to describe the view
        /// </summary>
        public abstract string Name { get; }

        /// <summary>
        /// User defined parameters pertaining to the viewport
        /// </summary>
        public abstract Dictionary<string, IEnumerable<string>> Parameters { get; }
    }
}
