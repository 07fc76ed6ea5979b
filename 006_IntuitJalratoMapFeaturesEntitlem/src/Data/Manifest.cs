/*
 * Answers questions about an encrypted manifest: whether an offering code is present, its
 * certified offering terms, property type descriptors from the certified model, and an offering's
 * index map. Each lookup decrypts the whole file again and cuts out the needed fragment by plain
 * text search before parsing it as XML. Only offering-term strings are cached, in a static table
 * keyed by offering code. The certified model goes through a signature check each time it is
 * loaded, and GetManifest records the file path globally and keeps one instance per path.
 */
using System;
using System.IO;
using System.Xml;
using System.Text;
using System.Reflection;
using System.Collections;
using System.Data;
using System.Globalization;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Logging;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Utilities;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.ExceptionHandling;

namespace Intuit.Jalrato.Map.Features.EntitlementClient.Common.Data
{
    /// <summary>
    /// Note that most methods assume that the certified model is well formed.
    /// </summary>
    public sealed class Manifest : DataRepository
    {
        private static readonly ILog mLog = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Static, so its entries are shared by every Manifest instance; it holds each
        /// offering-term fragment found so far, and ClearCache empties it.
        /// </summary>
        private static Hashtable mPresentOfferingCodes = new Hashtable();
        /// <summary>
        /// One Manifest per full file path, guarded by locking on the table itself.
        /// </summary>
        private static readonly Hashtable mManifests = new Hashtable();

        private static FileInfo ManifestFileInfo
        {
            get
            {
                return DirectoryUtilities.GetManifestFileLocation();
            }
        }

        /// <summary>
        /// The base constructor receives whatever path DirectoryUtilities currently holds, so the
        /// location must be set first; GetManifest does that before constructing.
        /// </summary>
        public Manifest()
            : base(ManifestFileInfo)
        {
        }

        /// <summary>
        /// Gets the manifest held in the given file, the one the API caller names.
        /// </summary>
        public static Manifest GetManifest(FileInfo manifestFileInfo)
        {
            // Must come before new Manifest() below, because the constructor reads the location
            // back through ManifestFileInfo. The global location is updated even when the instance
            // comes from the cache.
            DirectoryUtilities.SetManifestFileLocation(manifestFileInfo.FullName);
            lock (mManifests)
            {
                Manifest manifest = (Manifest)mManifests[manifestFileInfo.FullName];
                if (manifest == null)
                {
                    manifest = new Manifest();
                    mManifests[manifestFileInfo.FullName] = manifest;
                }
                return manifest;
            }
        }

        /// <summary>
        /// Gets the manifests handed out by GetManifest so far.
        /// </summary>
        public static Manifest[] GetCachedManifests()
        {
            lock (mManifests)
            {
                // The values are copied while the lock is held, so the returned array is a
                // snapshot that later GetManifest calls do not change.
                Manifest[] manifests = new Manifest[mManifests.Count];
                mManifests.Values.CopyTo(manifests, 0);
                return manifests;
            }
        }

        public static void ClearCache()
        {
            // Only the offering-term cache is emptied; the per-path Manifest instances stay.
            mPresentOfferingCodes.Clear();
        }

        /// <summary>
        /// Null or empty codes are rejected without touching the file; otherwise presence means the
        /// text search in GetCertifiedOfferingTermString found a COT_ marker for the code.
        /// </summary>
        public bool IsPresent(string offeringCode)
        {
            if (offeringCode == null || offeringCode == "")
            {
                return false;
            }
            else if (GetCertifiedOfferingTermString(offeringCode) != null)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Returns null when the code is absent; otherwise each call parses a new document, so
        /// callers may change the element without affecting the cached string.
        /// </summary>
        public XmlElement GetCertifiedOfferingTerm(string offeringCode)
        {
            // Input validation
            ErrorUtilities.ValidateStringArguments(new string[] { "offeringCode", offeringCode });

            // Get the certified offering term
            string content = GetCertifiedOfferingTermString(offeringCode);

            if (content == null)
            {
                return null;
            }

            // Build the XML document
            XmlDocument document = new XmlDocument();
            document.PreserveWhitespace = true;
            document.LoadXml(content);
            document.DocumentElement.SetAttribute("xmlns", DataRepository.DefaultNamespace);
            return document.DocumentElement;
        }

        /// <summary>
        /// The id is turned into text and matched against each descriptor's ModelTypeId; null comes
        /// back when nothing matches, unlike GetPropertyTypeDescriptorByName, which throws.
        /// </summary>
        public PropertyTypeDescriptor GetPropertyTypeDescriptorByModelId(int modelTypeId)
        {
            // Input validation
            ErrorUtilities.ValidateStringArguments(new string[] { "modelTypeId", modelTypeId.ToString() });

            // Get the document
            XmlElement content = GetCertifiedModel();

            if (content == null)
            {
                throw new InvalidConstraintException("CertifiedModel element not found");
            }

            // Return the descriptor
            XmlElement propertyTypeDescriptor = SelectPropertyTypeDescriptorFromCertifiedModel(content, "ModelTypeId", modelTypeId.ToString());
            if (propertyTypeDescriptor == null)
            {
                return null;
            }

            // Return the property type descriptor
            return new PropertyTypeDescriptor(propertyTypeDescriptor);
        }

        /// <summary>
        /// Finds the first PropertyTypeDescriptor under the model's Model element whose child named
        /// by node equals value, ignoring case for ASCII letters: XPath translate upper-cases both
        /// sides, so a TypeName of "fooBar" matches "FOOBAR". The value is placed between single
        /// quotes in the expression.
        /// </summary>
        private XmlElement SelectPropertyTypeDescriptorFromCertifiedModel(XmlElement certifiedModel, string node, string value)
        {
            // Build the name space mapper
            XmlNamespaceManager manager = new XmlNamespaceManager(certifiedModel.OwnerDocument.NameTable);
            manager.AddNamespace("o", DataRepository.DefaultNamespace);

            // Perform the selection
            string lowChars = "abcdefghijklmnopqrstuvwxyz";
            string upChars = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";
            string template = "o:Model/o:PropertyTypeDescriptor[translate(o:{0},'{2}','{3}')=translate('{1}','{2}','{3}')]";
            string selector = string.Format(CultureInfo.InvariantCulture, template, node, value, lowChars, upChars);
            return (XmlElement)certifiedModel.SelectSingleNode(selector, manager);
        }

        /// <summary>
        /// Throws UnknownPropertyTypeException rather than returning null when the name is not
        /// found.
        /// </summary>
        public PropertyTypeDescriptor GetPropertyTypeDescriptorByName(string name)
        {
            // Input validation
            ErrorUtilities.ValidateStringArguments(new string[] { "name", name });

            // Get the document
            XmlElement content = GetCertifiedModel();

            // Return the descriptor
            XmlElement propertyTypeDescriptor = SelectPropertyTypeDescriptorFromCertifiedModel(content, "TypeName", name);

            if (propertyTypeDescriptor == null)
            {
                throw new UnknownPropertyTypeException(name + " is not present.");
            }

            // Return the property type descriptor
            return new PropertyTypeDescriptor(propertyTypeDescriptor);
        }

        /// <summary>
        /// Throws UnknownOfferingCodeException for an absent code; otherwise returns the text of
        /// OfferingTerms/CorePropertySetId inside the offering term.
        /// </summary>
        public string GetCoreOfferingPropertySetId(string offeringCode)
        {
            // Input validation
            ErrorUtilities.ValidateStringArguments(new string[] { "offeringCode", offeringCode });

            // Get the model element
            XmlElement element = GetCertifiedOfferingTerm(offeringCode);

            if (element == null)
            {
                throw new UnknownOfferingCodeException("Unable to find offering code " + offeringCode);
            }

            XmlNamespaceManager manager = new XmlNamespaceManager(element.OwnerDocument.NameTable);
            manager.AddNamespace("o", DataRepository.DefaultNamespace);

            string selector = string.Format(CultureInfo.InvariantCulture, "OfferingTerms/CorePropertySetId");
            return element.SelectSingleNode(selector, manager).InnerText;
        }

        /// <summary>
        /// Returns the whole CertifiedOfferingTerms element that contains the text "COT_" followed
        /// by the code, cached after the first successful search. The search is textual: the
        /// element starts at the last "&lt;CertifiedOfferingTerms" before the marker and ends after
        /// the first closing tag that follows it.
        /// </summary>
        private string GetCertifiedOfferingTermString(string offeringCode)
        {
            // See if we know whether the offering code is in here or not
            string term = (string)mPresentOfferingCodes[offeringCode];

            if (term != null)
            {
                return term;
            }

            // Get the data file
            string content = Encryption.DecryptFile(ManifestFileInfo);

            // Look for the code
            int index = content.IndexOf(string.Format(CultureInfo.InvariantCulture, "COT_{0}", offeringCode));
            if (index == -1)
            {
                mPresentOfferingCodes[offeringCode] = null;
                return null;
            }

            // Get the start
            int start = content.LastIndexOf("<CertifiedOfferingTerms", index, index);
            string endElement = "</CertifiedOfferingTerms>";
            // Searching forward from the marker finds the closing tag of the same element; adding
            // the tag length makes end exclusive, so Substring(start, end - start) includes
            // "</CertifiedOfferingTerms>".
            int end = content.IndexOf(endElement, index, content.Length - index) + endElement.Length;

            // Return the term
            term = content.Substring(start, end - start);
            mPresentOfferingCodes[offeringCode] = term;
            return term;
        }

        /// <summary>
        /// Decrypts the file, cuts out the first CertifiedModel element and wraps it in a Content
        /// root that declares the default namespace, so the "o:" prefixed queries here and in
        /// SelectPropertyTypeDescriptorFromCertifiedModel resolve against its elements.
        /// </summary>
        private XmlElement GetCertifiedModel()
        {
            // Get the data file
            string content = Encryption.DecryptFile(ManifestFileInfo);

            // Get the model
            int start = content.IndexOf("<CertifiedModel");
            string endElement = "</CertifiedModel>";
            int end = content.IndexOf(endElement) + endElement.Length;
            string modelString = content.Substring(start, end - start);

            // Enclose it in a document
            StringBuilder strb = new StringBuilder();
            strb.Append("<?xml version=\"1.0\" encoding=\"utf-8\" ?>");
            strb.AppendFormat(CultureInfo.InvariantCulture, "<Content xmlns=\"{0}\">", DataRepository.DefaultNamespace);
            strb.Append(modelString);
            strb.Append("</Content>");

            // Build the XML document
            XmlDocument xmlDocument = new XmlDocument();
            xmlDocument.PreserveWhitespace = true;
            xmlDocument.LoadXml(strb.ToString());

            // Build the name space mapper
            XmlNamespaceManager manager = new XmlNamespaceManager(xmlDocument.NameTable);
            manager.AddNamespace("o", DataRepository.DefaultNamespace);

            // Get the certified model
            XmlElement cm = (XmlElement)xmlDocument.DocumentElement.SelectSingleNode("o:CertifiedModel", manager);

            // Runs on every load, so each descriptor lookup and each index map build checks the
            // model's signature before using it.
            Signature.CheckGatewayContainerSignature(cm);

            return cm;

        }

        /// <summary>
        /// Returns the PropertyTypeIndexSet whose IndexSetId equals setId, or null when the
        /// CertifiedIndexes fragment has none. The fragment is parsed on its own, without a
        /// wrapping root.
        /// </summary>
        private XmlElement GetCertifiedIndexes(string setId)
        {

            // Input validation
            ErrorUtilities.ValidateStringArguments(new string[] { "setId", setId });

            // Get the data file
            string content = Encryption.DecryptFile(ManifestFileInfo);

            // Get the model
            int start = content.IndexOf("<CertifiedIndexes");
            string endElement = "</CertifiedIndexes>";
            int end = content.IndexOf(endElement) + endElement.Length;
            string indexesString = content.Substring(start, end - start);

            // Build the XML document
            XmlDocument xmlDocument = new XmlDocument();
            xmlDocument.PreserveWhitespace = true;
            xmlDocument.LoadXml(indexesString);

            // Build the name space mapper
            XmlNamespaceManager manager = new XmlNamespaceManager(xmlDocument.NameTable);
            manager.AddNamespace("o", DataRepository.DefaultNamespace);

            string selector = string.Format(CultureInfo.InvariantCulture, "IndexSets/PropertyTypeIndexSet[IndexSetId='{0}']", setId);

            XmlElement propertyTypeIndexes = (XmlElement)xmlDocument.DocumentElement.SelectSingleNode(selector, manager);

            return propertyTypeIndexes;
        }

        /// <summary>
        /// Builds a map from index number to entry. The offering's index-set id comes from
        /// GetIndexSetId and the matching set from GetCertifiedIndexes; each PropertyTypeIndex
        /// child is then read into an entry and paired with its descriptor from the certified
        /// model. When the set is not found the map is empty.
        /// </summary>
        public PropertyTypeIndexMap GetPropertyTypeIndexMap(string offeringCode)
        {
            Hashtable table = new Hashtable();

            string setId = GetIndexSetId(offeringCode);

            if (setId == null)
            {
                throw new ArgumentException("No Index set ref for offering code " + offeringCode);
            }

            XmlElement propertyTypeIndexes = GetCertifiedIndexes(setId);

            if (propertyTypeIndexes != null)
            {
                XmlElement model = GetCertifiedModel();

                if (model == null)
                {
                    throw new InvalidConstraintException("CertifiedModel element not found");
                }

                foreach (XmlElement propertyTypeIndex in propertyTypeIndexes.ChildNodes)
                {
                    // Children with other names are skipped; inside an entry, unknown child names
                    // are only logged.
                    if (propertyTypeIndex.Name == "PropertyTypeIndex")
                    {
                        PropertyTypeIndexEntry entry = new PropertyTypeIndexEntry();
                        foreach (XmlElement element in propertyTypeIndex.ChildNodes)
                        {
                            if (element.Name == "Index")
                            {
                                entry.Index = int.Parse(element.InnerText);
                            }
                            else if (element.Name == "ModelTypeId")
                            {
                                entry.ModelTypeId = int.Parse(element.InnerText);
                            }
                            else if (element.Name == "OfferingCode")
                            {
                                entry.OfferingCode = element.InnerText;
                            }
                            else
                            {
                                mLog.Warning("Unknown node in Index set mode");
                            }
                        }

                        // An entry whose model type id has no descriptor in the model stops the
                        // whole build with FormatException.
                        XmlElement propertyTypeDescriptorXmlElement = SelectPropertyTypeDescriptorFromCertifiedModel(model, "ModelTypeId", entry.ModelTypeId.ToString());

                        if (propertyTypeDescriptorXmlElement == null)
                        {
                            throw new FormatException("Unknown Model Type Id");
                        }

                        entry.PropertyDescriptor = new PropertyTypeDescriptor(propertyTypeDescriptorXmlElement);

                        // Hashtable.Add throws ArgumentException if two entries share an Index
                        // value.
                        table.Add(entry.Index, entry);
                    }
                }
            }

            PropertyTypeIndexMap map = new PropertyTypeIndexMap(table);
            return map;
        }

        /// <summary>
        /// Reads the Value child of the StringProperty named Property_Type_Index_Set_Ref in the
        /// offering term. Returns null when that property is absent, and if it has several Value
        /// children the last one wins.
        /// </summary>
        private string GetIndexSetId(string offeringCode)
        {
            string setId = null;

            // Input validation
            ErrorUtilities.ValidateStringArguments(new string[] { "offeringCode", offeringCode });

            // Get the model element
            XmlElement element = GetCertifiedOfferingTerm(offeringCode);

            if (element == null)
            {
                throw new UnknownOfferingCodeException("Unable to find offering code " + offeringCode);
            }

            XmlNamespaceManager manager = new XmlNamespaceManager(element.OwnerDocument.NameTable);
            manager.AddNamespace("o", DataRepository.DefaultNamespace);

            string selector = string.Format(CultureInfo.InvariantCulture, "OfferingTerms/Properties/StringProperty[Name='{0}']", "Property_Type_Index_Set_Ref");

            XmlNode node = element.SelectSingleNode(selector, manager);

            if (node != null)
            {
                XmlNodeList nodes = node.ChildNodes;

                foreach (XmlElement n in nodes)
                {
                    if (n.Name == "Value")
                    {
                        setId = n.InnerText;
                    }
                }
            }

            return setId;
        }
    }
}
