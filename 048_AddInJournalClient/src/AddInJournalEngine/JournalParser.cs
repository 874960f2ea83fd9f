using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace AddInJournalEngine
{
    /// <summary>
    /// Reads and writes the add-in journal line format, <c>Signature(args).Signature(args).Method(args)</c>.
    /// Arguments are encoded so that dots, commas and parentheses inside them do not split the line.
    /// </summary>
    public static class JournalParser
    {
        private const string SpecialChars = "%.,()\"\r\n";

        /// <summary>Escapes the characters that separate segments and arguments as %XX.</summary>
        public static string Encode(string text)
        {
            if (string.IsNullOrEmpty(text))
                return text ?? string.Empty;
            var sb = new StringBuilder(text.Length);
            foreach (char c in text)
            {
                if (SpecialChars.IndexOf(c) >= 0)
                    sb.Append('%').Append(((int)c).ToString("X2"));
                else
                    sb.Append(c);
            }
            return sb.ToString();
        }

        public static string Decode(string text)
        {
            if (string.IsNullOrEmpty(text))
                return text ?? string.Empty;
            var sb = new StringBuilder(text.Length);
            for (int i = 0; i < text.Length; i++)
            {
                if (text[i] == '%' && i + 2 < text.Length)
                {
                    sb.Append((char)Convert.ToInt32(text.Substring(i + 1, 2), 16));
                    i += 2;
                }
                else
                    sb.Append(text[i]);
            }
            return sb.ToString();
        }

        /// <summary>Splits a line at the dots that are outside parentheses.</summary>
        public static IList<string> SplitWithDot(string line)
        {
            var parts = new List<string>();
            int depth = 0, start = 0;
            for (int i = 0; i < line.Length; i++)
            {
                if (line[i] == '(') depth++;
                else if (line[i] == ')') depth--;
                else if (line[i] == '.' && depth == 0)
                {
                    parts.Add(line.Substring(start, i - start));
                    start = i + 1;
                }
            }
            parts.Add(line.Substring(start));
            return parts;
        }

        /// <summary>Joins the segments from index first to index last (both included) with dots.</summary>
        public static string CombineWithDot(IList<string> segments, int first, int last)
        {
            return string.Join(".", segments.Skip(first).Take(last - first + 1));
        }

        /// <summary>The name before the parentheses of a segment: "Click" of "Click()".</summary>
        public static string GetMethodName(string segment)
        {
            int open = segment.IndexOf('(');
            return (open < 0 ? segment : segment.Substring(0, open)).Trim();
        }

        /// <summary>The comma separated arguments inside the parentheses, as written (still encoded).
        /// "Click()" gives one empty argument.</summary>
        public static IList<string> GetMethodParameters(string segment)
        {
            int open = segment.IndexOf('(');
            int close = segment.LastIndexOf(')');
            if (open < 0 || close < open)
                return new List<string> { string.Empty };
            return segment.Substring(open + 1, close - open - 1).Split(',').ToList();
        }

        /// <summary>Writes a call on the control at pathName as a journal line.</summary>
        public static string FormatCall(string pathName, string method, params object[] args)
        {
            return string.Format("{0}.{1}({2})", pathName, method, string.Join(",", (args ?? new object[0]).Select(a => Encode(Convert.ToString(a, System.Globalization.CultureInfo.InvariantCulture)))));
        }
    }
}
