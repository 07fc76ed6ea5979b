using System;
using System.IO;
using Intuit.Jalrato.Foundations.Portability;
using Intuit.Jalrato.Foundations.Portability.Io;
using Intuit.Jalrato.Foundations.Portability.Text;

namespace Intuit.Jalrato.Foundations.PortabilitySpecific.Io
{
	/// <summary>
	/// 
	/// Class: 			SpcfFileImpl
	/// 
	///  Description : Represents a file or directory path.
	/// 
	///  USED IN FOLLOWING PLATFORMS:
	///  Server Utility				: No
	///  Unified Server Utility		: No
	///  Service Utility			: No
	///  Edge Utility				: No	
	///  Orbit Utility				: No
	///  Unified Edge Utility		: No
	///  Unified Orbit Utility		: No
	///  Unified Client Utility		: Yes
	/// 
	/// </summary>
	internal class SpcfFileImpl : Portability.Io.SpcfFile
	{
		#region Constructor

		public SpcfFileImpl() {}

		public SpcfFileImpl(string path)
		{
			mPath = path;
		}

		#endregion

		#region GetMethods

		/// <summary>
		/// Gets the implementation specific object that this class wraps.
		/// </summary>
		/// 
		/// <returns>An implementation specific object that this class wraps.
		/// </returns>
		public string ToSpecific()
		{
			return mPath;
		}

		#endregion

		#region Implementation

		/// <summary>
		/// Returns true if the file can be read
		/// </summary>
		/// 
		/// <returns>true if the file can be read; false otherwise
		/// </returns>
		public override bool CanRead()
		{
			try
			{
				//
				// file open for read mets three criteria
				// 1) it must exist
				// 2) it must not be locked or busy so it CAN be opened for read
				// 3) we must have read priledges on it
				//
				if (System.IO.File.Exists(this.mPath))
				{
					// Opening the file is the only sure test that it is not locked and can be
					// read. The stream is closed at once.
					using (System.IO.FileStream fs = System.IO.File.OpenRead(this.mPath))
					{
						fs.Close();
					}
					return true;
				}
				return false;
			}
			catch (Exception)
			{
			}
			// Any failure, including a missing file, lock or access denial, reads as false and not
			// as an exception.
			return false;
		}

		/// <summary>
		/// Returns true if the file exists and is not ReadOnly.
		/// </summary>
		/// 
		/// <returns>true if the file can be written; false otherwise
		/// </returns>
		public override bool CanWrite()
		{
			try
			{
				if (System.IO.File.Exists(this.mPath))
				{
				    // Only the ReadOnly attribute is checked. Locks and ACLs are not, so true does
				    // not promise that a write will succeed.
				    if ((File.GetAttributes(this.mPath) & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
				    {
				        return false;
				    }

				    return true;
				}
			}
			catch (Exception)
			{
			}

			return false;
		}

		/// <summary>
		/// Copys a file.
		/// </summary>
		/// <remarks>
		/// The code for this method comes from the Spc Server Utility.
		/// </remarks>
		/// 
		/// <returns>Returns true if the copy is successful; otherwise, false.
		/// </returns>
		public override bool Copy(string targetPath)
		{
			// Routing the target through SpcfFile.CreateInstance gives it the same absolute path
			// form as this.Path.
			return SpcfFileUtil.CopyFile(
				this.Path, SpcfFile.CreateInstance(targetPath).Path);
		}

		/// <summary>
		/// Creates a file with the specified filename if it does not
		/// already exist.
		/// </summary>
		/// 
		/// <exception cref="SpcfIOException">
		/// Thrown if an I/O error occurs, for example security error.
		/// </exception>
		public override void CreateFile()
		{
			try
			{
				// An existing file is left as it is and not truncated. File.Create would empty it.
				if (!System.IO.File.Exists(mPath))
				{
					System.IO.FileStream fs = System.IO.File.Create(this.mPath);

				    // The handle from File.Create is released at once so the new file is not left
				    // locked.
				    using (fs)
				    {
				        fs.Close();
				    }
				}
			}
			catch(ArgumentNullException e)
			{
				throw new SpcfIOException(e);
			}
			catch(ArgumentException e)
			{
				throw new SpcfIOException(e);
			}
			catch(System.IO.DirectoryNotFoundException e)
			{
				throw new SpcfIOException(e);
			}
			catch(System.IO.PathTooLongException e)
			{
				throw new SpcfIOException(e);
			}
			catch(System.UnauthorizedAccessException e)
			{
				throw new Portability.SpcfSecurityException(e);
			}
			catch(System.NotSupportedException e)
			{
				throw new SpcfIOException(e);
			}
			catch(System.IO.IOException e)
			{
				throw new SpcfIOException(e);
			}
			catch(System.Exception e)
			{
				throw new SpcfIOException(e);
			}
		}

		/// <summary>
		/// Deletes a file.
		/// </summary>
		/// 
		/// <returns>true if the file was deleted and no longer exists;
		/// false if the file does not exist or does not actually get
		/// deleted due to other reasons.
		/// </returns>
		/// 
		/// <exception cref="SpcfIOException">
		/// Thrown if an I/O error occurs, for example a file is being used
		/// preventing the delete, security error or other error.  The
		/// inner exception will specify the problem.
		/// </exception>
		public override bool Delete()
		{
			try
			{
				//
				// if the file is not there then skip out now un-neccessary
				//
				if (!System.IO.File.Exists(mPath))
				{
					return false;
				}

				// File.Delete does not throw for a missing file, so the Exists check afterwards is
				// what tells success apart.
				System.IO.File.Delete(mPath);

				//
				// Double check the file is really gone.
				//
				bool file_exists = System.IO.File.Exists(mPath);

				if (!file_exists)
				{
					return true;
				}
			}
			catch(ArgumentNullException e)
			{
				throw new SpcfIOException(e);
			}
			catch(ArgumentException e)
			{
				throw new SpcfIOException(e);
			}
			catch(System.IO.DirectoryNotFoundException)
			{
			}
			catch(System.IO.PathTooLongException e)
			{
				throw new SpcfIOException(e);
			}
			catch(System.UnauthorizedAccessException e)
			{
				throw new Portability.SpcfSecurityException(e);
			}
			catch(System.NotSupportedException e)
			{
				throw new SpcfIOException(e);
			}
			catch(System.IO.IOException)
			{
			}
			catch(System.Exception e)
			{
				throw new SpcfIOException(e);
			}

			// Also reached when a locked file raises an IOException; that case gives false and not
			// an exception.
			return false;
		}

		/// <summary>
		/// Tests whether or not this path exists.
		/// </summary>
		/// 
		/// <returns>
		/// Returns true if the file exists;
		/// false otherwise.
		/// </returns>
		public override bool Exists()
		{
			return System.IO.File.Exists(mPath);
		}

		/// <summary>
		/// Tests whether this path is a directory.
		/// </summary>
		/// 
		/// <returns>
		/// Returns true if this path is a directory,
		/// false otherwise.
		/// </returns>
		public override bool IsDirectory()
		{
			return System.IO.Directory.Exists(mPath);
		}

		/// <summary>
		/// Tests whether this path is a normal file.
		/// </summary>
		/// 
		/// <returns>
		/// Returns true if this path is an existing file,
		/// false otherwise.
		/// </returns>
		public override bool IsFile()
		{
			return System.IO.File.Exists(mPath);
		}

		/// <summary>
		/// Specifies the size of the file in bytes.
		/// </summary>
		/// 
		/// <returns>
		/// Returns long integer representing the number of bytes in the file.
		/// </returns>
		/// 
		///	<exception cref="SpcfIOException">
		/// Thrown if there was an IO problem.
		/// </exception>
		public override long Length
		{
			get
			{
				try
				{
					// A directory or a missing path gives 0 instead of throwing, so 0 does not
					// mean the file is empty.
					if (this.IsFile())
					{
						System.IO.FileInfo info = new FileInfo(mPath);
						return info.Length;
					}

					return 0;
				}
				catch (System.IO.FileNotFoundException)
				{
					return 0;
				}
				catch (System.IO.IOException e)
				{
					throw new SpcfIOException(e);
				}
				catch (System.Exception e)
				{
					throw new SpcfIOException(e);
				}
			}
		}

		/// <summary>
		/// Move a file.
		/// </summary>
		/// 
		/// <returns>
		/// True if the file was moved; false if this path is not an existing
		/// file or the move fails.
		/// </returns>
		public override bool Move(string newPath)
		{
			bool exist_path = this.Exists();

			if (!exist_path)
			{
				return false;
			}

			//
			// According to Java spec -- throw if already exist the new file.
			//
			if(System.IO.File.Exists(newPath))
			{
				// Only an existing file at newPath throws. A directory there lets File.Move fail,
				// which gives false.
				throw new SpcfFileAlreadyExistsException();
			}

			try
			{
				System.IO.File.Move(mPath, newPath);
				// mPath is updated only after a successful move, so after a failure the object
				// still names the old path.
				mPath = newPath;
				return true;
			}
			catch(ArgumentNullException)
			{
				return false;
			}
			catch(ArgumentException)
			{
				return false;
			}
			catch(System.IO.FileNotFoundException)
			{
				return false;
			}
			catch(System.IO.DirectoryNotFoundException)
			{
				return false;
			}
			catch(System.IO.PathTooLongException)
			{
				return false;
			}
			catch(System.UnauthorizedAccessException e)
			{
				throw new Portability.SpcfSecurityException(e);
			}
			catch(System.NotSupportedException)
			{
				return false;
			}
			catch(System.IO.IOException)
			{
				return false;
			}
			catch(Exception)
			{
				return false;
			}
		}

		/// <summary>
		/// Gets the Absolute Path of this file.
		/// </summary>
		/// <remarks>
		/// Modified Dec 13, 2004
		/// Java API states that an empty string gets translated into a root
		/// directory. C#, however, just returns the current default directory.
		/// </remarks>
		/// 
		/// <returns>The Absolute Path of this file.</returns>
		public override string Path
		{
			get
			{
				return SpcfFileUtil.GetFullPath(mPath);
			}
		}

		/// <summary>
		/// Each Open method builds a new stream or reader. It is not shared, and the caller must
		/// close it.
		/// </summary>
		public override SpcfStream OpenForBinaryWriting(SpcfFileLockEnum fileLock)
		{
			return new SpcfFileStream(this,
				SpcfFileAccessEnum.Write, fileLock);
		}

		public override SpcfStream OpenForBinaryRandomAccess(
			SpcfFileLockEnum fileLock)
		{
			return new SpcfFileStream(this,
				SpcfFileAccessEnum.RandomAccess, fileLock);
		}

		public override SpcfStream OpenForBinaryReading(
			SpcfFileLockEnum fileLock)
		{
			return new SpcfFileStream(this,
				SpcfFileAccessEnum.Read, fileLock);
		}

		/// <summary>
		/// The final argument true selects append mode; OpenForTextWriting passes false.
		/// </summary>
		public override SpcfWriter OpenForTextAppending(
			SpcfFileLockEnum fileLock, SpcfEncoding encoding)
		{
			return new SpcfWriterImpl(this, encoding,
				fileLock, true);
		}

		public override SpcfWriter OpenForTextWriting(
			SpcfFileLockEnum fileLock, SpcfEncoding encoding)
		{
			return new SpcfWriterImpl(this, encoding,
				fileLock, false);
		}

		public override SpcfReader OpenForTextReading(
			SpcfFileLockEnum fileLock, SpcfEncoding encoding)
		{
			return new SpcfReaderImpl(this, encoding,
				fileLock);
		}

		/// <summary>
		/// Gets the path of this instance.
		/// </summary>
		/// 
		/// <returns>
		/// The path of this instance.
		/// </returns>
		public override string ToString()
		{
			return this.Path;
		}

		#endregion

		#region Properties

		protected string mPath = "";

		public override string ParentPath
		{
			get
			{
				try
				{
					System.IO.FileInfo info = new System.IO.FileInfo(mPath);
					// DirectoryName is null for a root path, and RemoveTrailingFileSeparator
					// receives that null.
					string result = info.DirectoryName;
					result = SpcfFileUtil.RemoveTrailingFileSeparator(result);
					return result;
				}
				catch (ArgumentNullException)
				{
					return null;
				}
				catch (System.Security.SecurityException)
				{
					return null;
				}
				catch (ArgumentException)
				{
					return null;
				}
				catch (System.UnauthorizedAccessException)
				{
					return null;
				}
				catch (System.IO.PathTooLongException)
				{
					return null;
				}
				catch (System.NotSupportedException)
				{
					return null;
				}
			}
		}

		public override string Name
		{
			get
			{
				try
				{
					System.IO.FileInfo info = new System.IO.FileInfo(mPath);
					// FileInfo.Name is the last path segment and can be empty for a path that ends
					// in a separator.
					return info.Name;
				}
				catch (ArgumentNullException)
				{
					return null;
				}
				catch (System.Security.SecurityException)
				{
					return null;
				}
				catch (ArgumentException)
				{
					return null;
				}
				catch (System.UnauthorizedAccessException)
				{
					return null;
				}
				catch (System.IO.PathTooLongException)
				{
					return null;
				}
				catch (System.NotSupportedException)
				{
					return null;
				}
			}
		}

		#endregion
	}
}
