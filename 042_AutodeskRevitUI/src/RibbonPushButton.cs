using System;
using System.Runtime.InteropServices;
using UIFramework;
using System.Reflection;
using static GlobalFunctions;

namespace Autodesk.Revit.UI
{
	public partial class PushButton : RibbonButton
	{
        /// <summary>
        /// Set the assembly name for this button.
        /// </summary>
        /// <remarks>In a code-only implementation, the client calls this method to set up the name of the ".dll" file which contains the code. This assembly name is required.</remarks>
        public string AssemblyName {
            get{
                return Binding?.AssemblyName;
            }
            set{
                setAssemblyName(value);
            }
        }

        /// <summary>
        /// Set the fully qualified class name for this button.
        /// </summary>
        /// <remarks>In a code-only implementation, the client calls this method with the external command class name in a button. External command class name is used to find the correct DLL. This class name is required.</remarks>
        public string ClassName
        {
            get
            {
                return Binding?.ClassName;
            }
            set
            {
                setClassName(value);
            }
        }

        /// <summary>
        /// Set the fully qualified AvailabilityClassName for this button.
        /// </summary>
        /// <remarks>In a code-only implementation, the client calls this method with the external command class name in a button.  AvailabilityClassName is used to find the correct DLL. This class name is optional.</remarks>
        public string AvailabilityClassName
        {
            set
            {
                setAvailabilityClassName(value);
            }
        }

		/// <summary>
		/// Get the corresponding button from item,
		/// or NULL if it is not the right type
		/// </summary>
		/// <returns>NULL or a Button.</returns>
        internal Autodesk.Windows.RibbonButton getRibbonButton() {
            return getRibbonItem() as Autodesk.Windows.RibbonButton;
		}

		/// <summary>
		/// Set by PulldownButton.AddPushButton; false for buttons placed directly on a panel.
		/// </summary>
		private bool m_isInPulldown;
		internal bool isInPulldown
		{
			[return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
			get
			{
				return m_isInPulldown;
			}
			[param: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
			set
			{
				m_isInPulldown = value;
			}
		}

		// Set the item text.
		protected override void setItemText(string text)
		{
            // The ribbon item's Name is also set to the text while in a pulldown, because the
            // pulldown uses it as the tooltip header.
            base.setItemText(text);
            // update pulldown tooltip header
            if (isInPulldown)
            {
                getRibbonItem().Name = text;
            }
            GC.KeepAlive(this);
		}
	}

	/// <summary>
	/// The ButtonData saves the data to create a ribbon button.
	/// </summary>
	public partial class ButtonData : RibbonItemData
	{
        protected ButtonData(string name, string text)
            : base(name)
        {
            // If Text validation throws inside the constructor, the partly built object is
            // disposed before the exception leaves.
            bool got = false;
            try
            {
                this.Text = text;
                got = true;
            }
            finally
            {
                if (!got)
                {
                    base.Dispose(true);
                }
            }
        }

		/// <summary>
		/// Text of the button.
		/// </summary>
		private string m_text;
		public string Text
		{
			get
			{
				return m_text;
			}

			set
			{
				verifyParameterNonNullAndNotEmptyString(value, "Text");
				// Text with a percent sign is rejected, for example "50% Off"; null and empty text
				// are rejected first.
				if (value.Contains("%"))
				{
					throw new Autodesk.Revit.Exceptions.ArgumentException(new Autodesk.Revit.Exceptions.FunctionId("F:\\Ship_5_1\\2026_px64\\Source\\API\\RevitAPIUI\\Objects\\APIRibbonPushButton.cpp", 219, "Autodesk::Revit::UI::ButtonData::Text::set"), "% is forbidden for RibbonItem.Text.", "text");
				}
				m_text = value;
			}
		}

		/// <summary>
		/// Large image of the button.
		/// </summary>
		private System.Windows.Media.ImageSource m_largeImage;

		/// <summary>
		/// Large image of the button (show image by default).
		/// </summary>
		public System.Windows.Media.ImageSource LargeImage
		{
			get {
				return m_largeImage;
			}

			set {
				m_largeImage = value; }
		}

		/// <summary>
		/// Image of the button (no show image by default).
		/// </summary>
		private System.Windows.Media.ImageSource m_image;

		/// <summary>
		/// Image of the button ( no show image by default ).
		/// </summary>
		public System.Windows.Media.ImageSource Image
		{
			get {
				return m_image;
			}

			set {
				m_image = value; }
		}
	}

	public class PushButtonData : ButtonData
	{
        /// <summary>
        /// The button name used for DLL.
        /// </summary>
        string m_className;

        /// <summary>
        /// The assembly name used for DLL.
        /// </summary>
        string m_assemblyName;

        /// <summary>
        /// The availability class name of the external button.
        /// </summary>
        string m_availabilityClassName;

        /// <summary>
        /// Public constructor.
        /// </summary>
        /// <param name="name">The name of the item.</param>
        /// <param name="text">The text shown in Revit.</param>
		/// <param name="assemblyName">The assembly name.</param>
		/// <param name="className">The class name of the button.</param>
        public PushButtonData(string name, string text, string assemblyName, string className)
            : base(name, text)
        {
            m_className = className;
            m_assemblyName = assemblyName;
            bool got = false;
            try
            {
                // Only an exact PushButtonData must have class and assembly names at construction;
                // derived types may supply them later.
                if (GetType().Equals(typeof(PushButtonData)))
                {
                    // Fields are assigned before validation so the values are stored even if this
                    // check throws and the object is disposed.
                    verifyParameterNonNullAndNotEmptyString(className, "className");
                    verifyParameterNonNullAndNotEmptyString(assemblyName, "assemblyName");
                }
                GC.KeepAlive(this);
                got = true;
            }
            finally
            {
                if (!got)
                {
                    base.Dispose(true);
                }
            }
        }

		/// <summary>
		/// Internal constructor.
		/// </summary>
		/// <param name="name">The name of the item.</param>
		/// <param name="text">The text shown in Revit.</param>
		internal PushButtonData(string name, string text) : base(name, text)
		{
		}

		/// <summary>
		/// ClassName.
		/// </summary>
		public string ClassName
		{
			get
			{
				return m_className;
			}

			set
			{
                verifyParameterNonNullAndNotEmptyString(value, "ClassName");
				m_className = value;
			}
		}

		/// <summary>
		/// AssemblyName.
		/// </summary>
		public string AssemblyName
		{
			get
			{
				return m_assemblyName;
			}

			set
			{
                verifyParameterNonNullAndNotEmptyString(value, "AssemblyName");
				m_assemblyName = value;
			}
		}

		/// <summary>
		/// AvailabilityClassName.
		/// </summary>
		public string AvailabilityClassName
		{
			get
			{
				return m_availabilityClassName;
			}

			// Unlike ClassName and AssemblyName, this optional value accepts null or empty.
			set
			{
				m_availabilityClassName = value;
			}
        }

        /// <summary>
        /// Create a push button from specified the PushButtonData.
        /// </summary>
        /// <param name="pushButtonData">The specified data.</param>
		/// <param name="standardSize">true if it is big button, false if it is small button.</param>
        /// <param name="parentId">The id of parent container.</param>
        /// <returns>The new push button.</returns>
		internal static PushButton createPushButton( PushButtonData pushButtonData, [MarshalAs(UnmanagedType.U1)] bool standardSize, string parentId)
        {
            if (pushButtonData == null)
            {
                throw new Autodesk.Revit.Exceptions.ArgumentNullException(new Autodesk.Revit.Exceptions.FunctionId("F:\\Ship_5_1\\2026_px64\\Source\\API\\RevitAPIUI\\Objects\\APIRibbonPushButton.cpp", 296, "Autodesk::Revit::UI::PushButtonData::createPushButton"), "pushButtonData");
            }
            // Checked again here because the internal constructor and derived types skip the
            // constructor check.
            verifyParameterNonNullAndNotEmptyString( pushButtonData.AssemblyName, "pushButtonData.AssemblyName");
            verifyParameterNonNullAndNotEmptyString( pushButtonData.ClassName, "pushButtonData.ClassName");
            return ButtonData.createButton(pushButtonData, standardSize, parentId);
        }
	}
}
