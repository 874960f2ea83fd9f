/*
 * Wraps Revit's native selection scope for add-in code: PickedBox carries two corner points, and
 * Selection forwards every interactive pick to the native ModScope reached through its
 * SelectionProxy. The PickObject, PickObjects and PickElementsByRectangle overloads all follow one
 * path: take the raw native pointer from the proxy, validate it under the public method's name,
 * check any arguments, then call one static ModScope routine, passing null for an omitted filter
 * or prompt. PickObject and PickObjects share ModScope.pickObject and differ only in the boolean
 * multi-select flag and in how they return the result list. The PickPoint and PickBox overloads
 * only fill in defaults and delegate. Dispose releases the proxy, and each call ends with
 * GC.KeepAlive so the wrapper outlives its native work.
 */
using System;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.Proxy.UI.Selection;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Autodesk.Revit.Proxy.Exceptions;
using Autodesk.Revit.Exceptions;
using Autodesk.Revit.Proxy;
using Autodesk.Revit.Proxy.UI;



namespace Autodesk.Revit.UI
{
namespace Selection
{

/// <summary>
/// Represents a box by an XYZ pair that describes opposite corners.
/// </summary>
public class PickedBox
{
  /// <summary>
  /// Both corners start at the origin, so a freshly built box is a single point until Min and Max
  /// are assigned.
  /// </summary>
  internal PickedBox()
  {
    m_min = new XYZ(0, 0, 0);
    m_max = new XYZ(0, 0, 0);
  }

/// <summary>
/// Gets the smaller XYZ value.
/// </summary>
  public XYZ Min
  {
    get
    {
      return m_min;
    }
    // The setter stores any value as given; nothing here keeps Min componentwise below Max, so
    // whoever fills the box must supply the corners in that order.
    set
    {
      m_min = value;
    }
  }
/// <summary>
/// Gets the larger XYZ value.
/// </summary>
  public XYZ Max
  {
    get
    {
      return m_max;
    }
    set
    {
      m_max = value;
    }
  }

  /// <summary>
  /// These corners are the box's only state; each property reads and writes its field directly.
  /// </summary>
  private XYZ m_min;
  private XYZ m_max;
}


/// <summary>
/// The ModScope allows a user to select a Revit element, subelement or sketch.
/// The Revit element, subelement or sketch picked may be input to various Revit API functions.
/// </summary>
public partial class Selection : System.IDisposable
{
  /// <summary>
  /// Dispose
  /// </summary>
  public void Dispose()
  {
    // Dispose(true) takes the explicit path, which disposes the held proxy; the finalizer path
    // does not touch it.
    Dispose(true);

    // Finalization is suppressed only after the proxy has been released, so the cleanup never runs
    // twice through both routes.
    GC.SuppressFinalize(this);
    // Keeps this instance reachable until cleanup has returned, so the collector cannot reclaim it
    // partway through.
    GC.KeepAlive(this);
  }

  /// <summary>
  /// The argument is cast with 'as', so any object that is not a SelectionProxy leaves m_proxy null
  /// and later calls that go through it will fail.
  /// </summary>
  internal Selection(Object proxy)
  {
    this.m_proxy = proxy as SelectionProxy;
  }
  
  /// <summary>
  /// Returns the proxy exactly as stored, with no validity check; callers that need a live native
  /// object validate it themselves.
  /// </summary>
  internal SelectionProxy getProxy()
  {
    return this.m_proxy;
  }

  /// <summary>
  /// Every pick method reaches the native scope through this accessor, which only forwards to
  /// getProxy.
  /// </summary>
  internal SelectionProxy getProxyAsSelectionProxy()
  {
    return this.getProxy();
  }
  /// \cond HIDE_FROM_API_REFERENCE
  protected virtual void Dispose([MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
  {
    // Both branches forward the same flag, so subclasses can override ReleaseUnmanagedResources
    // alone to change cleanup.
    if (disposing)
    {
      ReleaseUnmanagedResources(true);
    }
    else
    {
      ReleaseUnmanagedResources(false);
    }
  }
  /// \endcond

  /// \cond HIDE_FROM_API_REFERENCE
  protected virtual void ReleaseUnmanagedResources([MarshalAs(UnmanagedType.U1)]bool disposing)
  {
    // The proxy is a managed object, so it is disposed only on the explicit path; with disposing
    // false nothing is released here.
    if (disposing)
    {
      SelectionProxy p = this.m_proxy;
      // A null proxy, as left by a constructor argument of another type, is skipped rather than
      // dereferenced.
      if (p != null) ((IDisposable)p).Dispose();
    }
    GC.KeepAlive(this);
  }
  /// \endcond

  public Reference PickObject(
    ObjectType objectType,
    ISelectionFilter selectionFilter,
    String statusPrompt
      )
  {
    // Unsafe because the native scope is handled as a raw ModScope pointer taken from the proxy.
    unsafe
    {ModScope* nativeInstance = ((ModScope*)(this.getProxyAsSelectionProxy()).getNativeObjectAsModScope());
    // The name is passed to validate so that a failure points at the public method the caller
    // used.
    string functionName = "PickObject";
    // The native scope is checked before any argument, so a dead scope is reported ahead of a bad
    // objectType or a null filter.
    ModScope.validate(ProxyUtil.getNativeModScope((nativeInstance)), functionName);
    {
      IList<Reference> retVal = null;
      {
        // The enum is boxed so Enum.IsDefined can test it; a cast value such as (ObjectType)999
        // that matches no declared member throws ArgumentOutOfRangeException.
        Object test = ((global::System.ValueType)(objectType));
        if (!Enum.IsDefined(typeof(ObjectType), test))
          throw new Autodesk.Revit.Exceptions.ArgumentOutOfRangeException(new Autodesk.Revit.Exceptions.FunctionId("F:\\Ship_5_1\\2026_px64\\Source\\API\\RevitAPIUI\\Objects\\APIModScopeHandwritten.cpp", 299, "Autodesk::Revit::UI::Selection::Selection::PickObject"), "objectType", "Please refer to Revit::UI::Selection::ObjectType.");
      }

      // Arguments are checked in order (objectType, filter, prompt), so when several are bad the
      // first one in that order decides which exception is thrown.
      if (selectionFilter == null)
        throw new Autodesk.Revit.Exceptions.ArgumentNullException(new Autodesk.Revit.Exceptions.FunctionId("F:\\Ship_5_1\\2026_px64\\Source\\API\\RevitAPIUI\\Objects\\APIModScopeHandwritten.cpp", 302, "Autodesk::Revit::UI::Selection::Selection::PickObject"), "pSelFilter");
      if (statusPrompt == null)
        throw new Autodesk.Revit.Exceptions.ArgumentNullException(new Autodesk.Revit.Exceptions.FunctionId("F:\\Ship_5_1\\2026_px64\\Source\\API\\RevitAPIUI\\Objects\\APIModScopeHandwritten.cpp", 305, "Autodesk::Revit::UI::Selection::Selection::PickObject"), "statusPrompt");
      // The false flag asks pickObject for a single pick; the trailing null is passed by every
      // overload in this class.
      retVal = ModScope.pickObject(ProxyUtil.getNativeModScope((nativeInstance)), objectType, false, selectionFilter, statusPrompt, null);
      // pickObject returns a list even for a single pick: a null or empty list (Count 0) yields
      // null, and otherwise element 0 is returned.
      if (retVal != null && retVal.Count > 0)
      {
        Reference ret = retVal[0];
        GC.KeepAlive(this);
        return ret;
      }
      // Called on both return paths so the wrapper stays reachable until the native call and the
      // result handling are done.
      GC.KeepAlive(this);
      return null;
    }
  }}

  /// <summary>
  /// Same as the three-argument form, but passes null as the prompt, so no prompt check is made.
  /// </summary>
  public Reference PickObject(
      ObjectType objectType,
      ISelectionFilter selectionFilter
      )
  {
    unsafe
    {ModScope* nativeInstance = ((ModScope*)(this.getProxyAsSelectionProxy()).getNativeObjectAsModScope());
    string functionName = "PickObject";
    ModScope.validate(ProxyUtil.getNativeModScope((nativeInstance)), functionName);
    {
      IList<Reference> retVal = null;
      {
        Object test = ((global::System.ValueType)(objectType));
        if (!Enum.IsDefined(typeof(ObjectType), test))
          throw new Autodesk.Revit.Exceptions.ArgumentOutOfRangeException(new Autodesk.Revit.Exceptions.FunctionId("F:\\Ship_5_1\\2026_px64\\Source\\API\\RevitAPIUI\\Objects\\APIModScopeHandwritten.cpp", 278, "Autodesk::Revit::UI::Selection::Selection::PickObject"), "objectType", "Please refer to Revit::UI::Selection::ObjectType.");
      }

      if (selectionFilter == null)
        throw new Autodesk.Revit.Exceptions.ArgumentNullException(new Autodesk.Revit.Exceptions.FunctionId("F:\\Ship_5_1\\2026_px64\\Source\\API\\RevitAPIUI\\Objects\\APIModScopeHandwritten.cpp", 281, "Autodesk::Revit::UI::Selection::Selection::PickObject"), "pSelFilter");
      retVal = ModScope.pickObject(ProxyUtil.getNativeModScope((nativeInstance)), objectType, false, selectionFilter, null, null);
      if (retVal != null && retVal.Count > 0)
      {
        Reference ret = retVal[0];
        GC.KeepAlive(this);
        return ret;
      }
      GC.KeepAlive(this);
      return null;
    }
  }}

  /// <summary>
  /// Takes no filter: null goes to pickObject in the filter position, while the prompt must still
  /// be non-null.
  /// </summary>
  public Reference PickObject(
      ObjectType objectType,
      String statusPrompt
      )
  {
    unsafe
    {ModScope* nativeInstance = ((ModScope*)(this.getProxyAsSelectionProxy()).getNativeObjectAsModScope());
    string functionName = "PickObject";
    ModScope.validate(ProxyUtil.getNativeModScope((nativeInstance)), functionName);
    {
      IList<Reference> retVal = null;
      {
        Object test = ((global::System.ValueType)(objectType));
        if (!Enum.IsDefined(typeof(ObjectType), test))
          throw new Autodesk.Revit.Exceptions.ArgumentOutOfRangeException(new Autodesk.Revit.Exceptions.FunctionId("F:\\Ship_5_1\\2026_px64\\Source\\API\\RevitAPIUI\\Objects\\APIModScopeHandwritten.cpp", 257, "Autodesk::Revit::UI::Selection::Selection::PickObject"), "objectType", "Please refer to Revit::UI::Selection::ObjectType.");
      }

      if (statusPrompt == null)
        throw new Autodesk.Revit.Exceptions.ArgumentNullException(new Autodesk.Revit.Exceptions.FunctionId("F:\\Ship_5_1\\2026_px64\\Source\\API\\RevitAPIUI\\Objects\\APIModScopeHandwritten.cpp", 260, "Autodesk::Revit::UI::Selection::Selection::PickObject"), "statusPrompt");
      // The null in the filter position leaves every object of the given type pickable.
      retVal = ModScope.pickObject(ProxyUtil.getNativeModScope((nativeInstance)), objectType, false, null, statusPrompt, null);
      if (retVal != null && retVal.Count > 0)
      {
        Reference ret = retVal[0];
        GC.KeepAlive(this);
        return ret;
      }
      GC.KeepAlive(this);
      return null;
    }
  }}

  /// <summary>
  /// Allows the user to select a single object of a certain type.
  /// </summary>
  /// <param name="objectType">The type of object you can select.</param>
  /// <returns>Reference object for the given object type to be selected.</returns>
  public Reference PickObject(ObjectType objectType)
  {
    unsafe
    {ModScope* nativeInstance = ((ModScope*)(this.getProxyAsSelectionProxy()).getNativeObjectAsModScope());
    string functionName = "PickObject";
    ModScope.validate(ProxyUtil.getNativeModScope((nativeInstance)), functionName);
    {
      IList<Reference> retVal = null;
      {
        Object test = ((global::System.ValueType)(objectType));
        if (!Enum.IsDefined(typeof(ObjectType), test))
          throw new Autodesk.Revit.Exceptions.ArgumentOutOfRangeException(new Autodesk.Revit.Exceptions.FunctionId("F:\\Ship_5_1\\2026_px64\\Source\\API\\RevitAPIUI\\Objects\\APIModScopeHandwritten.cpp", 239, "Autodesk::Revit::UI::Selection::Selection::PickObject"), "objectType", "Please refer to Revit::UI::Selection::ObjectType.");
      }
      // Both filter and prompt are passed as null, so only the objectType check and the scope
      // validation can reject the call.
      retVal = ModScope.pickObject(ProxyUtil.getNativeModScope((nativeInstance)), objectType, false, null, null, null);
      if (retVal != null && retVal.Count > 0)
      {
        Reference ret = retVal[0];
        GC.KeepAlive(this);
        return ret;
      }
      GC.KeepAlive(this);
      return null;
    }
  }}

  /// <summary>
  /// Multi-pick form: same validation as PickObject, but the list from pickObject is returned
  /// unchanged instead of being reduced to its first item.
  /// </summary>
  public IList<Reference> PickObjects(
      ObjectType objectType,
      ISelectionFilter selectionFilter,
      String statusPrompt
      )
  {
    unsafe
    {ModScope* nativeInstance = ((ModScope*)(this.getProxyAsSelectionProxy()).getNativeObjectAsModScope());
    string functionName = "PickObjects";
    ModScope.validate(ProxyUtil.getNativeModScope((nativeInstance)), functionName);
    {
      {
        Object test = ((global::System.ValueType)(objectType));
        if (!Enum.IsDefined(typeof(ObjectType), test))
          throw new Autodesk.Revit.Exceptions.ArgumentOutOfRangeException(new Autodesk.Revit.Exceptions.FunctionId("F:\\Ship_5_1\\2026_px64\\Source\\API\\RevitAPIUI\\Objects\\APIModScopeHandwritten.cpp", 368, "Autodesk::Revit::UI::Selection::Selection::PickObjects"), "objectType", "Please refer to Revit::UI::Selection::ObjectType.");
      }
      if (selectionFilter == null)
        throw new Autodesk.Revit.Exceptions.ArgumentNullException(new Autodesk.Revit.Exceptions.FunctionId("F:\\Ship_5_1\\2026_px64\\Source\\API\\RevitAPIUI\\Objects\\APIModScopeHandwritten.cpp", 371, "Autodesk::Revit::UI::Selection::Selection::PickObjects"), "pSelFilter");
      if (statusPrompt == null)
        throw new Autodesk.Revit.Exceptions.ArgumentNullException(new Autodesk.Revit.Exceptions.FunctionId("F:\\Ship_5_1\\2026_px64\\Source\\API\\RevitAPIUI\\Objects\\APIModScopeHandwritten.cpp", 374, "Autodesk::Revit::UI::Selection::Selection::PickObjects"), "statusPrompt");
      // The true flag selects multi-pick; the list is returned as pickObject built it, including a
      // null or empty result.
      IList<Reference> retVal = ModScope.pickObject(ProxyUtil.getNativeModScope((nativeInstance)), objectType, true, selectionFilter, statusPrompt, null);
      GC.KeepAlive(this);
      return retVal;
    }
  }}

  public IList<Reference> PickObjects(
      ObjectType objectType,
      ISelectionFilter selectionFilter
      )
  {
    unsafe
    {ModScope* nativeInstance = ((ModScope*)(this.getProxyAsSelectionProxy()).getNativeObjectAsModScope());
    string functionName = "PickObjects";
    ModScope.validate(ProxyUtil.getNativeModScope((nativeInstance)), functionName);
    {
      {
        Object test = ((global::System.ValueType)(objectType));
        if (!Enum.IsDefined(typeof(ObjectType), test))
          throw new Autodesk.Revit.Exceptions.ArgumentOutOfRangeException(new Autodesk.Revit.Exceptions.FunctionId("F:\\Ship_5_1\\2026_px64\\Source\\API\\RevitAPIUI\\Objects\\APIModScopeHandwritten.cpp", 352, "Autodesk::Revit::UI::Selection::Selection::PickObjects"), "objectType", "Please refer to Revit::UI::Selection::ObjectType.");
      }
      if (selectionFilter == null)
        throw new Autodesk.Revit.Exceptions.ArgumentNullException(new Autodesk.Revit.Exceptions.FunctionId("F:\\Ship_5_1\\2026_px64\\Source\\API\\RevitAPIUI\\Objects\\APIModScopeHandwritten.cpp", 355, "Autodesk::Revit::UI::Selection::Selection::PickObjects"), "pSelFilter");
      // The prompt is omitted here and passed as null to the same multi-pick call.
      IList<Reference> retVal = ModScope.pickObject(ProxyUtil.getNativeModScope((nativeInstance)), objectType, true, selectionFilter, null, null);
      GC.KeepAlive(this);
      return retVal;
    }
  }}

  public IList<Reference> PickObjects(
      ObjectType objectType,
      String statusPrompt
      )
  {
    unsafe
    {ModScope* nativeInstance = ((ModScope*)(this.getProxyAsSelectionProxy()).getNativeObjectAsModScope());
    string functionName = "PickObjects";
    ModScope.validate(ProxyUtil.getNativeModScope((nativeInstance)), functionName);
    {
      {
        Object test = ((global::System.ValueType)(objectType));
        if (!Enum.IsDefined(typeof(ObjectType), test))
          throw new Autodesk.Revit.Exceptions.ArgumentOutOfRangeException(new Autodesk.Revit.Exceptions.FunctionId("F:\\Ship_5_1\\2026_px64\\Source\\API\\RevitAPIUI\\Objects\\APIModScopeHandwritten.cpp", 336, "Autodesk::Revit::UI::Selection::Selection::PickObjects"), "objectType", "Please refer to Revit::UI::Selection::ObjectType.");
      }
      if (statusPrompt == null)
        throw new Autodesk.Revit.Exceptions.ArgumentNullException(new Autodesk.Revit.Exceptions.FunctionId("F:\\Ship_5_1\\2026_px64\\Source\\API\\RevitAPIUI\\Objects\\APIModScopeHandwritten.cpp", 339, "Autodesk::Revit::UI::Selection::Selection::PickObjects"), "statusPrompt");
      // Filter passed as null, so any object of the requested type may join the selection.
      IList<Reference> retVal = ModScope.pickObject(ProxyUtil.getNativeModScope((nativeInstance)), objectType, true, null, statusPrompt, null);
      GC.KeepAlive(this);
      return retVal;
    }
  }}

  /// <summary>
  /// Allows the user to select multiple objects of a certain type.
  /// </summary>
  /// <param name="objectType">The type of object you can select.</param>
  /// <returns>The references for the objects selected.</returns>
  public IList<Reference> PickObjects(ObjectType objectType)
  {
    unsafe
    {ModScope* nativeInstance = ((ModScope*)(this.getProxyAsSelectionProxy()).getNativeObjectAsModScope());
    string functionName = "PickObjects";
    ModScope.validate(ProxyUtil.getNativeModScope((nativeInstance)), functionName);
    {
      {
        Object test = ((global::System.ValueType)(objectType));
        if (!Enum.IsDefined(typeof(ObjectType), test))
          throw new Autodesk.Revit.Exceptions.ArgumentOutOfRangeException(new Autodesk.Revit.Exceptions.FunctionId("F:\\Ship_5_1\\2026_px64\\Source\\API\\RevitAPIUI\\Objects\\APIModScopeHandwritten.cpp", 323, "Autodesk::Revit::UI::Selection::Selection::PickObjects"), "objectType", "Please refer to Revit::UI::Selection::ObjectType.");
      }
      // Only objectType is supplied; the filter, the prompt and the last argument all go in as
      // null.
      IList<Reference> retVal = ModScope.pickObject(ProxyUtil.getNativeModScope((nativeInstance)), objectType, true, null, null, null);
      GC.KeepAlive(this);
      return retVal;
    }
  }}

  /// <summary>
  /// Lets the user select a point, using the given snap settings and status prompt.
  /// </summary>
  /// <param name="snapSettings">ObjectSnapTypes constant specifying settings for the object snap.  </param>
  /// <param name="statusPrompt">String that appears in the status bar while Autodesk Revit waits for the user input.</param>
  /// <returns>The selected point.</returns>
  public XYZ PickPoint(ObjectSnapTypes snapSettings, String statusPrompt)
  {
    // The prompt is checked here, before delegating, because the three-argument overload also
    // accepts a null prompt from the parameterless forms.
    if ( statusPrompt == null )
          throw new Autodesk.Revit.Exceptions.ArgumentNullException(
            new Autodesk.Revit.Exceptions.FunctionId("F:\\Ship_5_1\\2026_px64\\Source\\API\\RevitAPIUI\\Objects\\APIModScopeHandwritten.cpp", 649, "Autodesk::Revit::UI::Selection::Selection::PickPoint"), "statusPrompt" );
    GC.KeepAlive(this);

    // The true flag turns on snapping with the given settings; the prompt is already known to be
    // non-null.
    return PickPoint(snapSettings, statusPrompt, true);
  }

  /// <summary>
  /// Lets the user select a point without snapping, using a provided status prompt string.
  /// </summary>
  /// <param name="statusPrompt">String to explain what the user is trying to do as they select a point. 
  /// Appears in the status bar while Revit waits for the user input.</param>
  /// <returns>The selected point.</returns>
  public XYZ PickPoint(String statusPrompt)
  {
    if ( statusPrompt == null )
          throw new Autodesk.Revit.Exceptions.ArgumentNullException(
            new Autodesk.Revit.Exceptions.FunctionId("F:\\Ship_5_1\\2026_px64\\Source\\API\\RevitAPIUI\\Objects\\APIModScopeHandwritten.cpp", 663, "Autodesk::Revit::UI::Selection::Selection::PickPoint"), "statusPrompt" );

    GC.KeepAlive(this);

    // Snapping is turned off in two ways: ObjectSnapTypes.None is passed together with a false
    // flag.
    return PickPoint(ObjectSnapTypes.None, statusPrompt, false);
  }


  /// <summary>
  /// Overloaded version of PickPoint( ObjectSnapTypes, string) with default status prompt
  /// </summary>
  /// <param name="snapSettings">ObjectSnapTypes constant specifying settings for the object snap.</param>
  /// <returns>The selected point.</returns>
  public XYZ PickPoint(ObjectSnapTypes snapSettings)
  {
    // A typed local removes any ambiguity between overloads for the null prompt literal.
    String nullString = null;

    // Snapping stays on with the caller's settings, while the null prompt selects the default
    // status prompt.
    return PickPoint(snapSettings, nullString, true);
  }

  /// <summary>
  /// No snapping and no prompt: the same defaults as PickPoint(string), but without its null check.
  /// </summary>
  public XYZ PickPoint()
  {
      return PickPoint( ObjectSnapTypes.None, null, false );
  }

  public PickedBox PickBox(PickBoxStyle style)
  {
      // Passes an empty prompt string rather than null to the two-argument overload.
      return PickBox(style, "");
  }

  /// <summary>
  /// Allows selection of elements in a rectangular area.
  /// </summary>
  /// <param name="selectionFilter">Filter class to apply to the selection set.</param>
  /// <param name="statusPrompt">String to explain what the user is trying to do as they select the area. 
  /// Appears in the status bar while Revit waits for the user input</param>
  /// <returns>The selected elements.</returns>
  public IList<Element> PickElementsByRectangle(
      ISelectionFilter selectionFilter,
      String statusPrompt)
  {
    // Rectangle selection takes no ObjectType, so unlike the pick methods only scope validation
    // and null checks run before the native call.
    unsafe
    {ModScope* nativeInstance = ((ModScope*)(this.getProxyAsSelectionProxy()).getNativeObjectAsModScope());
    string functionName = "PickElementsByRectangle";
    ModScope.validate(ProxyUtil.getNativeModScope((nativeInstance)), functionName);
    {
      // A null filter is rejected here; the overloads without a filter pass null to the native
      // call on purpose.
      if (selectionFilter == null)
      {
          throw new Autodesk.Revit.Exceptions.ArgumentNullException( new Autodesk.Revit.Exceptions.FunctionId("F:\\Ship_5_1\\2026_px64\\Source\\API\\RevitAPIUI\\Objects\\APIModScopeHandwritten.cpp", 539, "Autodesk::Revit::UI::Selection::Selection::PickElementsByRectangle"),
                   "pSelFilter");
      }
      if (statusPrompt == null)
          throw new Autodesk.Revit.Exceptions.ArgumentNullException(new Autodesk.Revit.Exceptions.FunctionId("F:\\Ship_5_1\\2026_px64\\Source\\API\\RevitAPIUI\\Objects\\APIModScopeHandwritten.cpp", 542, "Autodesk::Revit::UI::Selection::Selection::PickElementsByRectangle"),
           "statusPrompt" );
      // The element list comes straight from ModScope.pickElementsByRectangle and is returned
      // unchanged.
      IList<Element> retVal = ModScope.pickElementsByRectangle(ProxyUtil.getNativeModScope((nativeInstance)), selectionFilter, statusPrompt);
      GC.KeepAlive(this);
      return retVal;
    }
  }}
  public IList<Element> PickElementsByRectangle(
      ISelectionFilter selectionFilter)
  {
    unsafe
    {ModScope* nativeInstance = ((ModScope*)(this.getProxyAsSelectionProxy()).getNativeObjectAsModScope());
    string functionName = "PickElementsByRectangle";
    ModScope.validate(ProxyUtil.getNativeModScope((nativeInstance)), functionName);
    {
      if (selectionFilter == null)
      {
          throw new Autodesk.Revit.Exceptions.ArgumentNullException( new Autodesk.Revit.Exceptions.FunctionId("F:\\Ship_5_1\\2026_px64\\Source\\API\\RevitAPIUI\\Objects\\APIModScopeHandwritten.cpp", 526, "Autodesk::Revit::UI::Selection::Selection::PickElementsByRectangle"),
                   "pSelFilter");
      }
      // The prompt is omitted and passed as null; only the filter is required.
      IList<Element> retVal = ModScope.pickElementsByRectangle(ProxyUtil.getNativeModScope((nativeInstance)), selectionFilter, null);
      GC.KeepAlive(this);
      return retVal;
    }
  }}
  public IList<Element> PickElementsByRectangle(
      String statusPrompt)
  {
    unsafe
    {ModScope* nativeInstance = ((ModScope*)(this.getProxyAsSelectionProxy()).getNativeObjectAsModScope());
    string functionName = "PickElementsByRectangle";
    ModScope.validate(ProxyUtil.getNativeModScope((nativeInstance)), functionName);
    {
      if (statusPrompt == null)
          throw new Autodesk.Revit.Exceptions.ArgumentNullException(new Autodesk.Revit.Exceptions.FunctionId("F:\\Ship_5_1\\2026_px64\\Source\\API\\RevitAPIUI\\Objects\\APIModScopeHandwritten.cpp", 513, "Autodesk::Revit::UI::Selection::Selection::PickElementsByRectangle"),
           "statusPrompt" );
      // No filter: null in that position lets the rectangle take every element it covers.
      IList<Element> retVal = ModScope.pickElementsByRectangle(ProxyUtil.getNativeModScope((nativeInstance)), null, statusPrompt);
      GC.KeepAlive(this);
      return retVal;
    }
  }}
  public IList<Element> PickElementsByRectangle()
  {
    unsafe
    {ModScope* nativeInstance = ((ModScope*)(this.getProxyAsSelectionProxy()).getNativeObjectAsModScope());
    string functionName = "PickElementsByRectangle";
    ModScope.validate(ProxyUtil.getNativeModScope((nativeInstance)), functionName);
    {
      // Both inputs are null, so scope validation is the only check before the native call.
      IList<Element> retVal = ModScope.pickElementsByRectangle(ProxyUtil.getNativeModScope((nativeInstance)), null, null);
      GC.KeepAlive(this);
      return retVal;
    }
  }}

/// <summary>
/// Returns true when the object is valid. 
/// </summary>
  public bool IsValidObject
  {
    // The U1 marshalling attribute makes the bool a single byte when it crosses into native code.
    [return: MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    get
    {
      // Reads the proxy's own validity flag; unlike the pick methods, it does not call
      // ModScope.validate first.
      bool ret = this.getProxyAsSelectionProxy().IsValidObject;
      GC.KeepAlive(this);
      return ret;
    }
  }

  #region Fields
  /// <summary>
  /// Static, so one value is shared by every Selection instance rather than held per instance.
  /// </summary>
  internal static ISelectionFilter s_CurrentSelectionFilter = null;
  /// <summary>
  /// The only per-instance state: set once by the constructor and disposed by
  /// ReleaseUnmanagedResources.
  /// </summary>
  internal SelectionProxy m_proxy;
  #endregion

} // class Selection
} // namespace Selection
} // namespace Autodesk.Revit.UI
