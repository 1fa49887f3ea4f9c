// Stand-in for the script host's settings reader: an ini file of [SECTION] and key=value lines.
using System;
using System.Collections.Generic;
using System.IO;

namespace GTA
{
    public class ScriptSettings
    {
        readonly Dictionary<string, string> values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public static ScriptSettings Load(string path)
        {
            ScriptSettings settings = new ScriptSettings();
            if (!File.Exists(path)) return settings;
            string section = string.Empty;
            foreach (string raw in File.ReadAllLines(path))
            {
                string line = raw.Trim();
                int equals = line.IndexOf('=');
                if (line.StartsWith("[") && line.EndsWith("]")) section = line.Substring(1, line.Length - 2);
                else if (equals > 0) settings.values[section + "]" + line.Substring(0, equals).Trim()] = line.Substring(equals + 1).Trim();
            }
            return settings;
        }

        /// <summary>
        /// The value of the key, or the default where the key is missing or does not parse.
        /// </summary>
        public T GetValue<T>(string section, string name, T defaultvalue)
        {
            string value;
            if (!values.TryGetValue(section + "]" + name, out value)) return defaultvalue;
            try
            {
                if (typeof(T).IsEnum) return (T)Enum.Parse(typeof(T), value, true);
                return (T)Convert.ChangeType(value, typeof(T));
            }
            catch (Exception)
            {
                return defaultvalue;
            }
        }
    }
}
