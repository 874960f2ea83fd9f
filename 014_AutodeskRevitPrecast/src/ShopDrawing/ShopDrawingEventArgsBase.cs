namespace Autodesk.RevitPrecast.ShopDrawing;

using Autodesk.RevitPrecast.Implementations;
using Autodesk.Revit.DB;

using Jalranix.ZALRERIO.ShopDrawing.Events;


using CreatedViewInternal = Jalranix.ZALRERIO.ShopDrawing.Events.CreatedViewIntEventArgs;
using CreatingViewInternal = Jalranix.ZALRERIO.ShopDrawing.Events.CreatingViewIntEventArgs;
using DetailingViewsInternal = Jalranix.ZALRERIO.ShopDrawing.Events.DetailingViewsIntEventArgs;

using InternalArgsWithViewportData = Jalranix.ZALRERIO.ShopDrawing.Events.IShopDrawingIntEventArgsWithViewportData;

/// <summary>
/// EventArgs for shop drawings events
/// </summary>
/// <seealso cref="PrecastEventArgs" />
public abstract class ShopDrawingEventArgs : PrecastEventArgs
{
	internal ShopDrawingEventArgs(IShopDrawingIntEventArgs internalEventArgs) : base(internalEventArgs)
	{
		// Options are wrapped in a container built from the internal options, not taken from the
		// caller.
		Options = ShopDrawingOptionsContainer.Create(internalEventArgs.Options);
		AssemblyInstanceId = internalEventArgs.AssemblyInstanceId;
		ViewSheetId = internalEventArgs.ViewSheetId;
		// TemplateData always gets the None status; only ViewportData uses Init or Complete.
		ViewportDataImpl.ViewportDataStatus viewportDataStatus = ViewportDataImpl.ViewportDataStatus.None;
		TemplateData = TemplateDataImpl.Create(internalEventArgs.Document, internalEventArgs.TemplateData, viewportDataStatus);
	}
	
	/// <summary>
	/// The id of the precast assembly instance.
	/// </summary>
	public ElementId AssemblyInstanceId { get; }
	
	/// <summary>
	/// The options which have been passed to generate the shop drawing.
	/// </summary>
	public IShopDrawingOptions Options { get; }
	
	/// <summary>
	/// the new view or the existing view when a new view could not be generated.
	/// May be an invalid Element id in case of errors.
	/// </summary>
	public ElementId ViewSheetId { get; }
	
	/// <summary>
	/// The template data. This data is used to generate
	/// the new view.
	/// </summary>
	public TemplateData TemplateData { get; }
}

/// <summary>
/// Abstract base class for shop drawing events which contain a viewport.
/// </summary>
public abstract class ShopDrawingWithViewportDataEventArgs : ShopDrawingEventArgs
{
	internal ShopDrawingWithViewportDataEventArgs(InternalArgsWithViewportData internalEventArgs, bool creating) : base(internalEventArgs)
	{
		// Creating events give the viewport data as Init, and the created event gives it as
		// Complete.
		ViewportDataImpl.ViewportDataStatus viewportDataStatus = creating ? ViewportDataImpl.ViewportDataStatus.Init : ViewportDataImpl.ViewportDataStatus.Complete;
		ViewportData = ViewportDataImpl.Create(internalEventArgs.Document, internalEventArgs.Data, viewportDataStatus);
	}
	
	/// <summary>
	/// The viewport. This data is used to generate
	/// the new view.
	/// </summary>
	public ViewportData ViewportData { get; }
}

/// <summary>
/// EventArgs for the CreatedView event.
/// </summary>
public sealed class CreatedViewEventArgs : ShopDrawingWithViewportDataEventArgs
{
	/// <summary>
	/// Created and creating views share the CreatingViewIntEventArgs type; the false flag is the
	/// only difference.
	/// </summary>
	internal CreatedViewEventArgs(CreatingViewInternal internalEventArgs) : base(internalEventArgs, false)
	{
	}
}

/// <summary>
/// EventArgs for the CreatingView event.
/// </summary>
/// <seealso cref="PrecastEventArgs" />
/// <seealso cref="ShopDrawingEventArgs" />
public sealed class CreatingViewEventArgs : ShopDrawingWithViewportDataEventArgs
{
	internal CreatingViewEventArgs(CreatingViewInternal internalEventArgs) : base(internalEventArgs, true)
	{
		// Starts uncancelled; a handler cancels the view by setting this, which writes through to
		// the internal arguments.
		Cancel = false;
	}

	/// <inheritdoc cref="PrecastEventArgs.InternalCancel"/>
	public bool Cancel
	{
		get
		{
			return InternalCancel;
		}
		set
		{
			InternalCancel = value;
		}
	}
}

/// <summary>
/// EventArgs for the DetailedViews event.
/// </summary>
/// <seealso cref="ShopDrawingEventArgs" />
public sealed class DetailedViewsEventArgs : ShopDrawingEventArgs
{
	internal DetailedViewsEventArgs(DetailingViewsInternal internalEventArgs) : base(internalEventArgs)
	{
		// Handlers can use this to act only on the last of several detailing runs.
		IsFinalRun = internalEventArgs.IsFinalRun;
	}
	
	/// <summary>
	/// True if this is the final run.
	/// </summary>
	public bool IsFinalRun { get; }
}
