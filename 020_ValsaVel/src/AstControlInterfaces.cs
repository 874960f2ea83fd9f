namespace ValsaVel
{
  using System;
  using System.Runtime.InteropServices;
  using System.Runtime.InteropServices.ComTypes;
  using System.Threading;

  /// <summary>
  /// Dispatch interface of the profile picker, with the members its coclass declares. Its type
  /// library GUID is not in the sources, so it is declared without ComImport.
  /// </summary>
  [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
  public interface _DAstProfileControl
  {
    [DispId(17)]
    void AppendAcceptedClass([MarshalAs(UnmanagedType.BStr)] [In()] string newAcceptedClass);
    [DispId(18)]
    void RemoveAcceptedClass([MarshalAs(UnmanagedType.BStr)] [In()] string AcceptedClass);
    [DispId(19)]
    void AppendAcceptedClassGroup([MarshalAs(UnmanagedType.BStr)] [In()] string SubtypeName);
    [DispId(24)]
    void RemoveAcceptedClassGroup([MarshalAs(UnmanagedType.BStr)] [In()] string SubtypeName);
    [DispId(25)]
    void Reset();
    [DispId(27)]
    void SetUnits([MarshalAs(UnmanagedType.IUnknown)] [In()] object pUnitsMan);
  }

  /// <summary>
  /// The sub-controls of the grating control; the values are the control's own and pass through
  /// as integers.
  /// </summary>
  public enum GratingControls
  {
  }

  // The .NET event interfaces of the controls. Only the grating control's events are declared in
  // the sources (with their event provider); the others carry none.
  [ComVisible(false)]
  public interface _DAstProfileControlEvents_Event
  {
  }

  [ComVisible(false)]
  public interface _DAstBitmapControlEvents_Event
  {
  }

  [ComVisible(false)]
  [ComEventInterface(typeof(_DAstGratingControlEvents), typeof(_DAstGratingControlEvents_EventProvider))]
  public interface _DAstGratingControlEvents_Event
  {
    event _DAstGratingControlEvents_GratingChangeEventHandler GratingChange;
    event _DAstGratingControlEvents_DropDownEventHandler DropDown;
  }

  [ComVisible(false)]
  public interface _DAstMaterialControlEvents_Event
  {
  }

  [ComVisible(false)]
  public interface _DAstModelRoleControlEvents_Event
  {
  }

  [ComVisible(false)]
  public interface _DLabelDesignerShapeEvents_Event
  {
  }

  // The coclass interfaces: the default dispatch interface together with the event interface.
  [CoClass(typeof(AstComboProfileClass))]
  public interface AstComboProfile : _DAstProfileControl, _DAstProfileControlEvents_Event
  {
  }

  [ComImport, Guid("30E1DC7A-6136-4898-8D30-9087D945DFF0"), CoClass(typeof(AstControlsClass))]
  public interface AstControls : _DAstBitmapControl, _DAstBitmapControlEvents_Event
  {
  }

  [ComImport, Guid("6BBA2602-9BD8-4306-B5BB-4CB6CE026B68"), CoClass(typeof(AstGratingControlClass))]
  public interface AstGratingControl : _DAstGratingControl, _DAstGratingControlEvents_Event
  {
  }

  [ComImport, Guid("9828613E-D802-4FEE-BA18-0D7043745142"), CoClass(typeof(AstMaterialControlClass))]
  public interface AstMaterialControl : _DAstMaterialControl, _DAstMaterialControlEvents_Event
  {
  }

  [ComImport, Guid("D57D8CBF-5EB6-4DB8-B774-C754416C016F"), CoClass(typeof(AstModelRoleControlClass))]
  public interface AstModelRoleControl : _DAstModelRoleControl, _DAstModelRoleControlEvents_Event
  {
  }

  [ComImport, Guid("5863B4CA-A423-468F-8BDF-B56EFCD3EAA3"), CoClass(typeof(LabelDesignerShapeClass))]
  public interface LabelDesignerShape : _DLabelDesignerShape, _DLabelDesignerShapeEvents_Event
  {
  }

  /// <summary>
  /// The sink that the grating control calls through its connection point; it hands each call on
  /// to the delegate the event provider stored in it.
  /// </summary>
  [ClassInterface(ClassInterfaceType.None)]
  public sealed class _DAstGratingControlEvents_SinkHelper : _DAstGratingControlEvents
  {
    public int m_dwCookie;
    public _DAstGratingControlEvents_GratingChangeEventHandler m_GratingChangeDelegate;
    public _DAstGratingControlEvents_DropDownEventHandler m_DropDownDelegate;

    internal _DAstGratingControlEvents_SinkHelper()
    {
      m_dwCookie = 0;
      m_GratingChangeDelegate = null;
      m_DropDownDelegate = null;
    }

    public void GratingChange()
    {
      if (m_GratingChangeDelegate != null)
        m_GratingChangeDelegate();
    }

    public void DropDown(int bShow, int x, int y)
    {
      if (m_DropDownDelegate != null)
        m_DropDownDelegate(bShow, x, y);
    }
  }

  internal sealed partial class _DAstGratingControlEvents_EventProvider
  {
    ~_DAstGratingControlEvents_EventProvider()
    {
      Release();
    }

    /// <summary>
    /// Detaches every sink still advised and releases the connection point.
    /// </summary>
    private void Release()
    {
      Monitor.Enter(this);
      try
      {
        if (m_ConnectionPoint == null)
          return;
        foreach (_DAstGratingControlEvents_SinkHelper helper in m_aEventSinkHelpers)
          m_ConnectionPoint.Unadvise(helper.m_dwCookie);
        Marshal.ReleaseComObject(m_ConnectionPoint);
        m_ConnectionPoint = null;
        m_aEventSinkHelpers = null;
      }
      catch (Exception)
      {
      }
      finally
      {
        Monitor.Exit(this);
      }
    }
  }
}
