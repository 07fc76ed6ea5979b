using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Xml;
using Microsoft.Win32;
using Intuit.Dalvevik.Map.Base.Config;

namespace Intuit.Dalvevik.Map.Config
{
    /// <summary>
    /// Defines an augmented configuration store backed by a Xml file.
    /// </summary>
    [Localizable(false)]
    class XmlConfiguration : IBaseConfiguration, IBaseImmutableConfiguration
    {
        #region Private Members

        #region Constants

        /// <summary>
        /// Keys recognised in the provider's properties dictionary.
        /// </summary>
        private const string optionalProperty = "optional";
        private const string fileProperty = "file";
        private const string nodeProperty = "node";
        private const string signedProperty = "signed";

        #endregion Constants

        #region Fields

        private bool mySignedProperty = false;
        private bool myOptionalProperty = false;
        private String myXmlFilePathProperty = string.Empty;
        private String myRootNodeProperty = string.Empty;

        /// <summary>
        /// Provides a way to save multiple strategy types to aid in processing
        /// an element's entity values.
        /// Example:
        /// key: IConfigurationProcessorStrategy.{counter#}
        /// <br/>
        /// value: The strategy's type name
        /// </summary>
        private List<IConfigurationProcessorStrategy> myLoadStrategies;

        /// <summary>
        /// Caches the most recently used Xml document loaded
        /// </summary>
        private XmlDocument myXmlDocument;

        #endregion Fields

        #region Testing Cache
        /// <summary>
        /// A one-entry cache, so that a ContainsKey check followed by a getter on the same key
        /// reads the document only once.
        /// </summary>
        private string containsTestKey;
        private string containsTestValue;
        #endregion
        #endregion Private members

        #region Constructor Members

        internal XmlConfiguration(Dictionary<string, object> properties)
        {
            if (properties.ContainsKey(XmlConfiguration.optionalProperty))
            {
                // The value must already be a bool. A string here throws InvalidCastException.
                myOptionalProperty = (bool)properties[XmlConfiguration.optionalProperty];
            }

            if (properties.ContainsKey(XmlConfiguration.fileProperty))
            {
                // Folder macros are expanded once, at construction, so later macro changes do not
                // move the file.
                myXmlFilePathProperty = NormalizeFileProperty(properties[XmlConfiguration.fileProperty] as string);
            }

            if (properties.ContainsKey(XmlConfiguration.nodeProperty))
            {
                myRootNodeProperty = (string)properties[XmlConfiguration.nodeProperty];
            }

            if (properties.ContainsKey(XmlConfiguration.signedProperty))
            {
                string strSigned = properties[signedProperty] as string;
                if (!string.IsNullOrEmpty(strSigned))
                {
                    // An unparsable value leaves signed as false.
                    bool.TryParse(strSigned, out mySignedProperty);
                }
            }

            // Keep a copy of all the strategies, as the caller's dictionary will not be available outside the constructor.
            AddProcessorStrategies(properties);
        }

        /// <summary>
        /// Constructor for copy method.
        /// </summary>
        /// <param name="xmlFile"></param>
        /// <param name="rootNode"></param>
        /// <param name="signed"></param>
        /// <param name="optional"></param>
        /// <param name="loadStrategies"></param>
        internal XmlConfiguration(
            string xmlFile, 
            string rootNode,
            bool signed,
            bool optional,
            List<IConfigurationProcessorStrategy> loadStrategies
            )
        {
            myXmlFilePathProperty = xmlFile;
            myRootNodeProperty = rootNode;
            mySignedProperty = signed;
            myOptionalProperty = optional;

            // Keep process strategies
            myLoadStrategies = loadStrategies;
        }


        #endregion Constructor

        #region Accessors

        public bool IsOptional
        {
            get { return this.myOptionalProperty; }
        }

        #endregion Accessors

        #region Private methods

        /// <summary>
        /// Verifies if a file path contains the folder macros, and replaces them with production or dev path.
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        private string NormalizeFileProperty(string path)
        {
            // This expands the configurations to use the values from PathFinder
            return PathFinder.GetCompleteExecutionPath(FolderMapperStrategy.ReplaceMacroFolder(path));
        }

        /// <summary>
        /// Keeps and saves a copy of all the process strategies so that they are available at the time when 
        /// <see cref="GetXmlConfigString"/> is called.
        /// </summary>
        /// <param name="properties"></param>
        private void AddProcessorStrategies(Dictionary<string, object> properties)
        {
            myLoadStrategies = new List<IConfigurationProcessorStrategy>();

            // This is so we can process the Properties and put the key Strategy values in the correct order.
            List<string> strategies = new List<string>();

            foreach (string key in properties.Keys)
            {
                // Any property key containing "IConfigurationProcessorStrategy" names a strategy,
                // and its value is a type name.
                if (key.Contains(typeof(IConfigurationProcessorStrategy).Name))
                {
                    strategies.Add(key);
                }
            }

            if (strategies.Count > 0)
            {
                // Sort the list into ascending order.
                strategies.Sort();

                // Since the strategy key matches the IConfigurationProcessorStrategy naming convention, load these now
                foreach (string key in strategies)
                {
                    // Get the processor type that we will need to load.
                    Type processorType = Type.GetType((string)properties[key]);

                    // Get the Processor instance from the reflected type.
                    if (((Type)null) != processorType)
                    {
                        IConfigurationProcessorStrategy processorInstance = Activator.CreateInstance(processorType) as IConfigurationProcessorStrategy;
                        // Put the new processor into the returned list.
                        if (processorInstance != null)
                            myLoadStrategies.Add(processorInstance);
                    }
                }
            }
        }

        private string RunLoadStrategies(string key, string value)
        {
            foreach (IConfigurationProcessorStrategy processorInstance in this.myLoadStrategies)
            {
                // A strategy returning a non-string turns the value into null for every later
                // strategy.
                value = processorInstance.LoadingEntry(key, value) as string;
            }
            return value;
        }

        private string RunStoreStrategies(string key, string value)
        {
            foreach (IConfigurationProcessorStrategy processorInstance in this.myLoadStrategies)
            {
                value = processorInstance.StoringEntry(key, value) as string;
            }
            return value;
        }

        private XmlDocument LoadXmlDocument()
        {
            // Check if file digital signature has been verified by policy enforcement module
            if (ModuleID != null && SignedFileCache.Cache.ContainsKey(ModuleID))
            {
                XmlDocument returnValue;
                if (SignedFileCache.Cache.TryGetValue(ModuleID, out returnValue))
                {
                    return returnValue;
                }
                // Guards the case where the entry is removed between the two lookups. Readers then
                // see an empty document.
                return new XmlDocument();
            }

            if (myXmlDocument != null)
            {
                return myXmlDocument;
            }

            // Load the Xml document from the known parameters
            myXmlDocument = new XmlDocument();

            // An optional file that is missing or malformed is replaced by an empty root element,
            // so reads return defaults and Store creates the file.
            if (myOptionalProperty == true)
            {
                try
                {
                    myXmlDocument.Load(myXmlFilePathProperty);
                    return myXmlDocument;
                }
                catch
                {
                    XmlElement rootNode = myXmlDocument.CreateElement(myRootNodeProperty);
                    myXmlDocument.AppendChild(rootNode);
                    return myXmlDocument;
                }
            }
            else
            {
                // Only IOException is caught for required files. Malformed XML still throws to the
                // caller.
                try
                {
                    myXmlDocument.Load(myXmlFilePathProperty);
                }
                catch (System.IO.IOException e)
                {
                    // Issue a warning, but continue without these customizations
                    Logger.Instance().Warn("Non-fatal: cannot read information from module = " + this.ModuleID);
                    Logger.Instance().Warn(e);
                }

                // After a failed read this document has no root, so later XPath lookups find
                // nothing and SetXmlConfigString would have no root to append to.
                return myXmlDocument;
            }
        }

        /// <summary>
        /// getUsingCache is true only for getters. A cache hit is consumed at once, so only the
        /// very next call can use it.
        /// </summary>
        private string GetXmlConfigString(string key, bool getUsingCache)
        {
            //Test to see if we are requesting a testkey that we did in the previous iteration
            if ((getUsingCache == true) && (this.containsTestKey == key))
            {
                //we had requested the value for this key and we have stored it in the containstestvalue
                this.containsTestKey = string.Empty; //reset this
                return this.containsTestValue;
            }

            string configValue = string.Empty;
            XmlDocument xmlDocument = LoadXmlDocument();

            // The key is inserted into the XPath without escaping. A key containing ' breaks the
            // expression.
            string entryXPath = string.Format("//{0}/entry[@key='{1}']", myRootNodeProperty, key);

            XmlNode entryNode = xmlDocument.SelectSingleNode(entryXPath);
            if (entryNode != null)
            {
                // Run through all the strategies, which can modify at any step. An entry of text
                // alone gives its text, as SetXmlConfigString wrote it; other content its XML.
                configValue = RunLoadStrategies(key, entryNode.ChildNodes.Count == 1 && entryNode.FirstChild is XmlText ? entryNode.InnerText : entryNode.InnerXml);
            }

            //Store the value of the key retrieved for possible cache usage in the next iteration
            this.containsTestKey = key;
            // SetXmlConfigString clears this cache, so a get after a set reads the new value.
            this.containsTestValue = configValue;

            return configValue;
        }

        private void SetXmlConfigString(string key, string value)
        {
            this.containsTestKey = string.Empty;

            XmlDocument xmlDocument = LoadXmlDocument();

            string entryXPath = string.Format("//{0}/entry[@key='{1}']", myRootNodeProperty, key);

            XmlNode entryNode = xmlDocument.SelectSingleNode(entryXPath);
            if (entryNode != null)
            {
                // Assigning InnerText escapes markup, so any conditional XML in the stored value
                // is written as text.
                entryNode.InnerText = this.RunStoreStrategies(key, value);
            }
            else
            {
                // Entry does not exist. Ncreate one
                string rootAppend = string.Format("//{0}", myRootNodeProperty);

                // This assumes the root node exists. Without one, rootNode is null and the append
                // throws.
                XmlNode rootNode = xmlDocument.SelectSingleNode(rootAppend);

                XmlElement newEntryNode = xmlDocument.CreateElement("entry");
                newEntryNode.SetAttribute("key", key);
                newEntryNode.InnerText = this.RunStoreStrategies(key, value);

                rootNode.AppendChild(newEntryNode);
            }
        }

        #endregion Private methods

        #region IBaseConfiguration Members

        /// <summary>
        /// Writes the in-memory document, including unsaved changes from the Set methods. The
        /// target folder is created first.
        /// </summary>
        public void Store()
        {
            // Load the Xml document from the known parameters
            XmlDocument doc = LoadXmlDocument();

            System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(myXmlFilePathProperty));
            doc.Save(myXmlFilePathProperty);
        }

        public IBaseConfiguration Copy
        {
            // The copy starts with no cached document and no ModuleID, so its first read loads the
            // file again.
            get { return new XmlConfiguration(myXmlFilePathProperty, myRootNodeProperty, mySignedProperty, myOptionalProperty, myLoadStrategies); }
        }

        public void SetBoolean(string key, bool configValue)
        {
            SetXmlConfigString(key, configValue ? "true" : "false");
        }

        public void SetDouble(string key, double configValue)
        {
            // Numbers are formatted with the current culture. A comma decimal separator
            // round-trips only under the same culture.
            SetXmlConfigString(key, configValue.ToString());
        }

        public void SetEntry(string key, object configValue)
        {
            SetXmlConfigString(key, configValue.ToString());
        }

        public void SetFloat(string key, float configValue)
        {
            SetXmlConfigString(key, configValue.ToString());
        }

        public void SetInteger(string key, int configValue)
        {
            SetXmlConfigString(key, configValue.ToString());
        }

        public void SetLong(string key, long configValue)
        {
            SetXmlConfigString(key, configValue.ToString());
        }

        public void SetShort(string key, short configValue)
        {
            SetXmlConfigString(key, configValue.ToString());
        }

        public void SetString(string key, string configValue)
        {
            SetXmlConfigString(key, configValue);
        }

        public IBaseImmutableConfiguration ToImmutable()
        {
            return this;
        }

        #endregion

        #region IImmutableConfiguration Members

        public string XmlFilePathProperty
        {
            get { return myXmlFilePathProperty; }
        }

        /// <summary>
        /// Uses an absolute path, so only entries directly under the document root are listed.
        /// Duplicate keys throw ArgumentException here.
        /// </summary>
        public Dictionary<string, object> ConfigurationEntries
        {
            get
            {
                Dictionary<string, object> entries = new Dictionary<string, object>();

                XmlDocument doc = LoadXmlDocument();

                // These values come from InnerText and skip the load strategies, unlike the
                // individual getters.
                string entryXPath = string.Format("/{0}/entry", myRootNodeProperty);
                XmlNodeList entryList = doc.SelectNodes(entryXPath);

                foreach (XmlElement element in entryList)
                {
                    string key = element.GetAttribute("key");
                    entries.Add(key, element.InnerText);
                }

                return entries;
            }
        }

        public bool ContainsKey(string key)
        {
            // An entry whose evaluated value is empty counts as absent. The value is cached for
            // the next getter on this key.
            return !string.IsNullOrEmpty(GetXmlConfigString(key, false));
        }

        public int Count
        {
            get
            {
                XmlDocument doc = LoadXmlDocument();

                string entryXPath = string.Format("/{0}/entry", myRootNodeProperty);
                XmlNodeList entryList = doc.SelectNodes(entryXPath);

                return entryList.Count;
            }
        }

        public bool GetBoolean(string key, bool defaultValue)
        {
            string configValue = GetXmlConfigString(key, true);
            if (string.IsNullOrEmpty(configValue))
            {
                return defaultValue;
            }
            bool parseResult;
            if (bool.TryParse(configValue, out parseResult))
            {
                return parseResult;
            }
            // Could not parse to boolean, attempt to parse to long instead,
            // negative values are considered FALSE, 
            return GetLong(key, 0) > 0;
        }

        public bool GetBoolean(string key)
        {
            return GetBoolean(key, false);
        }

        public double GetDouble(string key, double defaultValue)
        {
            string configValue = GetXmlConfigString(key, true);
            if (string.IsNullOrEmpty(configValue))
            {
                return defaultValue;
            }
            else
            {
                double parseResult;
                if ( double.TryParse(configValue, out parseResult) )
                    return parseResult;
                else
                    return defaultValue;
            }
        }

        public double GetDouble(string key)
        {
            return GetDouble(key, 0.0);
        }

        public object GetEntry(string key, object defaultValue)
        {
            string configValue = GetXmlConfigString(key, true);
            if (string.IsNullOrEmpty(configValue))
            {
                return defaultValue;
            }
            else
            {
                return configValue;
            }
        }

        public object GetEntry(string key)
        {
            return GetXmlConfigString(key, true);
        }

        public float GetFloat(string key, float defaultValue)
        {
            string configValue = GetXmlConfigString(key, true);
            if (string.IsNullOrEmpty(configValue))
            {
                return defaultValue;
            }
            else
            {
                float parseResult;
                if (float.TryParse(configValue, out parseResult))
                    return parseResult;
                else
                    return defaultValue;
            }
        }

        public float GetFloat(string key)
        {
            return GetFloat(key, 0);
        }

        public int GetInteger(string key, int defaultValue)
        {
            string configValue = GetXmlConfigString(key, true);
            if (string.IsNullOrEmpty(configValue))
            {
                return defaultValue;
            }
            else
            {
                int parseResult;
                if (int.TryParse(configValue, out parseResult))
                    return parseResult;
                else
                    return defaultValue;
            }
        }

        public int GetInteger(string key)
        {
            return GetInteger(key, 0);
        }

        public long GetLong(string key, long defaultValue)
        {
            string configValue = GetXmlConfigString(key, true);

            // There is no empty check here. An empty or missing value simply fails to parse and
            // yields the default.
            long parseResult;
            if (long.TryParse(configValue, out parseResult))
                return parseResult;
            else
                return defaultValue;
        }

        public long GetLong(string key)
        {
            return GetLong(key, 0);
        }

        public short GetShort(string key, short defaultValue)
        {
            string configValue = GetXmlConfigString(key, true);
            if (string.IsNullOrEmpty(configValue))
            {
                return defaultValue;
            }
            else
            {
                short parseResult;
                if (short.TryParse(configValue, out parseResult))
                    return parseResult;
                else
                    return defaultValue;
            }
        }

        public short GetShort(string key)
        {
            return GetShort(key, (short)0);
        }

        /// <summary>
        /// A missing key or empty value returns the default value.
        /// </summary>
        public string GetString(string key, string defaultValue)
        {
            string configValue = GetXmlConfigString(key, true);
            return string.IsNullOrEmpty(configValue) ? defaultValue : configValue;
        }

        public string GetString(string key)
        {
            return GetXmlConfigString(key, true);
        }

        public bool IsEmpty()
        {
            return this.Count == 0;
        }

        public IEnumerable<string> Keys
        {
            get
            {
                List<string> returnValue = new List<string>();

                XmlDocument doc = this.LoadXmlDocument();

                string entryXPath = string.Format("/{0}/entry", myRootNodeProperty);
                XmlNodeList entryList = doc.SelectNodes(entryXPath);

                foreach (XmlElement element in entryList)
                {
                    string key = element.GetAttribute("key");
                    returnValue.Add(key);
                }

                return returnValue;
            }
        }

        /// <summary>
        /// String that contains the name of module, used for SignedFileCache.
        /// </summary>
        private string myModuleId;
        /// <summary>
        /// Used as the key into SignedFileCache. If it is null, the signed cache is bypassed.
        /// </summary>
        public string ModuleID
        {
            get
            {
                return myModuleId;
            }
            set
            {
                myModuleId = value;
            }
        }

        public IBaseImmutableConfiguration Subset(string prefix)
        {
            // Subsets are not supported for this store.
            throw new InvalidOperationException(
                "Intuit.Dalvevik.Map.Config.XmlConfiguration.Subset not supported");
        }

        #endregion

    }
}
