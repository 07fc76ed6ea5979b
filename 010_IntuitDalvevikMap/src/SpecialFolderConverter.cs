using System;
using System.ComponentModel;
using System.Text;

namespace Intuit.Dalvevik.Map
{
    [Localizable(false)]
    public static class SpecialFolderConverter
    {
        /// <summary>
        /// Convert a string to Environment.SpecialFolder.
        /// </summary>
        /// <param name="folderName">specialFolder as string</param>
        /// <param name="specialFolderEnum">specialFolder as Environment.SpecialFolder</param>
        /// <returns>True if it is a valid Environment.SpecialFolder</returns>
        public static bool TryParse(string folderName, ref Environment.SpecialFolder specialFolderEnum)
        {
            // "MyDocuments" maps explicitly to Personal, which shares its value in
            // Environment.SpecialFolder.
            if (folderName == "MyDocuments")
            {
                specialFolderEnum = Environment.SpecialFolder.Personal;
                return true;
            }
            try
            {
                // Enum.Parse also accepts numeric strings and comma lists, so "5" or
                // "Personal,Desktop" return true.
                specialFolderEnum = (Environment.SpecialFolder)Enum.Parse(typeof(Environment.SpecialFolder), folderName);
                return true;
            }
            catch (ArgumentNullException e)
            {
                // Null input lands here; empty or whitespace input throws ArgumentException and is
                // logged below.
                Logger.Instance().Warn("Folder Name is empty", e);
            }
            catch (ArgumentException e)
            {
                Logger.Instance().Warn("Folder Name is NOT a valid special folder", e);
            }

            return false;
        }

        /// <summary>
        /// Convert a string to Environment.SpecialFolder
        /// </summary>
        /// <param name="folderName">specilFolderName</param>
        /// <exception cref="System.ArgumentException">folderName is not a Environment.SpecialFolder.</exception>
        /// <returns>Environment.SpecialFolder corresponding to folderName</returns>
        public static Environment.SpecialFolder FromString(string folderName)
        {
            // The initial value is only a placeholder required by the ref parameter; it is
            // returned only when parsing succeeds.
            Environment.SpecialFolder specialFolderEnum = Environment.SpecialFolder.ApplicationData;

            if (TryParse(folderName, ref specialFolderEnum))
            {
                return specialFolderEnum;
            }

            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("SpecialFolder.FromString: {0} is not a folderName name.  See System.Environment.SpecialFolder", folderName);
            throw new ArgumentException(sb.ToString());
        }

        /// <summary>
        /// Gets the absolute path of specialFolderName returned by the GetFolderPath method
        /// </summary>
        /// <param name="specialFolderName">Name of the SpecialFolder</param>
        /// <param name="absoluteSpecialFolderPath">string which represent the absolute path of specialFolderName</param>
        /// <returns>True if is a valid specialFolderName</returns>
        public static bool GetAbsolutePath(string specialFolderName, out string absoluteSpecialFolderPath)
        {
            absoluteSpecialFolderPath = string.Empty;
            // On failure the path stays empty and the method returns false; GetFolderPath may
            // still return an empty string for a valid folder that does not exist.
            Environment.SpecialFolder specialFolder = Environment.SpecialFolder.ApplicationData;

            if (TryParse(specialFolderName, ref specialFolder))
            {
                absoluteSpecialFolderPath = Environment.GetFolderPath(specialFolder);
                return true;
            }

            return false;
        }
    }
}
