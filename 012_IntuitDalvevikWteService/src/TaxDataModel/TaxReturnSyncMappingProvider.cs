/*
 * Keeps an XML file that links a local tax return project, by its ID and file path, to a cloud
 * copy, by its ID and version. The file's path comes from configuration when the provider is
 * built. Each lookup reloads the whole file, filters its TaxReturnSyncMapping child elements by
 * one or two child values, and turns each match into a TaxReturnSyncMapping through
 * CreateTaxReturnSyncMapping. Writers reload the file, find the entry by cloud ID, edit it in
 * memory and save the whole document back. Nothing is cached between calls, so each call sees what
 * the previous call wrote.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Wte.Kernel.Config;

namespace Intuit.Dalvevik.Wte.Service.TaxDataModel
{
    public class TaxReturnSyncMappingProvider
    {
        /// <summary>
        /// Child element names for one mapping entry; only direct children of the root named
        /// TaxReturnSyncMapping are ever read.
        /// </summary>
        private const string NODE_TAXRETURNSYNCMAPPING = "TaxReturnSyncMapping";
        private const string NODE_LOCAL_ID = "LocalID";
        private const string NODE_LOCAL_FILEPATH = "LocalFilePath";
        private const string NODE_CLOUD_ID = "CloudID";
        private const string NODE_CLOUD_VERSION = "CloudVersion";

        /// <summary>
        /// Read again on every call, so setting it after construction sends all later reads and
        /// writes to the new file.
        /// </summary>
        public string TaxReturnSyncMappingFile { get; set; }


        public TaxReturnSyncMappingProvider() {
            TaxReturnSyncMappingFile = ConfigManager
                .GetConfiguration(ConfigConst.WntaConfiguration)
                .GetString(TaxReturnSyncConstants.TaxReturnSyncMappingFileConfigKey);
        }

        /// <summary>
        /// An entry matches only when both its LocalID equals the project Id and its LocalFilePath
        /// equals the PersistenceName. An entry with the right ID but another path is skipped.
        /// Returns null when the file is missing or nothing matches.
        /// </summary>
        public TaxReturnSyncMapping GetMapping(TaxReturnProject taxReturnProject) {
            if (!File.Exists(TaxReturnSyncMappingFile)) {
                return null;
            }

            // LastOrDefault means that when several entries match, the one latest in the file
            // wins.
            return XElement.Load(TaxReturnSyncMappingFile)
                .Elements(NODE_TAXRETURNSYNCMAPPING)
                .Where(mappingElement => mappingElement != null && mappingElement.Element(NODE_LOCAL_ID) != null
                && mappingElement.Element(NODE_LOCAL_ID).Value == taxReturnProject.Id
                && mappingElement.Element(NODE_LOCAL_FILEPATH) != null
                && mappingElement.Element(NODE_LOCAL_FILEPATH).Value == taxReturnProject.PersistenceName)
                .Select<XElement, TaxReturnSyncMapping>(mappingElement => CreateTaxReturnSyncMapping(mappingElement))
                .LastOrDefault();
        }

        /// <summary>
        /// Missing child elements become empty strings rather than null. For example, an entry
        /// holding only LocalID and CloudID gives LocalFilePath "" and CloudVersion "".
        /// </summary>
        private static TaxReturnSyncMapping CreateTaxReturnSyncMapping(XElement mappingElement)
        {
            return new TaxReturnSyncMapping 
            { 
                LocalID = mappingElement.Element(NODE_LOCAL_ID) != null ? mappingElement.Element(NODE_LOCAL_ID).Value : string.Empty,
                LocalFilePath = mappingElement.Element(NODE_LOCAL_FILEPATH) != null ? mappingElement.Element(NODE_LOCAL_FILEPATH).Value : string.Empty,
                CloudID = mappingElement.Element(NODE_CLOUD_ID) != null ? mappingElement.Element(NODE_CLOUD_ID).Value : string.Empty,
                CloudVersion = mappingElement.Element(NODE_CLOUD_VERSION) != null ? mappingElement.Element(NODE_CLOUD_VERSION).Value : string.Empty,
            };
        }

        /// <summary>
        /// The file check runs before the argument check, so an empty cloudID returns null without
        /// throwing while the file does not exist.
        /// </summary>
        public TaxReturnSyncMapping GetMappingByCloudID(string cloudID) {
            if (!File.Exists(TaxReturnSyncMappingFile)) {
                return null;
            }

            if(string.IsNullOrEmpty(cloudID)) {
                throw new ArgumentNullException(nameof(cloudID), "localID param is empty");
            }
            
            return XElement.Load(TaxReturnSyncMappingFile)
                .Elements(NODE_TAXRETURNSYNCMAPPING)
                .Where(mappingElement => mappingElement != null && mappingElement.Element(NODE_CLOUD_ID) != null
                && mappingElement.Element(NODE_CLOUD_ID).Value == cloudID)
                .Select(mappingElement => CreateTaxReturnSyncMapping(mappingElement))
                .LastOrDefault();
        }

        /// <summary>
        /// No argument check: an element's Value is always a string, so a null path matches no
        /// entry and the method returns null.
        /// </summary>
        public TaxReturnSyncMapping GetMappingByLocalFilePath(string localTaxReturnFilePath)
        {
            if (!File.Exists(TaxReturnSyncMappingFile))
            {
                return null;
            }

            return XElement.Load(TaxReturnSyncMappingFile)
                .Elements(NODE_TAXRETURNSYNCMAPPING)
                .Where(mappingElement => mappingElement != null && mappingElement.Element(NODE_LOCAL_FILEPATH) != null
                && mappingElement.Element(NODE_LOCAL_FILEPATH).Value == localTaxReturnFilePath)
                .Select(mappingElement => CreateTaxReturnSyncMapping(mappingElement))
                .LastOrDefault();
        }

        /// <summary>
        /// Returns every entry with this LocalID in file order, and an empty list rather than null
        /// when the file is missing.
        /// </summary>
        public IList<TaxReturnSyncMapping> GetMappingsByLocalID(string localID)
        {
            if (!File.Exists(TaxReturnSyncMappingFile))
            {
                return new List<TaxReturnSyncMapping>();
            }

            if (string.IsNullOrEmpty(localID))
            {
                throw new ArgumentNullException(nameof(localID), "localID param is empty");
            }

            return XElement.Load(TaxReturnSyncMappingFile)
                .Elements(NODE_TAXRETURNSYNCMAPPING)
                .Where(mappingElement => mappingElement != null && mappingElement.Element(NODE_LOCAL_ID) != null
                && mappingElement.Element(NODE_LOCAL_ID).Value == localID)
                .Select(mappingElement => CreateTaxReturnSyncMapping(mappingElement))
                .ToList();
        }

        /// <summary>
        /// Inserts or updates an entry keyed on the cloud ID taxReturnInfo.Key. Returns false only
        /// for null arguments; otherwise it saves and returns true. For example, if an entry has
        /// CloudID "A" and Key is "A", its local ID, path and version are overwritten. If Key is
        /// "B", a new entry is appended.
        /// </summary>
        public bool UpdateMapping(TaxReturnProject taxReturnProject, TaxReturnInfo taxReturnInfo) {
            if(taxReturnInfo == null || taxReturnProject == null) {
                return false;
            }

            bool result = false;

            if (!File.Exists(TaxReturnSyncMappingFile)) {
                Directory.CreateDirectory(Path.GetDirectoryName(TaxReturnSyncMappingFile));
                // Writes an empty root element so the Load below has a document to parse.
                File.WriteAllText(TaxReturnSyncMappingFile, $"<TaxReturnSyncMappings></TaxReturnSyncMappings>");
            }

            XElement xmlTaxReturnSyncMappings = XElement.Load(TaxReturnSyncMappingFile);
            // When several entries share the cloud ID, only the last one is updated and the
            // earlier ones stay as they are.
            XElement xmlExistingMapping = xmlTaxReturnSyncMappings
                .Elements(NODE_TAXRETURNSYNCMAPPING)
                .Where(mappingElement => mappingElement != null && mappingElement.Element(NODE_CLOUD_ID) != null
                && mappingElement.Element(NODE_CLOUD_ID).Value == taxReturnInfo.Key)
                .LastOrDefault();

            if (xmlExistingMapping == null) {
                XElement xmlMapping = new XElement(NODE_TAXRETURNSYNCMAPPING,
                    new XElement(NODE_LOCAL_ID, taxReturnProject.Id),
                    new XElement(NODE_LOCAL_FILEPATH, taxReturnProject.PersistenceName),
                    new XElement(NODE_CLOUD_ID, taxReturnInfo.Key),
                    new XElement(NODE_CLOUD_VERSION, taxReturnInfo.Version));

                xmlTaxReturnSyncMappings.Add(xmlMapping);
                xmlTaxReturnSyncMappings.Save(TaxReturnSyncMappingFile);
                result = true;
            }
            else {
                // Missing children are added first so the Value setters below never run on null;
                // CloudID is not touched because the entry was found by it.
                if(xmlExistingMapping.Element(NODE_LOCAL_ID) == null) {
                    xmlExistingMapping.Add(new XElement(NODE_LOCAL_ID));
                }
                xmlExistingMapping.Element(NODE_LOCAL_ID).Value = taxReturnProject.Id;

                if (xmlExistingMapping.Element(NODE_LOCAL_FILEPATH) == null) {
                    xmlExistingMapping.Add(new XElement(NODE_LOCAL_FILEPATH));
                }
                xmlExistingMapping.Element(NODE_LOCAL_FILEPATH).Value = taxReturnProject.PersistenceName;

                if (xmlExistingMapping.Element(NODE_CLOUD_VERSION) == null) {
                    xmlExistingMapping.Add(new XElement(NODE_CLOUD_VERSION));
                }
                xmlExistingMapping.Element(NODE_CLOUD_VERSION).Value = taxReturnInfo.Version;

                xmlTaxReturnSyncMappings.Save(TaxReturnSyncMappingFile);
                result = true;
            }

            return result;
        }

        /// <summary>
        /// Unlike the overload above, this never creates the file or adds an entry; when no entry
        /// has mapping.CloudID, nothing is saved.
        /// </summary>
        public void UpdateMapping(TaxReturnSyncMapping mapping) {
            if(!File.Exists(TaxReturnSyncMappingFile)) {
                return;
            }

            if (mapping == null) {
                throw new ArgumentNullException(nameof(mapping), "mapping param is null");
            }

            XElement xmlTaxReturnSyncMappings = XElement.Load(TaxReturnSyncMappingFile);
            XElement xmlExistingMapping = xmlTaxReturnSyncMappings
                .Elements(NODE_TAXRETURNSYNCMAPPING)
                .Where(mappingElement => mappingElement != null && mappingElement.Element(NODE_CLOUD_ID) != null
                && mappingElement.Element(NODE_CLOUD_ID).Value == mapping.CloudID)
                .LastOrDefault();

            if(xmlExistingMapping != null) {
                if (xmlExistingMapping.Element(NODE_LOCAL_ID) == null) {
                    xmlExistingMapping.Add(new XElement(NODE_LOCAL_ID));
                }
                xmlExistingMapping.Element(NODE_LOCAL_ID).Value = mapping.LocalID;

                if (xmlExistingMapping.Element(NODE_LOCAL_FILEPATH) == null) {
                    xmlExistingMapping.Add(new XElement(NODE_LOCAL_FILEPATH));
                }
                xmlExistingMapping.Element(NODE_LOCAL_FILEPATH).Value = mapping.LocalFilePath;

                if (xmlExistingMapping.Element(NODE_CLOUD_VERSION) == null) {
                    xmlExistingMapping.Add(new XElement(NODE_CLOUD_VERSION));
                }
                // Empty strings from a mapping built by CreateTaxReturnSyncMapping are written
                // back as empty elements.
                xmlExistingMapping.Element(NODE_CLOUD_VERSION).Value = mapping.CloudVersion;

                xmlTaxReturnSyncMappings.Save(TaxReturnSyncMappingFile);
            }
        }
        
        /// <summary>
        /// Only mapping.CloudID is used to find the entry; the other properties are ignored.
        /// </summary>
        public void DeleteMapping(TaxReturnSyncMapping mapping) {
            if (!File.Exists(TaxReturnSyncMappingFile)) {
                return;
            }

            if (mapping == null) {
                throw new ArgumentNullException(nameof(mapping), "mapping param is null");
            }

            XElement xmlTaxReturnSyncMappings = XElement.Load(TaxReturnSyncMappingFile);
            // Only the last entry with this cloud ID is found, so any earlier duplicates stay and
            // later lookups can still return them.
            XElement xmlExistingMapping = xmlTaxReturnSyncMappings
                .Elements(NODE_TAXRETURNSYNCMAPPING)
                .Where(mappingElement => mappingElement != null && mappingElement.Element(NODE_CLOUD_ID) != null
                && mappingElement.Element(NODE_CLOUD_ID).Value == mapping.CloudID)
                .LastOrDefault();

            if (xmlExistingMapping != null) {
                // Remove detaches the entry from the loaded tree, and Save then rewrites the file
                // without it.
                xmlExistingMapping.Remove();
                xmlTaxReturnSyncMappings.Save(TaxReturnSyncMappingFile);
            }
        }
    }
}
