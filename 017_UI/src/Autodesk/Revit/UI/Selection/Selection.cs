using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.Exceptions;

namespace Autodesk.Revit.UI.Selection
{
    public partial class Selection : IDisposable
    {
      /// <summary>
      /// Handle to the native selection object; null when the constructor was given something that
      /// is not a SelectionProxy, in which case every member that reaches the proxy fails.
      /// </summary>
      internal Autodesk.Revit.Proxy.UI.Selection.SelectionProxy m_proxy;

      /// <summary>
      /// Takes an untyped proxy and casts with "as", so a wrong type yields a null proxy instead of
      /// an exception here.
      /// </summary>
      internal Selection(object proxy)
      {
        m_proxy = proxy as Autodesk.Revit.Proxy.UI.Selection.SelectionProxy;
      }

      /// <summary>
      /// Finalizer path passes false, so the proxy is not disposed from the finalizer thread; only
      /// an explicit Dispose releases it.
      /// </summary>
      ~Selection() { Dispose(false); }
      /// <summary>
      /// Disposes the proxy only when called from Dispose, since during finalization the proxy may
      /// already have been finalized itself.
      /// </summary>
      protected virtual void ReleaseUnmanagedResources(bool disposing)
      {
        if (disposing)
        {
          m_proxy?.Dispose();
        }

        // Keeps this wrapper reachable until the proxy call has returned, so the finalizer cannot
        // run in the middle of it.
        GC.KeepAlive(this);
      }

      /// <summary>
      /// Allows the user to pick an object.
      /// </summary>
      /// <param name="objectType">The type of the object to be picked.</param>
      /// <param name="selectionFilter">Additional filter on the picked element.</param>
      /// <param name="statusPrompt">The message that appears on the status bar.</param>
      /// <returns>A reference to the picked object.</returns>

      public Reference PickObject(ObjectType objectType, ISelectionFilter selectionFilter, string statusPrompt)
      {
        // Every pick method fetches the model dispatch scope first; a null proxy throws here
        // before any argument is checked.
        ModelDispatchScopeProxy m_scope = getProxyAsSelectionProxy().getNativeObjectAsModScope();

        // Validity check runs before argument checks, so a stale Selection reports that rather
        // than a bad argument.
        m_scope.EvaluateCheckValidObject("PickObject");

        // Rejects casts of arbitrary integers to ObjectType; Enum.IsDefined accepts only named
        // members.
        if (!Enum.IsDefined(typeof(ObjectType), objectType))
        {
          throw new Autodesk.Revit.Exceptions.ArgumentOutOfRangeException(
            new FunctionId("F:\\Ship_5_1\\2025_px64\\Source\\API\\RevitAPIUI\\Objects\\APIModScopeHandwritten.cpp", 299, "Autodesk::Revit::UI::Selection::Selection::PickObject"),
            "objectType",
            "Please refer to Revit::UI::Selection::ObjectType."
            );
        }

        // This overload requires a filter; the overloads without one pass null to the scope
        // instead.
        if (selectionFilter == null)
        {
          // The parameter name reported is "pSelFilter", not "selectionFilter"; callers matching
          // on ParamName must use that.
          throw new Autodesk.Revit.Exceptions.ArgumentNullException(
            new FunctionId("F:\\Ship_5_1\\2025_px64\\Source\\API\\RevitAPIUI\\Objects\\APIModScopeHandwritten.cpp", 302, "Autodesk::Revit::UI::Selection::Selection::PickObject"),
            "pSelFilter"
            );
        }


        // A null prompt is rejected here, while the prompt-less overloads pass null on purpose.
        if (statusPrompt == null) {
          throw new Autodesk.Revit.Exceptions.ArgumentNullException(
            new FunctionId("F:\\Ship_5_1\\2025_px64\\Source\\API\\RevitAPIUI\\Objects\\APIModScopeHandwritten.cpp", 305, "Autodesk::Revit::UI::Selection::Selection::PickObject"),
            "statusPrompt"
            );
        }


        // Single pick uses the same scope call as multi-pick with have_to_pick_more false, then
        // takes the first entry.
        IList<Reference> list = m_scope.PickObject(objectType, have_to_pick_more: false, selectionFilter, statusPrompt, null);
        
        // Returns null rather than throwing when the scope gives back null or an empty list.
        if (list != null && list.Count >0) {
          Reference result = list[0];
          // Called on each return path so the wrapper stays alive across the native call.
          GC.KeepAlive(this);
          return result;
        }

        GC.KeepAlive(this);
        return null;
      }


      /// <summary>
      /// Allows the user to pick an object.
      /// </summary>
      /// <param name="objectType">The type of the object to be picked.</param>
      /// <param name="selectionFilter">Additional filter on the picked element.</param>
      /// <returns>A reference to the picked object.</returns>

      public Reference PickObject(ObjectType objectType, ISelectionFilter selectionFilter)
      {
        ModelDispatchScopeProxy m_scope = getProxyAsSelectionProxy().getNativeObjectAsModScope();
        
        m_scope.EvaluateCheckValidObject("PickObject");

        if (!Enum.IsDefined(typeof(ObjectType), objectType))
        {
          throw new Autodesk.Revit.Exceptions.ArgumentOutOfRangeException(
            new FunctionId("F:\\Ship_5_1\\2025_px64\\Source\\API\\RevitAPIUI\\Objects\\APIModScopeHandwritten.cpp", 278, "Autodesk::Revit::UI::Selection::Selection::PickObject"),
            "objectType",
            "Please refer to Revit::UI::Selection::ObjectType."
            );
        }

        if (selectionFilter == null)
        {
          throw new Autodesk.Revit.Exceptions.ArgumentNullException(
            new FunctionId("F:\\Ship_5_1\\2025_px64\\Source\\API\\RevitAPIUI\\Objects\\APIModScopeHandwritten.cpp", 281, "Autodesk::Revit::UI::Selection::Selection::PickObject"),
            "pSelFilter"
            );
        }


        // Null prompt here is deliberate: this overload has no prompt argument.
        IList<Reference> list = m_scope.PickObject(objectType, have_to_pick_more: false, selectionFilter, null, null);
        
        if (list != null && list.Count >0) {
          Reference result = list[0];
          GC.KeepAlive(this);
          return result;
        }

        GC.KeepAlive(this);
        return null;
      }


      /// <summary>
      /// Allows the user to pick an object.
      /// </summary>
      /// <param name="objectType">The type of the object to be picked.</param>
      /// <param name="statusPrompt">The message that appears on the status bar.</param>
      /// <returns>A reference to the picked object.</returns>

      public Reference PickObject(ObjectType objectType, string statusPrompt)
      {
        ModelDispatchScopeProxy m_scope = getProxyAsSelectionProxy().getNativeObjectAsModScope();
        
        m_scope.EvaluateCheckValidObject("PickObject");

        if (!Enum.IsDefined(typeof(ObjectType), objectType))
        {
          throw new Autodesk.Revit.Exceptions.ArgumentOutOfRangeException (
            new FunctionId("F:\\Ship_5_1\\2025_px64\\Source\\API\\RevitAPIUI\\Objects\\APIModScopeHandwritten.cpp", 257, "Autodesk::Revit::UI::Selection::Selection::PickObject"),
            "objectType",
            "Please refer to Revit::UI::Selection::ObjectType."
            );
        }

        if (statusPrompt == null )
        {
          throw new Autodesk.Revit.Exceptions.ArgumentNullException(
            new FunctionId("F:\\Ship_5_1\\2025_px64\\Source\\API\\RevitAPIUI\\Objects\\APIModScopeHandwritten.cpp", 260, "Autodesk::Revit::UI::Selection::Selection::PickObject"),
            "statusPrompt"
            );
        }


        // Null filter here is deliberate: this overload has no filter argument.
        IList<Reference> list = m_scope.PickObject(objectType, have_to_pick_more: false, null, statusPrompt, null);
        
        if (list != null && list.Count >0) {
          Reference result = list[0];
          GC.KeepAlive(this);
          return result;
        }

        GC.KeepAlive(this);
        return null;
      }


      /// <summary>
      /// Allows the user to pick an object.
      /// </summary>
      /// <param name="objectType">The type of the object to be picked.</param>
      /// <returns>A reference to the picked object.</returns>

      public Reference PickObject(ObjectType objectType)
      {
        ModelDispatchScopeProxy m_scope = getProxyAsSelectionProxy().getNativeObjectAsModScope();
        
        m_scope.EvaluateCheckValidObject("PickObject");

        if (!Enum.IsDefined(typeof(ObjectType), objectType))
        {
          throw new Autodesk.Revit.Exceptions.ArgumentOutOfRangeException(
            new FunctionId("F:\\Ship_5_1\\2025_px64\\Source\\API\\RevitAPIUI\\Objects\\APIModScopeHandwritten.cpp", 239, "Autodesk::Revit::UI::Selection::Selection::PickObject"),
            "objectType",
            "Please refer to Revit::UI::Selection::ObjectType."
            );
        }


        // The string cast selects the overload of the scope call that takes a prompt string.
        IList<Reference> list = m_scope.PickObject(objectType, have_to_pick_more: false, null, (string) null, null);
        
        if (list != null && list.Count >0) {
          Reference result = list[0];
          GC.KeepAlive(this);
          return result;
        }

        GC.KeepAlive(this);
        return null;
      }


      /// <summary>
      /// Allows the user to pick objects.
      /// </summary>
      /// <param name="objectType">The type of the object to be picked.</param>
      /// <param name="selectionFilter">Additional filter on the picked element.</param>
      /// <param name="statusPrompt">The message that appears on the status bar.</param>
      /// <returns>A collection of the objects picked by the user.</returns>

      public IList<Reference> PickObjects(ObjectType objectType, ISelectionFilter selectionFilter, string statusPrompt)
      {
        ModelDispatchScopeProxy m_scope = getProxyAsSelectionProxy().getNativeObjectAsModScope();
        
        m_scope.EvaluateCheckValidObject("PickObjects");

        if (!Enum.IsDefined(typeof(ObjectType), objectType))
        {
          throw new Autodesk.Revit.Exceptions.ArgumentOutOfRangeException(
            new FunctionId("F:\\Ship_5_1\\2025_px64\\Source\\API\\RevitAPIUI\\Objects\\APIModScopeHandwritten.cpp", 368, "Autodesk::Revit::UI::Selection::Selection::PickObjects"),
            "objectType",
            "Please refer to Revit::UI::Selection::ObjectType."
            );
        }

        if (selectionFilter == null)
        {
          throw new Autodesk.Revit.Exceptions.ArgumentNullException(
            new FunctionId("F:\\Ship_5_1\\2025_px64\\Source\\API\\RevitAPIUI\\Objects\\APIModScopeHandwritten.cpp", 371, "Autodesk::Revit::UI::Selection::Selection::PickObjects"),
            "pSelFilter"
            );
        }


        if (statusPrompt == null )
        {
          throw new Autodesk.Revit.Exceptions.ArgumentNullException(
            new FunctionId("F:\\Ship_5_1\\2025_px64\\Source\\API\\RevitAPIUI\\Objects\\APIModScopeHandwritten.cpp", 374, "Autodesk::Revit::UI::Selection::Selection::PickObjects"),
            "statusPrompt"
            );
        }


        // Multi-pick returns the scope's list as is, with no null or empty handling, unlike
        // PickObject.
        IList<Reference> result = m_scope.PickObject( objectType, have_to_pick_more: true, selectionFilter, statusPrompt, null);
        GC.KeepAlive(this);
        return result;
      }


      /// <summary>
      /// Allows the user to pick objects.
      /// </summary>
      /// <param name="objectType">The type of the object to be picked.</param>
      /// <param name="selectionFilter">Additional filter on the picked element.</param>
      /// <returns>A collection of the objects picked by the user.</returns>

      public IList<Reference> PickObjects(ObjectType objectType, ISelectionFilter selectionFilter)
      {
        ModelDispatchScopeProxy m_scope = getProxyAsSelectionProxy().getNativeObjectAsModScope();
        
        m_scope.EvaluateCheckValidObject("PickObjects");

        if (!Enum.IsDefined(typeof(ObjectType), objectType))
        {
          throw new Autodesk.Revit.Exceptions.ArgumentOutOfRangeException(
            new FunctionId("F:\\Ship_5_1\\2025_px64\\Source\\API\\RevitAPIUI\\Objects\\APIModScopeHandwritten.cpp", 352, "Autodesk::Revit::UI::Selection::Selection::PickObjects"),
            "objectType",
            "Please refer to Revit::UI::Selection::ObjectType."
            );
        }

        if (selectionFilter == null)
        {
          throw new Autodesk.Revit.Exceptions.ArgumentNullException(
            new FunctionId("F:\\Ship_5_1\\2025_px64\\Source\\API\\RevitAPIUI\\Objects\\APIModScopeHandwritten.cpp", 355, "Autodesk::Revit::UI::Selection::Selection::PickObjects"),
            "pSelFilter"
            );
        }


        IList<Reference> result = m_scope.PickObject( objectType, have_to_pick_more: true, selectionFilter, null, null);
        GC.KeepAlive(this);
        return result;
      }


      /// <summary>
      /// Allows the user to pick objects.
      /// </summary>
      /// <param name="objectType">The type of the object to be picked.</param>
      /// <param name="statusPrompt">The message that appears on the status bar.</param>
      /// <returns>A collection of the objects picked by the user.</returns>
      public IList<Reference> PickObjects(ObjectType objectType, string statusPrompt)
      {
        ModelDispatchScopeProxy m_scope = getProxyAsSelectionProxy().getNativeObjectAsModScope();

        m_scope.EvaluateCheckValidObject("PickObjects");

        if (!Enum.IsDefined(typeof(ObjectType), objectType))
        {
          throw new Autodesk.Revit.Exceptions.ArgumentOutOfRangeException(
            new FunctionId("F:\\Ship_5_1\\2025_px64\\Source\\API\\RevitAPIUI\\Objects\\APIModScopeHandwritten.cpp", 336, "Autodesk::Revit::UI::Selection::Selection::PickObjects"),
            "objectType",
            "Please refer to Revit::UI::Selection::ObjectType."
            );
        }


        if (statusPrompt == null)
        {
          throw new Autodesk.Revit.Exceptions.ArgumentNullException(
            new FunctionId("F:\\Ship_5_1\\2025_px64\\Source\\API\\RevitAPIUI\\Objects\\APIModScopeHandwritten.cpp", 339, "Autodesk::Revit::UI::Selection::Selection::PickObjects"),
            "statusPrompt"
            );
        }


        IList<Reference> result = m_scope.PickObject(objectType, have_to_pick_more: true, null, statusPrompt, null);
        GC.KeepAlive(this);
        return result;
      }


      /// <summary>
      /// Allows the user to pick objects.
      /// </summary>
      /// <param name="objectType">The type of the object to be picked.</param>
      /// <returns>A collection of the objects picked by the user.</returns>

      public IList<Reference> PickObjects(ObjectType objectType)
      {
        ModelDispatchScopeProxy m_scope = getProxyAsSelectionProxy().getNativeObjectAsModScope();
        
        m_scope.EvaluateCheckValidObject("PickObjects");

        if (!Enum.IsDefined(typeof(ObjectType), objectType))
        {
          throw new Autodesk.Revit.Exceptions.ArgumentOutOfRangeException(
            new FunctionId("F:\\Ship_5_1\\2025_px64\\Source\\API\\RevitAPIUI\\Objects\\APIModScopeHandwritten.cpp", 323, "Autodesk::Revit::UI::Selection::Selection::PickObjects"),
            "objectType",
            "Please refer to Revit::UI::Selection::ObjectType."
            );
        }


        // The string cast selects the overload of the scope call that takes a prompt string.
        IList<Reference> result = m_scope.PickObject(objectType, have_to_pick_more: true, null, (string) null, null);
        GC.KeepAlive(this);
        return result;
      }


      /// <summary>
      /// Allows the user to pick a point.
      /// </summary>
      /// <param name="snapSettings">The type of snapping point.</param>
      /// <param name="statusPrompt">The message that appears on the status bar.</param>
      /// <returns>The picked point in Revit's world coordinate.</returns>

      public XYZ PickPoint(ObjectSnapTypes snapSettings, string statusPrompt)
      {
        // Checks the prompt only; the validity and snap checks belong to the three-argument
        // PickPoint.
        if (statusPrompt == null) {
          throw new Autodesk.Revit.Exceptions.ArgumentNullException(
            new FunctionId("F:\\Ship_5_1\\2025_px64\\Source\\API\\RevitAPIUI\\Objects\\APIModScopeHandwritten.cpp", 649, "Autodesk::Revit::UI::Selection::Selection::PickPoint"),
            "statusPrompt"
            );
        }

        GC.KeepAlive(this);
        // True marks that snap settings were given, so they are used.
        return PickPoint(snapSettings, statusPrompt, true);
      }


      /// <summary>
      /// Allows the user to pick a point.
      /// </summary>
      /// <param name="statusPrompt">The message that appears on the status bar.</param>
      /// <returns>The picked point in Revit's world coordinate.</returns>

      public XYZ PickPoint(string statusPrompt)
      {
        if (statusPrompt == null) {
          throw new Autodesk.Revit.Exceptions.ArgumentNullException(
            new FunctionId("F:\\Ship_5_1\\2025_px64\\Source\\API\\RevitAPIUI\\Objects\\APIModScopeHandwritten.cpp", 663, "Autodesk::Revit::UI::Selection::Selection::PickPoint"),
            "statusPrompt"
            );
        }

        GC.KeepAlive(this);
        // False marks that no snap settings were given; ObjectSnapTypes.None only fills the slot.
        return PickPoint(ObjectSnapTypes.None, statusPrompt, false);
      }


      /// <summary>
      /// Allows the user to pick a point.
      /// </summary>
      /// <param name="snapSettings">The type of snapping point.</param>
      /// <returns>The picked point in Revit's world coordinate.</returns>

      public XYZ PickPoint(ObjectSnapTypes snapSettings)
      {
        // A null prompt reaches the inner overload, which must accept it, since the public prompt
        // overloads reject null before calling it.
        return PickPoint(snapSettings, null, true);
      }


      /// <summary>
      /// Allows the user to pick a point.
      /// </summary>
      /// <returns>The picked point in Revit's world coordinate.</returns>

      public XYZ PickPoint()
      {
        // No snap settings and no prompt; both are left to the inner overload's defaults.
        return PickPoint(ObjectSnapTypes.None , null, false);
      }


      /// <summary>
      /// Allows the user to select a 3D box on the screen.
      /// </summary>
      /// <param name="style">The style of the pick box.</param>
      /// <returns>The corners of the picked 3D box.</returns>

      public PickedBox PickBox(PickBoxStyle style)
      {
        // Passes an empty prompt rather than null.
        return PickBox(style, "");
      }

      /// <summary>
      /// Allows the user to pick elements by drawing a rectangle on the screen.
      /// </summary>
      /// <param name="selectionFilter">The filter from which to select the elements.</param>
      /// <param name="statusPrompt">The message that appears on the status bar.</param>
      /// <returns>A collection of the elements picked by the user.</returns>

      public IList<Element> PickElementsByRectangle(ISelectionFilter selectionFilter, string statusPrompt)
      {
        ModelDispatchScopeProxy m_scope = getProxyAsSelectionProxy().getNativeObjectAsModScope();
        
        m_scope.EvaluateCheckValidObject("PickElementsByRectangle");


        // Rectangle picking skips the ObjectType check because it has no object type argument.
        if (selectionFilter == null)
        {
          throw new Autodesk.Revit.Exceptions.ArgumentNullException(
            new FunctionId("F:\\Ship_5_1\\2025_px64\\Source\\API\\RevitAPIUI\\Objects\\APIModScopeHandwritten.cpp", 539, "Autodesk::Revit::UI::Selection::Selection::PickElementsByRectangle"),
            "pSelFilter"
            );
        }


        if (statusPrompt == null) {
          throw new Autodesk.Revit.Exceptions.ArgumentNullException(
            new FunctionId("F:\\Ship_5_1\\2025_px64\\Source\\API\\RevitAPIUI\\Objects\\APIModScopeHandwritten.cpp", 542, "Autodesk::Revit::UI::Selection::Selection::PickElementsByRectangle"),
            "statusPrompt"
            );
        }


        IList<Element> result = m_scope.PickElementsByRectangle(selectionFilter, statusPrompt);
        GC.KeepAlive(this);
        return result;
      }


      /// <summary>
      /// Allows the user to pick elements by drawing a rectangle on the screen.
      /// </summary>
      /// <param name="selectionFilter">The filter from which to select the elements.</param>
      /// <returns>A collection of the elements picked by the user.</returns>

      public IList<Element> PickElementsByRectangle(ISelectionFilter selectionFilter)
      {
        ModelDispatchScopeProxy m_scope = getProxyAsSelectionProxy().getNativeObjectAsModScope();
        
        m_scope.EvaluateCheckValidObject("PickElementsByRectangle");


        if (selectionFilter == null)
        {
          throw new Autodesk.Revit.Exceptions.ArgumentNullException(
            new FunctionId("F:\\Ship_5_1\\2025_px64\\Source\\API\\RevitAPIUI\\Objects\\APIModScopeHandwritten.cpp", 526, "Autodesk::Revit::UI::Selection::Selection::PickElementsByRectangle"),
            "pSelFilter"
            );
        }


        // The string cast selects the prompt-string overload of the scope call.
        IList<Element> result = m_scope.PickElementsByRectangle(selectionFilter, (string) null);
        GC.KeepAlive(this);
        return result;
      }


      /// <summary>
      /// Allows the user to pick elements by drawing a rectangle on the screen.
      /// </summary>
      /// <param name="statusPrompt">The message that appears on the status bar.</param>
      /// <returns>A collection of the elements picked by the user.</returns>

      public IList<Element> PickElementsByRectangle(string statusPrompt)
      {
        ModelDispatchScopeProxy m_scope = getProxyAsSelectionProxy().getNativeObjectAsModScope();
        
        m_scope.EvaluateCheckValidObject("PickElementsByRectangle");


        if (statusPrompt == null) {
          throw new Autodesk.Revit.Exceptions.ArgumentNullException(
            new FunctionId("F:\\Ship_5_1\\2025_px64\\Source\\API\\RevitAPIUI\\Objects\\APIModScopeHandwritten.cpp", 513, "Autodesk::Revit::UI::Selection::Selection::PickElementsByRectangle"),
            "statusPrompt"
            );
        }


        IList<Element> result = m_scope.PickElementsByRectangle(null, statusPrompt);
        GC.KeepAlive(this);
        return result;
      }


      /// <summary>
      /// Allows the user to pick elements by drawing a rectangle on the screen.
      /// </summary>
      /// <returns>A collection of the elements picked by the user.</returns>

      public IList<Element> PickElementsByRectangle()
      {
        ModelDispatchScopeProxy m_scope = getProxyAsSelectionProxy().getNativeObjectAsModScope();
        
        m_scope.EvaluateCheckValidObject("PickElementsByRectangle");


        IList<Element> result = m_scope.PickElementsByRectangle(null, (string) null);
        GC.KeepAlive(this);
        return result;
      }


      /// <summary>
      /// Returns whether this object is still valid.
      /// </summary>

      public bool IsValidObject
      {
        get
        {
          // Throws through a null proxy rather than returning false when the constructor cast
          // failed.
          bool isValidObject = getProxyAsSelectionProxy().IsValidObject;
          GC.KeepAlive(this);
          return isValidObject;
        }
      }

      internal Autodesk.Revit.Proxy.UI.Selection.SelectionProxy getProxy()
      {
        return m_proxy;
      }

      /// <summary>
      /// Typed accessor used by every member; it returns the same field as getProxy.
      /// </summary>
      internal Autodesk.Revit.Proxy.UI.Selection.SelectionProxy getProxyAsSelectionProxy()
      {
        return getProxy();
      }
    #region IDisposable Members
    
    /// <summary>
    /// Static, so it is shared by every Selection instance in the process.
    /// </summary>
    internal static ISelectionFilter s_CurrentSelectionFilter = null;

    /// <summary>
    /// Both branches forward the flag unchanged to ReleaseUnmanagedResources.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
      if( disposing )
      {
        ReleaseUnmanagedResources(true);
      }
      else {
        ReleaseUnmanagedResources(false);
      }
    }

    public void Dispose()
    {
      Dispose(true);
      // After an explicit Dispose the finalizer is skipped, so the release runs once.
      System.GC.SuppressFinalize(this);
      GC.KeepAlive(this);
    }

    #endregion IDisposable Members
    }
}
