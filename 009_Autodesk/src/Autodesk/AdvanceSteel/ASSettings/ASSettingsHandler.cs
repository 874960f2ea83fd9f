using System;
using System.Collections.Generic;

namespace Autodesk.AdvanceSteel.ASSettings
{
  /// <summary>
  /// The engine's settings, kept by path and name; a value not set here is read from the machine's
  /// environment variable of the same name. Starting the managed components hooks the assembly
  /// resolver, stopping them unhooks it.
  /// </summary>
  public class ASSettingsHandler
  {
    private static ASSettingsHandler m_instance;
    private readonly Dictionary<string, object> m_values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

    public static ASSettingsHandler Instance
    {
      get
      {
        if (m_instance == null)
          m_instance = new ASSettingsHandler();
        return m_instance;
      }
    }

    public bool ComponentsInitialized { get; private set; }

    public void InitializeComponents()
    {
      if (ComponentsInitialized)
        return;
      AppDomain.CurrentDomain.AssemblyResolve += ASAssemblyLocator.OnAssemblyResolve;
      ComponentsInitialized = true;
    }

    public void UninitializeComponents()
    {
      if (!ComponentsInitialized)
        return;
      AppDomain.CurrentDomain.AssemblyResolve -= ASAssemblyLocator.OnAssemblyResolve;
      ComponentsInitialized = false;
    }

    public object GetValue(string path, string name, object defaultValue)
    {
      if (m_values.TryGetValue(path + "\\" + name, out object value))
        return value;
      return Environment.GetEnvironmentVariable(name) ?? defaultValue;
    }

    public void SetValue(string path, string name, object value)
    {
      m_values[path + "\\" + name] = value;
    }
  }
}
