using System;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Globalization;
using Intuit.Jalrato.Esd.Core.Util;

namespace Intuit.Jalrato.Esd.Client.Common.Utilities
{
    /// <summary>
    /// Manages client-application resources.
    /// </summary>
    /// <remarks>
    /// Much of what is here is documented in the Client SDK's manual.
    /// </remarks>
    public static class ResourceManager
    {
        /// <summary>
        /// Makes the specified resource location relative to the main application path.
        /// </summary>
        /// <param name="location">A resource location.</param>
        /// <returns>Returns a fully qualified resource location.</returns>
        public static string QualifyLocation(string location)
        {
            // Win32 resource locations keep their "@path,-id" form, with only the library path
            // made absolute. Any other location is resolved as a file path.
            ParamValidator.CheckIsNotNullOrEmptyString(location, "location");

            string qualifiedLocation = null;

            if (IsWin32EmbeddedResource(location))
            {
                string resourceLibraryPath;
                int resourceId;
                ParseWin32ResourceLocation(location, out resourceLibraryPath, out resourceId);
                resourceLibraryPath = GetFullPath(resourceLibraryPath);
                qualifiedLocation = CreateWin32ResourceLocation(resourceLibraryPath, resourceId);
            }
            else
            {
                qualifiedLocation = GetFullPath(location);
            }

            return qualifiedLocation;
        }

        private static string GetFullPath(string path)
        {
            if (Path.IsPathRooted(path))
            {
                return path;
            }
            // Relative paths are resolved against the executable's directory, not the current
            // working directory, so the result does not depend on where the process was started.
            return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), path));
        }

        /// <summary>
        /// Gets an image that is specified by a location.
        /// </summary>
        /// <param name="location">The location of a resource for an image to use.</param>
        /// <returns>An Image object representing the image.</returns>
        public static Image GetImage(string location)
        {
            ParamValidator.CheckIsNotNullOrEmptyString(location, "location");

            if (IsWin32EmbeddedResource(location))
            {
                string resourceLibraryPath;
                int resourceId;
                ParseWin32ResourceLocation(location, out resourceLibraryPath, out resourceId);
                return Win32ResourceExtractor.ExtractImage(resourceLibraryPath, resourceId);
            }
            else
            {
                // Reading the file into memory first leaves the file unlocked. Image.FromStream
                // needs the stream to stay open for the image's lifetime, which is why it is not
                // disposed here.
                byte[] buff = File.ReadAllBytes(location);
                MemoryStream stream = new MemoryStream(buff);
                return Image.FromStream(stream);
            }
        }

        /// <summary>
        /// Gets an icon that is specified by a location.
        /// </summary>
        /// <param name="location">The location of a resource for an icon to use.</param>
        /// <returns>An Icon object representing the icon.</returns>
        public static Icon GetIcon(string location)
        {
            ParamValidator.CheckIsNotNullOrEmptyString(location, "location");

            if (IsWin32EmbeddedResource(location))
            {
                string resourceLibraryPath;
                int resourceId;
                ParseWin32ResourceLocation(location, out resourceLibraryPath, out resourceId);
                return Win32ResourceExtractor.ExtractIcon(resourceLibraryPath, resourceId);
            }
            else
            {
                return new Icon(location);
            }
        }

        /// <summary>
        /// Creates a location for the given WIN32 file and resource id.
        /// </summary>
        /// <param name="win32ResourceLibrary">The WIN32 file containing the resource.</param>
        /// <param name="resourceId">The resource id.</param>
        /// <returns>Returns a location.</returns>
        /// <remarks>
        /// See QualifyLocation for important usage notes.
        /// </remarks>
        public static string CreateWin32ResourceLocation(string win32ResourceLibrary, int resourceId)
        {
            // For example, library "res.dll" and id 101 give "@res.dll,-101".
            // ParseWin32ResourceLocation reverses this.
            return "@" + win32ResourceLibrary + ",-" + resourceId;
        }

        private static void ParseWin32ResourceLocation(string location, out string win32ResourceLibrary, out int resourceId)
        {
            // The location must contain a comma. Otherwise properties[1] throws
            // IndexOutOfRangeException, and a non-numeric id throws FormatException.
            string resourceLocationAsProperties = location.TrimStart(new char[] { '@' });

            string[] properties = resourceLocationAsProperties.Split(',');
            win32ResourceLibrary = properties[0];
            // Both spaces and the leading minus are stripped, so "-101" and " 101" both parse to
            // the positive id 101.
            string strResourceId = properties[1].TrimStart(new char[] { ' ', '-' });
            resourceId = int.Parse(strResourceId, NumberFormatInfo.InvariantInfo);
        }

        private static bool IsWin32EmbeddedResource(string location)
        {
            // Leading whitespace is ignored when detecting the "@" prefix.
            return location.TrimStart().StartsWith("@");
        }
    }
}
