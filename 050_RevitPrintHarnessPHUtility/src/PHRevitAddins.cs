using System;
using System.IO;
using System.Text.RegularExpressions;


namespace Revit.PrintHarness.PHUtility
{
    /// <summary>
    /// This is a class to calcuate our command Id in Revit by the following two
    /// steps.
    /// 1. Read all contents from journal file since it is so big file.
    /// 2. Using stream reader read a line at one time to find the id of our
    ///    command and quit immidately.
    /// </summary>
    public sealed class PHRevitAddins
    {
        /// <summary>
        /// Matches the journal line recording the Batch Print push button; \d{4} means only
        /// four-digit ids are found.
        /// </summary>
        private const string JrnCommandString = @"0:< Added new API pushbutton \d{4} name  text Batch Print class Revit.PrintHarness.PrintHarnessAPI";

        /// <summary>
        /// Calculate Batch Print command ID in current Revit.
        /// </summary>
        /// <param name="journalFileName"></param>
        /// <returns></returns>
        public static int GetBatchPrintCommandIdFromJournalFile(string journalFileName)
        {
            if (!File.Exists(journalFileName))
            {
                throw new Exception("The journal file which is used to find Batch Print command id doesn't exist.");
            }

            // The journal is copied to a uniquely named temp file and read from the copy; the copy
            // is never deleted here.
            string newFile = Path.Combine(Path.GetTempPath(), System.Guid.NewGuid().ToString() + ".txt");
            File.Copy(journalFileName, newFile);
            Regex regex = new Regex(JrnCommandString);

            using (StreamReader jn = new StreamReader(newFile))
            {
                while (!jn.EndOfStream)
                {
                    string line = jn.ReadLine().Trim();
                    if (regex.Match(line).Success)
                    {
                        try
                        {
                            const string pushButton = "pushbutton ";
                            // The four digits after "pushbutton " are the id; a parse failure is
                            // ignored and scanning continues.
                            return Int32.Parse(line.Substring(line.IndexOf(pushButton) + pushButton.Length, 4));
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            }

            // Reached when no line yields an id.
            throw new Exception("Core Command not found");
        }

        /// <summary>
        /// Always returns -1.
        /// </summary>
        public static int GetBatchPrintCommandIdViaRevitRevitAddInUtility()
        {
            int commandId = -1;

            return commandId;
        }
    }
}
