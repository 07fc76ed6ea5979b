/*
 * Builds an in-memory view of one entitlement from its XML element. The constructor first picks
 * out the offering code, the license number and up to four section elements. It then checks the
 * signature of each certified container and the validation code of the overridden terms, and
 * merges their Properties and Resources children into two shared collections. Runtime field sets
 * are kept per owner in a table and handed out by GetRuntimeFields. Sections are gathered first
 * and processed afterward because the overridden-terms check needs both codes already read.
 */
using System.Collections;
using System.Reflection;
using System.Xml;

using Intuit.Jalrato.Map.Features.EntitlementClient.Common.ExceptionHandling;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Logging;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Utilities;

namespace Intuit.Jalrato.Map.Features.EntitlementClient.Common.Data
{
	/// <summary>
	/// Exposes no setters; all of its state is filled in by the constructor and its private
	/// helpers.
	/// </summary>
	public sealed class EntitlementData
	{
        /// <summary>
        /// Create an entitlement data object from an xml doc.  This doc must conform
        /// to the Entitlement Data schema.
        /// </summary>
        /// <param name="entitlement">Xml form of an entitlement stream.</param>
		public EntitlementData(XmlElement entitlement)
		{
            // Sections are only remembered during the scan and handled after it. This way
            // OfferingCode and LicenseNumber are known when the overridden terms are checked,
            // whatever order the children appear in.
            XmlElement offeringTermsContainer = null;
            XmlElement licenseTermsContainer = null;
            XmlElement overriddenElement = null;
            
            XmlElement runtimeData = null;

            // Only direct children are examined, and names are matched exactly. Unknown children
            // are ignored, and if a name repeats, the last one wins.
            foreach (XmlNode child in entitlement.ChildNodes)
            {
                if (child.Name == OFFERINGCODE)
                {
                    mOfferingCode = child.InnerText;
                }
                else if (child.Name == LICENSENUMBER)
                {
                    mLicenseNumber = child.InnerText;
                }
                else if (child.Name == OFFERINGTERMSCONTAINER)
                {
                    offeringTermsContainer = (XmlElement)child;
                }
                else if (child.Name == LICENSETERMSCONTAINER)
                {
                    licenseTermsContainer = (XmlElement)child;
                }
                else if (child.Name == OVERRIDDENTERMS)
                {
                    overriddenElement = (XmlElement)child;
                }
                else if (child.Name == RUNTIMEDATA)
                {
                    runtimeData = (XmlElement)child;
                }
            }

            if (offeringTermsContainer != null)
            {
                // The container's signature is checked before any of its data is merged into
                // mProperties or mResources.
                Signature.CheckGatewayContainerSignature(offeringTermsContainer);
                // Only the first OfferingTerms child of the container is read, because
                // GetChildData stops at its first match.
                GetChildData(offeringTermsContainer, OFFERINGTERMS);
            }

            if (licenseTermsContainer != null)
            {
                Signature.CheckGatewayContainerSignature(licenseTermsContainer);
                GetChildData(licenseTermsContainer, LICENSETERMS);
            }

            // Overridden terms are merged last, after offering and license terms, and are read
            // directly rather than through a certified container.
            if (overriddenElement != null)
            {
                // Uses the license number and offering code found during the scan; either one is
                // null here if its element was absent.
                OverriddenLicenseTerms.CheckValidationCode(mLicenseNumber,
                    mOfferingCode, overriddenElement);
                GetData(overriddenElement);
            }
            
            if (runtimeData != null)
            {
                GetRuntimeData(runtimeData);
            }
            else
            {
                // RuntimeData is required, so without it construction fails even though the other
                // sections have already been checked and read.
                throw new SchemaBreakException("RuntimeData element not found in data store schema");
            }
		}

        /// <summary>
        /// Adds one RuntimeFields per RuntimeFields child, keyed by its Owner. Hashtable.Add throws
        /// ArgumentException if two children share an owner, and ArgumentNullException if an owner
        /// is null.
        /// </summary>
        private void GetRuntimeData(XmlElement element)
        {
            foreach (XmlNode child in element.ChildNodes)
            {
                if (child.Name == RUNTIMEFIELDS)
                {
                    RuntimeFields runtime = new RuntimeFields((XmlElement)child);
                    mRuntimeFields.Add(runtime.Owner, runtime);
                }
            }
        }

        /// <summary>
        /// Gets the properties in the XmlDoc.
        /// </summary>
		public Properties Properties
        {
            get
            {
                return mProperties;
            }
        }

        /// <summary>
        /// Gets the resources in the Xml doc.
        /// </summary>
        public Resources Resources
        {
            get
            {
                return mResources;
            }
        }

        /// <summary>
        /// Returns the parsed set for owner, or a new set built for that owner when none was
        /// parsed. That new set is not added to mRuntimeFields, so each such call returns a
        /// separate instance and changes to it are not kept here. A null owner makes the Hashtable
        /// indexer throw ArgumentNullException.
        /// </summary>
        public RuntimeFields GetRuntimeFields(string owner)
        {
            // If the runtime fields don't exist, create a new one
            RuntimeFields f = (RuntimeFields) mRuntimeFields[owner];
            if (f == null)
            {
                f = new RuntimeFields(owner);
            }

            return f;
        }

        /// <summary>
        /// Gets the offering code.
        /// </summary>
        public string OfferingCode
        {
            get
            {
                return mOfferingCode;
            }
        }

        /// <summary>
        /// Gets the license number.
        /// </summary>
        public string LicenseNumber
        {
            get
            {
                return mLicenseNumber;
            }
        }

        /// <summary>
        /// Gets child data from a tag or tags in 
        /// the data xml in a certified container
        /// </summary>
        /// <param name="childNodeName"></param>
        private void GetChildData(XmlElement element, string childNodeName)
        {
            // Stops at the first child with the given name, so later children of the same name
            // inside the container are ignored.
            foreach (XmlNode child in element.ChildNodes)
            {
                if (child.Name == childNodeName)
                {
                    GetData((XmlElement)child);
                    break;
                }
            }
        }

        /// <summary>
        /// Every Properties and Resources child is merged in document order, so an element holding
        /// several of either adds them all.
        /// </summary>
        private void GetData(XmlElement element)
        {
            foreach (XmlNode child in element.ChildNodes)
            {
                if (child.Name == PROPERTYPAIRS)
                {
                    mProperties.AddProperties((XmlElement)child);
                }
                else if (child.Name == RESOURCEPAIRS)
                {
                    mResources.AddResources((XmlElement)child);
                }
            }
        }

        /// <summary>
        /// Runtime field sets keyed by owner string; they are filled only by GetRuntimeData.
        /// </summary>
        private Hashtable mRuntimeFields = new Hashtable();
		private string mOfferingCode;
		private string mLicenseNumber;
		private Properties mProperties = new Properties();
        private Resources mResources = new Resources();
		
		/// <summary>
		/// Element names are compared with XmlNode.Name, so matching is case-sensitive and a name
		/// must include any namespace prefix the document uses.
		/// </summary>
		private const string OFFERINGCODE = "OfferingCode";
		private const string LICENSENUMBER = "LicenseNumber";
        private const string OFFERINGTERMSCONTAINER = "CertifiedOfferingTerms";
        private const string OFFERINGTERMS = "OfferingTerms";
        private const string LICENSETERMSCONTAINER = "CertifiedLicenseTerms";
        private const string LICENSETERMS = "LicenseTerms";
        private const string OVERRIDDENTERMS = "OverriddenLicenseTerms";
        private const string RUNTIMEDATA = "RuntimeData";
        private const string RUNTIMEFIELDS = "RuntimeFields";
        private const string PROPERTYPAIRS = "Properties";
		private const string RESOURCEPAIRS = "Resources";

        private static readonly ILog mLog = LogManager.GetLogger(
            MethodInfo.GetCurrentMethod().DeclaringType);
    }
}
