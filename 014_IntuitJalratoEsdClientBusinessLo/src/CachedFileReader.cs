/*
 * Gives random-access byte reads over one file that stays open for the object's lifetime. The
 * constructor opens the file for shared read/write and records its last write time. GetBytes seeks
 * and reads under a lock so that concurrent callers do not disturb each other's position. IsValid
 * compares the recorded time with the file's current one. Dispose closes the reader and the
 * stream.
 */
using System;
using System.IO;
using Intuit.Jalrato.Esd.Core.Portable.Logging;
using Intuit.Jalrato.Esd.Client.Common.Logging;

namespace Intuit.Jalrato.Esd.Client.BusinessLogic.Specific
{
	/// <summary>
	/// Summary description for CachedFileReader.
	/// </summary>
	class CachedFileReader : IDisposable
	{
		private static readonly ClientLogger sLog = ClientLogger.GetInstance(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

		private string mFileName;
		private FileStream mFileStream;
		private BinaryReader mBinaryReader;
		/// <summary>
		/// Snapshot taken when the file is opened; IsValid treats any later difference as a change.
		/// </summary>
		private DateTime mLastWriteTime;
		private bool mDisposed;

		private object mSyncRoot = new object();

		public CachedFileReader(string fileName)
		{
			mFileName = fileName;
			// FileShare.ReadWrite lets other processes keep writing to or reading the file while
			// this stream is open.
			mFileStream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
			mLastWriteTime = File.GetLastWriteTime(fileName);
            mBinaryReader = new BinaryReader(mFileStream);
		}

		/// <summary>
		/// Clamps the read to the end of the file. For example, with length 100, index 90 and
		/// amount 20, remaining is 10, so a 10-byte buffer is returned; index equal to the length
		/// gives an empty array.
		/// </summary>
		public byte[] GetBytes(int index, int amountToRead)
		{
            long remaining = mFileStream.Length - index;
                
			if (remaining < 0)
			{
                sLog.Error("Index (" + index.ToString() + ") was longer than size ( " +
                      mFileStream.Length.ToString() + ") of file ");
				throw new ArgumentOutOfRangeException("index", index.ToString());
			}

			if (remaining < amountToRead)
			{
				amountToRead = (int) remaining;
			}

			Byte[] buffer = new byte[amountToRead];

			// The seek and the read share the stream position, so they must stay together under
			// the lock.
			lock (mSyncRoot)
			{
				mFileStream.Seek(index, SeekOrigin.Begin);
                mBinaryReader.Read(buffer, 0, amountToRead);
			}

			return buffer;
		}

		public bool IsValid()
		{
			// See if the file is still there and has not been touched since reading it
			try
			{
				if (!File.Exists(mFileName))
				{
					return false;
				}

				DateTime lastWriteTime = File.GetLastWriteTime(mFileName);
				return mFileStream.CanRead && (lastWriteTime == mLastWriteTime);
			}
			catch (Exception e)
			{
				sLog.Warning("CachedFileReader is no longer valid", e);
				return false;
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		private void Dispose(bool disposing)
		{
			if (!mDisposed)
			{
				if (disposing)
				{
					mBinaryReader.Close();
					mFileStream.Dispose();
				}
			}
			mDisposed = true;
		}
	}
}
