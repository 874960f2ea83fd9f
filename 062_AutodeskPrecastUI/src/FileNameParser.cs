using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace Jalranix.ZALRERIO
{
    /// <summary>
    /// Builds CAM file names from a rule: text outside double quotes is kept, each quoted token
    /// "Name[:maxLength[:minLength[:padChar[:r|l]]]]" is replaced by the value of that name, cut to
    /// maxLength and padded to minLength with padChar (on the left for r, the right for l).
    /// </summary>
    public static class FileNameParser
    {
        /// <summary>
        /// With bKeepUnknown a token without a value stays as its name (a preview), else it is
        /// left out.
        /// </summary>
        public static string Parse(string rule, IDictionary<string, string> values, bool bKeepUnknown)
        {
            var result = new StringBuilder();
            string[] pieces = (rule ?? string.Empty).Split('"');
            for (int i = 0; i < pieces.Length; i++)
            {
                // Even pieces lie outside quotes, odd pieces are tokens.
                if (i % 2 == 0)
                {
                    result.Append(pieces[i]);
                    continue;
                }
                string[] parts = pieces[i].Split(':');
                string name = parts[0];
                string value;
                if (!values.TryGetValue(name, out value) || value == null)
                    value = bKeepUnknown ? name : string.Empty;
                if (parts.Length > 1 && int.TryParse(parts[1], out int maxLength) && maxLength >= 0 && value.Length > maxLength)
                    value = value.Substring(0, maxLength);
                if (parts.Length > 2 && int.TryParse(parts[2], out int minLength) && value.Length < minLength)
                {
                    char pad = parts.Length > 3 && parts[3].Length > 0 ? parts[3][0] : ' ';
                    bool left = parts.Length <= 4 || !parts[4].Equals("l", StringComparison.OrdinalIgnoreCase);
                    value = left ? value.PadLeft(minLength, pad) : value.PadRight(minLength, pad);
                }
                result.Append(value);
            }
            return RemoveIllegalFileNameChars(result.ToString(), "_");
        }

        /// <summary>Replaces each character a file name may not hold.</summary>
        public static string RemoveIllegalFileNameChars(string fileName, string replacement)
        {
            var invalid = new HashSet<char>(Path.GetInvalidFileNameChars().Concat(new[] { '\\', '/', ':', '*', '?', '"', '<', '>', '|' }));
            var result = new StringBuilder();
            foreach (char c in fileName ?? string.Empty)
            {
                if (invalid.Contains(c))
                    result.Append(replacement);
                else
                    result.Append(c);
            }
            return result.ToString();
        }
    }
}
