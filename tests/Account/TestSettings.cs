using System;
using System.Collections.Generic;
using System.IO;
using Intuit.Dalvevik.Map.Base.Config;
using Intuit.Dalvevik.Wte.Kernel.Config;

namespace Tests.Account
{
    /// <summary>
    /// Settings modules from INI or XML text for one test; on Dispose the settings the test found are back.
    /// </summary>
    internal sealed class TestSettings : IDisposable
    {
        private readonly string mSaved = BaseConfigurationManager.MetaConfiguration;
        private readonly List<string> mFiles = new List<string>();

        public TestSettings(params string[] moduleAndIni)
        {
            string meta = "<meta-config>";
            for (int i = 0; i + 1 < moduleAndIni.Length; i += 2)
            {
                // XML text (a <configuration> of entries) is read by the XML provider, as the start's modules are; other text is INI.
                bool xml = moduleAndIni[i + 1].StartsWith("<");
                string file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + (xml ? ".xml" : ".ini"));
                File.WriteAllText(file, moduleAndIni[i + 1]);
                mFiles.Add(file);
                meta += "<module id=\"" + moduleAndIni[i] + "\">" + (xml ? "<xml file=\"" + file + "\"/>" : "<custom providerClass=\"" + typeof(LegacyConfigurationProvider).FullName +
                    "\"><property name=\"file\" value=\"" + file + "\"/></custom>") + "</module>";
            }
            BaseConfigurationManager.TestOnlyResetInstance();
            BaseConfigurationManager.MetaConfiguration = meta + "</meta-config>";
        }

        public void Dispose()
        {
            BaseConfigurationManager.TestOnlyResetInstance();
            if (mSaved != null)
                BaseConfigurationManager.MetaConfiguration = mSaved;
            foreach (string file in mFiles)
                File.Delete(file);
        }
    }
}
