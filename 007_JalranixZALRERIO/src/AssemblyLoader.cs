/*
 * Loads DLLs from the running assembly's folder that have the product filename prefix and whose
 * version resource names the expected company. It can also require those DLLs to be signed with
 * the same certificate as the running assembly. LoadProductAssemblies drives the scan and uses
 * GetCertHash to compare certificate hashes. The signature check is bypassed when the debug
 * settings singleton has ConfigUpdateAlways set, or when the running assembly's own hash could not
 * be read. GetCAMFileVersion reports a version string for export, preferring the file's product
 * version and falling back to the assembly version.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Reflection;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using Jalranix.ZALRERIO;

namespace Jalranix.ZALRERIO;
public class AssemblyLoader
{
    public static bool LoadProductAssemblies()
    {
        var a = typeof(AssemblyLoader).Assembly;

        // Check if locating the assembly file of the current app failed.
        if (a == null)
            return false;

        var loc = a.Location;
        var fi = new FileInfo(loc);
        var appFolder = fi.DirectoryName;

        // Check if folder exists.
        if (Directory.Exists(appFolder) == false)
            return false;

        // The running assembly's own certificate hash is the reference every candidate must match;
        // when it is null, the signature check below is skipped for every file.
        var certHash = GetCertHash(loc);
        var bError = false;
        var files = System.IO.Directory.EnumerateFiles(appFolder, "Autodesk.Precast*.dll");
        foreach (var f in files)
        {
            // Skip files that are not dlls.
            var fiDll = new FileInfo(f);
            // The search pattern is matched by the file system, so the extension and name prefix
            // are rechecked here with exact, case-sensitive comparisons.
            if (fiDll.Extension != ".dll")
                continue;
            if (!fiDll.Name.StartsWith("Autodesk.Precast"))
                continue;

            // Check for fileinfo.
            var fversi = FileVersionInfo.GetVersionInfo(f);

            // Only files whose version resource names the expected company are loaded.
            if (!fversi.CompanyName.Contains("Autodesk"))
                continue;

            // Skip assemblies signed with a different certificate.
            if (DbgModesContainer.Instance().ConfigUpdateAlways == false
                && ItBaseExtensions.isNotNull(certHash))
            {
                var sAssemblyhash = GetCertHash(f);

                if (ItBaseExtensions.isNull(sAssemblyhash)
                    || sAssemblyhash != certHash)
                    continue;
            }

            // Loads by the file's assembly identity rather than by its path.
            var assN = AssemblyName.GetAssemblyName(f);
            var assemblyPdPmAddin = System.Reflection.Assembly.Load(assN);
            // bError is sticky: one failed load makes the whole call return false, but the loop
            // still tries the remaining files.
            bError |= assemblyPdPmAddin == null;
        }

        return !bError;
    }

    /// <summary>
    /// Returns the hex hash of the certificate the file was signed with, or null when it cannot be
    /// read; a signing problem is logged, and any other exception is swallowed silently.
    /// </summary>
    private static string? GetCertHash(string fileName)
    {
        try
        {
            var certificate = X509Certificate.CreateFromSignedFile(fileName);
            var serial = certificate.GetCertHashString();
            return serial;
        }
        catch (CryptographicException)
        {
            ItLogging.print(string.Format("Failed to load assembly: {0}. Check for signing problems.",
                fileName));
        }
        catch (Exception)
        {
        }

        return null;
    }

    public static string GetCAMFileVersion()
    {
        // Debug switch that returns a fixed version instead of the real one.
        if (DbgModesContainer.Instance().CAMExportUseZeroDate)
            return ("20.0.0.0");

        // Returns the product version of the CAM files for export.
        var assembly = System.Reflection.Assembly.GetExecutingAssembly();

        try
        {
            var esmPathFile = assembly.Location;
            // Location is passed through Uri.LocalPath to get a plain file system path.
            var aUri = new Uri(esmPathFile);
            var sPath = aUri.LocalPath;
            var fi = new FileInfo(sPath);

            // If no file exists at that path, the assembly's own version is used instead.
            if (!fi.Exists)
            {
                return assembly.GetName().Version.ToString();
            }

            var fileVersion = FileVersionInfo.GetVersionInfo(sPath);
            return fileVersion.ProductVersion;
        }
        catch
        {
            // Any failure while reading the path or version info also falls back to the assembly
            // version.
            return assembly?.GetName().Version.ToString()!;
        }
    }
}
