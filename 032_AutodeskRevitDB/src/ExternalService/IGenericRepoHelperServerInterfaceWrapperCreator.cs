/*
 * Registers one creator under the IGenericRepoHelperServer type. That creator wraps objects
 * implementing the interface in IGenericRepoHelperServerManagedWrapper.
 */
namespace Autodesk.Revit.DB.ExternalService
{
  internal class IGenericRepoHelperServerInterfaceWrapperCreator : InterfaceManagedWrapperCreator
  {
    private IGenericRepoHelperServerInterfaceWrapperCreator()
    {
      global::MapOfManagedWrapperCreators.add(typeof(IGenericRepoHelperServer), this);
    }

    private static IGenericRepoHelperServerInterfaceWrapperCreator s_managedWrapperCreator;

    /// <summary>
    /// Each call builds a new instance, whose constructor registers it again, and replaces the one
    /// kept in s_managedWrapperCreator.
    /// </summary>
    public static void create()
    {
      s_managedWrapperCreator = new IGenericRepoHelperServerInterfaceWrapperCreator();
    }

    /// <summary>
    /// Returns null for null input or for any object that does not implement the interface.
    /// </summary>
    public virtual global::ProxyInterfaceBase createManagedWrapper(object interfaceObject)
    {
      IGenericRepoHelperServer exportedInstance = interfaceObject as IGenericRepoHelperServer;

      if (exportedInstance != null)
        return new Autodesk.Revit.DB.ExternalService.IGenericRepoHelperServerManagedWrapper(exportedInstance);

      return null;
    }
  }
}
