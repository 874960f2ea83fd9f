/*
 * Holds a lazily created singleton of boolean debug switches, each starting at its initializer
 * value. A switch is turned on by listing its property name on its own line in PrecastDebug.ini in
 * the current working directory. The constructor reads that file once, so the switches are fixed
 * for the life of the process after the first Instance() call. ValidElement uses two of the
 * switches to decide whether wall element types are enabled, and other code, such as the assembly
 * loader, reads the switches directly.
 */
using System;
using System.IO;
using System.Reflection;

namespace Jalranix.ZALRERIO;

public sealed class DbgModesContainer
{
    /// <summary>
    /// Created on the first Instance() call and reused afterwards.
    /// </summary>
    private static DbgModesContainer? instance;
    public bool ConfigCacheOff { get; private set; }

    public bool GeometryCacheOff { get; private set; }
    public bool UniquePositioning { get; private set; } = false;


    // Command specific debug settings
    public bool CmdSwapParts { get; private set; } = false;

    public bool CmdComponentAlongLine { get; private set; } = false;

    public bool CmdVerticalConnections { get; private set; } = false;

    public bool CmdOpeningReinforcement { get; private set; } = false;

    // Element specific changes.
    public bool ElementSandwichWall { get; private set; } = false;

    /// <summary>
    /// Unlike the other switches this defaults to true, and because the ini file can only set
    /// switches to true, the file cannot turn it off.
    /// </summary>
    public bool ElementDoubleWall { get; private set; } = true;

    public bool AssemblyNumbering { get; private set; } = false;

    public bool ConfigUpdateAlways { get; private set; } = false;

    public bool CAMExportUseZeroDate { get; private set; } = false;

    public bool CAMStablePXMLGuids { get; private set; } = false;

    public bool CAMExportGeneralUseOldUI { get; private set; } = false;

    public bool AreaReinforcementOldOffsets { get; private set; } = false;

    // Experimental UIs.
    public bool CamExportShowElementPropertiesTab { get; private set; } = false;

    public bool CreateConfigOnDocument { get; private set; } = false;

    private DbgModesContainer()
    {
        ReadDebugIniFile();
    }

    public static DbgModesContainer Instance()
    {
        if (ItBaseExtensions.isNull(instance))
        {
            instance = new DbgModesContainer();
        }

        return instance;
    }

    /// <summary>
    /// None is never valid, double and sandwich walls depend on their switches, and every other
    /// type is valid; e.g. WallSW returns false unless ElementSandwichWall is listed in the ini
    /// file.
    /// </summary>
    public static bool ValidElement(ProductType eType)
    {
        switch (eType)
        {
            case ProductType.None:
                return false;
            case ProductType.WallDB:
                return Instance().ElementDoubleWall;
            case ProductType.WallSW:
                return Instance().ElementSandwichWall;
            default:
                return true;
        }
    }

    private bool ReadDebugIniFile()
    {
        // The path is built from the working directory, not the application folder.
        var iniFile = System.Environment.CurrentDirectory + "\\PrecastDebug.ini";

        if (!File.Exists(iniFile))
        {
            // A missing file is not an error; all switches keep their defaults.
            return true;
        }

        var myType = typeof(DbgModesContainer);

        using (var sr = File.OpenText(iniFile))
        {
            try
            {
                while (!sr.EndOfStream)
                {
                    var sLine = sr.ReadLine();

                    if (string.IsNullOrEmpty(sLine))
                    {
                        continue;
                    }

                    var seperator = " ";
                    sLine = sLine.Trim();

                    // Lines starting with # are comments.
                    if (sLine.StartsWith("#"))
                    {
                        continue;
                    }

                    // Because the line is trimmed first, only inner spaces trigger this; the
                    // exception ends reading, so switches on later lines are not applied, though
                    // earlier ones stay set.
                    if (sLine.Contains(seperator))
                    {
                        throw new InvalidDataException("We have spaces inside the line. Please format the debug.ini properly");
                    }

                    // Only public properties are found, by exact, case-sensitive name; names that
                    // match nothing, or a property without a setter, are ignored.
                    var pInfo = myType.GetProperty(sLine);

                    if (ItBaseExtensions.isNull(pInfo) || !pInfo!.CanWrite)
                    {
                        continue;
                    }

                    // Each listed switch is set to true; there is no syntax for setting one to
                    // false.
                    pInfo.SetValue(this, true);
                }
            }
            catch (Exception ex)
            {
                // Any read or format error is shown in a message box instead of failing
                // construction.
                System.Windows.Forms.MessageBox.Show(ex.Message);
            }
        }

        return true;
    }
}
