/*
 * Parses one entitlement XML fragment into read-only fields: the license number, offering code,
 * license model and product name. The constructor does all the parsing up front with XPath queries
 * on the raw text, and the properties only return what it found. ToString gives back the unparsed
 * input. Every query binds the prefix ec to the namespace of the document element, so the
 * fragment's namespace need not be known in advance. A field stays null when its element is
 * missing, and when an element repeats, the last match wins.
 */
using System.IO;
using System.Xml.XPath;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Logging;


namespace Intuit.Jalrato.Map.Features.EntitlementClient.Common.Data
{
    public sealed class EntitlementRecord
    {
        /// <summary>
        /// Known values for LicenseModel. The constructor below does not check the parsed text
        /// against them.
        /// </summary>
        public const string LicenseModel_Individual = "individual";
        public const string LicenseModel_Unlimited = "unlimited";

        private static readonly ILog mLog = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);        
        private string mEntitlementNodeXML;
        private string mOfferingCode;
        private string mLicenseNumber;
        private string mLicenseModel;
        private string mProductName;

        public EntitlementRecord(string entitlementNodeXML)
        {
            mEntitlementNodeXML = entitlementNodeXML;
            StringReader stringReader = new StringReader(mEntitlementNodeXML);
            System.Xml.XmlReaderSettings readerSettings = new System.Xml.XmlReaderSettings();
            // A document that carries a DTD makes the reader throw XmlException. With no resolver
            // set, no external entity is fetched.
            readerSettings.DtdProcessing = System.Xml.DtdProcessing.Prohibit;
            readerSettings.XmlResolver = null;
            XPathDocument vXD = new XPathDocument(System.Xml.XmlReader.Create(stringReader, readerSettings));
            XPathNavigator vXN = vXD.CreateNavigator();
            // Reads the namespace from the document element, then returns to the root so that the
            // paths below start from there.
            vXN.MoveToFirstChild();
            string ns = vXN.NamespaceURI;
            vXN.MoveToParent();

            XPathExpression vXE = null;
            System.Xml.XmlNamespaceManager nsmgr = null;
            XPathNodeIterator vXNI = null;
            
            // lookup XPath navigator to extract LicenseNumber
            vXE = vXN.Compile("/ec:Entitlement/ec:LicenseNumber");
            nsmgr = new System.Xml.XmlNamespaceManager(vXN.NameTable);
            nsmgr.AddNamespace("ec", ns);
            vXE.SetContext(nsmgr);
            vXNI = vXN.Select(vXE);
            while (vXNI.MoveNext())
            {
                mLicenseNumber = vXNI.Current.Value;
            }

            // lookup XPath navigator to extract OfferingCode
            vXE = vXN.Compile("/ec:Entitlement/ec:OfferingCode");
            nsmgr = new System.Xml.XmlNamespaceManager(vXN.NameTable);
            nsmgr.AddNamespace("ec", ns);
            vXE.SetContext(nsmgr);
            vXNI = vXN.Select(vXE);
            while (vXNI.MoveNext())
            {
                mOfferingCode = vXNI.Current.Value;
            }

            // lookup XPath navigator to extract LicenseModel
            vXE = vXN.Compile("ec:Entitlement/ec:CertifiedOfferingTerms/ec:OfferingTerms/ec:Properties/ec:StringProperty[ec:Name='LICENSE_MODEL']");
            nsmgr = new System.Xml.XmlNamespaceManager(vXN.NameTable);
            nsmgr.AddNamespace("ec", ns);
            vXE.SetContext(nsmgr);
            vXNI = vXN.Select(vXE);
            while (vXNI.MoveNext())
            {
                // Keeps the matched node so that the child lookup below starts from it rather than
                // from the root.
                vXN = vXNI.Current;
                mLicenseModel = vXNI.Current.Value;
            }

            // next i want to travel into 'StringProperty' node and to its child value node
            if (mLicenseModel != null)
            {
                // Runs only when a LICENSE_MODEL property was found. The Value child is looked up
                // in the property's own namespace, and its text replaces the run-together text.
                vXNI = vXN.SelectChildren("Value", vXN.NamespaceURI);
                while (vXNI.MoveNext())
                {
                    mLicenseModel = vXNI.Current.Value;
                }
            }

            // the product name is the Value of the PRODUCT_NAME string property
            vXN = vXD.CreateNavigator();
            vXE = vXN.Compile("ec:Entitlement/ec:CertifiedOfferingTerms/ec:OfferingTerms/ec:Properties/ec:StringProperty[ec:Name='PRODUCT_NAME']/ec:Value");
            vXE.SetContext(nsmgr);
            vXNI = vXN.Select(vXE);
            while (vXNI.MoveNext())
            {
                mProductName = vXNI.Current.Value;
            }
        }

        public string ProductName
        {
            get { return mProductName; }
        }

        public string OfferingCode
        {
            get { return mOfferingCode; }
        }

        public string LicenseNumber
        {
            get { return mLicenseNumber; }
        }

        public string LicenseModel
        {
            get { return mLicenseModel; }
        }

        /// <summary>
        /// Returns the original XML string, not a summary of the parsed fields.
        /// </summary>
        public override string ToString()
        {
            return mEntitlementNodeXML;
        }
    }
}
