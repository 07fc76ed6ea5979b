/*
 * Models the data files that a support report can attach. FileContent holds one file's full path,
 * a binary flag, its loaded contents and a Send flag the user can clear. FileContents builds a
 * list of them from an XML element's File and BinaryFile children, each joined to the common
 * application data folder, dropping paths that do not exist at that moment. GetFileContentsToSend
 * later reads every listed file once: text into a string, binary into a byte array. Read failures
 * become an error message or an empty array rather than an exception.
 */
using System;
using System.Collections;
using System.IO;
using System.Xml;


namespace Intuit.SharedServices.SupportAssistant
{
	public class FileContent
	{
		/// <summary>
		/// Returns the full path, which is the text the list boxes display for each entry.
		/// </summary>
		public override string ToString()
		{
			return mName;
		}

		private bool mBinary = false;
		private string mName = "";
		/// <summary>
		/// Holds a string or a byte array depending on how the file was read; it can only be set
		/// from outside and is read through the typed getters.
		/// </summary>
		private object mContents = null;
		/// <summary>
		/// Defaults to true, so a file goes into the report unless the user unchecks it.
		/// </summary>
		private bool mSend = true;

		public FileContent(string fileName, bool binary)
		{
			mName = fileName;
			mBinary = binary;
		}

		public bool Binary
		{
			get
			{
				return mBinary;
			}
		}

		public string Name
		{
			get
			{
				return mName;
			}
		}

		public object Contents
		{
			set
			{
				mContents = value;
			}
		}

		public string StringContents
		{
			get
			{
				// Before GetFileContentsToSend has filled this entry, the getter returns an empty
				// string.
				if(mContents == null)
				{
					return "";
				}
				else
				{
					return (string)mContents;
				}
			}
		}

		public byte[] BinaryContents
		{
			get
			{
				// An unloaded entry gives a zero-length array, so the zip writer adds an empty
				// entry.
				if(mContents == null)
				{
					return new byte[0];
				}
				else
				{
					return (byte[])mContents;
				}
			}
		}

		public bool Send
		{
			get
			{
				return mSend;
			}
			set
			{
				mSend = value;
			}
		}

	}


	public class FileContents
	{	
		private  ArrayList mFilesToSend = new ArrayList();
		
		private bool mFileContentsProcessed = false;

		public FileContents(XmlElement element)
		{
			// "File" matches only direct child elements with that name; for example, InnerText
			// "App\\log.txt" becomes that path under the common application data folder.
			XmlNodeList nodes = element.SelectNodes("File");
			String appDataDir = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
			foreach(XmlNode node in nodes)
			{
				AddFileToSend(Path.Combine(appDataDir, node.InnerText), false);
			}

			nodes = element.SelectNodes("BinaryFile");
			appDataDir = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
			foreach(XmlNode node in nodes)
			{
				AddFileToSend(Path.Combine(appDataDir, node.InnerText), true);
			}
		}

		public FileContents()
		{
		}

		public ArrayList FilesToSend
		{
			get
			{
				return mFilesToSend;
			}
		}

		/// <summary>
		/// A missing path is dropped silently; the same path added twice gives two entries.
		/// </summary>
		public void AddFileToSend(string file, bool binary)
		{
			if(!File.Exists(file))
			{
				return;
			}

			FileContent fc = new FileContent(file, binary);
			mFilesToSend.Add(fc);
		}

		public void GetFileContentsToSend()
		{
			// The flag makes loading happen only once; files added after the first call are never
			// read.
			if(mFileContentsProcessed)
			{
				return;
			}
			// The flag is set before the loop, so an exception partway through does not cause a
			// later retry.
			mFileContentsProcessed = true;

			foreach(FileContent fileContent in mFilesToSend)
			{	
				string name = fileContent.Name;
				FileInfo fileInfo = new FileInfo(name);
				// The file can disappear between AddFileToSend and this point; the message then
				// becomes the entry's contents.
				if(!fileInfo.Exists)
				{
					fileContent.Contents = name + " does not exist.";
					continue;
				}

				if(fileContent.Binary)
				{
					fileContent.Contents = ReadBinaryFile(name);
				}
				else
				{
					fileContent.Contents = ReadTextFile(name);
				}
			}
		}

		private string ReadTextFile(string file)
		{
			try
			{
				using (FileStream inFile = new FileStream(file, FileMode.Open, FileAccess.Read)) 
				using (StreamReader reader = new StreamReader(inFile))
				{
					return reader.ReadToEnd();
				}
				
			}
			catch(Exception e)
			{
				// The error text is returned as the file's contents, so it appears in the report
				// in place of the data.
				return "Failed to read file: " + e.Message + "\r\n";
			}

		}

		private byte[] ReadBinaryFile(string file)
		{
			try
			{
				using (FileStream inFile = new FileStream(file, FileMode.Open, FileAccess.Read)) 
				using (BinaryReader reader = new BinaryReader(inFile))
				{
					// FileStream.Length is a long but array lengths here are int, so larger files
					// are skipped rather than allocated.
					if(inFile.Length <= Int32.MaxValue) 
					{
						// if the file is small, just read the whole thing.
						byte[] input = new byte[ inFile.Length ];
						reader.Read(input, 0, input.Length);
						return input;
					} 
					else 
					{
						// file is too big so just skip it
						return new byte[0];
					}
				}
			}
			catch
			{
				// Any failure to open or read yields an empty array, so the entry still appears in
				// the zip.
				return new byte[0];
			}
		}
	}
}
