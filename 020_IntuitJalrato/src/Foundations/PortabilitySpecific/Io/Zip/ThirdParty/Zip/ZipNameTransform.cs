using System;
using System.IO;

namespace Intuit.Jalrato.Foundations.PortabilitySpecific.Io.Zip.ThirdParty.Zip
{
	/// <summary>
	/// Transforms file and directory names into zip entry names.
	/// </summary>
	internal class ZipNameTransform : Intuit.Jalrato.Foundations.PortabilitySpecific.Io.Zip.ThirdParty.Core.INameTransform
	{
		private string trimPrefix;
		private bool relativePath;

		/// <summary>
		/// Creates a transform that produces relative names.
		/// </summary>
		public ZipNameTransform()
		{
			relativePath = true;
		}

		/// <summary>
		/// Creates a transform that produces relative or absolute names.
		/// </summary>
		public ZipNameTransform(bool useRelativePaths)
		{
			relativePath = useRelativePaths;
		}

		/// <summary>
		/// Creates a transform that also trims the given prefix from names.
		/// </summary>
		public ZipNameTransform(bool useRelativePaths, string trimPrefix)
		{
			this.trimPrefix = trimPrefix;
			relativePath = useRelativePaths;
		}

		/// <summary>
		/// Transforms a directory name; the result always ends with a slash.
		/// </summary>
		public string TransformDirectory(string name)
		{
			name = TransformFile(name);
			if (name.Length > 0)
			{
				if (!name.EndsWith("/"))
				{
					name += "/";
				}
			}
			else
			{
				// An empty or null name maps to the root "/".
				name = "/";
			}
			return name;
		}

		/// <summary>
		/// Transforms a file name into an entry name using forward slashes.
		/// </summary>
		public string TransformFile(string name)
		{
			if (name != null)
			{
				// The prefix is cut before the root is stripped, so it must match the start of the
				// name as given, case included. With prefix "C:\data", "C:\data\a.txt" gives
				// "\a.txt", then "a.txt".
				if (trimPrefix != null && name.IndexOf(trimPrefix) == 0)
				{
					name = name.Substring(trimPrefix.Length);
				}

				if (Path.IsPathRooted(name))
				{
					// Drops a drive or share root, so "C:\x\y.txt" becomes "x\y.txt".
					name = name.Substring(Path.GetPathRoot(name).Length);
				}

				if (relativePath)
				{
					// Only one leading separator is removed.
					if (name.Length > 0 && (name[0] == Path.AltDirectorySeparatorChar || name[0] == Path.DirectorySeparatorChar))
					{
						name = name.Remove(0, 1);
					}
				}
				else
				{
					if (name.Length > 0 && name[0] != Path.AltDirectorySeparatorChar && name[0] != Path.DirectorySeparatorChar)
					{
						name = name.Insert(0, "/");
					}
				}

				// Slashes are unified last, so the checks above accept either separator.
				name = name.Replace("\\", "/");
			}
			else
			{
				name = "";
			}
			return name;
		}

		/// <summary>
		/// Gets/Sets the prefix trimmed from names.
		/// </summary>
		public string TrimPrefix
		{
			get { return trimPrefix; }
			set { trimPrefix = value; }
		}
	}
}
