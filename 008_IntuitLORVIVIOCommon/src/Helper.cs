/*
 * Adds a Contains overload that takes a StringComparison, and an INI reader built on the Win32
 * private-profile calls. INIHelper is a lazily created single instance that points at a
 * version-specific Ini folder under the common application data folder. IniReadValue stores the
 * requested file name on that shared instance, reads the key, and creates it with a default when
 * the file or value is missing.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using LiveLabs.Logging;
using Intuit.QuickBooks.POS.EDC.Common;

namespace Intuit.LORVIVIO.Common
{
    public static class StringExtensions
    {
        public static bool Contains(this string str, string substr, StringComparison cmp)
        {
            // A null, empty or whitespace-only substring is rejected, so an all-blank search never
            // reaches IndexOf.
            if (string.IsNullOrWhiteSpace(substr))
            {
                throw new ArgumentNullException("substring substring", " cannot be null.");
            }
            else if (!Enum.IsDefined(typeof(StringComparison), cmp))
            {
                // This check rejects integers cast to StringComparison that are not defined enum
                // members, before IndexOf sees them.
                throw new ArgumentException("comp is not a member of", "StringComparison, comp");
            }

            return str.IndexOf(substr, cmp) >= 0;
        }
    }
    /// <summary>
    /// Uses private settings to manage ini calls
    /// </summary>
    public class INIHelper
    {
        private static INIHelper _iniHelperObj = null;
        private string _iniFolderLocation = string.Empty;
        private string _iniFileName = string.Empty;
        private string _iniFullPath = string.Empty;

        // Default Constructor        
        private INIHelper() { }
       
        /// <summary>
        /// Get Instance of INIHelper object
        /// </summary>
        public static INIHelper GetInstance()
        {
            if (_iniHelperObj == null)
            {
                _iniHelperObj = new INIHelper();
                // The folder path ends with a backslash, so the file name can be appended directly
                // later.
                _iniHelperObj._iniFolderLocation = string.Format( @"{0}\{1}", Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), string.Format(@"Intuit\QuickBooks Desktop Point of Sale {0}\Ini\", VersionManager.CurrentVersion));
                // The file name is still empty at this point, so the full path is just the folder
                // until IniReadValue sets it.
                _iniHelperObj._iniFullPath = string.Format("{0}{1}", _iniHelperObj._iniFolderLocation, _iniHelperObj._iniFileName);
            }
            return _iniHelperObj;
        }

        #region private method POS INI Functions

        [DllImport("kernel32")]
        private static extern long WritePrivateProfileString(string section, string key, string val, string filePath);
        [DllImport("kernel32")]
        private static extern int GetPrivateProfileString(string section, string key, string def, StringBuilder retVal, int size, string filePath);

        #endregion

        #region Public Method

        /// <summary>
        /// public method to read ini values
        /// </summary>
        public string IniReadValue(string Section, string Key,string fileName, string defaultValueIfFileNotExist = "")
        {
            try
            {
                // Every call overwrites the file name and path on the single shared instance, so
                // the path always reflects the last file read.
                _iniHelperObj._iniFileName = fileName;
                _iniHelperObj._iniFullPath = string.Format("{0}{1}", _iniHelperObj._iniFolderLocation, _iniHelperObj._iniFileName);
                StringBuilder stringBuilder = new StringBuilder(255);
                // The buffer holds 255 characters. Longer values come back truncated by the Win32
                // call.
                GetPrivateProfileString(Section, Key, "", stringBuilder, 255, _iniHelperObj._iniFullPath);
                // A missing file or key is written with
                // the default before reading back.
                if (File.Exists(_iniHelperObj._iniFullPath) == false ||
                    string.IsNullOrEmpty(stringBuilder.ToString()))
                {
                    // An existing key with an empty value is also overwritten. When the caller
                    // passes no default, the literal "30000" is written, and the value is then
                    // read back from disk.
                    WritePrivateProfileString(Section, Key, (string.IsNullOrEmpty(defaultValueIfFileNotExist) ? "30000" : defaultValueIfFileNotExist), _iniHelperObj._iniFullPath);
                    GetPrivateProfileString(Section, Key, "", stringBuilder, 255, _iniHelperObj._iniFullPath);
                    return stringBuilder.ToString();
                }
                else
                {
                    return stringBuilder.ToString();
                }
               
            }
            catch (Exception)
            {
                // Any exception is returned as an empty string, the same result as an unreadable
                // value.
                return string.Empty;
            }
        }        
        #endregion
    }   
}
