/*
 * Reads an installed product's version string through the Windows Installer call
 * MsiGetProductInfo. The call is made twice: first with a 256-character buffer, then again after
 * the buffer is grown to the reported length plus one.
 */
using System.Text;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.Win32;


namespace Intuit.Dalvevik.Wte.Service.Delivery
{
    public class msiVersionReader
    {
        //This method gets the product version of a given product code
         public static string GetInstalledVersion(string ProductCode)
        {
            int nLength = 256;
            StringBuilder sb = new StringBuilder(nLength);
            try
            {
                NativeMethods.MsiGetProductInfo(ProductCode, "VersionString", sb, ref nLength);
                // MsiGetProductInfo reports the length without the terminating null, so one
                // character is added before the second call.
                nLength++;
                sb.EnsureCapacity(nLength);
                NativeMethods.MsiGetProductInfo(ProductCode, "VersionString", sb, ref nLength);
            }
            catch (System.Exception ex)
            {
                // Any exception is only logged, and whatever the builder holds at that point,
                // possibly empty, is returned.
                Logger.Instance().Info(ex.Message.ToString());
            }
            return sb.ToString();
        }
    }
}
