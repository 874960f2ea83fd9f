/*
 * Holds every setting for one extraction job and carries it between processes as a command line.
 * The public instance fields and writable public properties together form the option set.
 * ToString("C") prints each non-null member as -name="value", ParseCommandLineArguments turns such
 * arguments back into a map from name to text, and BuildFrom starts from the default constructor's
 * values and assigns each matching name through the typed SetValue overloads. ToString("N") prints
 * the same members as sorted name = value lines and leaves out those marked Sensitive. All of this
 * works by reflection, so a new public field or settable property becomes an option with no other
 * change, and BuildFrom can fill it only if its type is string, int, bool or an enum.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Reflection;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json;
using log4net;

namespace Autodesk.ExtractorUtility
{
    public class ConvertionOptions
    {
        /// <summary>
        /// These are static, so the reflection loops never treat them as options, because those
        /// loops ask only for instance members.
        /// </summary>
        public static readonly int DEFAULT_SVF_GEOMETRYPACK_SIZE = 65535;
        public static readonly bool DEFAULT_EXPORTINSTANCEOF = false;
        public static readonly string DEFAULT_RASTERQUALITYTYPE2D = "Presentation";
        public static readonly string DEFAULT_LOG_PATH = @"C:\Log\rvt";
        /// <summary>
        /// The {0} slot takes one format argument; with 42 the name is
        /// Main_Process_to_Client_42_Pipe.
        /// </summary>
        public static readonly string IPC_PIPE_TEMPLATE = "Main_Process_to_Client_{0}_Pipe";

        /// <summary>
        /// Members not set here keep their type default. For example, svfGeometryPackSize stays 0
        /// and rasterImageType stays null, and null members are dropped from the command line.
        /// </summary>
        public ConvertionOptions()
        {
            dwfx = pdf = svf = postPropDb = true;
            aecModelData = false;
            isCloudModel = false;
            RevitExtractorProcessId = 0;
            // These are empty strings rather than null, so they are still printed, as
            // -bubbleid="", and that text parses back to an empty string.
            bubbleid = taskid = "";
            RCEPath = null;
            LogPath = DEFAULT_LOG_PATH;
            CredentialKey = null;
            CredentialSecret = null;
        }

        /// <summary>
        /// Copies member by member through reflection, so any public field or settable property
        /// added later is copied too. Reference values are shared, not cloned. The initializers of
        /// rvtLanguageWhenSaved and fileSavedVersion still run, but their values are then
        /// overwritten by the source's values.
        /// </summary>
        public ConvertionOptions(ConvertionOptions options)
        {
            Type type = typeof(ConvertionOptions);
            FieldInfo[] fieldInfos = type.GetFields(BindingFlags.Instance | BindingFlags.Public);
            foreach( FieldInfo fieldInfo in fieldInfos)
            {
                fieldInfo.SetValue(this, fieldInfo.GetValue(options));
            }

            PropertyInfo[] propertyInfos = type.GetProperties(BindingFlags.Instance | BindingFlags.Public);
            foreach (PropertyInfo propertyInfo in propertyInfos)
            {
                // Read-only properties such as propDb are skipped, because setting them would
                // throw.
                if (propertyInfo.CanWrite)
                {
                    propertyInfo.SetValue(this, propertyInfo.GetValue(options));
                }
            }
        }

        /// <summary>
        /// Fetched from log4net on each access, which returns the same logger for the type. It is
        /// static so the static BuildFrom can use it.
        /// </summary>
        private static ILog Log => LogManager.GetLogger(typeof(ConvertionOptions));

        #region oss info
        public string outdir;
        public string outdirRoot;
        public string indexJsonFile;
        public string bubbleid;
        public string taskid;
        #endregion

        #region flags
        public bool dwfx;
        public bool pdf;
        public bool isCloudModel;
        public bool svf;
        public bool postPropDb;
        public bool aecModelData;
        public int svfGeometryPackSize;
        public bool exportInstanceofAttribute;
        public string rasterImageType;

        /// <summary>
        /// True when at least one of dwfx, pdf or svf is on; postPropDb and aecModelData play no
        /// part. Because it has no setter, it is left out of copying, printing and parsing.
        /// </summary>
        public bool propDb
        {
            get { return dwfx || pdf || svf ; }
        }
        #endregion

        #region Rvt file properties
        /// <summary>
        /// Unlike most members these have initializers, so an object built by BuildFrom keeps these
        /// values unless the arguments name them.
        /// </summary>
        public string rvtLanguageWhenSaved = "English_USA";
        public int fileSavedVersion = -1;
        public string OriginalRvtPath { get; set; }
        public string RvtPath { get; set; }
        public string JournalPath { get; set; }
        #endregion

        public int ProcessNum { get; set; }

        public int RevitExtractorProcessId { get; set; }

        #region client info
        public int ClientType { get; set; }
        public string DocGUID { get; set; }
        public string RCEPath { get; set; }
        public string LogPath { get; set; }
        public EnvironmentCode CurrentEnv { get; set; }

        // 3L credential
        [Sensitive]
        public string CredentialKey { get; set; }
        [Sensitive]
        public string CredentialSecret { get; set; }
        #endregion

        public string TempRoot;

        public override string ToString()
        {
            return ToString("C");
        }

        /// <summary>
        /// Only C and N are accepted, compared case-sensitively; any other value, null included,
        /// throws.
        /// </summary>
        public string ToString(string format)
        {
            if (format == "C")
            {
                return ToCommandLineArgumentsString();
            }
            else if (format == "N")
            {
                return ToNameValuePairsString();
            }
            else
            {
                throw new ArgumentOutOfRangeException("format");
            }
        }

        /// <summary>
        /// Adds a second backslash to a string that ends in one, because under the usual Windows
        /// argument rules a backslash just before the closing quote would escape that quote.
        /// C:\out\ becomes C:\out\\, so the printed "C:\out\\" reads back as C:\out\. Other values
        /// pass through unchanged.
        /// </summary>
        private object EscapeValue(object value)
        {
            String stringValue = value as String;
            if (stringValue != null)
            {
                if (stringValue.EndsWith(@"\", StringComparison.Ordinal))
                {
                    value = value + @"\";
                }
            }
            return value;
        }

        /// <summary>
        /// Emits fields first, then writable properties, in reflection order. Null values are
        /// dropped so the receiving side keeps its defaults. Bools print as True or False and enums
        /// by name, and SetValue can parse both back.
        /// </summary>
        private string ToCommandLineArgumentsString()
        {
            List<string> options = new List<string>();

            Type type = typeof(ConvertionOptions);
            FieldInfo[] fieldInfos = type.GetFields(BindingFlags.Instance | BindingFlags.Public);
            foreach (FieldInfo fieldInfo in fieldInfos)
            {
                object value = fieldInfo.GetValue(this);
                if (value != null)
                {
                    // For example, outdir set to C:\o gives -outdir="C:\o".
                    options.Add($"-{fieldInfo.Name}=\"{EscapeValue(value)}\"");
                }
            }

            PropertyInfo[] propertyInfos = type.GetProperties(BindingFlags.Instance | BindingFlags.Public);
            foreach (PropertyInfo propertyInfo in propertyInfos)
            {
                if (propertyInfo.CanWrite)
                {
                    object value = propertyInfo.GetValue(this, null);
                    if (value != null)
                    {
                        options.Add($"-{propertyInfo.Name}=\"{EscapeValue(value)}\"");
                    }
                }
            }

            return String.Join(" ", options);
        }

        /// <summary>
        /// Builds a readable dump for logs. A null shows as (null) and an empty string as (empty),
        /// so the two can be told apart, and each line has the form name = value, sorted by name.
        /// </summary>
        private string ToNameValuePairsString()
        {
            Dictionary<string, string> options = new Dictionary<string, string>();

            Type type = typeof(ConvertionOptions);
            FieldInfo[] fieldInfos = type.GetFields(BindingFlags.Instance | BindingFlags.Public);
            foreach (FieldInfo fieldInfo in fieldInfos)
            {
                // Skip sensitive attributes, such as credential secrets.
                if (!Attribute.IsDefined(fieldInfo, typeof(SensitiveAttribute)))
                {
                    object value = fieldInfo.GetValue(this);
                    if(value != null && !value.ToString().Equals(string.Empty))
                    {
                        options[fieldInfo.Name] = value.ToString();
                    }
                    else if (value != null)
                    {
                        options[fieldInfo.Name] = "(empty)";
                    }
                    else
                    {
                        options[fieldInfo.Name] = "(null)";
                    }
                }
            }

            PropertyInfo[] propertyInfos = type.GetProperties(BindingFlags.Instance | BindingFlags.Public);
            foreach (PropertyInfo propertyInfo in propertyInfos)
            {
                if (Attribute.IsDefined(propertyInfo, typeof(SensitiveAttribute)) ||
                    !propertyInfo.CanWrite)
                {
                    continue;
                }
                
                object value = propertyInfo.GetValue(this, null);
                if((value != null) && !value.ToString().Equals(string.Empty))
                {
                    options[propertyInfo.Name] = value.ToString();
                }
                else if(value != null)
                {
                    options[propertyInfo.Name] = "(empty)";
                }
                else
                {
                    options[propertyInfo.Name] = "(null)";
                }
            }

            return string.Join("\n", options.OrderBy(kv => kv.Key).Select(kv => string.Format("{0} = {1}", kv.Key, kv.Value)));
        }

        // The command line arguments are specified using the syntax
        // ConsoleClient [options...] input output [options...]
        // Each argument is either the name of an option (starting with -), or the value of an option.
        // The input and output arguments are considered values.
        public static Dictionary<string, string> ParseCommandLineArguments(string[] args)
        {
            // Walks the arguments once, holding at most one option name that is still waiting for
            // its value. A bare argument fills the waiting name, and a new option name turns a
            // waiting one into a switch with the value "true". An inline name=value sets the value
            // at once. Keys are case-sensitive and the first value for a name wins. Example: -svf
            // -outdir C:\o -pdf=false gives svf=true, outdir=C:\o and pdf=false.
            Dictionary<string, string> options = new Dictionary<string, string>();
            // Splits on a leading "-", "--" or "/" and on the first "=" or ":", at most three
            // parts. "-outdir=x" gives ["", "outdir", "x"], "-svf" gives ["", "svf"], and
            // "-RvtPath=C:\x" gives ["", "RvtPath", "C:\x"].
            Regex optionStartRegex = new Regex(@"^-{1,2}|^/|=|:", RegexOptions.Compiled | RegexOptions.IgnoreCase, TimeSpan.FromMinutes(1));
            // Strips at most one quote character, single or double, from each end. The two quotes
            // need not match, so 'abc" also becomes abc.
            Regex valueRegex = new Regex(@"^['""]?(.*?)['""]?$", RegexOptions.Compiled | RegexOptions.IgnoreCase, TimeSpan.FromMinutes(1));
            String optionName = null;

            foreach (String argument in args)
            {
                // Only an argument that starts with an option prefix is split; any other argument
                // is a whole value.
                String[] pair = (argument.StartsWith("-", StringComparison.Ordinal) || argument.StartsWith("/", StringComparison.Ordinal))
                    ? optionStartRegex.Split(argument, 3)
                    : new String[] { argument };
                // A value that itself begins with - or /, such as a Unix-style path, is therefore
                // read as an option name.
                switch (pair.Length)
                {
                    case 1:
                        // value
                        if (optionName != null)
                        {
                            // An option given twice keeps its first value; the later value is
                            // consumed and discarded. A bare argument with no waiting name is
                            // dropped.
                            if (!options.ContainsKey(optionName))
                            {
                                pair[0] = valueRegex.Replace(pair[0], "$1");
                                options.Add(optionName, pair[0]);
                            }
                            optionName = null;
                        }
                        break;

                    case 2:
                        if (optionName != null && !options.ContainsKey(optionName))
                        {
                            // Switch.
                            options.Add(optionName, "true");
                        }
                        optionName = pair[1];
                        break;

                    case 3:
                        if (optionName != null && !options.ContainsKey(optionName))
                        {
                            // Switch.
                            options.Add(optionName, "true");
                        }
                        optionName = pair[1];
                        if (!options.ContainsKey(optionName))
                        {
                            pair[2] = valueRegex.Replace(pair[2], "$1");
                            options.Add(optionName, pair[2]);
                        }
                        optionName = null;
                        break;

                    default:
                        break;
                }
            }
            // A name still waiting at the end, such as a trailing -svf, becomes a switch.
            if (optionName != null && !options.ContainsKey(optionName))
            {
                // Switch.
                options.Add(optionName, "true");
            }

            return options;
        }

        // The command line arguments are specified using the syntax
        // ConsoleClient [options...] input output [options...]
        // Each argument is either the name of an option (starting with -), or the value of an option.
        // The input and output arguments are considered values.
        public static ConvertionOptions BuildFrom(string[] args)
        {
            // Returns null when nothing parsed to a name, for example with empty args or only bare
            // values. Names must match a member exactly, letter case included, and unknown names
            // are skipped without a log entry. A value that fails to convert is logged as a
            // warning and that member keeps its default, so one bad option does not stop the rest.
            IDictionary<string, string> commandLineArguments = ConvertionOptions.ParseCommandLineArguments(args);
            if (commandLineArguments == null || commandLineArguments.Count == 0)
            {
                return null;
            }

            Type type = typeof(ConvertionOptions);
            Dictionary<string, FieldInfo> fieldInfos = type.GetFields(BindingFlags.Instance | BindingFlags.Public).ToDictionary(fld => fld.Name);
            // propDb is left out here because it has no setter.
            Dictionary<string, PropertyInfo> propertyInfos = type.GetProperties(BindingFlags.Instance | BindingFlags.Public).Where(prp => prp.CanWrite).ToDictionary(prp => prp.Name);

            ConvertionOptions conversionOptions = new ConvertionOptions();

            foreach(KeyValuePair<string, string> pair in commandLineArguments)
            {
                try
                {
                    if (fieldInfos.ContainsKey(pair.Key))
                    {
                        SetValue(conversionOptions, fieldInfos[pair.Key], pair.Value);
                    }
                    if (propertyInfos.ContainsKey(pair.Key))
                    {
                        SetValue(conversionOptions, propertyInfos[pair.Key], pair.Value);
                    }
                }
                catch (Exception ex)
                {
                    Log.Warn($"Cannot set ConvertionOptions field or property value ({pair.Key} = {pair.Value})", ex);
                }
            }

            return conversionOptions;
        }

        /// <summary>
        /// Converts the text by the member's declared type. Int goes through Int32.Parse in the
        /// current culture. Bool goes through bool.Parse, which takes true or false in any letter
        /// case but not 1 or 0. Enums are parsed by name or number through Enum.Parse. Any other
        /// type throws NotSupportedException, which BuildFrom logs.
        /// </summary>
        private static void SetValue(ConvertionOptions options, PropertyInfo propertyInfo, string value)
        {
            if (options == null)
                throw new ArgumentNullException(nameof(options));

            if (propertyInfo == null)
                throw new ArgumentNullException(nameof(propertyInfo));

            if (!propertyInfo.CanWrite)
                throw new InvalidOperationException();

            Type type = propertyInfo.PropertyType;
            if (type == typeof(String))
            {
                propertyInfo.SetValue(options, value);
            }
            else if (type == typeof(Int32))
            {
                propertyInfo.SetValue(options, Int32.Parse(value));
            }
            else if (type == typeof(bool))
            {
                propertyInfo.SetValue(options, bool.Parse(value));
            }
            else if (type.IsEnum)
            {
                propertyInfo.SetValue(options, Enum.Parse(type, value));
            }
            else
            {
                throw new NotSupportedException(String.Format("Not supported property type {0} for ConvertionOptions", type.Name));
            }
        }

        /// <summary>
        /// Uses the same conversions as the property overload, but fields have no writability
        /// check.
        /// </summary>
        private static void SetValue(ConvertionOptions options, FieldInfo fieldInfo, string value)
        {
            if (options == null)
                throw new ArgumentNullException(nameof(options));

            if (fieldInfo == null)
                throw new ArgumentNullException(nameof(fieldInfo));

            Type type = fieldInfo.FieldType;
            if (type == typeof(String))
            {
                fieldInfo.SetValue(options, value);
            }
            else if (type == typeof(Int32))
            {
                fieldInfo.SetValue(options, Int32.Parse(value));
            }
            else if (type == typeof(bool))
            {
                fieldInfo.SetValue(options, bool.Parse(value));
            }
            else if (type.IsEnum)
            {
                fieldInfo.SetValue(options, Enum.Parse(type, value));
            }
            else
            {
                throw new NotSupportedException(String.Format("Not supported field type {0} for ConvertionOptions", type.Name));
            }
        }
    }
}
