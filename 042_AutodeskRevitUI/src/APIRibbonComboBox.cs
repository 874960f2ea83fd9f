using Autodesk.Revit.Exceptions;
using System;
using Autodesk.Windows;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Media;
using AWRibbonItem = Autodesk.Windows.RibbonItem;

namespace Autodesk.Revit.UI
{   
    /**
    \if UIAPI_INCLUDE_HTML
    \ingroup RevitAPIUIClasses
    \endif
       
    \if UIAPI_INCLUDE_HTML
    <h1>Overview</h1>
    This class represents a component item of a combo box.
   
    \endif
    */
    public class ComboBoxMember : RibbonItem
    {
        /// <summary>
        /// The type tag is set after the base constructor runs, so the base constructor always sees
        /// the default value.
        /// </summary>
        internal ComboBoxMember(AWRibbonItem item, string parentId)
           : base(item, parentId)
        {
           m_ItemType = RibbonItemType.ComboBoxMember;
        }

        /**
        \if UIAPI_INCLUDE_HTML
        <h1>Overview</h1>
        This property specifies the image to be shown for this ribbon item.
        \endif
        \ingroup RevitAPIUIProperties
        */
        public ImageSource Image
        {
            get
            {
                ImageSource result = getRibbonItem().Image;
                GC.KeepAlive(this);
                return result;
            }
            set
            {
                getRibbonItem().Image = value;
                GC.KeepAlive(this);
            }
        }

        /**
        \if UIAPI_INCLUDE_HTML
        <h1>Overview</h1>
        This property specifies the combo box item category.
        \endif
        \ingroup RevitAPIUIProperties
        */
        public string GroupName
        {
            get
            {
                string result = getRibbonItem().GroupName;
                GC.KeepAlive(this);
                return result;
            }
        }

        /// <summary>
        /// Internal only: GroupName is read-only to add-ins and is set once while the member is
        /// created.
        /// </summary>
        internal void setGroupName(string groupName)
        {
            getRibbonItem().GroupName = groupName;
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
    <h1>Overview</h1>
    Provides description for combo box member component creation.
    \endif
    */
    public class ComboBoxMemberData : RibbonItemData
    {
        /// <summary>
        /// text
        /// </summary>
        private string m_text;
        /// <summary>
        /// image
        /// </summary>
        private ImageSource m_image;

        private ImageSource m_largeImage;

        private string m_groupName;

        /**
        \if UIAPI_INCLUDE_HTML
        <h1>Overview</h1>
        Constructs a new ComboBoxMemberData object based on the description string.
        \endif
        \ingroup RevitAPIUIMethods
        */
        public ComboBoxMemberData(string name, string text)
            :
            base(name)
        {
            // If the Text check throws, Dispose(true) runs before the exception leaves the
            // constructor, so the partly built object is cleaned up.
            bool success = false;
            try
            {
                Text = text;                
                success = true;
            }
            finally
            {
                if (!success)
                {
                    Dispose(true);
                }
            }
        }
        /**
        \if UIAPI_INCLUDE_HTML
        <h1>Overview</h1>
        This property specifies the item's text.
        \endif
        \ingroup RevitAPIUIProperties
        */
        public string Text
        {
            get
            {
                return m_text;
            }
            set
            {
                // Null or '%' is rejected here, so a bad text fails when the data is built instead
                // of when the member is created.
                NativeMethods.checkNotNull(value, "value");
                // Forbid '%'
                if (value.Contains("%"))
                {
                    throw new Autodesk.Revit.Exceptions.ArgumentException(
                        new Autodesk.Revit.Exceptions.FunctionId("F:\\Ship_5_1\\2026_px64\\Source\\API\\RevitAPIUI\\Objects\\APIRibbonComboBox.cpp", 68, "Autodesk::Revit::UI::ComboBoxMemberData::Text::set"),
                        "% is forbidden for ComboBoxMemberData.Text.",
                        "value");
                }
                m_text = value;
            }
        }
            
        /**
       \if UIAPI_INCLUDE_HTML
       <h1>Overview</h1>
       This property specifies the image to be shown for this ribbon item.
       \endif
       \ingroup RevitAPIUIProperties
        */
        public ImageSource Image
        {
            get
            {
                return m_image;
            }
            set
            {
                m_image = value;
            }
        }

        /**
        \if UIAPI_INCLUDE_HTML
        <h1>Overview</h1>
        This property specifies the combo box item category.
        \endif
        \ingroup RevitAPIUIProperties
        */
        public string GroupName
        {
            get
            {
                return m_groupName;
            }
            set
            {
                m_groupName = value;
            }
        }

        internal static ComboBoxMember createComboBoxMember(
            ComboBoxMemberData comboBoxMemberData, string parentId)
        {
            if (null == comboBoxMemberData)
            {
                throw new Autodesk.Revit.Exceptions.ArgumentNullException(
                    new Autodesk.Revit.Exceptions.FunctionId("F:\\Ship_5_1\\2026_px64\\Source\\API\\RevitAPIUI\\Objects\\APIRibbonComboBox.cpp", 95, "Autodesk::Revit::UI::ComboBoxMemberData::createComboBoxMember"),
                    "comboBoxMemberData");
            }

            // Name and Text are checked again because Name comes from the base data and is not
            // validated here.
            NativeMethods.checkNotNull(comboBoxMemberData.Name, "comboBoxMemberData.Name");
            NativeMethods.checkNotNull(comboBoxMemberData.Text, "comboBoxMemberData.Text");

            AWRibbonItem item = new AWRibbonItem();
            ComboBoxMember result = new ComboBoxMember(item, parentId);

            // Name must be set before anything that looks the item up by Id, because setting it
            // also sets the Id.
            result.Name = comboBoxMemberData.Name;
            result.ItemText = comboBoxMemberData.Text;
            // Optional values are copied only when they are present, so the defaults on the new
            // ribbon item stay as they are.
            if (null != comboBoxMemberData.Image)
            {
                result.Image = comboBoxMemberData.Image;
            }
            
            if (null != comboBoxMemberData.GroupName)
            {
                result.setGroupName(comboBoxMemberData.GroupName);
            }

            ImageSource tooltipImage = comboBoxMemberData.ToolTipImage;
            string longDescription = comboBoxMemberData.LongDescription;
            string toolTip = comboBoxMemberData.ToolTip;
            // The tooltip is always written, even when every part is null, so each member gets its
            // own tooltip record.
            result.setupTooltip(toolTip, longDescription, tooltipImage);

            ContextualHelp contextualHelp = comboBoxMemberData.GetContextualHelp();
            if (contextualHelp != null)
                result.SetContextualHelp(contextualHelp);
            
            // Both flags are forced on, so text and image show whenever they are set.
            item.ShowText = true;
            item.ShowImage = true;
            return result;
        }
        
    }
    
}
