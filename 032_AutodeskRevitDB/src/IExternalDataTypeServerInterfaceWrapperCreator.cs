/*
 * Registers one creator under the IExternalDataTypeServer type. It wraps implementing objects in
 * IExternalDataTypeServerManagedWrapper and returns null for null or non-implementing input.
 */
namespace Autodesk.Revit.DB
{
  internal class IExternalDataTypeServerInterfaceWrapperCreator : InterfaceManagedWrapperCreator
  {
    private IExternalDataTypeServerInterfaceWrapperCreator()
    {
      global::MapOfManagedWrapperCreators.add(typeof(IExternalDataTypeServer), this);
    }

    private static IExternalDataTypeServerInterfaceWrapperCreator s_managedWrapperCreator;

    /// <summary>
    /// Calling create again builds and registers another instance and overwrites
    /// s_managedWrapperCreator.
    /// </summary>
    public static void create()
    {
      s_managedWrapperCreator = new IExternalDataTypeServerInterfaceWrapperCreator();
    }

    public virtual global::ProxyInterfaceBase createManagedWrapper(object interfaceObject)
    {
      IExternalDataTypeServer exportedInstance = interfaceObject as IExternalDataTypeServer;

      if (exportedInstance != null)
        return new Autodesk.Revit.DB.IExternalDataTypeServerManagedWrapper(exportedInstance);

      return null;
    }
  }
}
