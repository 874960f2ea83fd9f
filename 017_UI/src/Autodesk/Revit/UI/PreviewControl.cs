using Autodesk.Revit.DB;
using Autodesk.Revit.Exceptions;
using System;
using System.Linq;
using System.Windows.Controls;
using System.Windows;

namespace Autodesk.Revit.UI
{
  /// <summary>
  /// Represents a preview control.
  /// </summary>
  /// <remarks>Only one preview control is allowed at a time.</remarks>
  public class PreviewControl : UserControl, IDisposable
  {
    /// <summary>
    /// The principal constructor.
    /// </summary>
    ///
    /// <param name="document">The document to preview.</param>
    /// <param name="viewId">The view id to preview.</param>
    public PreviewControl(Autodesk.Revit.DB.Document document, ElementId viewId)
    {
      if (null == document)
      {
        throw new Autodesk.Revit.Exceptions.ArgumentNullException("dbDocument");
      }

      if (viewId == null)
      {
        throw new Autodesk.Revit.Exceptions.ArgumentNullException("viewId");
      }

      // Only one preview may be active. The check runs before any state is set, so a rejected
      // control holds no view id and no host.
      if (APIAppInfo.hasDesktopMFCViewPreviewControlInModalAncestor())
      {
        throw new Autodesk.Revit.Exceptions.InvalidOperationException("Revit does not support more than one preview control, and there is already one active.");
      }

      m_viewId = viewId;

      PreviewHwndHost previewHwndHost = new PreviewHwndHost(document, viewId);
      Content = previewHwndHost;

      // Leaving the visual tree tears down the native preview window. The handler unsubscribes
      // itself, so it runs at most once per subscription.
      this.Unloaded += new RoutedEventHandler(viewControl_UnLoaded);
    }

    /// <summary>
    /// Return the preview control view id.
    /// </summary> 
    public Autodesk.Revit.DB.ElementId ViewId
    {
      get { return m_viewId; }
    }

    /// <summary>
    /// Scrollbar visibility of preview control.
    /// </summary> 
    public ScrollbarVisibility ScrollbarVisibility
    {
      get
      {
        PreviewHwndHost owner = this.Content as PreviewHwndHost;
        if (null == owner)
        {
          // Content must still be the host created in the constructor.
          throw new InternalException("Invalid content.");
        }
        return owner.ScrollbarVisibility;
      }
    }

    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    private void releasePreview()
    {
      // Explicit disposal reuses the unload path with null event args. The handler reads neither
      // sender nor args.
      viewControl_UnLoaded(this, null);
    }

    private void viewControl_UnLoaded(object sender, RoutedEventArgs e)
    {
      PreviewHwndHost owner = this.Content as PreviewHwndHost;
      if (owner != null)
      {
        owner.destroyHwndWindow();
      }
      this.Unloaded -= viewControl_UnLoaded;
    }

    /// <summary>
    /// Releases associated resources of an API object.
    /// </summary>
    ///
    /// <param name="disposing">True if this method is called from Dispose(), False if this method is called from the finalizer.</param>
    protected virtual void Dispose(bool disposing)
    {
      // Only the Dispose() path releases the preview; with disposing false nothing is done.
      if (disposing)
        releasePreview();
    }

    private ElementId m_viewId = null;
  }
}
