using System;
using System.IO;
using System.IO.Compression;
using System.Web;
using System.Text;

namespace Intuit.Dalvevik.Map.Net
{
    public static class WebHelper
    {
        /// <summary>
        /// Returns the whole payload as one gzip member in the given encoding.
        /// </summary>
        public static Byte[] GZipCompress(String payload, Encoding Encoding)
        {
            Byte[] GZippedBytes;

            // Convert String to bytes  
            Byte[] bytes = Encoding.GetBytes(payload);

            // Copy bytes to a Stream
            using (MemoryStream ms = new MemoryStream())
            {
                // Send compressed to the stream
                using (GZipStream gzip = new GZipStream(ms, CompressionMode.Compress, true))
                {
                    gzip.Write(bytes, 0, bytes.Length);
                }

                //Set out Object
                GZippedBytes = ms.ToArray();
            }

            return GZippedBytes;
        }
    }
}
