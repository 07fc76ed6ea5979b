using System;
using System.IO;
using Intuit.Jalrato.Foundations.Portability.Io;

namespace Intuit.Jalrato.Foundations.PortabilitySpecific.Io
{
	/// <summary>
	/// 
	/// Class: 			SpcfDirectoryImpl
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
	internal class SpcfDirectoryImpl : Portability.Io.SpcfDirectory
	{
		#region Constructor

		public SpcfDirectoryImpl() {}

		public SpcfDirectoryImpl(string path)
		{
			// The path is kept as given. It becomes absolute only when read through Path, so
			// relative paths follow the current directory at the time of use.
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
		/// Creates this directory including any missing parent directories.
		/// </summary>
		/// 
		/// <exception cref="SpcfIOException">
		/// Thrown if an I/O error occurs, for example a file is being used
		/// preventing directory delete, security error or other error.  The
		/// inner exception will specify the problem.
		/// </exception>
		public override void CreateDirectory()
		{
			try
			{
				System.IO.Directory.CreateDirectory(mPath);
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
				// Access denial maps to the layer's security exception, not SpcfIOException, so
				// callers can tell the two apart.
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
				// Every failure becomes a layer exception, so no raw .NET exception leaves this
				// method.
				throw new SpcfIOException(e);
			}
		}

		/// <summary>
		/// Copys a directory and all its files.
		/// </summary>
		/// <remarks>
		/// The code for this method comes from the Spc Server Utility.
		/// </remarks>
		/// 
		/// <returns>Returns true if the copy is successful; otherwise, false.
		/// </returns>
		public override bool Copy(string targetPath)
		{
			// The target is made absolute against the current directory before the copy.
			return SpcfFileUtil.CopyDirectory(this.Path,
				SpcfFileUtil.GetFullPath(targetPath));
		}

		/// <summary>
		/// Lists the names of all the files that reside in this directory.
		/// </summary>
		/// 
		/// <returns>An array of file names if this is a directory and there are
		///	files in this directory; null otherwise.</returns>
		public override string[] List()
		{
			string[] result;

			try
			{
				// A path that is not an existing directory gives null, not an empty array. An
				// empty directory gives an empty array.
				if (!this.IsDirectory())
				{
					result = null;
					return result;
				}

				string base_path = this.Path;
				string[] full_paths = System.IO.Directory.GetFileSystemEntries(
					base_path);

				//
				// The spec for this method requires that we strip off
				// the paths, so all we are left with are the file names.
				//
				int index_path = base_path.Length;
				if (!base_path.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString()) &&
					!base_path.EndsWith(System.IO.Path.AltDirectorySeparatorChar.ToString()))
				{
					index_path++;
				}
				for (int i = 0; i < full_paths.Length; i++)
				{
					full_paths[i] = full_paths[i].Substring(index_path);
				}

				result = full_paths;
			}
			catch(ArgumentNullException)
			{
				result = null;
			}
			catch(ArgumentException)
			{
				result = null;
			}
			catch(System.IO.DirectoryNotFoundException)
			{
				result = null;
			}
			catch(System.IO.PathTooLongException)
			{
				result = null;
			}
			catch(System.UnauthorizedAccessException e)
			{
				// Only access denial escapes as an exception; every other failure gives null.
				throw new Portability.SpcfSecurityException(e);
			}
			catch(System.IO.IOException)
			{
				result = null;
			}
			catch(Exception)
			{
				result = null;
			}

			return result;
		}

		/// <summary>
		/// Deletes this directory only if the directory is empty
		/// (does not contain any other files or directories).
		/// </summary>
		/// 
		/// <returns>true if the directory was deleted and no longer exists;
		/// false if the directory does not exist or does not actually get
		/// deleted due to other reasons such as a non-empty directory.
		/// </returns>
		/// 
		/// <exception cref="SpcfIOException">
		/// Thrown if an I/O error occurs, for example a file is being used
		/// preventing directory delete, security error or other error.  The
		/// inner exception will specify the problem.
		/// </exception>
		public override bool Delete()
		{
			try
			{
				//
				// if the directory is not there then skip out now un-neccessary
				//
				if (!System.IO.Directory.Exists(mPath))
				{
					return false;
				}

				// Directory.Delete without the recursive flag fails on a non-empty directory. The
				// IOException it throws is caught below and turns into false.
				System.IO.Directory.Delete(mPath);

				//
				// Verify the directory has really been deleted.
				//
				bool file_exists = System.IO.Directory.Exists(mPath);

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

			// Reached when the directory still exists after the delete, or after a swallowed
			// IOException or DirectoryNotFoundException.
			return false;
		}

		/// <summary>
		/// Tests whether or not this path exists.
		/// </summary>
		/// 
		/// <returns>True if the directory exists; false otherwise.
		/// </returns>
		public override bool Exists()
		{
			return System.IO.Directory.Exists(mPath);
		}

		/// <summary>
		/// Tests whether this path is a directory.
		/// </summary>
		/// 
		/// <returns>True if this path is a directory, false otherwise.</returns>
		public override bool IsDirectory()
		{
			// Same test as Exists: for this class the path exists only as a directory.
			return System.IO.Directory.Exists(mPath);
		}

		/// <summary>
		/// Tests whether this path is a normal file.
		/// </summary>
		/// 
		/// <returns>True if this path is an existing file, false otherwise.
		/// </returns>
		public override bool IsFile()
		{
			return System.IO.File.Exists(mPath);
		}

		/// <summary>
		/// Move a directory.
		/// </summary>
		/// 
		/// <returns>Returns true if the move is successful; otherwise, false.
		/// </returns>
		public override bool Move(string newPath)
		{
			bool exist_path = this.Exists();

			if (!exist_path)
			{
				return false;
			}

			//
			// According to Java spec -- throw if there already exists the
			// new file.
			//
			if(System.IO.Directory.Exists(newPath))
			{
				// An existing target directory throws instead of returning false. The check
				// happens before the move and does not look for a file at newPath.
				throw new SpcfFileAlreadyExistsException();
			}

			try
			{
				System.IO.Directory.Move(mPath, newPath);
				// The instance follows the move and points at the new location only if
				// Directory.Move succeeded.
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
		/// Gets the absolute path.
		/// </summary>
		/// <remarks>
		/// Modified Dec 13, 2004
		/// Java API states that an empty string gets translated into a root
		/// directory. C#, however, just returns the current default directory.
		/// </remarks>
		/// 
		/// <returns>The absolute path of this directory.</returns>
		public override string Path
		{
			get
			{
				return SpcfFileUtil.GetFullPath(mPath);
			}
		}

		/// <summary>
		/// Gets the path of the parent directory.
		/// </summary>
		/// 
		/// <returns>The path of the parent directory.</returns>
		public override string ParentPath
		{
			get
			{
				try
				{
					System.IO.DirectoryInfo info = new System.IO.DirectoryInfo(mPath);

					// A constructor never returns null, so this check never fires. Failures from a
					// bad path come from the catches below.
					if (info == null)
					{
						return null;
					}

					System.IO.DirectoryInfo parentDir = info.Parent;

					if (parentDir == null)
					{
						return null;
					}

					string result = parentDir.FullName;
					// The trailing separator is removed so that a root-based parent has the same
					// form as other paths.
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
				catch (System.IO.PathTooLongException)
				{
					return null;
				}
			}
		}

		/// <summary>
		/// Gets the name of this directory. If it is a root, then it returns an
		/// empty string. If any errors occur, it returns null.
		/// </summary>
		/// 
		/// <returns>The name of this directory.</returns>
		public override string Name
		{
			get
			{
				try
				{
					System.IO.DirectoryInfo info = new System.IO.DirectoryInfo(mPath);

					// A root's Name is the root itself, e.g. "C:\", so it is reported as an empty
					// name.
					if (SpcfFileUtil.IsRoot(info.Name))
					{
						return "";
					}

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
				catch (System.IO.PathTooLongException)
				{
					return null;
				}
				catch (System.UnauthorizedAccessException)
				{
					return null;
				}
				catch (System.NotSupportedException)
				{
					return null;
				}
			}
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

		#endregion
	}
}
