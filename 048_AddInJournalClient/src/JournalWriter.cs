using System;
using System.Collections.Generic;

namespace AddInJournalClient
{
    /// <summary>
    /// Writes the add-in journal: recorded actions as lines that Playback reads back, and comments,
    /// errors and notes as comment lines (starting with an apostrophe), which playback skips.
    /// Lines go to the journal the engine was given (<see cref="Journal"/>) and to the optional sink.
    /// </summary>
    public static class JournalWriter
    {
        private static readonly object s_lock = new object();

        /// <summary>The journal of this session, oldest line first.</summary>
        public static IList<string> Journal { get; set; } = new List<string>();

        /// <summary>Where the host also wants each line, e.g. its own journal file.</summary>
        public static Action<string> Sink { get; set; }

        public static void WriteJournal(string line) => Write(line);

        public static void WriteComment(string comment) => Write("' " + comment);

        public static void WriteFYI(string message) => Write("' FYI: " + message);

        public static void WriteFatalError(string format, params object[] args)
        {
            Write("' Fatal error: " + (args == null || args.Length == 0 ? format : string.Format(format, args)));
        }

        private static void Write(string line)
        {
            lock (s_lock)
            {
                Journal?.Add(line);
            }
            Sink?.Invoke(line);
        }
    }
}
