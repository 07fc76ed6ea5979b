using System;
using System.IO;

namespace Intuit.Dalvevik.Map.Base.Config
{
	/// <summary>
	/// The CMS utility class is a utility class that consolidates several utitlities in one class. This
	/// class only loads the required information and attempts to invoke the desired functionality. This
	/// class isnt meant to do any work on its own only invoke other work.
	/// </summary>
	[System.ComponentModel.Localizable(false)]
	public class BaseConfigUtils
	{
		/// <summary>
		/// The Beginning of a constant within XML (notice that it is $$m.)
		/// </summary>
		private const string ConstantPrefix = @"$$m.";

		/// <summary>
		/// The Ending of a constant within XML (notice that it is $$)
		/// </summary>
		private const string ConstantPostfix = @"$$";

		/// <summary>
		/// The pattern for dollar sign (used to escape dollar sign when replace pattern in.
		/// </summary>
		private const string DollarSignPattern = "\\$";

        /// <summary>
        /// The pattern that indicates a constant.
        /// </summary>
        private const string ConstantPattern = "\\$\\$m\\.[^$]+\\$\\$";

		/// <summary>
		/// True if the string is null OR if Trim() has no characters left.
		/// </summary>
		public static bool IsStringBlank(string theString)
		{
			// Whitespace-only strings count as blank as well as null, for example "  ".
			if( theString == null || theString.Trim().Length == 0 )
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Returns the configuration file of the current application domain.
		/// </summary>
		public static string GetDefaultApplicationConfigurationFile()
		{
			return AppDomain.CurrentDomain.SetupInformation.ConfigurationFile;
		}

		private static string GetConfigurationRoot()
		{
			return AppDomain.CurrentDomain.SetupInformation.ApplicationBase;
		}


		/// <summary>
		/// Assembles the absolute path for a configuration file.
		/// </summary>
		/// <param name="fileName">The relative path for the file.</param>
		/// <returns>The absolute path for the file.</returns>
		public static string GetConfigurationFilePath( string fileName )
		{
			if( fileName == null ){
				throw new ArgumentNullException("fileName");
			}
			// "~" is rejected, so home-relative paths are not supported.
			if( fileName.IndexOf( '~' ) != -1){
				throw new NotSupportedException( "The CMS does not support ~ in file names: " + fileName );
			}
			// Relative names resolve against the application base. An absolute fileName overrides
			// the root in Path.Combine.
			return Path.GetFullPath(Path.Combine( GetConfigurationRoot(), fileName.Trim()));
		}

		/// <summary>
		/// Throws ConfigFileTooBigException if the file exceeds the size limit.
		/// </summary>
		public static void CheckFileSize(string fileName)
		{
			// A blank name or a missing file passes, because missing files count as length 0.
			if( !IsStringBlank( fileName ) && (FileLength(fileName) > BaseConfigurationManager.OVERALL_FILE_SIZE_LIMIT) )
			{
				throw new ConfigFileTooBigException( fileName );
			}
		}

		/// <summary>
		/// Returns the file size for the given filename.
		/// </summary>
		/// <returns>an int, representing the file length.</returns>
		private static int FileLength(string fileName)
		{
			FileInfo fileInfo = new FileInfo(fileName);
			if( fileInfo.Exists )
			{
				// The cast to int truncates for files over 2 GB. Those can then compare as under
				// the 1 MB limit.
				return (int)fileInfo.Length;
			}
			return 0;
		}

		/// <summary>
		/// Replaces all constants in this text from the known constants.
		/// </summary>
		/// <param name="text">any text representing meta configType.</param>
		/// <returns>the text with the constants replaced, or null if a constant is unknown.</returns>
		public static string ExpandConstant(IBaseImmutableConfiguration constants, string text)
		{
            if (constants == null)
			{
				return text;
			}
			System.Text.StringBuilder sb = new System.Text.StringBuilder(text);
			// Matches run on the original text while replacements go into sb. Each occurrence of a
			// name replaces every copy of it, so later matches of the same name do no further
			// work.
			System.Text.RegularExpressions.Match match = System.Text.RegularExpressions.Regex.Match(text, ConstantPattern);
			string found = null;
			while (match.Success)
			{
				found = match.Value;
				// This strips the 4-character prefix and 2-character suffix. For example,
				// "$$m.Root$$" (10 chars) gives the key "Root" (10 - 2 - 4 = 4).
				string constantKey = found.Substring(ConstantPrefix.Length, found.Length - ConstantPostfix.Length - ConstantPrefix.Length);
				if (constants.ContainsKey(constantKey))
				{
					string constantValue = constants.GetString(constantKey);
					// "$" is escaped in both the pattern and the replacement: in the pattern it
					// would anchor, and in the replacement it would start a substitution, so there
					// it is doubled. Regex.Replace keeps backslashes in a replacement as they are.
					constantValue = constantValue.Replace("$", "$$");
					ReplaceAll(sb, EscapeDollarSign(found), constantValue);
				}
				else
				{
					return null;
				}
				match = match.NextMatch();
			}
			return sb.ToString();
		}

		/// <summary>
		/// Escapes the dollar signs in the given string.
		/// </summary>
		/// <param name="value">The value to search for dollar signs.</param>
		/// <returns>The value with all dollar signs escaped.</returns>
		private static string EscapeDollarSign(string value)
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder(value);
			if (System.Text.RegularExpressions.Regex.Match(sb.ToString(), DollarSignPattern).Success)
			{
				// This replaces the regex "\$" with the text "\$", which turns each "$" into "\$".
				ReplaceAll(sb, DollarSignPattern, DollarSignPattern);
			}
			return sb.ToString();
		}

		/// <summary>
		/// Replaces all matches of the regex in the StringBuilder.
		/// </summary>
		private static System.Text.StringBuilder ReplaceAll(System.Text.StringBuilder b, string regex, string replacement)
		{
			string s = DoGetReplaceAll(b.ToString(), regex, replacement, false);
			b.Remove(0, b.Length);
			b.Append(s);
			return b;
		}

		/// <summary>
		/// Replaces all matches of the regex in the string.
		/// </summary>
		/// <exception cref="ArgumentException">Thrown if the provided regex is not valid.</exception>
		private static string DoGetReplaceAll(string s, string regex, string replacement, bool escapeMetaCharacters)
		{
			try
			{
				System.Text.RegularExpressions.Regex r = new System.Text.RegularExpressions.Regex(regex, System.Text.RegularExpressions.RegexOptions.ExplicitCapture);
				// ExplicitCapture means only named groups capture. The patterns used here have no
				// groups.
				return r.Replace(s, replacement);
			}
			catch (ArgumentException)
			{
				throw;
			}
		}

		private static System.Collections.Generic.Dictionary<string, System.Reflection.Assembly> mAssemblyMap = new System.Collections.Generic.Dictionary<string, System.Reflection.Assembly>();

		/// <summary>
		/// Loads the assembly for the given library name.
		/// </summary>
		/// <param name="library"> The string value of the library and may be a full file path or just a
		/// filename. </param>
		/// <exception cref="ArgumentNullException"> thrown when the String is <code>NULL</code>. </exception>
		/// <exception cref="ArgumentOutOfRangeException"> Thrown when the string is empty or contains no file
		/// name besides the extension. </exception>
		/// <returns>
		/// An initialized Instance of the Assembly.
		/// </returns>
		public static System.Reflection.Assembly GetAssembly(string library)
		{
			if( library == null )
			{
				throw new ArgumentNullException("library");
			}
			if( library == "" )
			{
				throw new ArgumentOutOfRangeException( "library", "empty string" );
			}

			string nameWithoutExtension = library;
			string nameWithExtension = library;

			try
			{
				if (library.ToLower().EndsWith(".dll"))
				{
					nameWithExtension = library;
					// This removes the 4-character ".dll". Input of just ".dll" leaves an empty
					// name, which the check below rejects.
					nameWithoutExtension = library.Substring(0, library.Length - 4);
				}
				else
				{
					nameWithoutExtension = library;
					nameWithExtension = library + ".dll";
				}
			}
			catch (ArgumentOutOfRangeException)
			{
				throw new ArgumentOutOfRangeException("library", "no valid file name after suffix removed");
			}
			if (nameWithoutExtension == null || nameWithoutExtension.Length == 0)
			{
				throw new ArgumentOutOfRangeException("library", "no valid file name after suffix removed");
			}

			System.Reflection.Assembly requestedAssembly = null;

			// The cache is keyed by the name without the extension. The dictionary is not locked,
			// so concurrent callers can race on Add.
			if (mAssemblyMap != null && mAssemblyMap.ContainsKey(nameWithoutExtension))
			{
				requestedAssembly = mAssemblyMap[nameWithoutExtension];
				if (requestedAssembly != null)
				{
					return requestedAssembly;
				}
			}

			try
			{
				// Load probes by assembly name first. On failure, LoadFrom tries the file path,
				// and then the file beside the executing assembly.
				requestedAssembly = System.Reflection.Assembly.Load(nameWithoutExtension);
				if (requestedAssembly != null)
				{
					mAssemblyMap.Add(nameWithoutExtension, requestedAssembly);
					return requestedAssembly;
				}
			}
			catch (Exception loadException)
			{
				try
				{
					requestedAssembly = System.Reflection.Assembly.LoadFrom(nameWithExtension);
					if (requestedAssembly != null)
					{
						mAssemblyMap.Add(nameWithoutExtension, requestedAssembly);
						return requestedAssembly;
					}
				}
				catch (Exception e)
				{
					try
					{
						Uri executingAssemblyURI = new Uri(System.Reflection.Assembly.GetExecutingAssembly().CodeBase);
						System.Reflection.Assembly thisAssembly = System.Reflection.Assembly.LoadFrom(Path.Combine(Path.GetDirectoryName(executingAssemblyURI.LocalPath), nameWithExtension));
						if (thisAssembly != null)
						{
							mAssemblyMap.Add(nameWithoutExtension, thisAssembly);
							return thisAssembly;
						}
					}
					catch (Exception ne)
					{
						throw new ArgumentException(library, ne);
					}
					throw new ArgumentException(library, e);
				}
				throw new ArgumentException(library, loadException);
			}
			throw new ArgumentException("Could not find " + library);
		}
	}
}
