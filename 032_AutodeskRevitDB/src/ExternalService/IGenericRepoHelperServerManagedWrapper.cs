/*
 * Forwards Undo and Redo calls that arrive with a DocumentProxy to a managed
 * IGenericRepoHelperServer. The proxy is converted into a Document through Module1.ji before the
 * call, and GC.KeepAlive keeps the wrapper alive until the server returns.
 */
using Autodesk.Revit.DB.ExternalService;
using System;

using Autodesk.Revit.DB;


namespace Autodesk.Revit.DB.ExternalService
{
  internal class IGenericRepoHelperServerManagedWrapper : IExternalServerManagedWrapper, Autodesk.Revit.Proxy.DB.ExternalService.IGenericRepoHelperServerBase
  {
    internal IGenericRepoHelperServerManagedWrapper(IGenericRepoHelperServer managedInstance)
      : base(managedInstance) { }

    public virtual void Undo(Autodesk.Revit.Proxy.DB.DocumentProxy doc, System.Guid id)
    {

      global::System.Guid _id_;
      
      Autodesk.Revit.DB.Document _doc_ = null ;
      Module1.ji(doc, ref _doc_);
      // The Guid is a value type, so it is copied straight across. The default assignment is
      // overwritten at once.
      _id_ = default(System.Guid);
      _id_= id;
      getManagedIGenericRepoHelperServer().Undo(_doc_, _id_);
      System.GC.KeepAlive(this);
    }
  
    public virtual void Redo(Autodesk.Revit.Proxy.DB.DocumentProxy doc, System.Guid id)
    {

      global::System.Guid _id_;
      
      Autodesk.Revit.DB.Document _doc_ = null ;
      Module1.ji(doc, ref _doc_);
      _id_ = default(System.Guid);
      _id_= id;
      getManagedIGenericRepoHelperServer().Redo(_doc_, _id_);
      System.GC.KeepAlive(this);
    }

    internal IGenericRepoHelperServer getManagedIGenericRepoHelperServer()
    {
      // Gives null if the stored instance is not an IGenericRepoHelperServer.
      return m_managedInstance as IGenericRepoHelperServer;
    }
  }
}
