using System;
using System.Collections.Generic;
using System.IO;
using System.Security;
using Intuit.Dalvevik.Map.Base.Config;
using Intuit.Dalvevik.Wte.Kernel.Config;

namespace Tests.Returns
{
    /// <summary>
    /// Points the product's WntaConfiguration module at one XML file holding the given entries.
    /// </summary>
    internal sealed class WntaConfig : IDisposable
    {
        private readonly string myFile = Path.Combine(Path.GetTempPath(), "h012r-wnta-" + Guid.NewGuid() + ".xml");

        public WntaConfig(IDictionary<string, string> entries)
        {
            string xml = "<configuration>";
            foreach (var entry in entries)
                xml += "<entry key=\"" + SecurityElement.Escape(entry.Key) + "\">" + SecurityElement.Escape(entry.Value) + "</entry>";
            File.WriteAllText(myFile, xml + "</configuration>");
            BaseConfigurationManager.TestOnlyResetInstance();
            BaseConfigurationManager.MetaConfiguration =
                "<meta-config><module id=\"" + ConfigConst.WntaConfiguration + "\"><xml file=\"" + myFile + "\" /></module></meta-config>";
        }

        public void Dispose()
        {
            BaseConfigurationManager.TestOnlyResetInstance();
            File.Delete(myFile);
        }
    }
}
