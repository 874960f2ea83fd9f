using System;
using System.Runtime.InteropServices;
using Autodesk.Revit.DB;

namespace Autodesk.Revit.UI.Events
{
	/// <summary>
	/// Provides access to the data for DialogBoxShowing events. Control the return value by calling OverrideResult.
	/// </summary>
	public class DialogBoxData : APIObject
	{
		private string m_pTitle = null;

		/// <summary>
		/// Help id passed in by the caller; zero means none was given.
		/// </summary>
		private int m_helpId = 0;

		/// <summary>
		/// Some dialogs have a result value even though they are not a dropdownbox.
		/// Not exposed publicly.
		/// </summary>
		private int m_result = 0;

		/// <summary>
		/// Creates a new instance. Not exposed publicly.
		/// </summary>
		internal unsafe DialogBoxData(int helpId) : base((IntPtr) 0)
		{
			this.m_helpId = helpId;
			this.m_result = 0;
		}

		/// <summary>
		/// Identifies the help page against which the dialog would have been shown
		/// if HelpRequested had been called.
		/// </summary>
		public int HelpId
		{
			get {
				return m_helpId;
			}
		}

		/// <summary>
		/// This method sets the resulting value from the showing of the original dialog box.  This call overrides the Revit dialog box result value for this dialog box.
		/// </summary>
		/// <param name="result"> The overriding value. Valid values depend on the type of dialog box being overridden.</param>
		/// <returns>false, if the result had already been overridden. Otherwise returns true.</returns>
		/// <remarks> For TaskDialogBoxData, valid values are an integer value of
		/// Autodesk::Revit::UI::TaskDialogResult.The default value associated with a dialog box without popping it up would be no button pushed.;For MessageBoxData, valid values are an integer value of Autodesk::Revit::UI::DialogResult.The default value associated with a dialog box without popping it up would be DialogResult.None.A result value should not be set more than once and all  additional calls to OverrideResult would be nops.</remarks>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool OverrideResult(int result)
		{
			// First non-zero override wins: after OverrideResult(2), a later OverrideResult(6)
			// returns false and Result stays 2.
			if (0 != Result)
			{
				return false;
			}
			// Calling with 0 sets nothing observable and still returns true.
			Result = result;
			return true;
		}
		/// <summary>
		/// Result you can use to set or pass the override result value.
		/// </summary>
		internal int Result
		{
			get
			{
				return m_result;
			}

			private set
			{
				m_result = value;
			}
		}
	}
    /// <summary>
    /// Provides access to the data for MessageBoxShowing events. Control the return value by calling OverrideResult.
    /// </summary>
    /// <seealso cref="Autodesk.Revit.UI.Events.DialogBoxData"/>
    public class MessageBoxData : DialogBoxData
    {
		/// <summary>
		/// Message shown in the dialog box.
		/// </summary>
		private string m_pMessage;

		/// <summary>
		/// Has no known meanings at this time.  Not exposed publicly.
		/// </summary>
		private int m_dialogType = 0;

		/// <summary>
		/// Constructs a new instance.
		/// </summary>
		internal MessageBoxData(string message, int type, int helpId) : base(helpId)
		{
			this.m_pMessage = message;
			this.m_dialogType = type;
		}

		private void releaseManaged()
		{
		}

		/// <summary>
		/// The message displayed in this dialog box.
		/// </summary>
		public string Message
		{
			get {
				return m_pMessage;
			}
		}

		/// <summary>
		/// Has no known meanings at this time.
		/// </summary>
		public int DialogType
		{
			get {
				return m_dialogType;
			}
		}

		#region Class finalizer .dispose methods
		/// <summary>
		/// Both paths end in the base Dispose; the managed release runs only on explicit disposal
		/// and the base call is guaranteed even if it throws.
		/// </summary>
		protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				try
				{
					releaseManaged();
				}
				finally
				{
					base.Dispose(true);
				}
				return;
			}
			base.Dispose(false);
		}
		#endregion
    }
}
