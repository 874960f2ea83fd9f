/*
 * Defines ribbon item wrappers built on ZalrerioItem: a separator, a slideout, a split button, a
 * text box and a toggle button. Each keeps Revit creation data in ItemData and the created control
 * in UIItem. The accessors cast UIItem to the concrete Revit type and fall back to null, false or
 * NaN while no control exists, and their setters then do nothing. The text box hooks the Revit
 * EnterPressed event when UIItemSet fires and re-raises it as its own event. The toggle button
 * subscribes by reflection to a static StateChanged event and swaps its text and images on each
 * notification.
 */
using System;
using System.Drawing;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;
using Bitmap = System.Drawing.Bitmap;

namespace Autodesk.Precast.UI.Ribbon
{
    public class ItRibbonSeparator : ZalrerioItem
    {
        public ItRibbonSeparator() : base() { }
    }

    public class ItRibbonSlideout : ZalrerioItem
    {
        /// <summary>
        /// Set only by the constructor that takes a panel; stays null with the parameterless one.
        /// </summary>
        public ZalrerioPanel Panel { get; private set; }

        public ItRibbonSlideout(ZalrerioPanel ribbonPanel) : this()
        {
            Panel = ribbonPanel;
        }

        public ItRibbonSlideout() : base() { }
    }

    public class ItRibbonSplitButton : ZalrerioPulldownButton
    {
        /// <summary>
        /// Null both before a control exists and when UIItem is some other item type.
        /// </summary>
        public SplitButton Button { get { return UIItem == null ? null : UIItem as SplitButton; } }
        /// <summary>
        /// Maps to the split button's IsSynchronizedWithCurrentItem; reads false and ignores writes
        /// until a SplitButton is attached.
        /// </summary>
        public Boolean RememberLastClickedButton
        {
            get { return Button == null ? false : Button.IsSynchronizedWithCurrentItem; }
            set { if (Button != null) Button.IsSynchronizedWithCurrentItem = value; }
        }

        /// <summary>
        /// The shorter overloads fill in null images, e.g. (name, title) becomes (name, title,
        /// null) and then (name, title, null, null).
        /// </summary>
        public ItRibbonSplitButton(String name, String title, System.Windows.Media.Imaging.BitmapImage largeImage, System.Windows.Media.Imaging.BitmapImage smallImage) : this()
        {
            createSplitButtonData(name, title, largeImage, smallImage);
        }
        public ItRibbonSplitButton(String name, String title) : this(name, title, null) { }
        public ItRibbonSplitButton(String name, String title, System.Windows.Media.Imaging.BitmapImage largeImage) : this(name, title, largeImage, null) { }
        public ItRibbonSplitButton() : base() { }

        /// <summary>
        /// Builds SplitButtonData and hands it to setData with the two images, passing null for the
        /// other three arguments.
        /// </summary>
        protected void createSplitButtonData(String name, String title, System.Windows.Media.Imaging.BitmapImage largeImage, System.Windows.Media.Imaging.BitmapImage smallImage)
        {
            var btdata = new SplitButtonData(name, title);
            setData(btdata, null, null, largeImage, smallImage, null);
        }
    }

    public class ZalrerioTextBox : ZalrerioItem
    {
        public TextBox TextBox { get { return UIItem == null ? null : UIItem as TextBox; } }
        public event EventHandler<TextBoxEnterPressedEventArgs> EnterPressed;
        public String PromptText { get { return TextBox == null ? null : TextBox.PromptText; } set { if (TextBox != null) TextBox.PromptText = value; } }
        public Boolean SelectTextOnFocus { get { return TextBox == null ? false : TextBox.SelectTextOnFocus; } set { if (TextBox != null) TextBox.SelectTextOnFocus = value; } }
        public Boolean ShowImageAsButton { get { return TextBox == null ? false : TextBox.ShowImageAsButton; } set { if (TextBox != null) TextBox.ShowImageAsButton = value; } }
        /// <summary>
        /// Appending an empty string turns the object Value into a string, and a null Value comes
        /// back as "".
        /// </summary>
        public String Value { get { return TextBox == null ? null : TextBox.Value + ""; } set { if (TextBox != null) TextBox.Value = value; } }
        /// <summary>
        /// NaN signals that there is no control yet to measure.
        /// </summary>
        public Double Width { get { return TextBox == null ? Double.NaN : TextBox.Width; } set { if (TextBox != null) TextBox.Width = value; } }
        private String Title { get; set; }

        public ZalrerioTextBox(String name, String description, String tooltip, System.Windows.Media.Imaging.BitmapImage image, System.Windows.Media.Imaging.BitmapImage tooltipImage) : this()
        {
            createTextboxData(name, description, tooltip, image, tooltipImage);
        }
        /// <summary>
        /// Uses only name; assemblyname and classname are ignored, and the text box is built with
        /// no image, description or tooltip.
        /// </summary>
        public ZalrerioTextBox(String name, String assemblyname, String classname) : this(name, null as System.Windows.Media.Imaging.BitmapImage) { }
        public ZalrerioTextBox(String name, System.Windows.Media.Imaging.BitmapImage image) : this(name, null, null, image, null) { }
        /// <summary>
        /// The no-op subscription keeps EnterPressed non-null, and UIItemSet is the point at which
        /// the Revit text box's EnterPressed gets hooked or unhooked.
        /// </summary>
        public ZalrerioTextBox() : base()
        {
            EnterPressed += ZalrerioRibbon.dummyEvent;
            UIItemSet += ItRibbonCombobox_UIItemSet;
        }

        /// <summary>
        /// Copies only the optional values that are non-null, so TextBoxData keeps its defaults for
        /// the rest, then stores the data in ItemData.
        /// </summary>
        private void createTextboxData(String name, String description, String tooltip, System.Windows.Media.Imaging.BitmapImage image, System.Windows.Media.Imaging.BitmapImage tooltipImage)
        {
            TextBoxData data = new TextBoxData(name);

            if (image != null)
                data.Image = image;
            if (description != null)
                data.LongDescription = description;
            if (tooltip != null)
                data.ToolTip = tooltip;
            if (tooltipImage != null)
                data.ToolTipImage = tooltipImage;

            ItemData = data;
        }

        // Set events to textbox if UIItem is already set.
        private void ItRibbonCombobox_UIItemSet(object sender, EventArgs e)
        {
            // If UIItem is not currently a TextBox, the sender is treated as the previous text box
            // and the forwarder is removed from it. Otherwise the forwarder is added to the
            // current text box.
            var textbox = TextBox;
            if (textbox == null)
            {
                if (sender != null)
                {
                    textbox = sender as TextBox;
                    textbox.EnterPressed -= this.textbox_EnterPressed;
                }
                return;
            }
            textbox.EnterPressed += new EventHandler<TextBoxEnterPressedEventArgs>(this.textbox_EnterPressed);
        }

        /// <summary>
        /// Re-raises the Revit event through this wrapper's EnterPressed with the same sender and
        /// arguments.
        /// </summary>
        private void textbox_EnterPressed(object sender, TextBoxEnterPressedEventArgs e)
        {
            EnterPressed(sender, e);
        }
    }

    public class ItRibbonToggleButton : ZalrerioRibbonButton
    {
        /// <summary>
        /// title with largeImage and smallImage form the first state; title2 with largeImage2 and
        /// smallImage2 form the toggled state.
        /// </summary>
        private String title { get; set; }
        private String title2 { get; set; }
        private String helpLink { get; set; }
        private System.Windows.Media.ImageSource largeImage2 { get; set; }
        private System.Windows.Media.ImageSource smallImage2 { get; set; }
        private System.Windows.Media.ImageSource largeImage { get; set; }
        private System.Windows.Media.ImageSource smallImage { get; set; }

        /// <summary>
        /// False while the first state is shown; it flips on every StateChanged notification.
        /// </summary>
        private bool toggled = false;

        /// <summary>
        /// The base constructor runs first, then both states are stored. Next, assemblyname is
        /// loaded as a file path and classname is resolved in it. Its event named StateChanged is
        /// given the handler with a null target, which only works for a static event. A missing
        /// type or event leaves a null and the next member access throws.
        /// </summary>
        public ItRibbonToggleButton(String name, String title, String description, String tooltip, String assemblyname, String classname, String availabilityClassname, System.Windows.Media.ImageSource largeImage, System.Windows.Media.ImageSource smallImage, System.Windows.Media.ImageSource tooltipImage, String title2, System.Windows.Media.ImageSource largeImage2, System.Windows.Media.ImageSource smallImage2, String helpLink) : base(name, title, description, tooltip, assemblyname, classname, availabilityClassname, largeImage, smallImage, tooltipImage, helpLink)
        {
            this.title2 = title2;
            this.largeImage2 = largeImage2;
            this.smallImage2 = smallImage2;
            this.title = title;
            this.largeImage = largeImage;
            this.smallImage = smallImage;
            this.helpLink = helpLink;

            var importedAssembly = System.Reflection.Assembly.LoadFile(assemblyname);

            var type2 = importedAssembly.GetType(classname);

            var eventInfo = type2.GetEvent("StateChanged");

            System.EventHandler eventHandler = new System.EventHandler(stateChangedHandler);

            // The delegate was just created from one method, so index 0 is that delegate itself.
            var method = eventHandler.GetInvocationList()[0];

            eventInfo.AddEventHandler(null, method);
        }

        private void stateChangedHandler(object sender, EventArgs eventArgs)
        {
            // Trace: the first notification sets toggled to true and shows title2 with the second
            // images, and the next one restores title with the first images.
            toggled = !toggled;
            if (toggled)
            {
                UIItem.ItemText = title2;
                // The text changes for any item type, but the images change only when UIItem is a
                // PushButton.
                var pushbtn = UIItem as PushButton;
                if (pushbtn != null)
                {
                    pushbtn.Image = smallImage2;
                    pushbtn.LargeImage = largeImage2;
                }
            }
            else
            {
                UIItem.ItemText = title;
                var pushbtn = UIItem as PushButton;
                if (pushbtn != null)
                {
                    pushbtn.Image = smallImage;
                    pushbtn.LargeImage = largeImage;
                }
            }
        }

        /// <summary>
        /// Passes title as both titles and null for the second images, so the toggled state keeps
        /// the text and sets a PushButton's images to null.
        /// </summary>
        private ItRibbonToggleButton(String name, String title, String assemblyname, String classname, String helpLink, System.Windows.Media.ImageSource largeImage = null) : this(name, title, null, null, assemblyname, classname, null, largeImage, null, null, title, null, null, helpLink) { }

        /// <summary>
        /// Missing assembly or class yields plain ToggleButtonData. Otherwise a PushButtonData
        /// bound to that command class is built, and either one is then completed by
        /// fillButtonData.
        /// </summary>
        protected override void createButtonData(String name, String title, String description, String tooltip, String assemblyname, String classname, String availabilityClassname, System.Windows.Media.ImageSource largeImage, System.Windows.Media.ImageSource smallImage, System.Windows.Media.ImageSource tooltipImage, String helpLink)
        {
            PushButtonData btdata = null;
            if (String.IsNullOrEmpty(classname) || String.IsNullOrEmpty(assemblyname))
            {
                btdata = new ToggleButtonData(name, title);
            }
            else
            {
                btdata = new PushButtonData(name, title, assemblyname, classname);
            }
            fillButtonData(btdata, availabilityClassname, smallImage, largeImage, description, tooltip, tooltipImage, helpLink);
        }

        /// <summary>
        /// Yields null when the data was built as a plain PushButtonData, i.e. when a command class
        /// and assembly were given.
        /// </summary>
        public static implicit operator ToggleButtonData(ItRibbonToggleButton _this)
        {
            return _this.ItemData == null ? null : _this.ItemData as ToggleButtonData;
        }

        public static implicit operator ToggleButton(ItRibbonToggleButton _this)
        {
            return _this.UIItem == null ? null : _this.UIItem as ToggleButton;
        }
    }
}
