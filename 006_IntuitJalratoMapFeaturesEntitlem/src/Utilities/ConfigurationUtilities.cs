using System.IO;
using System.Data.SqlClient;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Logging;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Security;

namespace Intuit.Jalrato.Map.Features.EntitlementClient.Common.Utilities
{
	/// <summary>
	/// Contains static methods for getting configuration locations.
	/// </summary>
	public class ConfigurationUtilities
	{
		/// <summary>
		/// The verbatim string keeps the backslash as a path separator, so this is a two-level
		/// relative folder.
		/// </summary>
		private const string EC_FOLDER_NAME = @"Entitlement Client\v8";
		private const string EC_SERVICE_NAME = "Intuit Entitlement Service v8";
		
    private ConfigurationUtilities ()
		{}

    /// <summary>
    /// Gets the full path to the specified encrypted data file.  This 
    /// method wraps <see cref="GetDataDirectoryLocation"/>, prepending 
    /// the data directory to the passed filename.
    /// </summary>
    /// <param name="file">The encrypted data file for which a full path is desired.</param>
    /// <returns>A FileInfo object describing the location of the specified data file.</returns>
    public static FileInfo GetDataFileLocation(string file)
    {
			string fullpath = Path.Combine (GetDataDirectoryLocation(),file);
      return new FileInfo(fullpath);
    }

    /// <summary>
    /// Gets the full path to the specified encrypted configuration file.  This 
    /// method wraps <see cref="GetDataDirectoryLocation"/>, prepending 
    /// the data directory to the passed filename.
    /// </summary>
    /// <param name="file">The encrypted config file for which a full path is desired.</param>
    /// <returns>A FileInfo object describing the location of the specified data file.</returns>
    public static FileInfo GetConfigFileLocation(string file)
    {
      string fullpath = Path.Combine (GetDataDirectoryLocation(),file);
      return new FileInfo(fullpath);
    }

    /// <summary>
    /// Gets the common directory for the current logged in user.
    /// </summary>
    /// <returns>The full path to the common directory.</returns>
    public static string GetCommonDirectoryLocation ()
    {
			// Each of these getters creates the folder on first use, so callers can write into it
			// at once. Creation fails if the user lacks rights.
			string location = DirectoryUtilities.GetCommonDirectoryLocation ();			
			DirectoryInfo di = new DirectoryInfo (location);
			if (!di.Exists)
			{				
				di.Create();
			}
			return location;
    }

    public static string GetCommonServerDirectoryLocation()
    {
      string location = DirectoryUtilities.GetCommonServerDirectoryLocation ();

      DirectoryInfo di = new DirectoryInfo (location);
      if (!di.Exists)
      {				
        di.Create();
      }

      return location;
    }

    /// <summary>
    /// Gets the roaming (or cached roaming) directory for the current logged in user.
    /// </summary>
    /// <returns>The full path to the user directory.</returns>
    public static string GetDataDirectoryLocation ()
    {
			string location = DirectoryUtilities.GetDataDirectoryLocation ();			
			DirectoryInfo di = new DirectoryInfo (location);
			if (!di.Exists)
			{				
				di.Create();
      }
			return location;
    }

		/// <summary>
		/// The Entitlement client configuration folder name.
		/// </summary>
		/// <returns>Folder name.</returns>
		public static string GetEntitlementClientFolderName ()
		{
			return EC_FOLDER_NAME;
		}

		/// <summary>
		/// The Entitlement client service name.
		/// </summary>
		/// <returns>Service name.</returns>
		public static string GetEntitlementClientServiceName ()
		{
			return EC_SERVICE_NAME;
		}
	}
}
