using System;
using System.IO;
using System.Text;

namespace Intuit.Jalrato.Map.Core.Tracing
{
	/// <summary>
	/// A log file that rolls over to numbered files once it reaches its share of MaxTotalSizeInBytes,
	/// keeping at most MaxFileCount files (the current one included). Each entry is one line of
	/// delimited elements.
	/// </summary>
	public class RollingLogFile
	{
		private string mFileName;
		private StreamWriter mWriter;
		private long mLength;

		public RollingLogFile(string fileName)
		{
			mFileName = fileName;
			MaxFileCount = 5;
			MaxTotalSizeInBytes = 10 * 1024 * 1024;
			// {0} the path without extension, {1} the roll number, {2} the extension.
			RolledFileNameFormat = "{0}.{1}{2}";
			ElementDelimiter = "\t";
			ElementDelimiterReplacement = " ";
			LineDelimiterReplacement = " ";
		}

		public string FileName
		{
			get { return mFileName; }
		}

		public bool AutoFlush { get; set; }

		public int MaxFileCount { get; set; }

		public int MaxTotalSizeInBytes { get; set; }

		public string RolledFileNameFormat { get; set; }

		public string ElementDelimiter { get; set; }

		public string ElementDelimiterReplacement { get; set; }

		public string LineDelimiterReplacement { get; set; }

		private long MaxFileSizeInBytes
		{
			get { return MaxTotalSizeInBytes / Math.Max(1, MaxFileCount); }
		}

		public void Open()
		{
			if (mWriter != null)
				return;
			FileInfo fileInfo = new FileInfo(mFileName);
			if (fileInfo.Exists && fileInfo.Length >= MaxFileSizeInBytes)
				RollOver();
			mWriter = new StreamWriter(mFileName, true, Encoding.UTF8);
			mWriter.AutoFlush = AutoFlush;
			mLength = mWriter.BaseStream.Length;
		}

		public void WriteLine(LogEntry logEntry)
		{
			string[] elements = logEntry.GetElements();
			StringBuilder line = new StringBuilder();
			for (int i = 0; i < elements.Length; i++)
			{
				if (i > 0)
					line.Append(ElementDelimiter);
				line.Append(Clean(elements[i]));
			}
			mWriter.WriteLine(line.ToString());

			mLength += Encoding.UTF8.GetByteCount(line.ToString()) + mWriter.NewLine.Length;
			if (mLength >= MaxFileSizeInBytes)
			{
				Close();
				Open();
			}
		}

		public void Close()
		{
			if (mWriter != null)
			{
				mWriter.Close();
				mWriter = null;
			}
		}

		public string GetRolledFileName(int number)
		{
			return String.Format(RolledFileNameFormat,
				Path.Combine(Path.GetDirectoryName(Path.GetFullPath(mFileName)), Path.GetFileNameWithoutExtension(mFileName)),
				number, Path.GetExtension(mFileName));
		}

		/// <summary>
		/// The oldest rolled file is dropped, the others move up one number, and the current file
		/// becomes number 1.
		/// </summary>
		private void RollOver()
		{
			int lastNumber = MaxFileCount - 1;
			if (lastNumber < 1)
			{
				File.Delete(mFileName);
				return;
			}
			if (File.Exists(GetRolledFileName(lastNumber)))
				File.Delete(GetRolledFileName(lastNumber));
			for (int number = lastNumber - 1; number >= 1; number--)
			{
				if (File.Exists(GetRolledFileName(number)))
					File.Move(GetRolledFileName(number), GetRolledFileName(number + 1));
			}
			File.Move(mFileName, GetRolledFileName(1));
		}

		private string Clean(string element)
		{
			if (element == null)
				return "";
			if (ElementDelimiter.Length > 0)
				element = element.Replace(ElementDelimiter, ElementDelimiterReplacement);
			return element.Replace("\r\n", LineDelimiterReplacement).Replace("\n", LineDelimiterReplacement).Replace("\r", LineDelimiterReplacement);
		}
	}
}
