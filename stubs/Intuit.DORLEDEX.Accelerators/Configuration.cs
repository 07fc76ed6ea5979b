// Stand-in for the host's configuration reader: values come from the program's appSettings.
using System.Configuration;

namespace Intuit.DORLEDEX.Accelerators.Configuration
{
    public interface IConfigurationReader
    {
        string GetConfiguration(string key);
    }

    public class AppSettingsConfigurationReader : IConfigurationReader
    {
        public string GetConfiguration(string key)
        {
            return ConfigurationManager.AppSettings[key];
        }
    }
}
