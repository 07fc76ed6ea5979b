/*
 * Forms the root of the search configuration that XmlSerializer reads and writes, tying together
 * runtime, language, text extraction policy, indexing and search settings. IsValid checks only the
 * indexing and search sections, each validating its own children, so one call walks the whole
 * indexing and query tree. ToString renders the current object as UTF-8 XML text and traces it.
 */
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using System.Diagnostics;

using Intuit.Jalrato.Map.Search.Lucene;
using Intuit.Jalrato.Map.Search.Tracing;

namespace Intuit.Jalrato.Map.Search.Config
{
    /// <summary>
    /// Defines strongly typed list of settings used in the search config in an app use case
    /// </summary>
    public class SPCSearchXMLConfig
    {
        /// <summary>
        /// Runtime and Language default to their first enum members, LUCENE and ENGLISH, when the
        /// XML omits them; IsValid checks neither.
        /// </summary>
        private RunTime mRuntime;
        private Language mLanguage;
        private TextExtractionPolicyConfig mTextExtractionPolicyConfig;
        private IndexingConfig mIndexingConfig;
        private SearchConfig mSearchConfig;

        /// <summary>
        /// XmlSerializer needs this public parameterless constructor to create the root object when
        /// reading XML.
        /// </summary>
        public SPCSearchXMLConfig()
        {
        }

        /// <summary>
        /// Validates this SPCSearchconfig settings
        /// </summary>
        /// <returns>true for valid settings in this instance; otherwise false</returns>
        public bool IsValid()
        {
            bool isValid = true;
            try
            {
                // Each null check precedes its IsValid call, so the short-circuit never touches a
                // missing section. TextExtractionPolicyConfig may be null and the whole config
                // still passes.
                if (mIndexingConfig == null || !mIndexingConfig.IsValid()
                    || mSearchConfig == null || !mSearchConfig.IsValid())
                {
                    isValid = false;
                }
            }
            catch (System.Exception ex)
            {
                LuceneSearchException.WrapNonMapException(this, "Failed to validate a SPCSearchXMLConfig object! ", ex);
                throw;
            }
            return isValid;
        }

        public RunTime Runtime
        {
            get { return mRuntime; }
            set { mRuntime = value; }
        }

        public Language Language
        {
            get { return mLanguage; }
            set { mLanguage = value; }
        }

        public TextExtractionPolicyConfig TextExtractionPolicyConfig
        {
            get { return mTextExtractionPolicyConfig;}
            set { mTextExtractionPolicyConfig = value; }
        }

        public IndexingConfig IndexingConfig
        {
            get { return mIndexingConfig; }
            set { mIndexingConfig = value; }
        }

        public SearchConfig SearchConfig
        {
            get { return mSearchConfig; }
            set { mSearchConfig = value; }
        }

        /// <summary>
        /// Overrides ToString and serializes the SPCSearchconfig object to its Xml string representation
        /// </summary>
        /// <returns>SPCSearchconfig Xml string representation</returns>
        public override string ToString()
        {
            string s = null;
            try
            {
                // The serializer writes into an in-memory stream through a UTF-8 XmlTextWriter;
                // ToArray then copies the whole stream regardless of its position, and the bytes
                // are decoded as UTF-8.
                MemoryStream mMemStream = new MemoryStream();
                XmlSerializer ser = new XmlSerializer(typeof(SPCSearchXMLConfig));
                XmlTextWriter xw = new XmlTextWriter(mMemStream, Encoding.UTF8);
                ser.Serialize(xw, this);
                MemoryStream mStreamVar = (MemoryStream)xw.BaseStream;
                byte[] data = new byte[mStreamVar.Length];
                data = mStreamVar.ToArray();
                s = Encoding.UTF8.GetString(data);
                xw.Close();
                // Every call logs the full XML at Information level and flushes the trace, so
                // ToString has effects beyond building the string.
                SearchTraceUtil.TraceConfig(TraceEventType.Information, "SPCSearchXMLConfig xml string: " + s);
                SearchTraceUtil.Instance.Flush();
            }
            catch (System.Exception ex)
            {
                LuceneSearchException.WrapNonMapException(this, "Failed to serialize a SPCSearchXMLConfig object to xml string! ", ex);
                throw;
            }
            return s;
        }
    }
}
