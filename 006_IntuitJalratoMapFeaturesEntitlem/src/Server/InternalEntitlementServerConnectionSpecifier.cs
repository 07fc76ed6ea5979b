namespace Intuit.Jalrato.Map.Features.EntitlementClient.Common.Server
{
    using System.Xml.Serialization;

    /// <summary>
    /// This class is used to describe how to contact an entitlement server and the values available for this machine at the time it was created.
    /// </summary>
    public class InternalEntitlementServerConnectionSpecifier
    {
        private string mComputerName;
        private string mIPAddress;
        private string mLicenseNumber;
        private string mOfferingCode;

        /// <summary>
        /// Initializes a new instance of the InternalEntitlementServerConnectionSperifier class.
        /// </summary>
        public InternalEntitlementServerConnectionSpecifier()
        {
        }

        /// <summary>
        /// Stores the values as given. No null or format checks are made on any of them.
        /// </summary>
        public InternalEntitlementServerConnectionSpecifier(string computerName, string ipAddress, string licenseNumber, string offeringCode)
        {
            this.mComputerName = computerName;
            this.mIPAddress = ipAddress;
            this.mLicenseNumber = licenseNumber;
            this.mOfferingCode = offeringCode;
        }

        /// <summary>
        /// Gets or sets the name of the computer where you will find the service you want to connect to.
        /// </summary>
        [XmlElement]
        public string ComputerName
        {
            get 
            {
                return this.mComputerName;
            }
            set
            {
                this.mComputerName = value;
            }
        }

        /// <summary>
        /// Gets or sets the IP address of the computer where you will find the service you want to connect to.
        /// </summary>
        [XmlElement]
        public string IPAddress
        {
            get
            {
                return this.mIPAddress;
            }
            set
            {
                this.mIPAddress = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating the license number that will be used to connect with the entitlement server.
        /// </summary>
        [XmlElement]
        public string LicenseNumber
        {
            get
            {
                return this.mLicenseNumber;
            }
            set
            {
                this.mLicenseNumber = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating the offering code that will be used to  connect with the entitlement server.
        /// </summary>
        [XmlElement]
        public string OfferingCode
        {
            get
            {
                return this.mOfferingCode;
            }
            set
            {
                this.mOfferingCode = value;
            }
        }
    }
}
