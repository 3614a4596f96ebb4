/*
 * Reads and writes key=value text under [name] section headers. IniFile itself is the unnamed
 * file-level section and keeps the named sections in file order. Values are stored as strings and
 * converted on access, with integers in invariant culture.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace ScourgeBringer
{
    /// <summary>
    /// Key and value pairs of one section of an ini file
    /// </summary>
    internal class IniSection
    {
        readonly Dictionary<string, string> _values = new Dictionary<string, string>();

        public string Name { get; }

        public IniSection(string name)
        {
            Name = name;
        }

        internal IEnumerable<KeyValuePair<string, string>> Values => _values;

        public void SetStringValue(string key, string value) => _values[key] = value;

        public void SetIntValue(string key, int value) => _values[key] = value.ToString(CultureInfo.InvariantCulture);

        public void SetBoolValue(string key, bool value) => _values[key] = value ? "true" : "false";

        /// <summary>
        /// A missing key returns the default. The typed getters pass null for a missing key, which
        /// fails parsing, so a missing or unparsable value such as volume=abc also yields the
        /// default.
        /// </summary>
        public string GetStringValue(string key, string defaultValue) => _values.TryGetValue(key, out var value) ? value : defaultValue;

        public int GetIntValue(string key, int defaultValue) =>
            int.TryParse(GetStringValue(key, null), NumberStyles.Integer, CultureInfo.InvariantCulture, out var value) ? value : defaultValue;

        /// <summary>
        /// bool.TryParse ignores case, so True and TRUE both read as true.
        /// </summary>
        public bool GetBoolValue(string key, bool defaultValue) => bool.TryParse(GetStringValue(key, null), out var value) ? value : defaultValue;
    }

    /// <summary>
    /// Ini file: values before the first [section] are at file level, then one section per [name]
    /// </summary>
    internal sealed class IniFile : IniSection
    {
        public List<IniSection> Sections { get; } = new List<IniSection>();

        public IniFile() : base(null) { }

        /// <summary>
        /// Returns the first section with that name, or null when there is none.
        /// </summary>
        public IniSection GetSection(string name) => Sections.Find(section => section.Name == name);

        public void Save(TextWriter writer)
        {
            // File-level values are written first because Load assigns lines to the file itself
            // until the first header.
            foreach (var value in Values)
                writer.WriteLine(value.Key + "=" + value.Value);
            foreach (var section in Sections)
            {
                writer.WriteLine("[" + section.Name + "]");
                foreach (var value in section.Values)
                    writer.WriteLine(value.Key + "=" + value.Value);
            }
        }

        public void Load(TextReader reader)
        {
            IniSection current = this;
            string line;
            while ((line = reader.ReadLine()) != null)
            {
                line = line.Trim();
                int equal = line.IndexOf('=');
                // Headers are checked before key lines. A repeated header adds another section, a
                // repeated key keeps its last value, and lines without '=' after their first
                // character are ignored. Load adds to any existing contents.
                if (line.StartsWith("[") && line.EndsWith("]"))
                    Sections.Add(current = new IniSection(line.Substring(1, line.Length - 2)));
                else if (equal > 0)
                    current.SetStringValue(line.Substring(0, equal).Trim(), line.Substring(equal + 1).Trim());
            }
        }
    }
}
