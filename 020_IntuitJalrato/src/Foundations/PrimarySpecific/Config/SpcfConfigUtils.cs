using System;
using System.Text.RegularExpressions;
using System.IO;
using Intuit.Jalrato.Foundations.Portability;
using Intuit.Jalrato.Foundations.Portability.Io;
using Intuit.Jalrato.Foundations.Primary.Config;

namespace Intuit.Jalrato.Foundations.PrimarySpecific.Config
{
    /// <summary>
    /// Utility class for new configuration implementations.
    /// </summary>
    /// <remarks>
    /// Design notes:
    /// 1. This class is a port from config 1.3 Util class. The new config design will have
    ///    its own util class.
    /// 2. This class is extended and made public in all the proxy SDKs (.net, java 1.2, java 1.3). As such
    ///    it should be kept up to date.
    /// </remarks>
    internal class SpcfConfigUtils
    {
        #region Constants
        /// <summary>
        /// Constant prefix
        /// </summary>
        private const String ConstantPrefix = "$$m.";

        /// <summary>
        /// Postfix
        /// </summary>
        private const String ConstantPostfix = "$$";

        /// <summary>
        /// Pattern used for matching a dollar sign
        /// </summary>
        private const String DollarSignPattern = "\\$";

        /// <summary>
        /// Pattern used for matching
        /// </summary>
        private const String ConstantPattern = "\\$\\$m\\.[^$]+\\$\\$";

        #endregion

        #region Helper methods

        /// <summary>
        /// Utility method to determine if a string is considered blank.
        /// </summary>
        /// <param name="theString">string to check</param>
        /// <returns>
        /// true if the string is considered blank. A string that is null, empty or all spaces is considered blank.
        /// Otherwise, returns false.
        /// </returns>
        public static bool IsStringBlank(String theString)
        {
            // Trim makes a whitespace-only string count as blank, the same as null or "".
            if (theString == null || theString.Trim().Length == 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Default properties file full path.
        /// </summary>
        /// <returns>
        /// Default application properties file full path
        /// </returns>
        public static String GetDefaultApplicationConfigurationFile()
        {
            // This is the configuration file path of the current AppDomain, as set when the domain
            // was created.
            return AppDomain.CurrentDomain.SetupInformation.ConfigurationFile;
        }

        /// <summary>
        /// returns the root for all configuration resources if present, else returns "" (same as default app root).
        /// Used when configuration directory is set to a known location relative to the assembly location.
        /// </summary>
        /// <returns>
        /// A string pointing to the root directory of all configuration files
        /// </returns>
        private static String GetConfigurationRoot()
        {
            // This is the AppDomain application base directory, used as the root for relative file
            // names.
            return AppDomain.CurrentDomain.SetupInformation.ApplicationBase;
        }

        /// <summary>
        /// Figure out config file full path name based on default rules.
        /// </summary>
        /// <param name="fileName">file name, must not be null. Absolute path is allowed too.</param>
        /// <returns>
        /// Full path to the file. If the fileName is absolute, it returns the clean absolute path. 
        /// </returns>
        public static string GetConfigurationFilePath(String fileName)
        {
            SpcfParamValidator.CheckIsNotNull(fileName, "fileName");
            // A '~' anywhere in the name is rejected before any path resolution.
            if (fileName.IndexOf('~') != -1)
            {
                // '~' not supported in CMS
                throw new System.NotSupportedException("The CMS does not support ~ in file names: " + fileName);
            }

            // Path.Combine returns the second argument unchanged when it is rooted, so an absolute
            // file name ignores the configuration root. Surrounding spaces are trimmed first.
            string resolvedFileName = Path.Combine(GetConfigurationRoot(), fileName.Trim());
            // GetFullPath normalises "." and ".." segments, so "conf\..\a.xml" resolves to the
            // root's "a.xml".
            return Path.GetFullPath(resolvedFileName);
        }

        /// <summary>
        /// Check the size of the file specified. Throws an SpcfConfigurationException when the file
        /// is too big (other vice returns quitely).
        /// </summary>
        /// <param name="fileName">file name (from app config). Should not be null.</param>
        /// <exception cref="SpcfConfigurationException">if the file specified is too big (root cause FileTooBigException)</exception>
        public static void CheckFileSize(string fileName)
        {
            // A blank name skips the check silently.
            if (!IsStringBlank(fileName))
            {
                // 1048576 bytes is 1 MiB. A file of exactly 1 MiB passes; one byte more throws.
                if (SpcfFile.GetLength(fileName) > 1048576L)
                {
                    throw new SpcfConfigFileTooBigException(fileName);
                }
            }
        }
        #endregion

        #region Manipulating constant

        /// <summary>
        /// Expands the constant by searching the macro that starts with $$m. and   
        /// delimited by $$ at the end. This should not be confused with the jvm.properties
        /// expansion that starts with $$ext$$.
        /// </summary>
        /// <param name="constants">macros associated with the module</param>
        /// <param name="text">The String whose contents need to be expanded</param>
        /// <returns>String whose constants are expanded.</returns>
        public static string ExpandConstant(ISpcfImmutableConfiguration constants, String text)
        {
            // Without constants, the text is returned unchanged, including any "$$m." macros.
            if (constants == null)
            {
                return text;
            }
            SpcfStringBuilder builder = SpcfFactory.Instance.CreateStringBuilder(text);
            
            // The pattern matches "$$m.", then one or more characters other than '$', then "$$". A
            // name containing '$' is therefore never matched.
            Match match = Regex.Match(text, ConstantPattern);

            string constant = null;

            while (match.Success)
            {
                // Skip prefix and postfix of constant;
                constant = match.Value;
                // For "$$m.home$$" the length is 10, so this takes Substring(4, 10 - 2 - 4 = 4),
                // which is "home".
                String property = constant.Substring(ConstantPrefix.Length, constant.Length - ConstantPostfix.Length - ConstantPrefix.Length);
                
                if (constants.ContainsKey(property))
                {
                    String value = constants.GetString(property);
                    // can't guarantee the value won't contain $, so match yields cannot figure this case.
                    // escape the dollar sign; a .NET replacement keeps backslashes as they are
                    String escapedValue = value.Replace("$", "$$");
                    // replace value with the special handling
                    // WE CANNOT USE value or escapedValue to do this.  This will screw up paths like
                    // "c:\directory\spc112_core.jar" => "C:\directory\spc112_core.jar"
                    // We must extract the string we replace using constant!!
                    builder.ReplaceAll(EscapeDollarSign(constant), escapedValue);
                }
                else
                {
                    // Unknown constant - cannot expand
                    return null;
                }

                // Matching continues over the original text, so a repeated constant is looked up
                // again after its occurrences were already replaced.
                match = match.NextMatch();
            }

            return builder.ToString();
            
        }

        /// <summary>
        /// Escape the dollar sign '$' occured in a String
        /// </summary>
        /// <param name="value">original String</param>
        /// <returns>string that escaped all dollar sign</returns>
        private static string EscapeDollarSign(String value)
        {
            // '$' is escaped here so that ReplaceAll, which takes patterns, treats dollar signs in
            // constants literally.
            SpcfStringBuilder builder = SpcfFactory.Instance.CreateStringBuilder(value);
            Match match = Regex.Match(builder.ToString(), DollarSignPattern);
            if (match.Success)
            {
                builder.ReplaceAll(DollarSignPattern, DollarSignPattern);
            }
            return builder.ToString();
        }
        #endregion
    }
}
