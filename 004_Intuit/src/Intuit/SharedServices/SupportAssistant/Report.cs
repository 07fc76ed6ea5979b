/*
 * Collects a support report from four parts: system information, file version details, attached
 * data files and user details. The parts are configured either from an XML document or by default
 * constructors. PreCompile runs PreCompileReport on a background thread at below-normal priority
 * to load file contents and build detail text ahead of time, and mDone signals when it has
 * finished. Every report accessor and GetZipData first calls WaitForBackgroundThread, which waits
 * about two seconds at most before aborting the thread. GetZipData then packs the sections and the
 * checked files into an in-memory zip.
 */
using System;
using System.Text;
using System.Threading;
using System.IO;
using System.Xml;
using System.Windows.Forms;
using ICSharpCode.SharpZipLib.Zip;

namespace Intuit.SharedServices.SupportAssistant
{
	public class Report
	{
		SystemInfo mSystemInfo;
		FileDetails mFileDetails;
		FileContents mFileContents;

		Thread mPrecompileThread;
		UserInfo mUserInfo = new UserInfo();
		/// <summary>
		/// Starts signalled, so if PreCompile is never called the waits return at once.
		/// </summary>
		ManualResetEvent mDone = new ManualResetEvent(true);

		public Report(string xml)
		{
			XmlDocument doc = new XmlDocument();
			doc.LoadXml(xml);

			// Each section is read from a direct child of the root element: SystemInfo,
			// FileDetails and DataFilesToSend.
			XmlNode systemInfoNode = doc.DocumentElement.SelectSingleNode("SystemInfo");
			mSystemInfo = new SystemInfo((XmlElement)systemInfoNode);

			XmlNode fileDetailsNode = doc.DocumentElement.SelectSingleNode("FileDetails");
			mFileDetails = new FileDetails((XmlElement)fileDetailsNode);

			XmlNode fileContentsNode = doc.DocumentElement.SelectSingleNode("DataFilesToSend");
			mFileContents = new FileContents((XmlElement)fileContentsNode);
		}

		public Report()
		{
			mSystemInfo = new SystemInfo();
			mFileDetails = new FileDetails();
			mFileContents = new FileContents();
		}

		public SystemInfo SystemInfo
		{
			get
			{
				return mSystemInfo;
			}
		}

		public FileDetails FileDetails
		{
			get
			{
				return mFileDetails;
			}
		}

		public UserInfo UserInfo
		{
			get
			{
				return mUserInfo;
			}
		}

		public FileContents FileContents
		{
			get
			{
				return mFileContents;
			}
		}

		public void AddDirectoryToDetail(string dir)
		{
			mFileDetails.AddDirectoryToDetail(dir);
		}

		public void AddGacFileToDetail(string file)
		{
			mFileDetails.AddGacFileToDetail(file);
		}

		public void AddSystemFileToDetail(string file)
		{
			mFileDetails.AddSystemFileToDetail(file);
		}

		public string Details
		{
			get
			{
				WaitForBackgroundThread();
				return GetDetails();
			}
		}

		internal string FileDetailsSection
		{
			get
			{
				WaitForBackgroundThread();
				return mFileDetails.Details;
			}
		}

		internal string SystemInfoSection
		{
			get
			{
				WaitForBackgroundThread();
				return mSystemInfo.Details;
			}
		}

		public string GetDetails()
		{
			string details = "~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~\r\n";
			// FileDetails.Details caches its text, so after a completed precompile this call does
			// not rescan the disk.
			details += mFileDetails.Details;
			details += "~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~\r\n";
			details += mSystemInfo.Details;
			details += "~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~\r\n";
			return details;
		}

		private void PreCompileReport()
		{
			try
			{
				mFileContents.GetFileContentsToSend();
				// The returned text is only printed; the call matters because it makes FileDetails
				// build and cache its report on this background thread.
				string dummyToForceCollectionPriorToBackgroundThreadDeath = GetDetails();
				Console.WriteLine(dummyToForceCollectionPriorToBackgroundThreadDeath);
			}
			catch(Exception ex)
			{
				Console.Error.WriteLine(ex.Message);
			}
			// Being after the catch, this releases waiters even when collection failed with an
			// ordinary exception.
			mDone.Set();
		}

		public void Cancel()
		{
			// Requires an earlier PreCompile call, since mPrecompileThread is only assigned there.
			mPrecompileThread.Abort();
		}

		internal void PreCompile()
		{
			// Reset must come before the thread starts, so that a caller waiting afterwards blocks
			// until PreCompileReport calls Set.
			mDone.Reset();
			ThreadStart taskStart = new ThreadStart(PreCompileReport);
			mPrecompileThread = new Thread(taskStart);
			mPrecompileThread.Priority = ThreadPriority.BelowNormal;
			mPrecompileThread.Start();
			Thread.Sleep(50);
		}

		public void AddFileToSend(string file, bool binary)
		{
			mFileContents.AddFileToSend(file, binary);
		}

		private void WaitForBackgroundThread()
		{
			// A zero timeout only tests the event: if the thread has finished or was never
			// started, nothing more is done.
			if(mDone.WaitOne(0, true))
			{
				return;
			}

			// With maxLoops at 1 the loop below makes up to two one-second waits. If the first
			// wait times out, i ends at 1 and the thread is aborted.
			int maxLoops = 1;
			{
				// Raising the priority lets the thread finish sooner while the user sees a wait
				// cursor.
				mPrecompileThread.Priority = ThreadPriority.AboveNormal;
				using(new WaitCursor())
				{
					int i=0;
					for(;!mDone.WaitOne(1000, false) && i<maxLoops; i++) ;
					if(i >= maxLoops)
					{
						mPrecompileThread.Abort();
						i=0;
						for(;!mDone.WaitOne(1000, false) && i<maxLoops; i++) ;
						// An aborted thread does not reach the Set call in PreCompileReport, so
						// this forces the event on and later calls return at once.
						mDone.Set();
					}
				}
			}
		}

		public byte[] GetZipData()
		{
			WaitForBackgroundThread();
			byte[] zipBuffer = null;
			using(MemoryStream outStream = new MemoryStream())
			{
				using (ICSharpCode.SharpZipLib.Zip.ZipOutputStream compressedStream = new ZipOutputStream(outStream))
				{
					// SharpZipLib levels run from 0 (store) to 9 (best); 6 trades speed against
					// size.
					int compressionLevel = 6;
					compressedStream.SetLevel(compressionLevel);
					AddZipEntry("SystemInfo.txt", mSystemInfo.Details, compressedStream);
					AddZipEntry("FileInfo.txt", mFileDetails.Details, compressedStream);

					foreach(FileContent fileContent in mFileContents.FilesToSend)
					{
						string fileName = Path.GetFileName(fileContent.Name);
						// Unchecked files are left out; checked ones go through the text or byte
						// overload depending on the Binary flag.
						if(fileContent.Send && !fileContent.Binary)
						{
							AddZipEntry(fileName, fileContent.StringContents, compressedStream);
						}
						else if(fileContent.Send)
						{
							AddZipEntry(fileName, fileContent.BinaryContents, compressedStream);
						}
					}
					AddZipEntry("UserDetails.txt", mUserInfo.UserDetails, compressedStream);
					// Finish writes the zip's closing directory, so the bytes copied below form a
					// complete archive.
					compressedStream.Finish();
				}
				zipBuffer = outStream.ToArray();
			}
			return zipBuffer;
		}

		private void AddZipEntry(string name, string data, ZipOutputStream outStream)
		{
			// ASCIIEncoding replaces each non-ASCII character with '?', so such text is altered in
			// the zip.
			ASCIIEncoding encoding = new ASCIIEncoding();

			ZipEntry entry = new ZipEntry(name);
			byte[] buffer = encoding.GetBytes(data);

			outStream.PutNextEntry(entry);
			outStream.Write(buffer, 0, buffer.Length);
			outStream.Flush();
		}

		private void AddZipEntry(string name, byte[] data, ZipOutputStream outStream)
		{
			ASCIIEncoding encoding = new ASCIIEncoding();

			ZipEntry entry = new ZipEntry(name);
			outStream.PutNextEntry(entry);
			// Binary data is written byte for byte, without any text encoding.
			outStream.Write(data, 0, data.Length);
			outStream.Flush();
		}
	}

	/// <summary>
	/// Holds a name and a value; both can be changed after construction.
	/// </summary>
	public class CustomTag
	{
		String mName;
		String mValue;

		public CustomTag(String name, String value)
		{
			mName = name;
			mValue = value;
		}

		public String Name
		{
			get
			{
				return mName;
			}
			set
			{
				mName = value;
			}
		}

		public String Value
		{
			get
			{
				return mValue;
			}
			set
			{
				mValue = value;
			}
		}
	}
}
