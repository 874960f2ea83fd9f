namespace Autodesk.RevitPrecast;

using System;
using Autodesk.Revit.DB;
using Jalranix.ZALRERIO.Events;

/// <summary>
/// The base EventArgs for any PRECAST event
/// </summary>
/// <seealso cref="EventArgs" />
public abstract class PrecastEventArgs : EventArgs
{
	/// <summary>
	/// Backing value for InternalCancel, kept here so reads do not go through the internal event
	/// arguments.
	/// </summary>
	private bool _internalCancel;

	/// <summary>
	/// Internal constructor
	/// </summary>
	/// <param name="internalEventArgs">The internal event arguments.</param>
	internal PrecastEventArgs(IInternalEventArgs internalEventArgs)
	{
		InternalEventArgs = internalEventArgs;
		Document = internalEventArgs.Document;
	}

	/// <summary>
	/// The document associated with the event
	/// </summary>
	public Document Document { get; }

	/// <summary>
	/// The internal event arguments
	/// </summary>
	internal IInternalEventArgs InternalEventArgs { get; }

	/// <summary>
	/// This indicates if the action should be cancelled
	/// </summary>
	internal bool InternalCancel
	{
		get
		{
			return _internalCancel;
		}
		set
		{
			_internalCancel = value;
			// Writing through to the internal arguments is what makes a cancel take effect; the
			// local field alone would only change what the getter returns.
			InternalEventArgs.Cancel = value;
		}
	}
}
