/*
 * Parameter object that adds a license number to the offering code kept by EntitlementParam. It
 * overrides CustomParam to return that number and CustomParamTagName to return a fixed tag name,
 * so code working through the base type sees the license number under that tag.
 */
using System.Runtime.InteropServices;

namespace Intuit.Jalrato.Map.Features.EntitlementClient.Api.Entitlements
{
    [
    ClassInterface( ClassInterfaceType.None ),
    ComVisible( false ),
    System.ComponentModel.EditorBrowsable( System.ComponentModel.EditorBrowsableState.Never )
    ]
    public class EntitlementLicenseParam : EntitlementParam
    {
        private string mLicenseNumber;
        public EntitlementLicenseParam( string licenseNumber, string offeringCode )
            : base( offeringCode )
        {
            mLicenseNumber = licenseNumber;
        }

        public string LicenseNumber
        {
            get
            {
                return mLicenseNumber;
            }
            set
            {
                mLicenseNumber = value;
            }
        }

        /// <summary>
        /// Reads through the property, so a later set of LicenseNumber changes this value too.
        /// </summary>
        public override string CustomParam
        {
            get
            {
                return LicenseNumber;
            }
        }

        public override string CustomParamTagName
        {
            get
            {
                return "LicenseNumber";
            }
        }
    }
}
