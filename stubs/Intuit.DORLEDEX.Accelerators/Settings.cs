// Stand-in for the host's user settings store: values by module and key, kept in memory for the session.
using System.Collections.Generic;

namespace Intuit.DORLEDEX.Accelerators.Settings
{
    public interface ISettingsProvider
    {
        string GetValueOrDefault(string module, string key, string defaultValue);
        void SetValue(string module, string key, string value);
    }

    public class MemorySettingsProvider : ISettingsProvider
    {
        private readonly Dictionary<string, string> values = new Dictionary<string, string>();

        public string GetValueOrDefault(string module, string key, string defaultValue)
        {
            string value;
            lock (values) return values.TryGetValue(module + "\\" + key, out value) ? value : defaultValue;
        }

        public void SetValue(string module, string key, string value)
        {
            lock (values) values[module + "\\" + key] = value;
        }
    }
}
