using System;
using System.IO;
using System.Security;
using System.Text;
using Intuit.Dalvevik.Map.Base.Config;
using Intuit.Dalvevik.Wte.Kernel.Config;

namespace Tests.Services
{
    /// <summary>
    /// Points the product configuration (WntaConfiguration, WntaPreferences) at XML files in a temporary
    /// folder; "{folder}" in a value stands for that folder.
    /// </summary>
    internal sealed class ServicesTestConfig : IDisposable
    {
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "services-" + Guid.NewGuid());

        // The configuration in place before (the start's, when another test started the program), put back
        // afterwards.
        private readonly string previousMetaConfiguration = BaseConfigurationManager.MetaConfiguration;

        public ServicesTestConfig(string[] configuration, string[] preferences, string[] urls = null, string[] product = null)
        {
            Directory.CreateDirectory(Folder);
            BaseConfigurationManager.TestOnlyResetInstance();
            BaseConfigurationManager.MetaConfiguration = "<meta-config>" +
                Module(ConfigConst.WntaConfiguration, configuration) + Module(ConfigConst.WntaPreferences, preferences) +
                Module(ConfigConst.ProductUrlConfiguration, urls ?? new string[0]) +
                Module(ConfigConst.ProductConfiguration, product ?? new string[0]) + "</meta-config>";
        }

        /// <summary>
        /// A URL configuration entry: an endpoint that takes the given method at the address.
        /// </summary>
        public static string Endpoint(string address, string method = "POST")
        {
            return "<Endpoint xmlns=\"http://Intuit.Dalvevik.Map.Net/Endpoint.xsd\"><Address>" + address + "</Address>" +
                   "<BasicHttpBinding><Method>" + method + "</Method></BasicHttpBinding></Endpoint>";
        }

        private string Module(string id, string[] entries)
        {
            var xml = new StringBuilder("<configuration>");
            for (int i = 0; i < entries.Length; i += 2)
            {
                xml.Append("<entry key=\"").Append(entries[i]).Append("\">").Append(SecurityElement.Escape(entries[i + 1].Replace("{folder}", Folder))).Append("</entry>");
            }
            string file = Path.Combine(Folder, id + ".xml");
            File.WriteAllText(file, xml.Append("</configuration>").ToString());
            return "<module id=\"" + id + "\"><xml file=\"" + file + "\" /></module>";
        }

        public void Dispose()
        {
            BaseConfigurationManager.TestOnlyResetInstance();
            if (previousMetaConfiguration != null)
            {
                BaseConfigurationManager.MetaConfiguration = previousMetaConfiguration;
            }
            try
            {
                Directory.Delete(Folder, true);
            }
            catch (IOException)
            {
                // a background save of the service may still be writing there
            }
        }
    }
}
