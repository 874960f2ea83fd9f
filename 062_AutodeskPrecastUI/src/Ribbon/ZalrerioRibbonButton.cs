using System.Windows.Media;

namespace Autodesk.Precast.UI.Ribbon
{
    /// <summary>
    /// Implements a Revit PowerPack Ribbon button for the RevitUI
    /// </summary>
    public class ZalrerioRibbonButton : ZalrerioImageItem
    {
        public ZalrerioRibbonButton(string name, string title, string description, string tooltip, string assemblyname, string classname, string availabilityClassname, ImageSource largeImage, ImageSource smallImage, ImageSource tooltipImage, string helpLink
            ) : this()
        {
            createButtonData(name, title, description, tooltip, assemblyname, classname, availabilityClassname, largeImage, smallImage, tooltipImage, helpLink);
        }

        /// <summary>
        /// No image is given, so the button shows only its title.
        /// </summary>
        public ZalrerioRibbonButton(string name, string title, string assemblyname, string classname, string helpLink) : this(name, title, assemblyname, classname, null, helpLink)
        {
        }

        public ZalrerioRibbonButton(string name, string title, string assemblyname, string classname, ImageSource largeImage, string helpLink) : this(name, title, null, null, assemblyname, classname, null, largeImage, null, null, helpLink)
        {
        }

        public ZalrerioRibbonButton() : base()
        {

        }

        protected virtual void createButtonData(string name, string title, string description, string tooltip, string assemblyname, string classname, string availabilityClassname, ImageSource largeImage, ImageSource smallImage, ImageSource tooltipImage, string helpLink)
        {
            // The assembly and class name identify the command that runs when the button is
            // pressed.
            Autodesk.Revit.UI.PushButtonData ps = new Autodesk.Revit.UI.PushButtonData(name, title, assemblyname, classname);
            fillButtonData(ps, availabilityClassname, smallImage, largeImage, description, tooltip, tooltipImage, helpLink);
        }

        /// <summary>
        /// Set the data to be shown on the pull button
        /// https://www.revitapidocs.com/2015/c6d6c352-09fd-7edd-f7c8-a2a2653ff5c6.htmv
        /// </summary>
        /// <param name="data">Data created for pull button</param>
        /// <param name="smallImage">Image shown for the small version of the pull button and often used both places</param>
        /// <param name="largeImage">Image to be shown on the pull button</param>
        /// <param name="description">Long description is used for a tooltip when the item is placed in a panel as the UI in the ribbon which shows the full button.</param>
        /// <param name="tooltip">Text to be shown on when the mouse hoovers the button.</param>
        /// <param name="tooltipImage">Image shown as answer to the tooltip, showed next to the larger image</param>
        /// <param name="availabilityClassname">classname is for command availability</param>
        /// <param name="helpLink">A link to a website that has further information.</param>
        protected void fillButtonData(Autodesk.Revit.UI.PushButtonData data, string availabilityClassname, ImageSource smallImage, ImageSource largeImage, string description, string tooltip, ImageSource tooltipImage, string helpLink)
        {
            // Only non-null values are copied, so Revit defaults stay for the rest.
            if (availabilityClassname != null)
            {
                data.AvailabilityClassName = availabilityClassname;
            }

            if (smallImage != null)
            {
                data.Image = smallImage;
            }

            if (largeImage != null)
            {
                data.LargeImage = largeImage;
            }

            if (description != null)
            {
                data.LongDescription = description;
            }

            if (tooltip != null)
            {
                data.ToolTip = tooltip;
            }

            if (tooltipImage != null)
            {
                data.ToolTipImage = tooltipImage;
            }

            if (helpLink != null)
            {
                // The help link is opened as a URL when contextual help is asked for on this
                // button.
                Autodesk.Revit.UI.ContextualHelp help = new Autodesk.Revit.UI.ContextualHelp(Autodesk.Revit.UI.ContextualHelpType.Url, helpLink);
                data.SetContextualHelp(help);
            }

            ItemData = data;
        }
    }
}
