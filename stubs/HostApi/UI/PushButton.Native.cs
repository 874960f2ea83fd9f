// Stand-in for the host API's PushButton and ButtonData, the halves that the part 042 lacks:
// building the button over the ribbon library's button (a toggle button for ToggleButtonData)
// and binding it to its external command (assembly, class, availability class), which the host
// keeps in its table of external commands (ExternalCommands) under the button's id.
using System;
using System.Runtime.InteropServices;

namespace Autodesk.Revit.UI
{
    public partial class PushButton
    {
        internal PushButton(Autodesk.Windows.RibbonButton item, string parentId) : base(item, parentId)
        {
            m_ItemType = RibbonItemType.PushButton;
        }

        internal ExternalCommands.Binding Binding => ExternalCommands.Get(getId());

        protected virtual void setAssemblyName(string assemblyName)
        {
            GlobalFunctions.verifyParameterNonNullAndNotEmptyString(assemblyName, "assemblyName");
            ExternalCommands.Bind(getId()).AssemblyName = assemblyName;
        }

        protected virtual void setClassName(string className)
        {
            GlobalFunctions.verifyParameterNonNullAndNotEmptyString(className, "className");
            ExternalCommands.Bind(getId()).ClassName = className;
        }

        protected virtual void setAvailabilityClassName(string availabilityClassName)
        {
            ExternalCommands.Bind(getId()).AvailabilityClassName = availabilityClassName;
        }
    }

    public partial class ButtonData
    {
        /// <summary>Builds the button of the data (a toggle button for ToggleButtonData) with its text, images, tooltip and command.</summary>
        internal static PushButton createButton(PushButtonData data, [MarshalAs(UnmanagedType.U1)] bool standardSize, string parentId)
        {
            if (data == null)
                throw new Autodesk.Revit.Exceptions.ArgumentNullException("data");
            Autodesk.Windows.RibbonButton ribbonButton;
            PushButton button;
            if (data is ToggleButtonData)
            {
                var toggle = new Autodesk.Windows.RibbonToggleButton();
                ribbonButton = toggle;
                button = new ToggleButton(toggle, parentId);
            }
            else
            {
                ribbonButton = new Autodesk.Windows.RibbonButton();
                button = new PushButton(ribbonButton, parentId);
            }
            button.Name = data.Name;
            button.ItemText = data.Text;
            if (data.Image != null)
                ribbonButton.Image = data.Image;
            if (data.LargeImage != null)
                ribbonButton.LargeImage = data.LargeImage;
            button.setupTooltip(data.ToolTip, data.LongDescription, data.ToolTipImage);
            ContextualHelp contextualHelp = data.GetContextualHelp();
            if (contextualHelp != null)
                button.SetContextualHelp(contextualHelp);
            ExternalCommands.Binding binding = ExternalCommands.Bind(button.getId());
            binding.AssemblyName = data.AssemblyName;
            binding.ClassName = data.ClassName;
            binding.AvailabilityClassName = data.AvailabilityClassName;
            ribbonButton.CommandHandler = new ExternalCommandHandler(button.getId());
            ribbonButton.Size = standardSize ? Autodesk.Windows.RibbonItemSize.Standard : Autodesk.Windows.RibbonItemSize.Large;
            ribbonButton.Orientation = standardSize ? System.Windows.Controls.Orientation.Horizontal : System.Windows.Controls.Orientation.Vertical;
            ribbonButton.ShowText = true;
            ribbonButton.ShowImage = true;
            return button;
        }
    }
}
