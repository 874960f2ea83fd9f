/*
 * Works out a command id for the core class by reading the [ExternalCommands] section of an ini
 * file. GetCommandEntries groups ECName, ECClassName, ECAssembly and ECDescription lines by the
 * number in their key, keeps entries that have a class name, sorts them by that number and trims
 * the list to the ECCount value. CoreCommandId then walks the sorted list, counting entries whose
 * assembly file is missing, and turns the position of the entry naming the core class and the core
 * DLL into an id counted up from 35011.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Reflection;
using System.Text.RegularExpressions;

namespace Revit.PrintHarness.PHUtility
{
    /// <summary>
    /// 读取与解析RevitCommands.ini文件，以获得与Revit主程序相关的信息。
    /// 
    /// Make Revit.init file configurable is a paranoid design.
    /// 
    /// It's a class, because we don't want architect to waste too many time on it.
    /// </summary>
    public sealed class PHRevitIni
    {
        /// <summary>
        /// 这是一个外部命令条目。
        /// </summary>
        private class CommandEntry : IComparable
        {
            //来自ini文件的各个域。
            private string m_name;
            /// <summary>
            /// Each field keeps only the first value found in the file, because GetCommandEntries
            /// sets it only while it is still null.
            /// </summary>
            private string m_className;
            private string m_assembly;
            private string m_description;

            /// <summary>
            /// The number taken from keys such as ECName3; sorting uses it alone.
            /// </summary>
            private int m_commandOrder;

            public CommandEntry(int commandOrder)
            {
                m_commandOrder = commandOrder;
            }

            #region IComparable接口方法
            /// <summary>
            /// Orders by command number only, e.g. entries 2 and 10 sort as 2 before 10.
            /// </summary>
            public int CompareTo(object another)
            {
                CommandEntry anotherObject = another as CommandEntry;
                if (this.m_commandOrder > anotherObject.m_commandOrder)
                {
                    return 1;
                }
                else if (this.m_commandOrder < anotherObject.m_commandOrder)
                {
                    return -1;
                }
                return 0;
            }
            #endregion

            #region 属性
            public string Name
            {
                get { return m_name; }
                set { m_name = value; }
            }

            public string ClassName
            {
                get { return m_className; }
                set { m_className = value; }
            }

            public string Assembly
            {
                get { return m_assembly; }
                // Trimmed so the path can compare equal to the target path built in CoreCommandId
                // even if the ini value had stray spaces inside quotes.
                set { m_assembly = value.Trim(); }
            }

            public string Description
            {
                get { return m_description; }
                set { m_description = value; }
            }
            #endregion
        }

        /// <summary>
        /// Private so the class is used only through its static methods.
        /// </summary>
        private PHRevitIni()
        {

        }

        /// <summary>
        /// 返回本程序对应的Command id 出错时返回 -1.
        /// 方法： 
        /// 1. 读取version.ini文件，按照既有算法。
        /// 2. 根据clasname,assembly找到命令的真正偏移量。
        /// 
        /// </summary>
        /// <param name="iniFile"></param>
        /// <returns></returns>
        public static int CoreCommandId(string iniFile)
        {
            List<CommandEntry> commandEntries = GetCommandEntries(iniFile);

            // The core DLL is expected in the folder of the process's entry executable, not of
            // this assembly.
            FileInfo fileInfo = new FileInfo(Assembly.GetEntryAssembly().Location);
            string path = fileInfo.DirectoryName;
            string targetAssembly = path + @"\" + PHAppInfo.CoreDllFileName;
            if (!System.IO.File.Exists(targetAssembly))
            {
                throw new FileNotFoundException(targetAssembly);
            }

            // Ids are counted from this value by position in the sorted entry list.
            int offset = 35011; //CloseClick按钮命令ID。后续命令ID依次递加。
            int total = commandEntries.Count;
            int invalidEntryCount = 0;
            for (int i = 0; i < total; i++)
            {
                // Entries whose assembly file is missing are counted and subtracted for every
                // later position, including the match itself.
                if (!File.Exists(commandEntries[i].Assembly))
                {
                    invalidEntryCount++;
                }
                // Both comparisons are exact and case-sensitive, so a path written with different
                // case or slashes in the ini file does not match.
                if (PHAppInfo.CoreClassName == commandEntries[i].ClassName
                    && targetAssembly == commandEntries[i].Assembly
                    )
                {
                    // e.g. sorted entries [missing DLL, other command, core] give 35011 + 2 - 1 =
                    // 35012.
                    return offset + i - invalidEntryCount;
                }
            }

            // Also reached when the section is empty or ECCount trims the core entry away.
            throw new Exception("Core Command not found");
        }

        /// <summary>
        /// 根据指定的Revit.ini格式，读取与解析出所有生效的命令。
        /// </summary>
        /// <param name="iniFile"></param>
        /// <returns></returns>
        private static List<CommandEntry> GetCommandEntries(string iniFile)
        {
            if (!File.Exists(iniFile))
            {
                throw new FileNotFoundException(iniFile);
            }
            // Keyed by command number so lines for the same number, in any order, fill one entry.
            Dictionary<int, CommandEntry> commandEntries = new Dictionary<int, CommandEntry>();
            List<CommandEntry> retList = new List<CommandEntry>();

            // Compared with each trimmed, lower-cased line, so the header's case does not matter.
            string sectionHeader = "[ExternalCommands]".ToLower();
            Regex regexECCount = new Regex(@"^ECCount\s*=\s*\d+$", RegexOptions.IgnoreCase);
            Regex regexClassName = new Regex(@"^ECClassName\d+\s*=", RegexOptions.IgnoreCase);
            Regex regexName = new Regex(@"^ECName\d+\s*=", RegexOptions.IgnoreCase);
            Regex regexAssembly = new Regex(@"^ECAssembly\d+\s*=", RegexOptions.IgnoreCase);
            Regex regexDescription = new Regex(@"^ECDescription\d+\s*=", RegexOptions.IgnoreCase);

            // -1 means no ECCount line has been seen; only the first ECCount line counts.
            int totalItems = -1;
            try
            {
                using (StreamReader sr = new StreamReader(iniFile))
                {
                    //先找到段落开始的标志。
                    while (!sr.EndOfStream)
                    {
                        string oneLine = sr.ReadLine().Trim();
                        if (sectionHeader == oneLine.ToLower())
                        {
                            break;
                        }
                    }
                    //没有找到有计数标记，就不再解析下面的出来了。
                    if (sr.EndOfStream)
                    {
                        // Reached when no header was found, and also when the header is the last
                        // line of the file.
                        return retList;
                    }

                    //读入命令项条目。
                    int commandOrder = 0;
                    while (!sr.EndOfStream)
                    {
                        try
                        {
                            string str = sr.ReadLine().Trim();
                            if (string.Empty == str)
                            {
                                continue;
                            }

                            //下一个段落的标识。
                            if (str.StartsWith("["))
                            {
                                // Only lines inside the section are read; the next section header
                                // ends parsing.
                                break;
                            }

                            //命令计数。
                            if (-1 == totalItems && regexECCount.Match(str).Success)
                            {
                                // e.g. "ECCount = 5" gives the substring " 5", which Int32.Parse
                                // accepts as 5.
                                totalItems = Int32.Parse(str.Substring(str.IndexOf('=') + 1));
                                continue;
                            }

                            //提取中间的记数级别，只有记数级别一样的，才属于同一个命令的定义。
                            int indexOfNumber = str.IndexOfAny("1234567890".ToCharArray());
                            int indexOfEqualSigh = str.IndexOf('=');
                            // Takes the text from the first digit up to '=', e.g. "ECClassName3 =
                            // A.B" gives "3 ", which TryParse reads as 3.
                            string order = str.Substring(indexOfNumber, indexOfEqualSigh - indexOfNumber);
                            Int32.TryParse(order, out commandOrder);
                            // TryParse leaves 0 on failure, so an unparsable number and a literal
                            // 0 both skip the line; a line with no digit, or whose first digit
                            // comes after '=', makes Substring throw and is dropped by the catch
                            // below.
                            if (0 == commandOrder)
                            {
                                continue;
                            }

                            //提取域的名称，并且去除两端可能存在的单引号或者双引号
                            //其中，描述可能存在两端的双引号。
                            string contents = str.Substring(str.IndexOf('=')).Trim("= \t".ToCharArray());
                            if (contents.StartsWith("\"") && contents.EndsWith("\""))
                            {
                                contents = contents.Trim(new char[] { '"' });
                            }
                            if (contents.StartsWith("'") && contents.EndsWith("'"))
                            {
                                contents = contents.Trim(new char[] { '\'' });
                            }
                            // An entry is created for any numbered line, even one matching no
                            // field pattern; such entries are dropped later for lacking a class
                            // name.
                            if (!commandEntries.ContainsKey(commandOrder))
                            {
                                commandEntries[commandOrder] = new CommandEntry(commandOrder);
                            }
                            //将值设置到对应的字段名下面。
                            CommandEntry commandEntry = commandEntries[commandOrder];
                            // Only the first value per field is kept, e.g. a second ECClassName3
                            // line is ignored.
                            if (null == commandEntry.ClassName && regexClassName.Match(str).Success)
                            {
                                commandEntry.ClassName = contents;
                            }
                            else if (null == commandEntry.Name && regexName.Match(str).Success)
                            {
                                commandEntry.Name = contents;
                            }
                            else if (null == commandEntry.Assembly && regexAssembly.Match(str).Success)
                            {
                                commandEntry.Assembly = contents;
                            }
                            else if (null == commandEntry.Description && regexDescription.Match(str).Success)
                            {
                                commandEntry.Description = contents;
                            }
                        }
                        catch (Exception)
                        {

                        }
                    }
                }

                // Dictionary order does not matter here; Sort below orders the kept entries by
                // command number.
                foreach (CommandEntry commandEntry in commandEntries.Values)
                {
                    if (!String.IsNullOrEmpty(commandEntry.ClassName))
                    {
                        retList.Add(commandEntry);
                    }
                }
                retList.Sort();

                // Without an ECCount line the limit becomes 0 and every entry is removed.
                if (-1 == totalItems)
                {
                    totalItems = 0;
                }
                int totalLength = retList.Count;
                // e.g. ECCount=2 with entries numbered 1, 2 and 5 keeps 1 and 2.
                if (totalLength > totalItems)
                {
                    retList.RemoveRange(totalItems, totalLength - totalItems);
                }
            }
            catch (Exception)
            {
            }

            // A failure while reading the file is swallowed by the outer catch, and the list built
            // so far is returned instead of an exception.
            return retList;
        }
    }
}
