using Autodesk.Revit.DB;
using Autodesk.Revit.Proxy.UI;
using System;
namespace Autodesk.Revit.UI
{
  /// <summary>
  /// A structure represents the id of a dockable pane.
  /// </summary>
  public class DockablePaneId : GuidEnum
  {
    internal DockablePaneId(object proxy) : base(proxy as DockablePaneIdProxy)
    {

    }

    internal DockablePaneId(String guidString) : base(new DockablePaneIdProxy(guidString))
    {

    }

    /// <summary>
    /// Creates Dockable Pane ID from a GUID
    /// </summary>
    /// <param name="guid">The GUID</param>
    public DockablePaneId(Guid guid) : base(new DockablePaneIdProxy(guid))
    {

    }

    /// <summary>
    /// Equal operation.
    /// </summary>
    public static bool operator ==(DockablePaneId first, DockablePaneId second)
    {
      // Casting to object makes these null tests compare references instead of recursing into this
      // operator. Two nulls are equal; one null never is.
      if (null == (object)first)
      {
        return (null == (object)second);
      }

      if (null == (object)second)
      {
        return false;
      }

      // Distinct instances are equal when their Guids match.
      return first.Guid.Equals(second.Guid);
    }

    /// <summary>
    /// Not equal operation.
    /// </summary>
    public static bool operator !=(DockablePaneId first, DockablePaneId second)
    {
      return (!(first == second));
    }

    internal DockablePaneIdProxy getProxyAsDockablePaneIdProxy()
    {
      return getProxy() as DockablePaneIdProxy;
    }
  }
}
