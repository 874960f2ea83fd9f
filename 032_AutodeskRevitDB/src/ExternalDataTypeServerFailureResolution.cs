/*
 * Wraps a failure-resolution proxy object as a FailureResolution. The constructor as-casts its
 * argument to ExternalDataTypeServerFailureResolutionProxy, so any object of another type reaches
 * the base as null.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Events;
using System.Runtime.CompilerServices;


using Autodesk.Revit.Proxy.DB;


namespace Autodesk.Revit.DB
{
  public class ExternalDataTypeServerFailureResolution : FailureResolution
  {
    internal ExternalDataTypeServerFailureResolution(object proxy)
      : base (proxy as ExternalDataTypeServerFailureResolutionProxy)
      {

      }

    internal ExternalDataTypeServerFailureResolutionProxy getProxyAsExternalDataTypeServerFailureResolutionProxy()
    {
      return getProxy() as ExternalDataTypeServerFailureResolutionProxy;
    }
  }
}
