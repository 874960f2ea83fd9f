/*
 * Holds the program's fixed strings and numbers: unit symbols, tolerances, conversion factors and
 * resource-backed type names. It also has helpers that build registry key names and product folder
 * paths from a key root, the product key and the year string. The epsilon properties wrap mutable
 * static fields, so a setter changes the tolerance for every caller in the process. The folder
 * helpers join a special folder from Environment.GetFolderPath with the same product directory
 * string.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using RalraNia;

namespace Jalranix.ZALRERIO
{
  /// <summary>
  /// Only truly CONSTANT values but no class constants
  /// </summary>
  public class ItConstants
  {
    public const string ItTypeParameterName = "ItType";

    public const string StringEmpty = "";
    public const string Slash = "/";
    public const string Backslash = "\\";
    public const string ZALRERIOIgnore = "ZALRERIOIgnore";
    public const string Star = "*";

    /// <summary>
    /// Fixed en-US culture, so numbers in local configuration text parse and format the same way
    /// whatever the user's locale is.
    /// </summary>
    public static readonly System.Globalization.CultureInfo LocalConfigCulture = System.Globalization.CultureInfo.GetCultureInfo("en-US");
    public static readonly string LocalStringSeparator = ";";

    // These constants should only be used in conjunction with the main English resource text file!

    public static string ItTypeRectColumn 
    {
      get
      {
        // rm is set by the type's static initialization before this getter can read it, even
        // though it is declared further down; the text is looked up in the resource manager on
        // every call.
        return rm.GetString("RectColumn");
      }
    }
    public static string ItTypeRectColumnWithFoundation
    {
      get
      {
        return rm.GetString("RectColumnWithFoundation");
      }
    }


    public const string Length_feet       = "ft";
    public const string Length_inch       = "in";
    public const string Length_meter      = "m";
    public const string Length_decimeter  = "dm";
    public const string Length_centimeter = "cm";
    public const string Length_milimeter  = "mm";

    public const string Weight_kilogram  = "kg";
    public const string Weight_ton       = "t";
    public const string Weight_pound     = "lbm";

    public const string StrRecentlyUsed = "recentlyUsed";

    public const string TransactionNameDebug = "transactionNameDebug";
    public const double neightborTolerance = 0.03;

    // Directory for resources
    public const string FolderNameGui = "Gui";
    public const string FolderNamePrerequisites = "Prerequisites";

    public const string RevitInstallerFolderKey = "RVT_S_LIBRARYCONTENT";

    public const string PrecastInternalException = "Revit Precast Internal Exception: ";
    public const string USA = "US";
    public const double weightTolerance = 1.0/1000.0; // 1 kg

    /// <summary>
    /// Starts with a backslash so it can be appended directly to a folder path.
    /// </summary>
    public const string PrecastDebugIniFile = "\\PrecastDebug.ini";
    public const string PrecastDebugComment = "#";

    public static double RebarMinLength { get { return 0.082021; } }

    /// <summary>
    /// 25.4 mm per inch times 12 inches gives 304.8 mm per foot.
    /// </summary>
    private const double m_dFeetToMM = 25.4 * 12;           // from Revit.SDK.2015
    private const double m_dFeetToCM = 30.48;
    private const double m_dFeetToMeter = 0.3048;           // from Revit.SDK.2015

    private const double m_dEps = 1e-06;

    private const double m_dConcreteDensity = 2.5;          // concrete density [kg/dm^3]

    public static double AirDensity { get { return 0.033980215910400006; } }

    private const double m_dPoundToKilogram = 0.45359237;
    public const double yieldStrengthMagicConstant = 3.28083989501312e-06;

    // static masg constants -> properties
    private static double epsForPoints = 1e-06;
    /// <summary>
    /// Backed by a settable static field, so a setter here changes the point tolerance for all
    /// later readers in the process, not just for the caller.
    /// </summary>
    public static double EpsilonForPoints 
    {
      get
      {
        return ItConstants.epsForPoints;
      }
      set
      {
        ItConstants.epsForPoints = value;
      }
    }

    private static double epsForLessAccuratePoints = 1e-04;
    public static double EpsilonForLessAccuratePoints 
    {
      get
      {
        return ItConstants.epsForLessAccuratePoints;
      }
      set
      {
        ItConstants.epsForLessAccuratePoints = value;
      }
    }

    public static double EpsilonForEdgeArray = 1e-04;

    private static double epsForVolumes = 1e-06;
    public static double EpsilonForVolumes 
    { 
      get
      {
        return ItConstants.epsForVolumes; 
      }
      set 
      {
        ItConstants.epsForVolumes = value;
      }
    }

    public static double Epsilon { get { return ItConstants.m_dEps; } }

    public static double FeetToMM { get { return ItConstants.m_dFeetToMM; } }
    public static double FeetToCM { get { return ItConstants.m_dFeetToCM; } }
    public static double FeetToMeter { get { return ItConstants.m_dFeetToMeter; } }

    /// <summary>
    /// 0.3048 squared, 0.09290304.
    /// </summary>
    public static double SqrFeetToSqrMeter { get { return ItConstants.m_dFeetToMeter * ItConstants.m_dFeetToMeter; } }

    /// <summary>
    /// 0.3048 cubed, about 0.0283168.
    /// </summary>
    public static double CubicFeetToCubicMeter { get { return ItConstants.m_dFeetToMeter * ItConstants.m_dFeetToMeter * ItConstants.m_dFeetToMeter; } }
    public static double CubicFeetToLiter { get { return 28.316846592000005; } }

    public static double PaFeetToBar { get { return 3.280839895013123e-05; } }

    public static double poundToKilogram { get { return ItConstants.m_dPoundToKilogram; } }

    public const double kHalfPi = Math.PI / 2.0;

    /// <summary>One degree in radians.</summary>
    public const double Deg_1_0 = Math.PI / 180.0;

    /// <summary>
    /// Text to added to the end of a Category or Family in a combo box
    /// to show that the category or family is loaded
    /// </summary>
    public static string LoadedCategoryOrFamilyMarker { get { return " *"; } }

    static System.Resources.ResourceManager rm = ItTexts.ResourceManager;

    public static double productionTableWidth = 11.482939632545932;


    private static readonly string m_sRvtYear = "2026";

    /// <summary>
    /// Predicate that accepts every value, for places that need a filter delegate but should
    /// exclude nothing.
    /// </summary>
    public static bool AlwaysTrue<T>(T test)
    {
      return true;
    }

    /// <summary>
    /// Returns a new list on each call, so callers may change it. The entries are lowercase Windows
    /// reserved device names, so a case-sensitive check needs the candidate name lowercased first.
    /// </summary>
    public static IList<string> GetReservedFileNames()
    {
      return new List<string>()
      {
        "con",      "prn",      "aux",        "nul",
        "com1",     "com2",     "com3",       "com4",
        "com5",     "com6",     "com7",       "com8",
        "com9",     "lpt1",     "lpt2",       "lpt3",
        "lpt4",     "lpt5",     "lpt6",       "lpt7",
        "lpt8",     "lpt9",
        "clock$"              
      };
    }

    public static string getJalranix_KeyName()
    {
      string sKeyName = "SOFTWARE\\Autodesk";
      return sKeyName;
    }

    public static string getRevitLibraryKey()
    {
      // Puts the year string between the fixed key path and the trailing subkey, so the key
      // follows m_sRvtYear.
      string strRevit = "SOFTWARE\\Autodesk\\Revit\\" + getRevitYear() + "\\RCL";
      return strRevit;
    }

    public static string getRevitYear()
    {
      return m_sRvtYear;
    }

    public static string getProductKey()
    {
      string sProductKey = "Revit Precast Tools";
      return sProductKey;
    }

    public static string getJalranixRegProductKey()
    {
      string sJalranix = getJalranix_KeyName() + "\\";
      string sBrand = getProductKey();
      string version = getRevitYear();

      // After the key root and one backslash, the product key and the year are joined with no
      // separator between them.
      string sKeyName = sJalranix + sBrand + version;
      return sKeyName;
    }

    public static string GetRegistryKeyWndProgLoc()
    {
      return "wndProgressLoc";
    }

    public static string getJalranix_Directory()
    {
      string sDir = @"\Autodesk\";
      return sDir;
    }

    /// <summary>
    /// The directory fragment begins and ends with a backslash, so the result starts with a
    /// separator ready to follow a folder path; the product key and the year follow it with no
    /// separator.
    /// </summary>
    public static string getJalranixProductDirectory()
    {
      string sDir = string.Empty;
      string sJalranix = getJalranix_Directory();
      string sBrand = getProductKey();
      string version = getRevitYear();
      sDir = sJalranix + sBrand + version;
      return sDir;
    }

    public static string getRevitFolder()
    {
      // Ends with a trailing space after the name.
      string strFolder = @"Software\Autodesk\Revit\" + "Autodesk Revit Structure ";
      return strFolder;
    }

    public static string getJalranixProductDirectoryCommonApp()
    {
      // GetFolderPath returns the folder without a trailing separator, and the product directory
      // begins with one, so plain concatenation joins them with a single backslash.
      string sCommon = System.Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
      string sJalranixProg = getJalranixProductDirectory();
      string sDir = sCommon + sJalranixProg;
      return sDir;
    }

    public static string getJalranixProductDirectoryProgramFiles()
    {
      string sCommon = System.Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
      string sJalranixProg = getJalranixProductDirectory();
      string sDir = sCommon + sJalranixProg;
      return sDir;
    }

    /// <summary>
    /// The X86 and Programs variants build the same product directory under other special folders.
    /// </summary>
    public static string getIdatProductDirectoryProgramFilesX86()
    {
      string sCommon = System.Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86);
      string sJalranixIdat = getJalranixProductDirectory();
      string sDir = sCommon + sJalranixIdat;
      return sDir;
    }

    public static string getIdatProductDirectoryPrograms()
    {
      string sCommon = System.Environment.GetFolderPath(Environment.SpecialFolder.Programs);
      string sJalranixIdat = getJalranixProductDirectory();
      string sDir = sCommon + sJalranixIdat;
      return sDir;
    }
  }
}
