using System;
using System.Xml;
using System.Text;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Data;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Logging;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Utilities;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Data.Gateway;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.ExceptionHandling;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.PhoneTransaction;

namespace Intuit.Jalrato.Map.Features.EntitlementClient.Common.Data
{
    /// <summary>
    /// Encapulate the overridden license terms which is opaque from end user
    /// set and get property calls are provided to populate the properties, resources
    /// and enablement code
    /// </summary>
    public sealed class OverriddenLicenseTerms
    {
        #region Constructor
        /// <summary> 
        /// Default constructor
        /// </summary>
        public OverriddenLicenseTerms()
        {
        }

        /// <summary>
        /// This constructor is for internal use only
        /// </summary>
        /// <param name="licenseNumber"></param>
        /// <param name="offeringCode"></param>
        /// <param name="node"></param>
        public OverriddenLicenseTerms(string licenseNumber, string offeringCode, XmlElement node)
        {
            // Only Properties, Resources and ValidationCode children are read. If ValidationCode
            // is absent, the default "0" stays.
            foreach (XmlNode n in node.ChildNodes)
            {
                if (n.Name == "Properties")
                {
                    mProperties.AddProperties((XmlElement)n);
                }
                else if (n.Name == "Resources")
                {
                    mResources.AddResources((XmlElement)n);
                }
                else if (n.Name == "ValidationCode")
                {
                    mValidationCode = n.InnerText;
                }
            }
            // The check runs after all children are read, so the default resource is already
            // loaded. A failed check or an exception from it is only logged, and the constructor
            // does not fail because of it.
            try
            {
                CheckValidationCode(licenseNumber, offeringCode, mValidationCode, mResources);
            }
            catch (Exception exception)
            {
                ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
                log.Error("Failed to validate validation code", exception);
            }
        }

        #endregion

        #region Public Properties
        /// <summary>
        /// Enablement Code setter
        /// </summary>
        public string ValidationCode
        {
            set
            {
                mValidationCode = value;
            }
            get
            {
                return mValidationCode;
            }
        }

        /// <summary>
        /// Resource setter
        /// </summary>
        public string DefaultResourceValue
        {
            set
            {
                // Replaces the value under GatewayStringConstants.DefaultResourceName, which is
                // the resource CheckValidationCode reads.
                Resource res = new Resource(GatewayStringConstants.DefaultResourceName, value);
                mResources.SetResource(res);
            }
            get
            {
                // Null when no default resource has been set.
                Resource res = mResources.GetResource(GatewayStringConstants.DefaultResourceName);
                if (res == null)
                {
                    return null;
                }
                return res.Value;
            }
        }

        #endregion

        #region internal methods
        /// <summary>
        /// Parses the same children as the constructor but starts from an empty validation code
        /// instead of "0". Nothing is thrown to the caller; failures end up in the log.
        /// </summary>
        internal static void CheckValidationCode(string licenseNumber, string offeringCode, XmlElement node)
        {
            try
            {
                string validationCode = "";
                Resources resources = new Resources();

                foreach (XmlNode n in node.ChildNodes)
                {
                    if (n.Name == "Resources")
                    {
                        resources.AddResources((XmlElement)n);
                    }
                    else if (n.Name == "ValidationCode")
                    {
                        validationCode = n.InnerText;
                    }
                }

                CheckValidationCode(licenseNumber, offeringCode, validationCode, resources);
            }
            catch (Exception exception)
            {
                ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
                log.Error("Failed to validate validation code", exception);
            }
        }

        internal static void CheckValidationCode(string licenseNumber, string offeringCode, string validationCode, Resources resources)
        {
            //
            // Validate Activation Code
            //

            Resource resource = resources.GetResource(GatewayStringConstants.DefaultResourceName);
            string resourceValue = null;
            // Without the default resource the code is not checked at all, and only a warning is
            // logged.
            if (resource == null)
            {
                ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
                string msg = string.Format("No resource id for {0},{1}", licenseNumber, offeringCode);
                log.Warning(msg);
                return;
            }

            resourceValue = resource.Value;
            PhoneTransactionManager manager = new PhoneTransactionManager();
            bool result = manager.IsEnablementCodeValid(licenseNumber, offeringCode, resourceValue, validationCode);

            // An invalid code is reported by a warning only, so the caller cannot tell from this
            // method whether validation passed.
            if (!result)
            {
                ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
                string msg = string.Format("{0},{1},{2},{3} invalid", licenseNumber, offeringCode, resourceValue, validationCode);
                log.Warning(msg);
            }
        }

        #endregion

        #region Members
        /// <summary>
        /// Kept when the XML has no ValidationCode element, and written out by ToXml.
        /// </summary>
        private string mValidationCode = "0";
        private Properties mProperties = new Properties();
        private Resources mResources = new Resources();

        #endregion

        #region Public Methods
        /// <summary>
        /// Set a Property into the overridden license terms
        /// </summary>
        /// <param name="property">The property would be overwritten if there's already a property with the same name</param>
        public void SetProperty(Property property)
        {
            mProperties.SetProperty(property);
        }

        /// <summary>
        /// Remove the property from the overridden license terms
        /// </summary>
        /// <param name="property">The property to be removed, if the property doesn't exists, nothing will happen</param>
        public void RemoveProperty(Property property)
        {
            mProperties.RemoveProperty(property);
        }

        /// <summary>
        /// Retrieve property by name
        /// </summary>
        /// <param name="name">Name of the property to be retrieved</param>
        /// <returns>The property if a property with the given name is found, null if not</returns>
        public Property GetProperty(string name)
        {
            return mProperties.GetProperty(name);
        }

        /// <summary>
        /// Clears all the properties, thereby reverts back to the default
        /// </summary>
        public void ClearProperties()
        {
            mProperties.ClearAllProperties();
        }

        internal Properties GetProperties()
        {
            return mProperties;
        }

        /// <summary>
        /// Set a resourcename, value pair
        /// </summary>
        /// <param name="resource">The resource that needs to be set</param>
        public void SetResource(Resource resource)
        {
            mResources.SetResource(resource);
        }

        /// <summary>
        /// Get the resource value for resource name
        /// </summary>
        /// <param name="name">Resource name to be retrieved</param>
        /// <returns>If a resource of that name is found, otherwise null</returns>
        public Resource GetResource(string name)
        {
            return mResources.GetResource(name);
        }

        /// <summary>
        /// Clears all the resources
        /// </summary>
        public void ClearResources()
        {
            mResources.ClearAllResources();
        }

        public string ToXml()
        {
            StringBuilder strb = new StringBuilder();

            // Writes ValidationCode, then Properties, then Resources, inside the DataRepository
            // default namespace.
            strb.AppendFormat("<OverriddenLicenseTerms xmlns=\"{0}\">", DataRepository.DefaultNamespace);
            strb.AppendFormat("<ValidationCode>{0}</ValidationCode>", mValidationCode);
            strb.AppendFormat("{0}", mProperties.ToXml());
            strb.AppendFormat("{0}", mResources.ToXml());
            strb.Append("</OverriddenLicenseTerms>");

            return strb.ToString();
        }
        #endregion
    }
}
