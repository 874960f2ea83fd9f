/*
 * Declares COM-imported ActiveX control classes whose methods have no managed bodies and are
 * dispatched by the runtime to the COM object through the member with the matching DispId. It also
 * declares an event provider that bridges .NET event subscriptions to a COM connection point. The
 * provider holds the event source weakly and finds the connection point lazily on the first
 * subscription. Each added delegate gets its own sink helper, advised separately and kept in a
 * shared list with its cookie. Removing the last sink releases the connection point and drops the
 * list, so the next add starts from scratch.
 */
namespace ValsaVel
{
  using System;
  using System.Runtime.CompilerServices;
  using System.Runtime.InteropServices;
  using System.Runtime.InteropServices.ComTypes;
  using System.Collections;
  
  
  /// <summary>
  /// ComImport with runtime-implemented extern members means the class only describes the COM
  /// object. ComSourceInterfaces takes a double-null-terminated list of event interface names, here
  /// holding one.
  /// </summary>
  [ClassInterface(ClassInterfaceType.None)]
  [TypeLibType((System.Int16)((TypeLibTypeFlags.FCanCreate | TypeLibTypeFlags.FControl)))]
  [Guid("574D51EF-85F9-415C-81CE-5A0FC45B1F79")]
  [ComSourceInterfaces("ValsaVel._DAstProfileControlEvents\0\0")]
  [ComImport()]
  public class AstComboProfileClass : _DAstProfileControl, AstComboProfile, _DAstProfileControlEvents_Event
  {
    /// <summary>
    /// DispId values must match the control's dispatch interface: changing one sends the call to a
    /// different member. Gaps between the ids are not a problem, since each call is matched by id
    /// alone.
    /// </summary>
    [DispId(17)]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
    public virtual extern void AppendAcceptedClass([MarshalAs(UnmanagedType.BStr)] [In()] string newAcceptedClass);
    
    [DispId(18)]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
    public virtual extern void RemoveAcceptedClass([MarshalAs(UnmanagedType.BStr)] [In()] string AcceptedClass);
    
    [DispId(19)]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
    public virtual extern void AppendAcceptedClassGroup([MarshalAs(UnmanagedType.BStr)] [In()] string SubtypeName);
    
    [DispId(24)]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
    public virtual extern void RemoveAcceptedClassGroup([MarshalAs(UnmanagedType.BStr)] [In()] string SubtypeName);
    
    /// <summary>
    /// Takes no arguments, so the call carries only the dispatch id.
    /// </summary>
    [DispId(25)]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
    public virtual extern void Reset();
    
    /// <summary>
    /// The units object is passed as a raw IUnknown pointer, so any COM object is accepted here and
    /// no typed interface is checked on the managed side.
    /// </summary>
    [DispId(27)]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
    public virtual extern void SetUnits([MarshalAs(UnmanagedType.IUnknown)] [In()] object pUnitsMan);
  }
  
  [ClassInterface(ClassInterfaceType.None)]
  [TypeLibType((System.Int16)((TypeLibTypeFlags.FCanCreate | TypeLibTypeFlags.FControl)))]
  [Guid("916DA9C4-75E2-46C6-A41F-E1522ECCF871")]
  [ComSourceInterfaces("ValsaVel._DAstBitmapControlEvents\0\0")]
  [ComImport()]
  public class AstControlsClass : _DAstBitmapControl, AstControls, _DAstBitmapControlEvents_Event
  {
    [DispId(2)]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
    public virtual extern void SetHasFrame([In()] bool newValue);
    
    /// <summary>
    /// Both sizes are passed by reference, so the values the control writes are copied back into
    /// the caller's variables. Callers read width and height from them after the call.
    /// </summary>
    [DispId(3)]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
    public virtual extern void GetImageSize(ref int width, ref int height);
    
    /// <summary>
    /// Both BSTR strings are passed by reference. Any string the control assigns replaces the
    /// caller's variable after the call returns.
    /// </summary>
    [DispId(4)]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
    public virtual extern void SetPicture([MarshalAs(UnmanagedType.BStr)] ref string pbstrFullPathOrResId, [MarshalAs(UnmanagedType.BStr)] ref string pbstrDllNameWithoutExtension);
    
    [DispId(5)]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
    public virtual extern void ResizeBitmap([In()] int width, [In()] int height, [In()] bool bPreserveRatio);
  }
  [ClassInterface(ClassInterfaceType.None)]
  [TypeLibType((System.Int16)((TypeLibTypeFlags.FCanCreate | TypeLibTypeFlags.FControl)))]
  [Guid("CCDDD738-9CDA-4677-8885-057F0256F61C")]
  [ComSourceInterfaces("ValsaVel._DAstGratingControlEvents\0\0")]
  [ComImport()]
  public class AstGratingControlClass : _DAstGratingControl, AstGratingControl, _DAstGratingControlEvents_Event
  {
    /// <summary>
    /// The GratingControls value selects which part of the control the label key is read from.
    /// SetLabelDBKey and the length accessors take the same selector.
    /// </summary>
    [DispId(2)]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
    public virtual extern int GetLabelDBKey([In()] GratingControls ctrl);

    [DispId(3)]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
    public virtual extern void SetLabelDBKey([In()] GratingControls ctrl, [In()] int nNewValue);
    
    [DispId(4)]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
    public virtual extern int GetLabelLength([In()] GratingControls ctrl);
    
    [DispId(5)]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
    public virtual extern void SetLabelLength([In()] GratingControls ctrl, [In()] int nNewValue);

    /// <summary>
    /// The runtime implements adding and removing this event through the source interface named in
    /// ComSourceInterfaces, so no managed accessor code exists for it.
    /// </summary>
    public virtual extern event _DAstGratingControlEvents_GratingChangeEventHandler GratingChange;

    public virtual extern event _DAstGratingControlEvents_DropDownEventHandler DropDown;
  }
  
  [ClassInterface(ClassInterfaceType.None)]
  [TypeLibType((System.Int16)((TypeLibTypeFlags.FCanCreate | TypeLibTypeFlags.FControl)))]
  [Guid("7318CBF5-0A83-47DA-9357-192504E946FB")]
  [ComSourceInterfaces("ValsaVel._DAstMaterialControlEvents\0\0")]
  [ComImport()]
  public class AstMaterialControlClass : _DAstMaterialControl, AstMaterialControl, _DAstMaterialControlEvents_Event
  {
    [DispId(4)]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
    public virtual extern void SelectItemByKey([MarshalAs(UnmanagedType.BStr)] [In()] string Key);

    [DispId(5)]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
    [return: MarshalAs(UnmanagedType.BStr)]
    public virtual extern string getSelectedItemKey();

    /// <summary>
    /// ComAliasName keeps the type-library alias of the enum, so the marshalled value is the plain
    /// enum integer.
    /// </summary>
    [DispId(6)]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
    public virtual extern void SetGroupingRole([ComAliasName("ValsaVel.eGroupingRole")] [In()] eGroupingRole newGroupingRole);
  }
  [ClassInterface(ClassInterfaceType.None)]
  [TypeLibType((System.Int16)((TypeLibTypeFlags.FCanCreate | TypeLibTypeFlags.FControl)))]
  [Guid("EECAC4EE-AA4C-471C-AD0A-C1557EB828DC")]
  [ComSourceInterfaces("ValsaVel._DAstModelRoleControlEvents\0\0")]
  [ComImport()]
  public class AstModelRoleControlClass : _DAstModelRoleControl, AstModelRoleControl, _DAstModelRoleControlEvents_Event
  {
    [DispId(4)]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
    public virtual extern void SelectItemByKey([MarshalAs(UnmanagedType.BStr)] [In()] string Key);
    
    [DispId(5)]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
    [return: MarshalAs(UnmanagedType.BStr)]
    public virtual extern string getSelectedItemKey();

    [DispId(6)]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
    public virtual extern void SetObjectType([In()] int objectType);
  }
  
  internal sealed partial class _DAstGratingControlEvents_EventProvider : ValsaVel._DAstGratingControlEvents_Event, IDisposable
  {
    
    /// <summary>
    /// A weak reference keeps the provider from holding the event source alive. Init reads Target
    /// on each lazy connect.
    /// </summary>
    private System.WeakReference m_wkConnectionPointContainer;
    /// <summary>
    /// One sink helper per subscribed delegate, shared by both events. It is null until the first
    /// add and again after the last remove.
    /// </summary>
    private System.Collections.ArrayList m_aEventSinkHelpers;
    /// <summary>
    /// Null means not connected; the next add calls Init to reconnect.
    /// </summary>
    private IConnectionPoint m_ConnectionPoint;
    
    private void Init()
    {
      IConnectionPoint tmp_ConnectionPoint=null;
      Guid tmp_guid = new Guid("{5A6B3997-18B9-4381-9A33-7682C33A419F}");
      ((IConnectionPointContainer) m_wkConnectionPointContainer.Target).FindConnectionPoint(ref tmp_guid, out tmp_ConnectionPoint);
      m_ConnectionPoint = (IConnectionPoint) tmp_ConnectionPoint;
      // Init always starts a fresh empty list, so no stale sinks survive a reconnect.
      m_aEventSinkHelpers = new System.Collections.ArrayList();
    }
    
    public event _DAstGratingControlEvents_GratingChangeEventHandler GratingChange
    {
      
      add
    {
      // Locking on the provider serialises add, remove and Init, so two threads cannot both call
      // Init or edit the list at once.
      lock(this)
      {
        if(m_ConnectionPoint == null){Init();}
        _DAstGratingControlEvents_SinkHelper tmp_EventSinkHelper = new _DAstGratingControlEvents_SinkHelper();
        int cookie=0;
        // Advise returns a cookie that identifies this sink. It is stored so that remove can
        // Unadvise exactly this sink.
        m_ConnectionPoint.Advise(tmp_EventSinkHelper, out cookie);
        tmp_EventSinkHelper.m_dwCookie = cookie;
        // Only the GratingChange delegate is set on this helper, so a DropDown remove never
        // matches it.
        tmp_EventSinkHelper.m_GratingChangeDelegate = value;
        m_aEventSinkHelpers.Add(tmp_EventSinkHelper);
      }
    }
      
      remove
    {
      lock(this)
      {
        // A null list means nothing is subscribed, so removing an unknown handler is a no-op.
        if(m_aEventSinkHelpers == null){return;}
        // The count is captured once, and the loop breaks right after RemoveAt, so the index shift
        // never causes an element to be skipped.
        int iEventSinkCount = m_aEventSinkHelpers.Count;
        for(int i=0; i<iEventSinkCount; i++)
        {
          _DAstGratingControlEvents_SinkHelper tmp = (_DAstGratingControlEvents_SinkHelper) m_aEventSinkHelpers[i];
          // Delegate Equals compares target and method. Only the first match is removed, so a
          // handler added twice needs two removes.
          if(tmp.m_GratingChangeDelegate != null && tmp.m_GratingChangeDelegate.Equals(value))
          {
            m_aEventSinkHelpers.RemoveAt(i);
            m_ConnectionPoint.Unadvise(tmp.m_dwCookie);
            // The captured count was 1, so the list is now empty. Example: with two sinks, the
            // first remove sees 2 and keeps the connection; the second sees 1 and releases it.
            if (iEventSinkCount == 1)
            {
              System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
              m_ConnectionPoint = null;
              m_aEventSinkHelpers = null;               }
            break;
          }
        }
      }
    }

  }
      
    public event _DAstGratingControlEvents_DropDownEventHandler DropDown
    {
      
      add
    {
      lock(this)
      {
        if(m_ConnectionPoint == null){Init();}
        _DAstGratingControlEvents_SinkHelper tmp_EventSinkHelper = new _DAstGratingControlEvents_SinkHelper();
        int cookie=0;
        m_ConnectionPoint.Advise(tmp_EventSinkHelper, out cookie);
        tmp_EventSinkHelper.m_dwCookie = cookie;
        tmp_EventSinkHelper.m_DropDownDelegate = value;
        m_aEventSinkHelpers.Add(tmp_EventSinkHelper);
      }
    }
      
      remove
    {
      lock(this)
      {
        if(m_aEventSinkHelpers == null){return;}
        int iEventSinkCount = m_aEventSinkHelpers.Count;
        for(int i=0; i<iEventSinkCount; i++)
        {
          _DAstGratingControlEvents_SinkHelper tmp = (_DAstGratingControlEvents_SinkHelper) m_aEventSinkHelpers[i];
          // Only sinks created by the DropDown add accessor carry this delegate, so GratingChange
          // sinks are skipped.
          if(tmp.m_DropDownDelegate != null && tmp.m_DropDownDelegate.Equals(value))
          {
            m_aEventSinkHelpers.RemoveAt(i);
            m_ConnectionPoint.Unadvise(tmp.m_dwCookie);
            if (iEventSinkCount == 1)
            {
              System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
              m_ConnectionPoint = null;
              m_aEventSinkHelpers = null; 
              }  
            break;
          }
        }
      }
    }

  }
    
    /// <summary>
    /// The cast throws InvalidCastException here if the source is not a connection point container,
    /// before any subscription is made.
    /// </summary>
    public _DAstGratingControlEvents_EventProvider (object objSource)
    {
      m_wkConnectionPointContainer = new System.WeakReference((IConnectionPointContainer)objSource, false);
    }

    /// <summary>
    /// SuppressFinalize tells the runtime not to call a finalizer for this object after Release has
    /// run.
    /// </summary>
    public void Dispose()
    {
      Release();
      System.GC.SuppressFinalize(this);
    }
  }


  
}
