/*
 * Finds three resource modules already loaded in the current process and, when all three are
 * present, replaces three default message texts with strings loaded from the RevitRes module. The
 * constructor does the whole lookup once, and GetStringFromRevitResource can then read further
 * strings by resource id from whichever stored module base is requested. CultureIsSupported tells
 * callers whether the loaded texts are in use. Compare turns a resource text with %n!s!
 * placeholders into a pattern and tests a real message against it. A static helper reads a
 * language id from the registry and sets the culture of the utility's own resources.
 */
using System;
using System.Text;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using Microsoft.Win32;
using System.Windows.Forms;

namespace Revit.PrintHarness.PHUtility
{
    /// <summary>
    /// LocalizaionUtilities is a class that provide localized string for application itself.
    /// As to loading the Revit files, this class is under client module. However to loading
    /// print setting file, Revit module will not be accessed.
    /// </summary>
    public class LocalizationUtilities
    {
        /// <summary>
        /// Revit module type
        /// </summary>
        public enum RevitModule
        {
            /// <summary>
            /// Each value maps to a DLL name through GetPrefix, e.g. RevitRes gives RevitRes.dll.
            /// </summary>
            Revit,
            RevitRes,
            EssentialsRes
        }

        public const string ModuleRevitNamePrefix = "Revit";
        public const string ModuleRevitResNamePrefix = "RevitRes";
        public const string ModuleEssentialsResNamePrefix = "EssentialsRes";

        /// <summary>
        /// Becomes true only when all three modules are found and no exception occurs; otherwise it
        /// stays false.
        /// </summary>
        private bool m_cultureIsSupported = false;
        public bool CultureIsSupported { get => m_cultureIsSupported; }

        /// <summary>
        /// These start as the utility's own defaults and are overwritten in the constructor only
        /// when LoadString returns text; because they are readonly they can be passed by ref there
        /// but cannot change afterwards.
        /// </summary>
        public readonly string ErrorDescription = PHUtilityResource.ErrorDescriptionDefault;
        public readonly string WarningDescription = PHUtilityResource.WarningDescriptionDefault;
        public readonly string DriverIncompatible = PHUtilityResource.DriverIncompatibleDefault;

        //resource ids
        private const int IDS_ERROR_DESCRIPTION = 8289;
        private const int IDS_WARNING_DESCRIPTION = 8290;
        private const int IDS_DRIVER_INCOMPATIBLE = 8199;

        /// <summary>
        /// A module base address is also the handle passed to LoadString; IntPtr.Zero means the
        /// module was not found and makes GetStringFromRevitResource return false.
        /// </summary>
        private IntPtr m_resModuleRevit = IntPtr.Zero;
        private IntPtr m_resModuleRevitRes = IntPtr.Zero;
        private IntPtr m_resModuleEssentialsRes = IntPtr.Zero;

        /// <summary>
        /// Constructor of LocalizationUtilities
        /// </summary>
        public LocalizationUtilities()
        {
            Process currentProcess = Process.GetCurrentProcess();
            if (null == currentProcess)
            {
                return;
            }

            #region Get base addresses according to the process

            try
            {
                // An empty postfix gives plain names such as Revit.dll; ModuleName is compared
                // with them case-insensitively below.
                string revitModuleName = FormatResFileName(GetPrefix(RevitModule.Revit), string.Empty);
                string revitResModuleName = FormatResFileName(GetPrefix(RevitModule.RevitRes), string.Empty);
                string essentialsResModuleName = FormatResFileName(GetPrefix(RevitModule.EssentialsRes), string.Empty);

                // The loop stops as soon as all three bases are set; modules matching none of the
                // names are ignored.
                foreach (ProcessModule module in currentProcess.Modules)
                {
                    if (string.Compare(module.ModuleName, revitModuleName, true) == 0)
                    {
                        m_resModuleRevit = module.BaseAddress;
                    }
                    if (string.Compare(module.ModuleName, revitResModuleName, true) == 0)
                    {
                        m_resModuleRevitRes = module.BaseAddress;
                    }
                    if (string.Compare(module.ModuleName, essentialsResModuleName, true) == 0)
                    {
                        m_resModuleEssentialsRes = module.BaseAddress;
                    }
                    if (IntPtr.Zero != m_resModuleRevit && IntPtr.Zero != m_resModuleRevitRes && IntPtr.Zero != m_resModuleEssentialsRes)
                    {
                        break;
                    }
                }
                // If any module is missing, the constructor returns with CultureIsSupported false
                // and the defaults kept, although the bases that were found stay stored and
                // usable.
                if (IntPtr.Zero == m_resModuleRevit || IntPtr.Zero == m_resModuleRevitRes || IntPtr.Zero == m_resModuleEssentialsRes)
                {
                    return;
                }

                // The flag is set before the loads, so it is true even if every LoadString call
                // returns nothing and the defaults remain.
                m_cultureIsSupported = true;
                GetStringFromRevitResource(RevitModule.RevitRes, IDS_ERROR_DESCRIPTION, ref ErrorDescription);
                GetStringFromRevitResource(RevitModule.RevitRes, IDS_WARNING_DESCRIPTION, ref WarningDescription);
                GetStringFromRevitResource(RevitModule.RevitRes, IDS_DRIVER_INCOMPATIBLE, ref DriverIncompatible);
            }
            catch (System.Exception)
            {
                // Any exception, e.g. while enumerating Modules, marks the culture unsupported;
                // strings already replaced keep their loaded value.
                m_cultureIsSupported = false;
            }
            #endregion
        }

        /// <summary>
        /// Public method for getting specified string resource
        /// </summary>
        /// <param name="module"></param>
        /// <param name="resId"></param>
        /// <param name="outString"></param>
        /// <returns></returns>
        public bool GetStringFromRevitResource(RevitModule module, int resId, ref string outString)
        {
            IntPtr baseAddress = IntPtr.Zero;
            // An undefined enum value returns false without touching outString.
            switch (module)
            {
                case RevitModule.Revit:
                    baseAddress = m_resModuleRevit;
                    break;
                case RevitModule.RevitRes:
                    baseAddress = m_resModuleRevitRes;
                    break;
                case RevitModule.EssentialsRes:
                    baseAddress = m_resModuleEssentialsRes;
                    break;
                default:
                    return false;
            }

            if (IntPtr.Zero == baseAddress)
            {
                return false;
            }

            // LoadString copies at most Capacity characters including the terminator, 256 here, so
            // longer resource texts come back cut short.
            StringBuilder buf = new StringBuilder(256);
            int length = WindowsNative.LoadString(baseAddress, resId, buf, buf.Capacity);
            // A zero length, e.g. for an id not present in the module, leaves outString unchanged,
            // so callers can pre-fill it with a fallback.
            if (0 < length)
            {
                outString = buf.ToString();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Public method for comparing using the real strings
        /// </summary>
        /// <param name="resString"></param>
        /// <param name="realString"></param>
        /// <returns></returns>
        public static bool Compare(string resString, string realString)
        {
            // Each %n!s! placeholder becomes a match-anything run, e.g. "File %1!s! not found"
            // becomes "File [\w|\W]* not found", which matches "File a.rvt not found"; the rest of
            // resString is used as a regular expression as it stands, and Match finds it anywhere
            // in realString.
            string removeArguments = Regex.Replace(resString, "%\\d+!s!", "[\\w|\\W]*");
            return Regex.Match(realString, removeArguments).Success;
        }

        /// <summary>
        /// format a Revit res file name
        /// </summary>
        /// <param name="preFix"></param>
        /// <param name="postFix"></param>
        /// <returns></returns>
        private static string FormatResFileName(string preFix, string postFix)
        {
            // e.g. the prefix EssentialsRes with an empty postfix gives EssentialsRes.dll.
            return preFix + postFix + ".dll";
        }

        /// <summary>
        /// which part of the res file name should be replaced with target language
        /// </summary>
        /// <param name="moduleType"></param>
        /// <returns></returns>
        private static string GetPrefix(RevitModule moduleType)
        {
            switch (moduleType)
            {
                case RevitModule.Revit:
                    return ModuleRevitNamePrefix;
                case RevitModule.RevitRes:
                    return ModuleRevitResNamePrefix;
                case RevitModule.EssentialsRes:
                    return ModuleEssentialsResNamePrefix;
                default:
                    // Unknown values fall back to the Revit prefix instead of failing.
                    return ModuleRevitNamePrefix;
            }
        }

        /// <summary>
        /// this function used to get Revit install folder.
        /// </summary>
        /// <param name="processId"></param>
        /// <returns></returns>
        private static string GetAssemblyDirectoryName(int processId)
        {
            // GetProcessById throws for an id with no running process; the result is the folder
            // holding that process's main executable.
            Process process = Process.GetProcessById(processId);
            return Path.GetDirectoryName(process.MainModule.FileName);
        }

        /// <summary>
        /// Get Revit UI CultureInfo
        /// </summary>
        /// <returns></returns>
        public static CultureInfo getUICulturePerRegistrySetting(string versionNumber)
        {
            try
            {
                // Each ?. step stops at a missing subkey, so a missing key anywhere in the chain
                // yields null instead of an exception; the version number is appended to the last
                // key name.
                RegistryKey keyLocalMachine = Registry.LocalMachine.OpenSubKey("Software")?.OpenSubKey("Autodesk")
                    ?.OpenSubKey(ModuleRevitNamePrefix )?.OpenSubKey("Batch Print for Autodesk Revit " + versionNumber);
                if (null == keyLocalMachine)
                {
                    //search the key in wow6432node (x64 machine).
                    keyLocalMachine = Registry.LocalMachine.OpenSubKey("Software")?.OpenSubKey("Wow6432Node")?.OpenSubKey("Autodesk")
                    ?.OpenSubKey(ModuleRevitNamePrefix)?.OpenSubKey("Batch Print for Autodesk Revit " + versionNumber);
                    if (null == keyLocalMachine)
                        return null;
                }
                // BPLanguage is read as a Windows locale identifier; any failure to convert it or
                // to build the culture lands in the catch and returns null.
                int lang = Convert.ToInt32(keyLocalMachine.GetValue("BPLanguage"));
                CultureInfo cultureInfo = new CultureInfo(lang);
                // Side effect: later lookups through PHUtilityResource use this culture, including
                // the defaults read when a LocalizationUtilities is created.
                PHUtilityResource.Culture = cultureInfo;
                return cultureInfo;
            }
            catch
            {
                return null;
            }
        }
    }
}
