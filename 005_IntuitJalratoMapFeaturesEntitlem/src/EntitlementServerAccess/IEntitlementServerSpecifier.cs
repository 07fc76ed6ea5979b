using System.Xml.Serialization;

using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Utilities;

namespace Intuit.Jalrato.Map.Features.EntitlementClient.Api.EntitlementServerAccess
{
    /// <summary>
    ///     Represents information that specifies an Entitlement Server.  An example is an
    ///     IP Address and port number.
    /// </summary>
    public interface IEntitlementServerSpecifier
    {
        /// <summary>
        /// Properties that a server specifier exposes for XML and COM use.
        /// </summary>
        string ComputerName { get; set; }


        string IPAddress { get; set; }


        int Port { get; set; }


        /// <summary>
        /// This property is excluded from the XML form in the implementation.
        /// </summary>
        string LocatorConfigFilePath { get; set; }
    }
}
