/*
 * Builds a plain-text description of the machine and the current process for a support report,
 * using Environment, Process and WMI queries through System.Management. Details assembles the text
 * once, calling each Query method in a fixed order and caching the result, so later reads return
 * the same string. Each Query method traps its own errors and writes the error text into its
 * section, so one failing WMI class leaves the other sections intact. The XML constructor supplies
 * the service captions to look up, and two format helpers turn sizes and clock speeds into
 * readable text.
 */
using System;
using System.IO;
using System.Text;
using System.Collections;
using System.Xml;
using System.Xml.XPath;
using System.Security.Principal;
using System.Diagnostics;
using System.Management;

namespace Intuit.SharedServices.SupportAssistant {
	public class SystemInfo {
		private string mProcessName;
		/// <summary>
		/// Service captions read from Services/Service elements. With the parameterless constructor
		/// this list stays empty, so Details then lists no services.
		/// </summary>
		ArrayList mServices = new ArrayList();
		public SystemInfo() {
		}
		public SystemInfo(XmlElement root) {
			XmlNodeList nodesList = root.SelectNodes("Services/Service");
			foreach (XmlNode node in nodesList)
				mServices.Add(node.InnerText);
		}
		/// <summary>
		/// Resolved on first read and cached. If the process lookup throws, the value becomes
		/// Unknown, the message goes to standard error, and that fallback is kept for later reads.
		/// </summary>
		public string ProcessName {
			get {
				if (mProcessName == null) {
					try {
						mProcessName = Process.GetCurrentProcess().ProcessName;
					} catch (Exception ex) {
						mProcessName = "Unknown";
						Console.Error.WriteLine(ex.Message);
					}
				}
				return mProcessName;
			}
		}
		string mSystemDetails = null;
		/// <summary>
		/// After the first read the cached string is returned without querying again, even when it
		/// ends with an error line. An exception in the Environment or ProcessName steps stops the
		/// build there, and the partial text plus the error message is what gets cached.
		/// </summary>
		public string Details {
			get {
				if (null != mSystemDetails) return mSystemDetails;
				try {
					mSystemDetails = "System Details\r\n\r\n";
					mSystemDetails += "System Time: " + DateTime.Now.ToLongDateString() + "\r\n";
					mSystemDetails += "OS Version: " + Environment.OSVersion.ToString() + "\r\n";
					mSystemDetails += "CLR Version: " + Environment.Version.ToString() + "\r\n";
					mSystemDetails += "Process Name: " + this.ProcessName + "\r\n";
					mSystemDetails += "Machine Name: " + Environment.MachineName + "\r\n";
					mSystemDetails += "Current Directory: " + Environment.CurrentDirectory + "\r\n";
					mSystemDetails += QueryOSInformation();
					mSystemDetails += QueryProcessorInformation();
					mSystemDetails += QueryMemoryInformation();
					mSystemDetails += QueryTimeZoneInformation();

					// Services are queried in the order their elements appeared in the XML.
					foreach (string service in mServices) {
						mSystemDetails += QueryServiceInformation(service);
					}
					mSystemDetails += QueryNetworkInformation();
					mSystemDetails += QueryProductInformation();
				} catch (Exception ex) {
					mSystemDetails += "Unable to collect all system information: " + ex.Message + "\r\n";
				}
				return mSystemDetails;
			}
		}
		/// <summary>
		/// To get the OS info
		/// </summary>
		/// <returns></returns>
		internal string QueryOSInformation() {
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			try {
				Console.WriteLine("Getting OS info");
				// Every matching instance adds its own block of five lines, and a null property
				// prints as blank.
				ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT * FROM Win32_OperatingSystem");
				ManagementObjectCollection collection = searcher.Get();

				foreach (ManagementObject obj in collection) {
					sb.Append("Operating System: " + obj["Caption"] + "\r\n");
					sb.Append("Version: " + obj["Version"] + "\r\n");
					sb.Append("Manufacturer : " + obj["Manufacturer"] + "\r\n");
					sb.Append("Computer Name : " + obj["csname"] + "\r\n");
					sb.Append("Windows Directory : " + obj["WindowsDirectory"] + "\r\n");
				}
			} catch (System.Threading.ThreadAbortException) {
				throw;	// don't catch thread abort exceptions
			} catch (Exception ex) {
				sb.Append("Unable to collect Win32_OperatingSystem information: " + ex.Message + "\r\n");
			}
			return sb.ToString();
		}
		/// <summary>
		/// To get the processor info
		/// </summary>
		internal string QueryProcessorInformation() {
			StringBuilder sb = new StringBuilder();

			Console.WriteLine("Getting processor info");
			try {
				sb.Append("\r\n");
				ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT * FROM Win32_processor");
				foreach (ManagementObject obj in searcher.Get()) {
					sb.Append("Manufacturer: " + obj["Manufacturer"] + "\r\n");
					sb.Append("Computer Processor: " + obj["Caption"] + "\r\n");
					// MaxClockSpeed is treated as megahertz and L2CacheSize as kilobytes. The
					// cache value is scaled to bytes here and formatSize with false divides it
					// back, so 512 becomes 524288, then 512, shown as 512 KB. A null property
					// makes ToString throw and ends this section with the error line.
					sb.Append("CPU Speed: " + formatSpeed(long.Parse(obj["MaxClockSpeed"].ToString()))+ "\r\n");
					sb.Append("L2 Cache Size: " + formatSize(long.Parse(obj["L2CacheSize"].ToString()) * 1024,false)+ "\r\n");
				}
			} catch (System.Threading.ThreadAbortException) {
				throw;	// don't catch thread abort exceptions
			} catch (Exception ex) {
				sb.Append("Unable to collect Win32_processor information: " + ex.Message + "\r\n");
			}
			return sb.ToString();
		}
		/// <summary>
		/// To get the network info
		/// </summary>
		internal string QueryNetworkInformation() {
			StringBuilder sb = new StringBuilder();

			Console.WriteLine("Getting network info");
			try {
				sb.Append("\r\n");
				ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT * FROM Win32_NetworkProtocol");
				foreach (ManagementObject obj in searcher.Get()) {
					sb.Append("Name: " + obj["Name"] + "\r\n");
					sb.Append("Status: " + obj["Status"] + "\r\n");
				}
			} catch (System.Threading.ThreadAbortException) {
				throw;	// don't catch thread abort exceptions
			} catch (Exception ex) {
				sb.Append("Unable to collect Win32_NetworkProtocol information: " + ex.Message + "\r\n");
			}
			return sb.ToString();
		}
		/// <summary>
		/// To get the product info
		/// </summary>
		internal string QueryProductInformation() {
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			Console.WriteLine("Getting product info");
			try {
				sb.Append("\r\n");
				// Each product instance returned adds a name and version pair.
				ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT * FROM Win32_Product");
				foreach (ManagementObject obj in searcher.Get()) {
					sb.Append("Name: " + obj["Name"] + "\r\n");
					sb.Append("Version: " + obj["Version"] + "\r\n");
				}
			} catch (System.Threading.ThreadAbortException) {
				throw;	// don't catch thread abort exceptions
			} catch (Exception ex) {
				sb.Append("Unable to collect Win32_Product information: " + ex.Message + "\r\n");
			}
			return sb.ToString();
		}
		/// <summary>
		/// To get the timezone info
		/// </summary>
		internal string QueryTimeZoneInformation() {
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			Console.WriteLine("Getting timezone info");
			try {
				sb.Append("\r\n");
				ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT * FROM Win32_timezone");
				foreach (ManagementObject obj in searcher.Get()) {
					sb.Append("Time Zone: " + obj["Caption"] + "\r\n");
				}
			} catch (System.Threading.ThreadAbortException) {
				throw;	// don't catch thread abort exceptions
			} catch (Exception ex) {
				sb.Append("Unable to collect Win32_timezone information: " + ex.Message + "\r\n");
			}
			return sb.ToString();
		}

		/// <summary>
		/// To get the memory info
		/// </summary>
		internal string QueryMemoryInformation() {
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			Console.WriteLine("Getting memory info");
			try {
				sb.Append("\r\n");
				ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT * FROM Win32_LogicalMemoryConfiguration");
				foreach (ManagementObject obj in searcher.Get()) {
					// These values are passed with true, so they are printed as read with only
					// digit grouping added; under an English number format 2097152 becomes
					// 2,097,152 KB.
					sb.Append("Total Page File Space: " + formatSize(long.Parse(obj["TotalPageFileSpace"].ToString()),true) + "\r\n");
					sb.Append("Total Virtual Memory: " + formatSize(long.Parse(obj["TotalVirtualMemory"].ToString()),true) + "\r\n");
					sb.Append("Total Physical Memory: " + formatSize(long.Parse(obj["TotalPhysicalMemory"].ToString()),true) + "\r\n");
				}
			} catch (System.Threading.ThreadAbortException) {
				throw;	// don't catch thread abort exceptions
			} catch (Exception ex) {
				sb.Append("Unable to collect Win32_LogicalMemoryConfiguration information: " + ex.Message + "\r\n");
			}
			return sb.ToString();
		}
		/// <summary>
		/// To get the service info
		/// </summary>
		internal string QueryServiceInformation(string caption) {
			// Outside the NT platform family the service section is left out entirely, heading
			// line included.
			if (Environment.OSVersion.Platform != PlatformID.Win32NT)
				return "";
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			try {
				Console.WriteLine("Getting service info");
				sb.Append("\r\n");
				// The caption sits inside a quoted WQL string, so it goes through escapeWql first.
				// A caption matching no service yields only the leading blank line.
				ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT * FROM Win32_Service WHERE Caption = '" + escapeWql(caption) + "'");
				foreach (ManagementObject obj in searcher.Get()) {
					sb.Append("Caption = " + obj["Caption"] + "\r\n");
					sb.Append("Service State = " + obj["Started"] + "\r\n");
					sb.Append("Start Mode = " + obj["StartMode"] + "\r\n");
				}
			} catch (System.Threading.ThreadAbortException) {
				throw;	// don't catch thread abort exceptions
			} catch (Exception ex) {
				sb.Append("Unable to collect Win32_Service information: " + ex.Message + "\r\n");
			}
			return sb.ToString();
		}

		private string escapeWql(string value)
		{
			if (value == null)
				return "";
			// Backslashes are doubled before quotes are escaped, so the backslashes added for
			// quotes are not doubled again; My'Svc becomes My\'Svc.
			return value.Replace("\\", "\\\\").Replace("'", "\\'");
		}
		
		/// <summary>
		/// With booleanFormatOnly true the value is printed as given; with false it is divided by
		/// 1024 first. Any input below 1024 skips both paths and prints 0 KB for zero or 1 KB
		/// otherwise. Stripping .00 only matches number formats that use a dot as the decimal mark.
		/// </summary>
		private string formatSize(long lSize, bool booleanFormatOnly)
		{
			string strSize = "" ;
			long lTmpSize = 0;
			if(lSize < 1024)
			{
				if(lSize == 0)
				{
					strSize ="0" ;
				}
				else
				{
					strSize ="1";
				}
			}
			else
			{
				if(!booleanFormatOnly)
				{
					lTmpSize=lSize/1024;
				}
				else
				{
					lTmpSize  = lSize;
				}
				strSize = lTmpSize.ToString("n");
				strSize = strSize.Replace(".00","");
			}
			return strSize +" KB";
		}

		/// <summary>
		/// Input is taken as megahertz. Below 1000 it prints unchanged, so 800 gives 800M Hz; from
		/// 1000 up it is divided by 1000 as a float, so 2400 gives 2.4G Hz.
		/// </summary>
		private string formatSpeed(long lSpeed)
		{
			float fSpeed  = 0;
			string strSpeed = "";
			if(lSpeed < 1000)
			{
				strSpeed = lSpeed.ToString() + "M Hz";
			}
			else 
			{
				fSpeed  = lSpeed  /1000.0f ;
				strSpeed = fSpeed.ToString() + "G Hz";
			}
			return strSpeed;
		}
	}
}
