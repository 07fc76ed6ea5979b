using System;
using System.Linq;
using Intuit.Jalrato.Map.Features.Metrix.Models;

namespace Intuit.Jalrato.Map.Features.Metrix.Transport
{
    /// <summary>
    /// Used to retrieve the application configuration from an external location.
    /// </summary>
    internal abstract class ApplicationConfigurationRetriever
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ApplicationConfigurationRetriever"/> class.
        /// </summary>
        protected ApplicationConfigurationRetriever()
        {
        }

        /// <summary>
        /// Retrieve the application configuration values (if any) for the given
        /// application configuration id.
        /// </summary>
        /// <param name="applicationConfigurationId">The application configuration id to retrieve config values for.</param>
        /// <param name="serverUtcDateTime">The date and time (UTC) of the server time (the coordinated universal time (UTC) when the 
        /// operation completed on the remote server).  If the date and time (UTC) of the server cannot
        /// be determined, this parameter is set to DateTime.MinValue</param>
        /// <param name="clientUtcDateTime">The date and time (UTC) of the client time (the coordinated universal time (UTC) when the 
        /// operation completed on the client).  If the date and time (UTC) of the client cannot
        /// be determined, this parameter is set to DateTime.MinValue</param>
        /// <returns>An object whose configuration the properties represent the client configuration or null if one is not found.</returns>
        internal abstract MetrixClientConfiguration RetrieveMetrixClientConfiguration(int applicationConfigurationId,
            out DateTime serverUtcDateTime, out DateTime clientUtcDateTime);

        /// <summary>
        /// Creates the application configuration retriever that will retrieve the 
        /// configuration from the <see cref="ApplicationConfigurationRetrieverImplementation"/> location.
        /// </summary>
        /// <param name="impl">The location of the configuration</param>
        /// <returns>An instance of <see cref="ApplicationConfigurationRetriever"/>.</returns>
        internal static ApplicationConfigurationRetriever Create(ApplicationConfigurationRetrieverImplementation impl)
        {
            ApplicationConfigurationRetrieverImplementation retrieverLocation = impl;

            // Only this one implementation value is supported, and a new retriever is returned on
            // every call.
            if (retrieverLocation == ApplicationConfigurationRetrieverImplementation.QuickBase)
            {
                // the quickbase client will be the first location to check for configuration
                return new QuickBaseAppConfigRetriever();
            }

            // Reached for every other value, including values not defined in the enum.
            throw new NotImplementedException();
        }
    }
}
