using System;
using System.Collections.Generic;

namespace Intuit.Dalvevik.Map
{
    /// <summary>
    /// Reads the parameters that an interview script hands to a generic action. Keys are matched
    /// without regard to case; a missing key reads as the empty string.
    /// </summary>
    public class KeyValueParser
    {
        public KeyValueParser()
        {
        }

        /// <summary>
        /// Reads pairs written as "key=value;key=value", as the engine's interview exit codes hold them.
        /// </summary>
        public KeyValueParser(string keyValues)
        {
            KeyValuePairs = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (string pair in (keyValues ?? string.Empty).Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int equals = pair.IndexOf('=');
                if (equals > 0)
                {
                    KeyValuePairs[pair.Substring(0, equals).Trim()] = pair.Substring(equals + 1).Trim();
                }
            }
        }

        public Dictionary<string, string> KeyValuePairs { get; set; }

        public string Find(string key)
        {
            if (KeyValuePairs == null || key == null)
            {
                return string.Empty;
            }

            string value;
            if (KeyValuePairs.TryGetValue(key, out value))
            {
                return value ?? string.Empty;
            }

            foreach (var pair in KeyValuePairs)
            {
                if (string.Equals(pair.Key, key, StringComparison.OrdinalIgnoreCase))
                {
                    return pair.Value ?? string.Empty;
                }
            }

            return string.Empty;
        }
    }
}
