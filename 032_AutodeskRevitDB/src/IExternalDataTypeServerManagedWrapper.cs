/*
 * Adapts a managed IExternalDataTypeServer to the proxy interface IExternalDataTypeServerBase, so
 * calls that arrive with proxy types reach the managed server. Every forwarding method follows the
 * same order: it declares managed locals as null, converts each proxy argument into its local
 * through a Module1 helper that takes the local by ref, calls the server returned by
 * getManagedIExternalDataTypeServer, converts the result back, and then calls GC.KeepAlive(this).
 * Managed wrapper results go back as their m_proxy field or getProxy() value, with null kept as
 * null. List results go back through Module1 helpers, and strings, bools, ints and the status are
 * returned as the server gives them. The class declares no fields of its own and works only
 * through the instance held by its base.
 */
using System.Runtime.CompilerServices;
using System.Collections.Generic;

namespace Autodesk.Revit.DB
{
  /// <summary>
  /// One object serves both as the wrapper base that holds the managed server and as the proxy-side
  /// interface that callers use.
  /// </summary>
  internal class IExternalDataTypeServerManagedWrapper : ExternalService.IExternalServerManagedWrapper, Autodesk.Revit.Proxy.DB.IExternalDataTypeServerBase
  {
    /// <summary>
    /// The managed server goes to the base constructor, and getManagedIExternalDataTypeServer reads
    /// it back later through m_managedInstance.
    /// </summary>
    internal IExternalDataTypeServerManagedWrapper(IExternalDataTypeServer managedInstance)
      : base(managedInstance) {}

    /// <summary>
    /// This method takes no arguments, so nothing is converted on the way in. The managed list is
    /// passed to Module1.iw along with _rt_ by ref and a default ilist tag value, and whatever _rt_
    /// holds afterwards is returned.
    /// </summary>
    public virtual System.Collections.Generic.IList<Autodesk.Revit.Proxy.DB.ExternalDataPropertyInfoProxy> GetTypePropertiesNames()
    {
      System.Collections.Generic.IList<Autodesk.Revit.Proxy.DB.ExternalDataPropertyInfoProxy> _rt_ = null;
      var _result_ = getManagedIExternalDataTypeServer().GetTypePropertiesNames();
      Module1.iw(_result_, ref _rt_, default(global::_api_publictype_tag_ilist));
      // GC.KeepAlive(this) after the managed call keeps this wrapper reachable until the server
      // has returned, so it cannot be collected while the call it forwarded is still running.
      // Every method below ends the same way.
      System.GC.KeepAlive(this);
      return _rt_;
    }
  
    /// <summary>
    /// This overload takes a file path. The document, the link options and the initial transform
    /// are each converted from their proxies, while filePath is a string and passes through as is.
    /// </summary>
    public virtual Autodesk.Revit.Proxy.DB.ExternalDataTypeProxy GetNewExternalDataType(Autodesk.Revit.Proxy.DB.DocumentProxy doc, string filePath, Autodesk.Revit.Proxy.DB.ExternalData.CoordinationModelLinkOptionsProxy linkOptions, Autodesk.Revit.Proxy.DB.TransformProxy initialTrf)
    {

      Autodesk.Revit.DB.ExternalData.CoordinationModelLinkOptions _linkOptions_ = null;

      Autodesk.Revit.DB.Transform _initialTrf_ = null ;

      
      Autodesk.Revit.DB.Document _doc_ = null ;
      Module1.ji(doc, ref _doc_);
      // Each converted local is set to null just before its helper runs, so each one starts from a
      // known value.
      _linkOptions_ = null;
      Module1.jo(linkOptions, ref _linkOptions_);
      _initialTrf_ = null;
      Module1.jd(initialTrf, ref _initialTrf_);
      var _result_ = getManagedIExternalDataTypeServer().GetNewExternalDataType(_doc_, filePath, _linkOptions_, _initialTrf_);
      System.GC.KeepAlive(this);
      // A null managed result maps to a null proxy. Otherwise the managed object's m_proxy field
      // is returned, so the caller gets the proxy stored on that object rather than a newly built
      // one.
      return _result_ == null ? null : _result_.m_proxy ;
    }
  
    /// <summary>
    /// This overload names its source by account, project, file and view strings, which pass
    /// through unchanged. Only the document, link options and transform are converted, and the
    /// server reports a message through an out string.
    /// </summary>
    public virtual Autodesk.Revit.Proxy.DB.ExternalDataTypeProxy GetNewExternalDataType(Autodesk.Revit.Proxy.DB.DocumentProxy doc, string accountId, string projectId, string fileId, string viewName, Autodesk.Revit.Proxy.DB.ExternalData.CoordinationModelLinkOptionsProxy linkOptions, Autodesk.Revit.Proxy.DB.TransformProxy initialTrf, out string exceptionMessage)
    {

      Autodesk.Revit.DB.ExternalData.CoordinationModelLinkOptions _linkOptions_ = null;

      Autodesk.Revit.DB.Transform _initialTrf_ = null ;

      string _exceptionMessage_;
      
      Autodesk.Revit.DB.Document _doc_ = null ;
      Module1.ji(doc, ref _doc_);
      _linkOptions_ = null;
      Module1.jo(linkOptions, ref _linkOptions_);
      _initialTrf_ = null;
      Module1.jd(initialTrf, ref _initialTrf_);
      // The local message is cleared first and is copied to exceptionMessage only after the server
      // returns normally. If the server throws, the out parameter is never assigned.
      _exceptionMessage_ = null;
      var _result_ = getManagedIExternalDataTypeServer().GetNewExternalDataType(_doc_, accountId, projectId, fileId, viewName, _linkOptions_, _initialTrf_, out _exceptionMessage_);
      exceptionMessage = _exceptionMessage_;
      System.GC.KeepAlive(this);
      return _result_ == null ? null : _result_.m_proxy ;
    }
  
    /// <summary>
    /// isLocal is marshalled as a one-byte value (UnmanagedType.U1) and is passed straight on.
    /// Apart from the document, curData is the only argument that needs converting, and its local
    /// is declared null inline instead of being reset on a separate line.
    /// </summary>
    public virtual Autodesk.Revit.Proxy.DB.ExternalDataTypeProxy GetNewExternalDataType(Autodesk.Revit.Proxy.DB.DocumentProxy doc, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool isLocal, Autodesk.Revit.Proxy.DB.ExternalDataTypeProxy curData)
    {
      
      Autodesk.Revit.DB.Document _doc_ = null ;
      Module1.ji(doc, ref _doc_);
      Autodesk.Revit.DB.ExternalDataType _curData_ = null;
      Module1.jg(curData, ref _curData_);
      var _result_ = getManagedIExternalDataTypeServer().GetNewExternalDataType(_doc_, isLocal, _curData_);
      System.GC.KeepAlive(this);
      return _result_ == null ? null : _result_.m_proxy ;
    }
  
    /// <summary>
    /// This is a notification with no result. The document and the data are converted, the server
    /// is called, and nothing is returned.
    /// </summary>
    public virtual void DataRemoved(Autodesk.Revit.Proxy.DB.DocumentProxy doc, Autodesk.Revit.Proxy.DB.ExternalDataTypeProxy data)
    {

      Autodesk.Revit.DB.ExternalDataType _data_ = null;

      
      Autodesk.Revit.DB.Document _doc_ = null ;
      Module1.ji(doc, ref _doc_);
      _data_ = null;
      Module1.jg(data, ref _data_);
      getManagedIExternalDataTypeServer().DataRemoved(_doc_, _data_);
      System.GC.KeepAlive(this);
    }
  
    /// <summary>
    /// The document, view, data and handle instance id are each converted by their own Module1
    /// helper, in that order, before the server is asked to draw.
    /// </summary>
    public virtual void Draw(Autodesk.Revit.Proxy.DB.DocumentProxy doc, Autodesk.Revit.Proxy.DB.ViewProxy view, Autodesk.Revit.Proxy.DB.DisplayStyleProxy displayStyle, Autodesk.Revit.Proxy.DB.ExternalDataTypeProxy data, Autodesk.Revit.Proxy.DB.ElementIdProxy handleInstanceId)
    {

      Autodesk.Revit.DB.View _view_ = null;

      Autodesk.Revit.DB.ExternalDataType _data_ = null;

      Autodesk.Revit.DB.ElementId _handleInstanceId_ = null;

      
      Autodesk.Revit.DB.Document _doc_ = null ;
      Module1.ji(doc, ref _doc_);
      _view_ = null;
      Module1.jm(view, ref _view_);
      _data_ = null;
      Module1.jg(data, ref _data_);
      _handleInstanceId_ = null;
      Module1.je(handleInstanceId, ref _handleInstanceId_);
      // displayStyle is converted with a plain cast to DisplayStyle rather than through a Module1
      // helper, unlike the other arguments.
      getManagedIExternalDataTypeServer().Draw(_doc_, _view_, (global::Autodesk.Revit.DB.DisplayStyle)displayStyle, _data_, _handleInstanceId_);
      System.GC.KeepAlive(this);
    }
  
    /// <summary>
    /// Takes the same document, view and data arguments as Draw, but without the display style or
    /// instance id, and returns an outline.
    /// </summary>
    public virtual Autodesk.Revit.Proxy.DB.OutlineProxy GetOutline(Autodesk.Revit.Proxy.DB.DocumentProxy doc, Autodesk.Revit.Proxy.DB.ViewProxy view, Autodesk.Revit.Proxy.DB.ExternalDataTypeProxy data)
    {

      Autodesk.Revit.DB.View _view_ = null;

      Autodesk.Revit.DB.ExternalDataType _data_ = null;

      
      Autodesk.Revit.DB.Document _doc_ = null ;
      Module1.ji(doc, ref _doc_);
      _view_ = null;
      Module1.jm(view, ref _view_);
      _data_ = null;
      Module1.jg(data, ref _data_);
      var _result_ = getManagedIExternalDataTypeServer().GetOutline(_doc_, _view_, _data_);
      System.GC.KeepAlive(this);
      // The outline goes back through getProxy() instead of the m_proxy field that the data-type
      // results use; null still maps to null.
      return _result_ == null ? null : _result_.getProxy() ;
    }
  
    /// <summary>
    /// Converts the document, the handle type id and the data, then asks the server for a status.
    /// </summary>
    public virtual Autodesk.Revit.Proxy.DB.ExternalDataTypeStatusProxy GetStatus(Autodesk.Revit.Proxy.DB.DocumentProxy doc, Autodesk.Revit.Proxy.DB.ElementIdProxy handleTypeId, Autodesk.Revit.Proxy.DB.ExternalDataTypeProxy data)
    {

      Autodesk.Revit.DB.ElementId _handleTypeId_ = null;

      Autodesk.Revit.DB.ExternalDataType _data_ = null;

      
      Autodesk.Revit.DB.Document _doc_ = null ;
      Module1.ji(doc, ref _doc_);
      _handleTypeId_ = null;
      Module1.je(handleTypeId, ref _handleTypeId_);
      _data_ = null;
      Module1.jg(data, ref _data_);
      var _result_ = getManagedIExternalDataTypeServer().GetStatus(_doc_, _handleTypeId_, _data_);
      System.GC.KeepAlive(this);
      // The server's status is returned without any conversion.
      return _result_ ;
    }
  
    /// <summary>
    /// This method takes no document, so unlike its neighbours it converts only the handle type id
    /// and the data before calling the server.
    /// </summary>
    public virtual Autodesk.Revit.Proxy.DB.ExternalDataTypeProxy GetLatestExternalData(Autodesk.Revit.Proxy.DB.ElementIdProxy handleTypeId, Autodesk.Revit.Proxy.DB.ExternalDataTypeProxy data)
    {

      Autodesk.Revit.DB.ElementId _handleTypeId_ = null;

      Autodesk.Revit.DB.ExternalDataType _data_ = null;

      
      _handleTypeId_ = null;
      Module1.je(handleTypeId, ref _handleTypeId_);
      _data_ = null;
      Module1.jg(data, ref _data_);
      var _result_ = getManagedIExternalDataTypeServer().GetLatestExternalData(_handleTypeId_, _data_);
      System.GC.KeepAlive(this);
      return _result_ == null ? null : _result_.m_proxy ;
    }
  
    /// <summary>
    /// Takes the same three arguments as UpdateToLatestExternalData below but returns nothing,
    /// while that method returns the server's bool.
    /// </summary>
    public virtual void RequestUpdateToLatestExternalData(Autodesk.Revit.Proxy.DB.DocumentProxy doc, Autodesk.Revit.Proxy.DB.ElementIdProxy handleTypeId, Autodesk.Revit.Proxy.DB.ExternalDataTypeProxy data)
    {

      Autodesk.Revit.DB.ElementId _handleTypeId_ = null;

      Autodesk.Revit.DB.ExternalDataType _data_ = null;

      
      Autodesk.Revit.DB.Document _doc_ = null ;
      Module1.ji(doc, ref _doc_);
      _handleTypeId_ = null;
      Module1.je(handleTypeId, ref _handleTypeId_);
      _data_ = null;
      Module1.jg(data, ref _data_);
      getManagedIExternalDataTypeServer().RequestUpdateToLatestExternalData(_doc_, _handleTypeId_, _data_);
      System.GC.KeepAlive(this);
    }
  
    /// <summary>
    /// The bool result is marshalled as one byte (UnmanagedType.U1) for interop; the same attribute
    /// appears on every bool return and bool parameter in this class.
    /// </summary>
    [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
    public virtual bool UpdateToLatestExternalData(Autodesk.Revit.Proxy.DB.DocumentProxy doc, Autodesk.Revit.Proxy.DB.ElementIdProxy handleTypeId, Autodesk.Revit.Proxy.DB.ExternalDataTypeProxy data)
    {

      Autodesk.Revit.DB.ElementId _handleTypeId_ = null;

      Autodesk.Revit.DB.ExternalDataType _data_ = null;

      
      Autodesk.Revit.DB.Document _doc_ = null ;
      Module1.ji(doc, ref _doc_);
      _handleTypeId_ = null;
      Module1.je(handleTypeId, ref _handleTypeId_);
      _data_ = null;
      Module1.jg(data, ref _data_);
      var _result_ = getManagedIExternalDataTypeServer().UpdateToLatestExternalData(_doc_, _handleTypeId_, _data_);
      System.GC.KeepAlive(this);
      return _result_ ;
    }
  
    /// <summary>
    /// Converts the document, handle type id and data in that order, then notifies the server, with
    /// no result.
    /// </summary>
    public virtual void DataUnloaded(Autodesk.Revit.Proxy.DB.DocumentProxy doc, Autodesk.Revit.Proxy.DB.ElementIdProxy handleTypeId, Autodesk.Revit.Proxy.DB.ExternalDataTypeProxy data)
    {

      Autodesk.Revit.DB.ElementId _handleTypeId_ = null;

      Autodesk.Revit.DB.ExternalDataType _data_ = null;

      
      Autodesk.Revit.DB.Document _doc_ = null ;
      Module1.ji(doc, ref _doc_);
      _handleTypeId_ = null;
      Module1.je(handleTypeId, ref _handleTypeId_);
      _data_ = null;
      Module1.jg(data, ref _data_);
      getManagedIExternalDataTypeServer().DataUnloaded(_doc_, _handleTypeId_, _data_);
      System.GC.KeepAlive(this);
    }
  
    /// <summary>
    /// curData and newData are converted separately by the same helper, first curData and then
    /// newData, and are passed to the server in that order after the document and handle type id.
    /// </summary>
    public virtual void DataReloaded(Autodesk.Revit.Proxy.DB.DocumentProxy doc, Autodesk.Revit.Proxy.DB.ElementIdProxy handleTypeId, Autodesk.Revit.Proxy.DB.ExternalDataTypeProxy curData, Autodesk.Revit.Proxy.DB.ExternalDataTypeProxy newData)
    {

      Autodesk.Revit.DB.ElementId _handleTypeId_ = null;

      Autodesk.Revit.DB.ExternalDataType _curData_ = null,_newData_ = null;

      
      Autodesk.Revit.DB.Document _doc_ = null ;
      Module1.ji(doc, ref _doc_);
      _handleTypeId_ = null;
      Module1.je(handleTypeId, ref _handleTypeId_);
      _curData_ = null;
      Module1.jg(curData, ref _curData_);
      _newData_ = null;
      Module1.jg(newData, ref _newData_);
      getManagedIExternalDataTypeServer().DataReloaded(_doc_, _handleTypeId_, _curData_, _newData_);
      System.GC.KeepAlive(this);
    }
  
    /// <summary>
    /// xCoord and yCoord are cast to System.Int32, which is the same type as int, so their values
    /// are unchanged; pickEps passes through as a double. The resulting int list goes through
    /// Module1.iv, not the iw helper used for the property-info lists.
    /// </summary>
    public virtual System.Collections.Generic.IList<int> PickPoint(Autodesk.Revit.Proxy.DB.DocumentProxy doc, Autodesk.Revit.Proxy.DB.ViewProxy view, Autodesk.Revit.Proxy.DB.ExternalDataTypeProxy data, Autodesk.Revit.Proxy.DB.ElementIdProxy handleInstanceId, int xCoord, int yCoord, double pickEps)
    {
      System.Collections.Generic.IList<int> _rt_ = null;

      Autodesk.Revit.DB.View _view_ = null;

      Autodesk.Revit.DB.ExternalDataType _data_ = null;

      Autodesk.Revit.DB.ElementId _handleInstanceId_ = null;

      
      Autodesk.Revit.DB.Document _doc_ = null ;
      Module1.ji(doc, ref _doc_);
      _view_ = null;
      Module1.jm(view, ref _view_);
      _data_ = null;
      Module1.jg(data, ref _data_);
      _handleInstanceId_ = null;
      Module1.je(handleInstanceId, ref _handleInstanceId_);
      var _result_ = getManagedIExternalDataTypeServer().PickPoint(_doc_, _view_, _data_, _handleInstanceId_, (global::System.Int32)xCoord, (global::System.Int32)yCoord, pickEps);
      Module1.iv(_result_, ref _rt_, default(global::_api_publictype_tag_ilist));
      System.GC.KeepAlive(this);
      return _rt_;
    }
  
    /// <summary>
    /// Follows the same pattern as PickPoint, but with a rectangle given by its min and max
    /// coordinates instead of a point and a tolerance. The four ints are passed on unchanged, with
    /// no ordering check in this method.
    /// </summary>
    public virtual System.Collections.Generic.IList<int> PickBox(Autodesk.Revit.Proxy.DB.DocumentProxy doc, Autodesk.Revit.Proxy.DB.ViewProxy view, Autodesk.Revit.Proxy.DB.ExternalDataTypeProxy data, Autodesk.Revit.Proxy.DB.ElementIdProxy handleInstanceId, int xCoordMin, int yCoordMin, int xCoordMax, int yCoordMax)
    {
      System.Collections.Generic.IList<int> _rt_ = null;

      Autodesk.Revit.DB.View _view_ = null;

      Autodesk.Revit.DB.ExternalDataType _data_ = null;

      Autodesk.Revit.DB.ElementId _handleInstanceId_ = null;

      
      Autodesk.Revit.DB.Document _doc_ = null ;
      Module1.ji(doc, ref _doc_);
      _view_ = null;
      Module1.jm(view, ref _view_);
      _data_ = null;
      Module1.jg(data, ref _data_);
      _handleInstanceId_ = null;
      Module1.je(handleInstanceId, ref _handleInstanceId_);
      var _result_ = getManagedIExternalDataTypeServer().PickBox(_doc_, _view_, _data_, _handleInstanceId_, (global::System.Int32)xCoordMin, (global::System.Int32)yCoordMin, (global::System.Int32)xCoordMax, (global::System.Int32)yCoordMax);
      Module1.iv(_result_, ref _rt_, default(global::_api_publictype_tag_ilist));
      System.GC.KeepAlive(this);
      return _rt_;
    }
  
    /// <summary>
    /// Converts the view, data, instance id, object id list and color, and returns the server's
    /// bool as is.
    /// </summary>
    [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
    public virtual bool OverrideGraphicsColor(Autodesk.Revit.Proxy.DB.DocumentProxy doc, Autodesk.Revit.Proxy.DB.ViewProxy view, Autodesk.Revit.Proxy.DB.ExternalDataTypeProxy data, Autodesk.Revit.Proxy.DB.ElementIdProxy handleInstanceId, System.Collections.Generic.IList<int> objectIds, Autodesk.Revit.Proxy.DB.ColorProxy color)
    {
      Autodesk.Revit.DB.Color _color_ = null;
      Autodesk.Revit.DB.View _view_ = null;

      Autodesk.Revit.DB.ExternalDataType _data_ = null;

      Autodesk.Revit.DB.ElementId _handleInstanceId_ = null;

      System.Collections.Generic.IList<int> _objectIds_ = null;

      
      Autodesk.Revit.DB.Document _doc_ = null ;
      Module1.ji(doc, ref _doc_);
      _view_ = null;
      Module1.jm(view, ref _view_);
      _data_ = null;
      Module1.jg(data, ref _data_);
      _handleInstanceId_ = null;
      Module1.je(handleInstanceId, ref _handleInstanceId_);
      _objectIds_ = null;
      // The incoming int list goes through Module1.iu into a separate local, and the server
      // receives that local, not objectIds itself.
      Module1.iu(objectIds, ref _objectIds_, default(global::_api_publictype_tag_ilist));
      _color_ = null;
      // The color is converted last, after the object ids, even though its local is declared
      // first.
      Module1.jn(color, ref _color_);
      var _result_ = getManagedIExternalDataTypeServer().OverrideGraphicsColor(_doc_, _view_, _data_, _handleInstanceId_, (global::System.Collections.Generic.IList<int>)_objectIds_, _color_);
      System.GC.KeepAlive(this);
      return _result_ ;
    }
  
    /// <summary>
    /// Only the data argument is converted. The resulting property list takes the same Module1.iw
    /// path as GetTypePropertiesNames.
    /// </summary>
    public virtual System.Collections.Generic.IList<Autodesk.Revit.Proxy.DB.ExternalDataPropertyInfoProxy> GetAllParameters(Autodesk.Revit.Proxy.DB.ExternalDataTypeProxy data)
    {
      System.Collections.Generic.IList<Autodesk.Revit.Proxy.DB.ExternalDataPropertyInfoProxy> _rt_ = null;
      
      
      Autodesk.Revit.DB.ExternalDataType _data_ = null;
      Module1.jg(data, ref _data_);
      var _result_ = getManagedIExternalDataTypeServer().GetAllParameters(_data_);
      Module1.iw(_result_, ref _rt_, default(global::_api_publictype_tag_ilist));
      System.GC.KeepAlive(this);
      return _rt_;
    }
  
    /// <summary>
    /// Takes the same arguments as OverrideGraphicsColor without the color. The object ids take the
    /// same Module1.iu path into a local before the call.
    /// </summary>
    [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
    public virtual bool ResetGraphicsColorOverride(Autodesk.Revit.Proxy.DB.DocumentProxy doc, Autodesk.Revit.Proxy.DB.ViewProxy view, Autodesk.Revit.Proxy.DB.ExternalDataTypeProxy data, Autodesk.Revit.Proxy.DB.ElementIdProxy handleInstanceId, System.Collections.Generic.IList<int> objectIds)
    {
            System.Collections.Generic.IList<int> _objectIds_ = null;
      Autodesk.Revit.DB.View _view_ = null;

      Autodesk.Revit.DB.ExternalDataType _data_ = null;

      Autodesk.Revit.DB.ElementId _handleInstanceId_ = null;

      
      Autodesk.Revit.DB.Document _doc_ = null ;
      Module1.ji(doc, ref _doc_);
      _view_ = null;
      Module1.jm(view, ref _view_);
      _data_ = null;
      Module1.jg(data, ref _data_);
      _handleInstanceId_ = null;
      Module1.je(handleInstanceId, ref _handleInstanceId_);
      _objectIds_ = null;
      Module1.iu(objectIds, ref _objectIds_, default(global::_api_publictype_tag_ilist));
      var _result_ = getManagedIExternalDataTypeServer().ResetGraphicsColorOverride(_doc_, _view_, _data_, _handleInstanceId_, (global::System.Collections.Generic.IList<int>)_objectIds_);
      System.GC.KeepAlive(this);
      return _result_ ;
    }
  
    /// <summary>
    /// The selected flag comes first and is marshalled as one byte. Unlike Preselected, this call
    /// takes no view and passes a list of object ids instead of a single id.
    /// </summary>
    [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
    public virtual bool Selected([global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool selected, Autodesk.Revit.Proxy.DB.DocumentProxy doc, Autodesk.Revit.Proxy.DB.ExternalDataTypeProxy data, Autodesk.Revit.Proxy.DB.ElementIdProxy handleInstanceId, System.Collections.Generic.IList<int> objectIds)
    {
      System.Collections.Generic.IList<int> _objectIds_ = null;

      Autodesk.Revit.DB.ExternalDataType _data_ = null;

      Autodesk.Revit.DB.ElementId _handleInstanceId_ = null;

      
      Autodesk.Revit.DB.Document _doc_ = null ;
      Module1.ji(doc, ref _doc_);
      _data_ = null;
      Module1.jg(data, ref _data_);
      _handleInstanceId_ = null;
      Module1.je(handleInstanceId, ref _handleInstanceId_);
      _objectIds_ = null;
      Module1.iu(objectIds, ref _objectIds_, default(global::_api_publictype_tag_ilist));
      var _result_ = getManagedIExternalDataTypeServer().Selected(selected, _doc_, _data_, _handleInstanceId_, (global::System.Collections.Generic.IList<int>)_objectIds_);
      System.GC.KeepAlive(this);
      return _result_ ;
    }
  
    /// <summary>
    /// Takes a single objectId int rather than a list, plus a view. The preselected flag is passed
    /// through as given.
    /// </summary>
    [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
    public virtual bool Preselected([global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool preselected, Autodesk.Revit.Proxy.DB.DocumentProxy doc, Autodesk.Revit.Proxy.DB.ViewProxy view, Autodesk.Revit.Proxy.DB.ExternalDataTypeProxy data, Autodesk.Revit.Proxy.DB.ElementIdProxy handleInstanceId, int objectId)
    {

      Autodesk.Revit.DB.View _view_ = null;

      Autodesk.Revit.DB.ExternalDataType _data_ = null;

      Autodesk.Revit.DB.ElementId _handleInstanceId_ = null;

      
      Autodesk.Revit.DB.Document _doc_ = null ;
      Module1.ji(doc, ref _doc_);
      _view_ = null;
      Module1.jm(view, ref _view_);
      _data_ = null;
      Module1.jg(data, ref _data_);
      _handleInstanceId_ = null;
      Module1.je(handleInstanceId, ref _handleInstanceId_);
      var _result_ = getManagedIExternalDataTypeServer().Preselected(preselected, _doc_, _view_, _data_, _handleInstanceId_, (global::System.Int32)objectId);
      System.GC.KeepAlive(this);
      return _result_ ;
    }
  
    /// <summary>
    /// objectKey is cast to Int32, which leaves its value unchanged. The returned property list is
    /// converted with Module1.iw, as in GetAllParameters.
    /// </summary>
    public virtual System.Collections.Generic.IList<Autodesk.Revit.Proxy.DB.ExternalDataPropertyInfoProxy> GetObjectParameters(Autodesk.Revit.Proxy.DB.ExternalDataTypeProxy data, int objectKey)
    {
      System.Collections.Generic.IList<Autodesk.Revit.Proxy.DB.ExternalDataPropertyInfoProxy> _rt_ = null;
      
      
      Autodesk.Revit.DB.ExternalDataType _data_ = null;
      Module1.jg(data, ref _data_);
      var _result_ = getManagedIExternalDataTypeServer().GetObjectParameters(_data_, (global::System.Int32)objectKey);
      Module1.iw(_result_, ref _rt_, default(global::_api_publictype_tag_ilist));
      System.GC.KeepAlive(this);
      return _rt_;
    }
  
    /// <summary>
    /// The data local starts as default(ExternalDataType), which is null for this reference type,
    /// the same starting value the other methods write out as null. The two strings pass through
    /// unchanged and the server's string comes back as is.
    /// </summary>
    public virtual string GetParameterValue(Autodesk.Revit.Proxy.DB.ExternalDataTypeProxy data, int objectKey, string paramCategory, string paramInternalName)
    {
      
      var _data_ = default(Autodesk.Revit.DB.ExternalDataType);
      Module1.jg(data, ref _data_);
      var _result_ = getManagedIExternalDataTypeServer().GetParameterValue(_data_, (global::System.Int32)objectKey, paramCategory, paramInternalName);
      System.GC.KeepAlive(this);
      return _result_ ;
    }
  
    /// <summary>
    /// Converts only the data argument; the int key passes through and the server's string is
    /// returned unchanged.
    /// </summary>
    public virtual string GetExternalObjectId(Autodesk.Revit.Proxy.DB.ExternalDataTypeProxy data, int objectKey)
    {
      
      var _data_ = default(Autodesk.Revit.DB.ExternalDataType);
      Module1.jg(data, ref _data_);
      var _result_ = getManagedIExternalDataTypeServer().GetExternalObjectId(_data_, (global::System.Int32)objectKey);
      System.GC.KeepAlive(this);
      return _result_ ;
    }
  
    /// <summary>
    /// Same shape as GetExternalObjectId, forwarding to the server's GetExternalObjectOriginalId.
    /// </summary>
    public virtual string GetExternalObjectOriginalId(Autodesk.Revit.Proxy.DB.ExternalDataTypeProxy data, int objectKey)
    {
      
      var _data_ = default(Autodesk.Revit.DB.ExternalDataType);
      Module1.jg(data, ref _data_);
      var _result_ = getManagedIExternalDataTypeServer().GetExternalObjectOriginalId(_data_, (global::System.Int32)objectKey);
      System.GC.KeepAlive(this);
      return _result_ ;
    }
  
    /// <summary>
    /// Takes a string id and returns the server's int result without conversion.
    /// </summary>
    public virtual int GetObjectKey(Autodesk.Revit.Proxy.DB.ExternalDataTypeProxy data, string externalObjectId)
    {
      
      var _data_ = default(Autodesk.Revit.DB.ExternalDataType);
      Module1.jg(data, ref _data_);
      var _result_ = getManagedIExternalDataTypeServer().GetObjectKey(_data_, externalObjectId);
      System.GC.KeepAlive(this);
      return _result_ ;
    }
  
    /// <summary>
    /// Only the document is converted, and nothing is returned.
    /// </summary>
    public virtual void UpdateOnDocumentOpened(Autodesk.Revit.Proxy.DB.DocumentProxy doc)
    {

      Autodesk.Revit.DB.Document _doc_ = null ;
      Module1.ji(doc, ref _doc_);
      getManagedIExternalDataTypeServer().UpdateOnDocumentOpened(_doc_);
      System.GC.KeepAlive(this);
    }

    /// <summary>
    /// Converts only the document; sourceId passes through as a string. As in the other data-type
    /// results, null maps to null and otherwise the m_proxy field is returned.
    /// </summary>
    public virtual Autodesk.Revit.Proxy.DB.ExternalDataTypeProxy CreateExternalDataTypeFromSourceId(Autodesk.Revit.Proxy.DB.DocumentProxy doc, string sourceId)
    {
      Autodesk.Revit.DB.Document _doc_ = null ;
      Module1.ji(doc, ref _doc_);
      var _result_ = getManagedIExternalDataTypeServer().CreateExternalDataTypeFromSourceId(_doc_, sourceId);
      System.GC.KeepAlive(this);
      return _result_ == null ? null : _result_.m_proxy ;
    }
  
    /// <summary>
    /// Converts only the data argument and returns the server's string unchanged.
    /// </summary>
    public virtual string GetObjectCategory(Autodesk.Revit.Proxy.DB.ExternalDataTypeProxy data, int objectKey)
    {
      
      var _data_ = default(Autodesk.Revit.DB.ExternalDataType);
      Module1.jg(data, ref _data_);
      var _result_ = getManagedIExternalDataTypeServer().GetObjectCategory(_data_, (global::System.Int32)objectKey);
      System.GC.KeepAlive(this);
      return _result_ ;
    }
  
    /// <summary>
    /// This method has no arguments, so there is nothing to convert, and the server's string is
    /// returned as is.
    /// </summary>
    public virtual string GetTopicId()
    {
      var _result_ = getManagedIExternalDataTypeServer().GetTopicId();
      System.GC.KeepAlive(this);
      return _result_ ;
    }

    /// <summary>
    /// The document, view, instance id and input point are converted, in that order, before the
    /// call. The adjusted point comes back through an out parameter.
    /// </summary>
    [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
    public virtual bool AdjustLocalPointForMirroring(Autodesk.Revit.Proxy.DB.DocumentProxy doc, Autodesk.Revit.Proxy.DB.ViewProxy view, Autodesk.Revit.Proxy.DB.ElementIdProxy handleInstanceId, Autodesk.Revit.Proxy.DB.XYZProxy inPoint, out Autodesk.Revit.Proxy.DB.XYZProxy adjustedPoint)
    {

      Autodesk.Revit.DB.View _view_ = null;

      Autodesk.Revit.DB.ElementId _handleInstanceId_ = null;

      Autodesk.Revit.DB.XYZ _inPoint_ = null;

      Autodesk.Revit.DB.XYZ _adjustedPoint_;
      
      
      Autodesk.Revit.DB.Document _doc_ = null ;
      Module1.ji(doc, ref _doc_);
      _view_ = null;
      Module1.jm(view, ref _view_);
      _handleInstanceId_ = null;
      Module1.je(handleInstanceId, ref _handleInstanceId_);
      _inPoint_ = null;
      Module1.jl(inPoint, ref _inPoint_);
      // _adjustedPoint_ is set to null before the call, although C# requires the server's out
      // parameter to be assigned before it returns.
      _adjustedPoint_ = null;
      var _result_ = getManagedIExternalDataTypeServer().AdjustLocalPointForMirroring(_doc_, _view_, _handleInstanceId_, _inPoint_, out _adjustedPoint_);
      // The out point goes back through getProxy(), with null mapped to null, and is assigned
      // before GC.KeepAlive and the return.
      adjustedPoint = _adjustedPoint_ == null ? null : _adjustedPoint_.getProxy() ;
      System.GC.KeepAlive(this);
      return _result_ ;
    }

    /// <summary>
    /// Every forwarding method reaches the server through this as-cast of m_managedInstance; the
    /// cast gives null if the stored object is not an IExternalDataTypeServer.
    /// </summary>
    internal IExternalDataTypeServer getManagedIExternalDataTypeServer()
    {
      return m_managedInstance as IExternalDataTypeServer;
    }
  }
}
