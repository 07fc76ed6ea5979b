using System;
using System.IO;
using System.Text;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Reflection;
using System.Security.Cryptography;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Logging;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Utilities;

namespace Intuit.Jalrato.Map.Features.EntitlementClient.Common.Security
{
	/// <summary>
	/// This class is used to generate the resource id, fingerprint based on
	/// the disk volume serial number for the machine
	/// </summary>
	public sealed class SecurityManager
	{
		/// <summary>
		/// Logger for the SecurityManager
		/// </summary>
		private static readonly ILog mLog = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

		/// <summary>
		/// To prevent accidental creation
		/// </summary>
		private SecurityManager()
		{
		}
		
		/// <summary>
		/// This function will return drive volume serial number
		/// </summary>
		/// <param name="rootPathName">Root path</param>
		/// <param name="volumeNameBuffer">Volume name</param>
		/// <param name="volumeNameSize">Volume name size</param>
		/// <param name="volumeSerialNumber">Volume serial number</param>
		/// <param name="maximumComponentLength">Max component length</param>
		/// <param name="fileSystemFlags">FileSystemFlags</param>
		/// <param name="fileSystemNameBuffer">FileSystemName</param>
		/// <param name="nFileSystemNameSize">FileSystemNameSize</param>
		/// <returns>true: GetVolumeInformation() succeeded, false: failed</returns>
		[DllImport("Kernel32.dll", SetLastError=true, CharSet=CharSet.Auto)]
		private static extern bool GetVolumeInformation(
			string rootPathName,
			StringBuilder volumeNameBuffer,
			int volumeNameSize,
			out uint volumeSerialNumber,
			out uint maximumComponentLength,
			out uint fileSystemFlags,
			StringBuilder fileSystemNameBuffer,
			int nFileSystemNameSize);

		/// <summary>
		/// This function will check whether the resource id is valid
		/// </summary>
		/// <param name="resourceId">Resource id</param>
		/// <param name="fingerPrint">Finger print</param>
		/// <returns>Returns true if valid, false otherwise</returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool IsResourceIdValid(string resourceId, string fingerPrint) 
		{               
			//checks for any intrustion in the system.If so throws
			CodeAccessSecurityCheck.DemandCodeAccessSecurity();		  

			// Must build the same string as GenerateResourceId, the decimal id followed directly
			// by the serial digits, or a valid pair will not match.
			Byte[] bytes = Encoding.ASCII.GetBytes(resourceId + GetDiskVolumeSerialNumber());        
			Byte[] hash = HashProvider.ComputeHash(bytes, "SHA1");
			// The comparison is exact and case-sensitive on the Base64 text, so a fingerprint
			// moved to another system drive fails here.
			return fingerPrint.Equals(Convert.ToBase64String(hash));
		}

		/// <summary>
		/// This function will generate a resourceid and fingerprint based on the machine's disk volume serial number
		/// </summary>
		/// <param name="resourceId">Reference to the resource id</param>
		/// <param name="fingerPrint">Reference to finger print</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void GenerateResourceId(out string resourceId, out string fingerPrint)
		{     
			//checks for any intrustion in the system.If so throws
			CodeAccessSecurityCheck.DemandCodeAccessSecurity();		  

			resourceId = null;
			fingerPrint = null;

			// Sixteen random bytes give the id its uniqueness; the id is stored as their decimal
			// text.
			Byte[] bytes = new Byte[16];
			using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
			{
				rng.GetBytes(bytes);
			}
			BigInteger b = new BigInteger(bytes);
			resourceId = b.ToString(10);
			// The fingerprint ties the id to this machine: Base64 of a SHA1 hash over the ASCII
			// bytes of id plus volume serial.
			Byte[] bytes1 = Encoding.ASCII.GetBytes(resourceId + GetDiskVolumeSerialNumber());     
			Byte[] hash = HashProvider.ComputeHash(bytes1, "SHA1");
			fingerPrint = Convert.ToBase64String(hash);
		}


		/// <summary>
		/// Get the logical drive volume serial number.  This ID is used
		/// for the machine specific hash code.
		/// </summary>
		/// <returns></returns>
		private static string GetDiskVolumeSerialNumber()
		{
			uint serialNum, maxCompLength, fileFlags;			

			// The system drive is found as the first logical drive root, such as a drive letter
			// with colon and backslash, that occurs in the system directory path.
			string path = Environment.SystemDirectory;
			String[] logicalDrives = Environment.GetLogicalDrives();
			string drive = null;
			foreach( string d in logicalDrives )
			{
				if( path.IndexOf( d ) >= 0 )
				{
					drive = d;
					break;
				}
			}

			bool success = GetVolumeInformation(
				drive,      // input root path   
				null,       // output volume name buffer  
				0,          // size of volume name buffer         
				out serialNum,   // output volume serial number        
				out maxCompLength,//output maximum file name component length  
				out fileFlags,    //output file system flags            
				null,   // output file system name buffer    
				0   //size of file system name buffer   
				); 			

			// When the call fails a fixed serial is used, so the result stays the same across
			// calls on that machine and the failure is only logged.
			if( !success )
			{
				serialNum = 383726501;
				
				// The last Win32 error is readable here because the import sets SetLastError.
				string logMsg = string.Format("GetVolumeInformation failed: Error code = {0}", Marshal.GetLastWin32Error() );    
				mLog.Error( logMsg );
			}

			return Convert.ToString( serialNum );
		}

		/// <summary>
		/// Find if a debugger is present.
		/// </summary>
		/// <returns>Always false.</returns>
		public static bool IsDebuggerPresent()
		{
			return false;
		}
	}
}
