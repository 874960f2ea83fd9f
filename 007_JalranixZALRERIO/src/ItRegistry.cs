/*
 * Opens registry keys under HKEY_LOCAL_MACHINE for reading and under HKEY_CURRENT_USER, creating
 * the latter when missing. Key names come from ItConstants, and callers own and should dispose the
 * returned RegistryKey.
 */
using Microsoft.Win32       ;

namespace Jalranix.ZALRERIO
{
  public static class ItRegistry
  {
    static ItRegistry()
    {
    }

    public static RegistryKey getHKLMKey(string sKeyName)
    {
      // OpenSubKey returns null when the key does not exist; the key opens read-only.
      RegistryKey localKey = Registry.LocalMachine.OpenSubKey( sKeyName );

      return localKey;
    }

    public static RegistryKey getHKCUKey(string sKeyName, bool writable = false )
    {
      // CreateSubKey creates the key if it is absent; with writable false the returned handle is
      // read-only.
      RegistryKey localKey = Registry.CurrentUser.CreateSubKey( sKeyName, writable );

      return localKey;
    }

    public static RegistryKey getJalranixHKLMKey()
    {
      string sKeyName = ItConstants.getJalranixRegProductKey();
      RegistryKey localKey = getHKLMKey( sKeyName );
      return localKey;
    }

    public static RegistryKey getJalranixHKCUKey(bool writable = false)
    {
      string sKeyName = ItConstants.getJalranixRegProductKey();
      RegistryKey localKey = getHKCUKey( sKeyName, writable );
      return localKey;
    }

    public static RegistryKey getRevitContentLibraryKey()
    {
      //Revit_Install_path = HKLM\SOFTWARE\Autodesk\Revit\Autodesk Revit Structure 2020\installlocation
      //Content_Library_path = HKLM\SOFTWARE\Autodesk\Revit\RCL\2020\UncPath or NetworkLocation
      return getHKLMKey(ItConstants.getRevitLibraryKey());
    }
  }
}
