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
