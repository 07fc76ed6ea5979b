using System;

using System.Drawing;
using Intuit.Jalrato.Esd.Core.Specific.Native;

namespace Intuit.Jalrato.Esd.Client.Common.Utilities
{
    /// <summary>
    /// Extracts resources from a win32 file, such as an .exe or .dll.
    /// </summary>
    public class Win32ResourceExtractor : IDisposable
    {
        /// <summary>
        /// Initializes the Win32ResourceExtractor instance which specifies the DLL to extract resources from.
        /// </summary>
        /// <param name="win32ResourceLibrary">The path of the Win32 resource DLL.</param>
        public Win32ResourceExtractor(string win32ResourceLibrary)
        {
            // A failed load throws ArgumentOutOfRangeException carrying the Win32 error code, so a
            // constructed extractor always holds a loaded module.
            mModuleHandle = Kernel32NativeMethods.LoadLibrary(win32ResourceLibrary);
            if (mModuleHandle == IntPtr.Zero)
            {
                int lastError = System.Runtime.InteropServices.Marshal.GetLastWin32Error();
                throw new ArgumentOutOfRangeException("win32ResourceLibrary", win32ResourceLibrary, "Failed to load " + win32ResourceLibrary + ". Last Win32Error = " + lastError);
            }
        }

        /// <summary>
        /// Deconstructs the Win32ResourceExtractor instance and frees the used resources.
        /// </summary>
        ~Win32ResourceExtractor()
        {
            // The finalizer frees the module if Dispose was never called. Free is idempotent
            // because it resets the handle.
            Free();
        }

        /// <summary>
        /// Gets a bitmape resource by a given resource ID.
        /// </summary>
        /// <param name="id">The ID of a desired bitmap resource.</param>
        /// <returns>The bitmap resource which was found by the ID.</returns>
        public Image GetImage(int id)
        {
            IntPtr handle = User32NativeMethods.LoadBitmap(mModuleHandle, new IntPtr(id));
            if (handle == IntPtr.Zero)
            {
                int lastError = System.Runtime.InteropServices.Marshal.GetLastWin32Error();
                throw new ArgumentOutOfRangeException("id", id, id + " did not map to a bitmap. Last Win32Error = " + lastError);
            }

            // FromHbitmap copies the pixels, so the GDI bitmap can be deleted right away without
            // affecting the returned image.
            Image image = Image.FromHbitmap(handle);
            Gdi32NativeMethods.DeleteObject(handle);

            return image;
        }

        /// <summary>
        /// Extracts a bitmap resource given the path of the Win32 resource DLL and the resource ID.
        /// </summary>
        /// <param name="win32ResourceLibrary">The path of the Win32 resource DLL.</param>
        /// <param name="resourceId">The ID of a desired bitmap resource.</param>
        /// <returns>The bitmap resource which was found by the ID.</returns>
        public static Image ExtractImage(string win32ResourceLibrary, int resourceId)
        {
            // The module is unloaded as soon as the image or icon is returned; only data copied
            // from the resource survives.
            using (Win32ResourceExtractor extractor = new Win32ResourceExtractor(win32ResourceLibrary))
            {
                return extractor.GetImage(resourceId);
            }
        }

        /// <summary>
        /// Gets an icon resource by a given resource ID.
        /// </summary>
        /// <param name="id">The ID of a desired icon resource.</param>
        /// <returns>The icon resource which was found by the ID.</returns>
        public Icon GetIcon(int id)
        {
            IntPtr handle = User32NativeMethods.LoadIcon(mModuleHandle, new IntPtr(id));

            if (handle == IntPtr.Zero)
            {
                int lastError = System.Runtime.InteropServices.Marshal.GetLastWin32Error();
                var exception = new System.ComponentModel.Win32Exception(lastError);
                throw new ArgumentOutOfRangeException("id", id, id + " did not map to an icon. Last Win32Error = " + lastError + " " + exception.Message);
            }

            // Icon.FromHandle does not copy the icon, so an owned copy is taken before the
            // shared handle is released and the module is unloaded.
            Icon icon = (Icon)Icon.FromHandle(handle).Clone();
            Gdi32NativeMethods.DeleteObject(handle);

            return icon;
        }

        /// <summary>
        /// Extracts an icon resource given the path of the Win32 resource DLL and the resource ID.
        /// </summary>
        /// <param name="win32ResourceLibrary">The path of the Win32 resource DLL.</param>
        /// <param name="resourceId">The ID of a desired icon resource.</param>
        /// <returns>The icon resource which was found by the ID.</returns>
        public static Icon ExtractIcon(string win32ResourceLibrary, int resourceId)
        {
            using (Win32ResourceExtractor extractor = new Win32ResourceExtractor(win32ResourceLibrary))
            {
                return extractor.GetIcon(resourceId);
            }
        }

        /// <summary>
        /// Disposes the instance of Win32ResourceExtractor.
        /// </summary>
        public void Dispose()
        {
            Free();
        }

        /// <summary>
        /// Frees the Win32 module handle.
        /// </summary>
        public void Free()
        {
            if (IntPtr.Zero != mModuleHandle)
            {
                Kernel32NativeMethods.FreeLibrary(mModuleHandle);
            }
            // The handle is reset even when it was already zero, so repeated Free, Dispose or
            // finalizer calls never free the module twice.
            mModuleHandle = IntPtr.Zero;
        }

        #region private fields

        private IntPtr mModuleHandle;

        #endregion private fields
    }
}
