/*
 * Resolves failed assembly loads by searching a shared, ordered list of folders for a matching
 * .dll and loading the first hit. OnAssemblyResolve is the resolve callback, and AddSearchPaths
 * extends the folder list. Both seed the list with the executing assembly's folder when it is
 * empty, so that folder is searched first. LoadFromAssemblyPath loads one file directly, after
 * which its dependencies can come back through the callback.
 */
using System;
using System.Collections.Generic;
using Autodesk.AdvanceSteel.ASSettings;


namespace Autodesk.AdvanceSteel
{
  public class ASAssemblyLocator : IDisposable
  {
    /// <summary>
    /// Static folder list shared by all callers and searched in insertion order; entries are never
    /// removed.
    /// </summary>
    static List<string> m_Paths = new List<string>();

    public static System.Reflection.Assembly OnAssemblyResolve(object sender, ResolveEventArgs args)
    {
      var foundAssemblyName = args.Name;
      int firstCommaIndex = args.Name.IndexOf(",");
      if (firstCommaIndex > -1)
      {
        foundAssemblyName = args.Name.Substring(0, firstCommaIndex);
      }

      if (!foundAssemblyName.EndsWith(".dll"))
      {
        foundAssemblyName += ".dll";
      }

      if (m_Paths.Count == 0)
      {
        var assemblyThatIsCurrentlyBeingInitialized = System.Reflection.Assembly.GetExecutingAssembly();

        var location = string.Empty;
        try
        {
          location = assemblyThatIsCurrentlyBeingInitialized.Location;
        }
        catch (Exception ex)
        {
          location = assemblyThatIsCurrentlyBeingInitialized.CodeBase;
          if (location.StartsWith("file://?/"))
          {
            location = location.Replace("file://?/", "");
            location = location.Replace("/", "\\");
          }

          var message = ex.Message;
        }

        m_Paths.Add(System.IO.Path.GetDirectoryName(location));
      }

      if (m_Paths.Count > 0)
      {
        for (int n = 0; n < m_Paths.Count; ++n)
        {
          string folder = m_Paths[n] + @"\";
          string fullPath = System.IO.Path.Combine(folder, foundAssemblyName) ;

          if (System.IO.File.Exists(fullPath))
          {
            return System.Reflection.Assembly.LoadFrom(fullPath);
          }
        }
      }

      // Null tells the runtime that this handler could not resolve the name.
      return null;
    }

    /// <summary>
    /// Loads an assembly from a full file path (its dependencies resolve through OnAssemblyResolve).
    /// </summary>
    public static System.Reflection.Assembly LoadFromAssemblyPath(string fullPath)
    {
      return System.Reflection.Assembly.LoadFrom(fullPath);
    }

    public static void AddSearchPaths(string paths)
    {
      if (m_Paths.Count == 0)
      {
        System.Reflection.Assembly myAssembly = System.Reflection.Assembly.GetExecutingAssembly();
        m_Paths.Add(System.IO.Path.GetDirectoryName(myAssembly.Location));
      }

      // Entries are split on ';' and empty ones are skipped, so "C:\a;;C:\b" adds two folders;
      // duplicates and folders that do not exist are still added.
      var splits = paths.Split(';');
      for (int n = 0; n < splits.Length; ++n)
      {
        if (!string.IsNullOrEmpty(splits[n]))
        {
          var aPath = splits[n];
          m_Paths.Add(aPath);
        }
      }
    }

    private void ReleaseManagedResources()
    {
    }

    protected virtual void Dispose(bool disposing)
    {
      if (disposing)
      {
        ReleaseManagedResources();
      }
    }

    public void Dispose()
    {
      Dispose(true);
      System.GC.SuppressFinalize(this);
    }
  }
}
