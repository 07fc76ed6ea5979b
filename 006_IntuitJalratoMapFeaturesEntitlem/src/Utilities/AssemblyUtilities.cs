using System;
using System.IO;
using System.Reflection;

namespace Intuit.Jalrato.Map.Features.EntitlementClient.Common.Utilities
{
    /// <summary>
    /// AssemblyUtilities gets the currently executing assembly location and other static functions which can be used across project.
    /// </summary>
    public abstract class AssemblyUtilities
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        private AssemblyUtilities()
        {
        }
        
        /// <summary>
        /// Get the directory for an assembly. Note that it works around the problem with the shadow copying feature.
        /// </summary>
        /// <param name="theAssembly">Assembly to get the location for.</param>
        /// <returns>Returns the location.</returns>
        public static string GetAssemblyLocation(Assembly theAssembly)
        {
            // Under shadow copying, Location points into the shadow cache. CodeBase still names
            // the original directory.
            if (AppDomain.CurrentDomain.ShadowCopyFiles)
            {
                Uri location = new Uri(theAssembly.CodeBase);
                return Path.GetDirectoryName(location.LocalPath);
            }
            return Path.GetDirectoryName(theAssembly.Location);        
        }
    }
}
