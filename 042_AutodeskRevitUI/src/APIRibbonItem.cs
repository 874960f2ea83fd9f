using System;
using Autodesk.Revit.Exceptions;
using Autodesk.Windows;
using AWRibbonItem = Autodesk.Windows.RibbonItem;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media;

namespace Autodesk.Revit.UI
{   
    /**
    \if UIAPI_INCLUDE_HTML
    \ingroup RevitAPIUIClasses
    \endif
        
    \if UIAPI_INCLUDE_HTML
    <h1>Introduction</h1>
    "Ribbon item" is a type used to represent a control added to the Ribbon.
    \endif
    */
    public class RibbonItem
    {
        protected RibbonItemType m_ItemType; //!< The ribbon item type used to store the type of rendering component
        private AWRibbonItem m_RibbonItem; //!< The underlying ribbon item.
        private string m_name; // ! The name of Ribbon Item.
        private string m_parentId = null; // ! The parentId of Ribbon Item.

        /// <summary>
        /// Every instance adds its own handler to the global ComponentManager.ToolTipOpened event
        /// and nothing shown removes it, so the static event keeps each item reachable for the life
        /// of the process.
        /// </summary>
        internal RibbonItem(AWRibbonItem item, string parentId)
        {
            m_RibbonItem = item;
            m_parentId = parentId;
            Autodesk.Windows.ComponentManager.ToolTipOpened += new EventHandler(NativeMethods.disableControlToolTip);
            GC.KeepAlive(this);
        }

        /**
        \if UIAPI_INCLUDE_HTML
        <h1>Overview</h1>
        This property defines the name of this RibbonItem object.
        Any '%' is forbidden in the name. Setting the name changes the item's Id.
        \endif
        \ingroup RevitAPIUIProperties
        */
        public string Name
        {
            get { return m_name; }
            internal set
            {
                // Null and '%' are rejected before any state changes, so a failed set leaves both
                // m_name and the underlying Id as they were.
                NativeMethods.checkNotNull(value, "value");
                // Forbid '%'
                if (value.Contains("%"))
                {
                    throw new Autodesk.Revit.Exceptions.ArgumentException(
                        new Autodesk.Revit.Exceptions.FunctionId("F:\\Ship_5_1\\2026_px64\\Source\\API\\RevitAPIUI\\Objects\\APIRibbonItem.cpp", 178, "Autodesk::Revit::UI::RibbonItem::Name::set"),
                        "% is forbidden for RibbonItem.Name.",
                        "name");
                }
                m_name = value;
                // The Id is rebuilt from the parent id and the new name, so renaming also changes
                // the Id other code uses to find this item.
                m_RibbonItem.Id = generateId(m_parentId, value);
                GC.KeepAlive(this);
            }
        }

        public virtual string ItemText
        {
            get
            {
                string result = m_RibbonItem.Text;
                GC.KeepAlive(this);
                return result;
            }

            /// Use the internal method to set the item value
            set
            {
                setItemText(value);
            }
        }
      
        /**
        \if UIAPI_INCLUDE_HTML
        <h1>Overview</h1>
        This property defines the tooltip of this RibbonItem object. 
        \endif
        \ingroup RevitAPIUIProperties
        */
        public string ToolTip
        {
            get
            {
                // Every tooltip property reads the whole tooltip record for this item, and setters
                // write it back after changing one field, so the other fields keep their values.
                string result = ab.RibbonTooltipData.getTooltip(this).Content;
                GC.KeepAlive(this);
                return result;
            }
            set
            {
                // Read, change, write back: setting Content alone must not clear the long
                // description or the tooltip image.
                ab.RibbonTooltipData data = ab.RibbonTooltipData.getTooltip(this);
                data.Content = value;
                ab.RibbonTooltipData.setTooltip(this, data);
            }
        }
      
        /**
        \if UIAPI_INCLUDE_HTML
        <h1>Overview</h1>
        This property defines the long description of this RibbonItem object. 
        \endif
        \ingroup RevitAPIUIProperties
        */
        public string LongDescription
        {
            get
            {
                string result = ab.RibbonTooltipData.getTooltip(this).ExpendedContent;
                GC.KeepAlive(this);
                return result;
            }
            set
            {
                ab.RibbonTooltipData data = ab.RibbonTooltipData.getTooltip(this);
                data.ExpendedContent = value;
                ab.RibbonTooltipData.setTooltip(this, data);
            }
        }
       
        /**
        \if UIAPI_INCLUDE_HTML
        <h1>Overview</h1>
        This property defines the image used for tooltip of this RibbonItem object. 
        \endif
        \ingroup RevitAPIUIProperties
        */
        public System.Windows.Media.ImageSource ToolTipImage
        {
            get
            {
                System.Windows.Media.ImageSource result = ab.RibbonTooltipData.getTooltip(this).ExpendedImage;
                GC.KeepAlive(this);
                return result;
            }
            set
            {
                ab.RibbonTooltipData data = ab.RibbonTooltipData.getTooltip(this);
                data.ExpendedImage = value;
                ab.RibbonTooltipData.setTooltip(this, data);
            }
        }
        
        /**
        \if UIAPI_INCLUDE_HTML
        <h1>Overview</h1>
        This property defines whether this ribbon item is enabled or disabled.
        \endif       
        \ingroup RevitAPIUIProperties
        */
        public bool Enabled
        {
            get
            {
                bool result = m_RibbonItem.IsEnabled;
                GC.KeepAlive(this);
                return result;
            }
            set
            {
                m_RibbonItem.IsEnabled = value;
                GC.KeepAlive(this);
            }
        }

        /**
        \if UIAPI_INCLUDE_HTML
        <h1>Overview</h1>
        This property defines whether this ribbon item is visible or not.
        \endif
        \ingroup RevitAPIUIProperties
        */
        public bool Visible
        {
            get
            {
                bool result = m_RibbonItem.IsVisible;
                GC.KeepAlive(this);
                return result;
            }
            set
            {
                m_RibbonItem.IsVisible = value;
                GC.KeepAlive(this);
            }
        }

        public RibbonItemType ItemType
        {
            get { return m_ItemType; }
        }

        /// <summary>
        /// Two wrappers are equal only when they have the same runtime type and wrap equal
        /// underlying ribbon items; a subclass never equals its base.
        /// </summary>
        public override bool Equals(Object obj)
        {
            if (null == obj)
                return false;

            if (this.GetType() != obj.GetType()) 
            {
                GC.KeepAlive(this);
                return false;
            }

            // Cannot be null after the exact type check above, but the cast is still needed to
            // reach getRibbonItem.
            RibbonItem otherItem = obj as RibbonItem;
            if (null == otherItem)
                return false;

            AWRibbonItem thisItem = this.getRibbonItem();
            AWRibbonItem otherAWItem = otherItem.getRibbonItem();          
            bool bEqual = thisItem.Equals(otherAWItem);
            GC.KeepAlive(this);
            return bEqual;
        }

        private static string CustomCtrl_Prefix = "CustomCtrl_";

        /// <summary>
        /// Builds "CustomCtrl_%parent%name"; for parent "P1" and name "Run" this gives
        /// "CustomCtrl_%P1%Run". Both parts are checked for null, and name may not hold '%' since
        /// the Name setter rejects it.
        /// </summary>
        internal static string generateId(string parentId, string name)
        {
            NativeMethods.checkNotNull(parentId, "parentId");
            NativeMethods.checkNotNull(name, "name");
            return string.Format("{0}%{1}%{2}", CustomCtrl_Prefix, parentId, name);
        }

        /// <summary>
        /// Only Ids that start with the custom prefix are accepted; others throw instead of
        /// returning a partial string.
        /// </summary>
        internal static string getNameFromId(string id)
        {
            NativeMethods.checkNotNull(id, "id");
            if (!isCustomControl(id))
            {
                throw new Autodesk.Revit.Exceptions.ApplicationException(
                    new Autodesk.Revit.Exceptions.FunctionId("F:\\Ship_5_1\\2026_px64\\Source\\API\\RevitAPIUI\\Objects\\APIRibbonItem.cpp", 159, "Autodesk::Revit::UI::RibbonItem::getNameFromId"),
                    "This item is not added by user.");
            }
            // Takes everything after the last '%'. "CustomCtrl_%P1%Run" gives "Run". This holds
            // because names never contain '%'; a parent id that does still parses right, since
            // only the last '%' counts.
            return id.Substring(id.LastIndexOf('%') + 1);
        }

        internal string getId()
        {
            string result = m_RibbonItem.Id;
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// Null or empty Ids are reported as not custom rather than throwing.
        /// </summary>
        internal static bool isCustomControl(string id)
        {
            bool result = false;
            if (!string.IsNullOrEmpty(id))
                result = id.StartsWith(CustomCtrl_Prefix);
            return result;
        }

        internal AWRibbonItem getRibbonItem()
        {
            return m_RibbonItem;
        }

        /// <summary>
        /// Replaces the whole tooltip record at once, unlike the single-field property setters.
        /// </summary>
        public ContextualHelp GetContextualHelp()
        {
            return m_contextualHelp;
        }

        public void SetContextualHelp(ContextualHelp contextualHelp)
        {
            m_contextualHelp = contextualHelp;
        }

        private ContextualHelp m_contextualHelp;

        internal void setupTooltip(string shortDescription, string longDescription, System.Windows.Media.ImageSource image)
        {
            ab.RibbonTooltipData tooltipData = new ab.RibbonTooltipData(shortDescription, longDescription, image);
            ab.RibbonTooltipData.setTooltip(this, tooltipData);
        }

        /// <summary>
        /// Same null and '%' rules as Name; subclasses that override this take over that check.
        /// </summary>
        protected virtual void setItemText(String text)
        {
            NativeMethods.checkNotNull(text, "text");
            // Forbid '%'
            if (text.Contains("%"))
            {
                throw new Autodesk.Revit.Exceptions.ArgumentException(
                    new Autodesk.Revit.Exceptions.FunctionId("F:\\Ship_5_1\\2026_px64\\Source\\API\\RevitAPIUI\\Objects\\APIRibbonItem.cpp", 197, "Autodesk::Revit::UI::RibbonItem::setItemText"),
                    "% is forbidden for RibbonItem.Text.",
                    "text");
            }
            
            m_RibbonItem.Text = text;
            GC.KeepAlive(this);
        }
    }

    /**
    \if UIAPI_INCLUDE_HTML
    \ingroup RevitAPIUIClasses
    \endif
    \if UIAPI_INCLUDE_PYTHON
    \ingroup PythonAPIClasses
    \endif

   \if UIAPI_INCLUDE_HTML
   <h1>Introduction</h1>
   This class defines additional configuration data for ribbon items.
   \endif
   */
    public class RibbonItemData : ItemData
    {
        /// <summary>
        /// The long description to be displayed in the tool tip for the associated RibbonItem, appended after the ToolTip text.
        /// </summary>
        private string m_longDescription;
        /// <summary>
        /// The tooltip image of the RibbonItem .
        /// </summary>
        private System.Windows.Media.ImageSource m_tooltipImage;
        /// <summary>
        /// The contextual help information of the RibbonItem.
        /// </summary>
        private ContextualHelp m_contextualHelp;

        /// <summary>
        /// Protected: only concrete data types such as ComboBoxMemberData are built directly.
        /// </summary>
        protected RibbonItemData(string name) : base(name)
        { 
        }

        /**
        \if UIAPI_INCLUDE_HTML
        <h1>Overview</h1>
        The additional long description to be displayed in the tool tip, along with the ToolTip text.
        \endif
        \ingroup RevitAPIUIProperties
        */
        public string LongDescription
        {
            get { return m_longDescription; }
            set { m_longDescription = value; }
        }

        /**
        \if UIAPI_INCLUDE_HTML
        <h1>Overview</h1>
        The image to be displayed in the tool tip.
        \endif
        \ingroup RevitAPIUIProperties
        */
        public ImageSource ToolTipImage
        {
            get { return m_tooltipImage; }
            set { m_tooltipImage = value; }
        }

        /**
         \if UIAPI_INCLUDE_HTML
        <h1>Overview</h1>
        This method is used to obtain the additional contextual help configuration information of the corresponding ribbon item.
        \endif
        \ingroup RevitAPIUIMethods
        */
        public ContextualHelp GetContextualHelp()
        {
            return m_contextualHelp;
        }

        /**
        \if UIAPI_INCLUDE_HTML
        <h1>Overview</h1>
        This method is used to set contextual help configuration for the corresponding ribbon item.
        \endif
        \ingroup RevitAPIUIMethods
        */
        public void SetContextualHelp(ContextualHelp contextualHelp)
        {
            m_contextualHelp = contextualHelp;
        }
    }
}
