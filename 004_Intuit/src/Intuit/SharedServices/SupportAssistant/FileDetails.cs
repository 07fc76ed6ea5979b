/*
 * Builds a plain-text report of version details for three lists: individual system files,
 * directories walked recursively, and assemblies loaded by partial name. The lists are filled by a
 * constructor, either a fixed set of system files or paths read from an XML element, and can grow
 * through the Add methods. The Details property assembles the report on first use and caches it,
 * so paths added after that read are not reported. Each helper catches its own exceptions and
 * writes a failure line in place of the missing data, so one bad entry does not stop the rest.
 */
using System;
using System.Collections;
using System.IO;
using System.Xml;
using System.Diagnostics;
using Intuit.SharedServices.SupportAssistant;

using System.Text;
using System.Globalization;

namespace Intuit.SharedServices.SupportAssistant
{
	public class FileDetails
	{
		ArrayList mSystemFilesToDetail = new ArrayList();
		ArrayList mDirectoriesToDetail = new ArrayList();
		ArrayList mGacFilesToDetail = new ArrayList();
		/// <summary>
		/// Null means the report has not been built; any non-null value, even one built after an
		/// error, is returned as is.
		/// </summary>
		private string mFileDetails = null;

		/// <summary>
		/// The path is used exactly as given, with no folder prefix; like the other Add methods, it
		/// must be called before the first Details read.
		/// </summary>
		public void AddSystemFileToDetail(string fullFilePath)
		{
			mSystemFilesToDetail.Add(fullFilePath);
		}

		public void AddDirectoryToDetail(string directory)
		{
			mDirectoriesToDetail.Add(directory);
		}

		public void AddGacFileToDetail(string file)
		{
			mGacFilesToDetail.Add(file);
		}

		/// <summary>
		/// Constructors
		/// </summary>
		public FileDetails()
		{
			// SpecialFolder.System is the system directory, so the names below resolve there.
			String winDir = Environment.GetFolderPath(Environment.SpecialFolder.System);

			mSystemFilesToDetail.Add(Path.Combine(winDir, "schannel.dll"));
			mSystemFilesToDetail.Add(Path.Combine(winDir, "WinInet.dll"));
			mSystemFilesToDetail.Add(Path.Combine(winDir, "Crypt32.dll"));
			mSystemFilesToDetail.Add(Path.Combine(winDir, "RasApi32.dll"));
			mSystemFilesToDetail.Add(Path.Combine(winDir, "Shdocvw.dll"));
			mSystemFilesToDetail.Add(Path.Combine(winDir, "SensApi.dll"));
			mSystemFilesToDetail.Add(Path.Combine(winDir, "RasApi32.dll"));

			// Only this entry comes from Program Files rather than the system directory.
			String explorerDir = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);

			mSystemFilesToDetail.Add(Path.Combine(explorerDir, @"Internet Explorer\IExplore.exe"));
		}

		public FileDetails(XmlElement root)
		{
			// The path is relative to the root element, so only File elements inside a SystemFiles
			// child are read; each name is joined to the system directory.
			XmlNodeList nodes = root.SelectNodes("SystemFiles/File");
			String winDir = Environment.GetFolderPath(Environment.SpecialFolder.System);
			foreach(XmlNode node in nodes)
			{
				mSystemFilesToDetail.Add(Path.Combine(winDir,node.InnerText));
			}

			nodes = root.SelectNodes("GacFiles/File");
			foreach(XmlNode node in nodes)
			{
				// GAC names are kept as written and are resolved only when the report is built,
				// through LoadWithPartialName.
				mGacFilesToDetail.Add(node.InnerText);
			}

			String filesDir = Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFiles);
			nodes = root.SelectNodes("CommonFilesDirectories/Directory");
			foreach(XmlNode node in nodes)
			{
				// Common-files directories are added before data directories, so they appear first
				// in the report.
				mDirectoriesToDetail.Add(Path.Combine(filesDir, node.InnerText));
			}

			String dataDir = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
			nodes = root.SelectNodes("DataFilesDirectories/Directory");
			foreach(XmlNode node in nodes)
			{
				mDirectoriesToDetail.Add(Path.Combine(dataDir, node.InnerText));
			}
		}

		public string Details
		{
			get
			{
				// A later read returns the cached text even if lists changed since it was built.
				if(mFileDetails != null)
				{
					return mFileDetails;
				}

				StringBuilder details = new StringBuilder();

				// The helpers catch their own errors, so this handler covers only failures outside
				// them; the text built so far is kept and the message appended.
				try
				{
					details.Append("~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~\r\n");
					details.Append("System File Details\r\n\r\n");
					foreach(string fileName in mSystemFilesToDetail)
					{
						string fileDetails = GetFileDetails(fileName);
						details.Append(fileDetails + "\r\n\r\n");
					}

					details.Append("~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~\r\n");
					details.Append("Intuit File Details\r\n\r\n");
					foreach(string directory in mDirectoriesToDetail)
					{
						string directoryDetails = GetDirectoryDetails(directory);
						details.Append(directoryDetails + "\r\n\r\n");
					}

					// The GAC heading has no tilde separator line, so it follows the directory
					// listings within the same section.
					details.Append("Intuit GAC File Details\r\n\r\n");
					foreach(string file in mGacFilesToDetail)
					{
						string fileDetails = GetGacFileDetails(file);
						details.Append(fileDetails + "\r\n\r\n");
					}
				}
				catch(Exception e)
				{
					details.Append("Failed to collect all info: " + e.Message + "\r\n");
				}

				// The text is cached even when it ends with a failure message, so a later read
				// does not retry the collection.
				mFileDetails = details.ToString();

				return mFileDetails;
			}
		}

		/// <summary>
		/// Produces the path line followed either by "File does not exist." or by six "name =
		/// value" lines; for example, a missing file gives just its path and that one message.
		/// </summary>
		private string GetFileDetails(string file)
		{
			FileInfo finfo = new FileInfo(file);
			StringBuilder sb = new StringBuilder();
			sb.Append(file + "\r\n");
			try
			{
				if(!finfo.Exists)
				{
					// The format string has no placeholders, so this simply appends the text,
					// without a trailing line break.
					sb.AppendFormat(CultureInfo.InvariantCulture, "File does not exist.");
					return sb.ToString();
				}

				// Fields absent from the file's version resource come back null and format as
				// empty text.
				FileVersionInfo fileVersionInfo = FileVersionInfo.GetVersionInfo(file);
				sb.AppendFormat(CultureInfo.InvariantCulture, "File Version = {0}\r\n", fileVersionInfo.FileVersion) ;
				sb.AppendFormat(CultureInfo.InvariantCulture, "Product Version = {0}\r\n", fileVersionInfo.ProductVersion);
				sb.AppendFormat(CultureInfo.InvariantCulture, "Company Name = {0}\r\n", fileVersionInfo.CompanyName);
				sb.AppendFormat(CultureInfo.InvariantCulture, "File Description = {0}\r\n", fileVersionInfo.FileDescription);
				sb.AppendFormat(CultureInfo.InvariantCulture, "Product Name = {0}\r\n", fileVersionInfo.ProductName);
				// CreationTime is local time; the invariant culture fixes only how it is
				// formatted.
				sb.AppendFormat(CultureInfo.InvariantCulture, "Creation time = {0}\r\n", finfo.CreationTime);
			}
			catch(Exception e)
			{
				sb.Append("Failed to get file details:" + e.Message + "\r\n");
			}
			return sb.ToString();
		}

		private string GetGacFileDetails(string file)
		{
			StringBuilder sb = new StringBuilder();
			sb.Append(file + "\r\n");
			try
			{
				// LoadWithPartialName loads the assembly into this process by a partial name and
				// returns null when it cannot be found.
				System.Reflection.Assembly gacAssembly = System.Reflection.Assembly.LoadWithPartialName(file);
				if(null == gacAssembly)
				{
					sb.AppendFormat(CultureInfo.InvariantCulture, "File does not exist\r\n");
					return sb.ToString();
				}

	            // AssemblyDetails fills its string properties with empty text for attributes the
	            // assembly lacks.
	            AssemblyDetails gacAssemblyDetails = new AssemblyDetails(gacAssembly);
				sb.AppendFormat(CultureInfo.InvariantCulture, "Assembly Version = {0}\r\n", gacAssemblyDetails.Version);
				sb.AppendFormat(CultureInfo.InvariantCulture, "Company Name = {0}\r\n", gacAssemblyDetails.Company);
				sb.AppendFormat(CultureInfo.InvariantCulture, "File Description = {0}\r\n", gacAssemblyDetails.Description);
				sb.AppendFormat(CultureInfo.InvariantCulture, "Configuration = {0}\r\n", gacAssemblyDetails.Configuration);
				sb.AppendFormat(CultureInfo.InvariantCulture, "Product Name= {0}\r\n", gacAssemblyDetails.Product);
				sb.AppendFormat(CultureInfo.InvariantCulture, "Title = {0}\r\n", gacAssemblyDetails.Title);
				sb.AppendFormat(CultureInfo.InvariantCulture, "Name = {0}\r\n", gacAssemblyDetails.Name);
			}
			catch(Exception e)
			{
				sb.Append("Failed to get file details:" + e.Message + "\r\n");
			}
			return sb.ToString();
		}

		/// <summary>
		/// Recurses depth first, listing this directory's files before each subdirectory. Each
		/// recursive call catches its own exceptions, so a failing subdirectory does not stop its
		/// siblings. A failure in GetFiles here skips the rest of this directory, including its
		/// subdirectories.
		/// </summary>
		private string GetDirectoryDetails(string directory)
		{
			StringBuilder sb = new StringBuilder();
			sb.Append(directory + "\r\n");

			try
			{
				DirectoryInfo dirInfo = new DirectoryInfo(directory);
				if(!dirInfo.Exists)
				{
					sb.Append("Directory does not exist\r\n");
					return sb.ToString();
				}

				FileInfo [] files = dirInfo.GetFiles();
				foreach(FileInfo fileInfo in files)
				{
					// Example: a folder holding a.dll and a subfolder sub with b.dll gives the
					// folder path, a.dll's details, the sub path, then b.dll's details.
					sb.Append(GetFileDetails(fileInfo.FullName) + "\r\n");
				}

				DirectoryInfo [] subDirectories = dirInfo.GetDirectories();
				foreach(DirectoryInfo subDirInfo in subDirectories)
				{
					sb.Append(GetDirectoryDetails(subDirInfo.FullName));
				}
			}
			catch(Exception e)
			{
				sb.Append("Failed to get file details:" + e.Message + "\r\n");
			}

			return sb.ToString();
		}
	}
}
