using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace Autodesk.Precast.UI.General
{
    /// <summary>
    /// Values the dialogs remember between runs (last page, last folder, last choices), one
    /// dictionary per dialog, kept in a file in the user's application data.
    /// </summary>
    public class ItRecentlyUsed
    {
        private static ItRecentlyUsed instance;

        private readonly Dictionary<string, Dictionary<string, string>> data;

        /// <summary>File that holds the data; a setting may point it elsewhere.</summary>
        public static string FilePath =>
            Environment.GetEnvironmentVariable("PRECAST_RECENTLY_USED_FILE")
            ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Precast", "RecentlyUsed.json");

        private ItRecentlyUsed(Dictionary<string, Dictionary<string, string>> data)
        {
            this.data = data;
        }

        /// <summary>The data of this session, read from the file the first time.</summary>
        public static ItRecentlyUsed getRecentlyUsedData()
        {
            if (instance == null)
            {
                Dictionary<string, Dictionary<string, string>> read = null;
                if (File.Exists(FilePath))
                {
                    try { read = JsonConvert.DeserializeObject<Dictionary<string, Dictionary<string, string>>>(File.ReadAllText(FilePath)); }
                    catch (JsonException) { read = null; }
                }
                instance = new ItRecentlyUsed(read ?? new Dictionary<string, Dictionary<string, string>>());
            }
            return instance;
        }

        /// <summary>The dictionary of one dialog; changes to it are kept by saveRecentlyUsedData.</summary>
        public Dictionary<string, string> getLiveDict(string key)
        {
            if (!data.TryGetValue(key, out var dict))
            {
                dict = new Dictionary<string, string>();
                data[key] = dict;
            }
            return dict;
        }

        /// <summary>Writes the data to the file; with bKeep false the session's data is read again next time.</summary>
        public void saveRecentlyUsedData(bool bKeep)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(data, Formatting.Indented));
            if (!bKeep)
                instance = null;
        }
    }
}
