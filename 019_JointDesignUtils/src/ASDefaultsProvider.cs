using System.Collections.Generic;

namespace JointDesignUtils
{
    /// <summary>
    /// The steel defaults: values by default-table id and name (e.g. 300 "Thickness" for plates,
    /// 203 "FitDistFlangeSide"). A value that was never set reads as 0 or "".
    /// </summary>
    public class ASDefaultsProvider
    {
        private static ASDefaultsProvider m_instance;
        private readonly Dictionary<string, object> m_values = new Dictionary<string, object>();

        public static ASDefaultsProvider Instance => m_instance ?? (m_instance = new ASDefaultsProvider());

        private static string Key(int id, string name) => id + "|" + name;

        public void SetDefault(int id, string name, object value) => m_values[Key(id, name)] = value;

        public double GetDefaultDouble(int id, string name) => m_values.TryGetValue(Key(id, name), out object v) ? System.Convert.ToDouble(v) : 0.0;

        public int GetDefaultInt(int id, string name) => m_values.TryGetValue(Key(id, name), out object v) ? System.Convert.ToInt32(v) : 0;

        public string GetDefaultString(int id, string name) => m_values.TryGetValue(Key(id, name), out object v) ? v?.ToString() ?? "" : "";
    }
}
