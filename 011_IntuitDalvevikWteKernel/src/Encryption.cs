using System;
using System.Text;
using Intuit.Dalvevik.Map;
using System.Reflection;
using System.Security.Cryptography;

namespace Intuit.Dalvevik.Wte.Kernel
{
    /// <summary>
    /// Static helpers that turn text into a hash string or Base64. Each method treats null and
    /// empty input on its own terms, so they do not share one rule.
    /// </summary>
    public static class Encryption
    {
        /// <summary>
        /// Hash any arbitrary input.
        /// </summary>
        /// <param name="input"> Any arbitrary input for which we need MD5 Hash.</param>
        /// <returns> Hashed value of the input.</returns>
        public static string HashInput(string input)
        {
            if (string.IsNullOrEmpty(input))
            {
                // Null stays null and "" stays "", so a caller cannot tell an empty input from a
                // hashed one by the result alone.
                return input;
            }

            try
            {
                MD5 wMD5Hash = MD5.Create();
                // Encoding.Default is the machine's ANSI code page, so the same non-ASCII text can
                // hash differently on machines with other code pages.
                byte[] inputByteBuffer = Encoding.Default.GetBytes(input);
                byte[] outputBytes = wMD5Hash.ComputeHash(inputByteBuffer);

                var result = new StringBuilder();

                for (int i = 0; i < outputBytes.Length; i++)
                {
                    byte b = outputBytes[i];
                    // Each byte is written in decimal with no padding and joined by dashes, e.g.
                    // bytes 7, 200, 15 give "7-200-15". This is not the usual hex form, so
                    // anything comparing against stored hashes must keep this format.
                    result.Append(b.ToString());

                    if (i + 1 < outputBytes.Length)
                    {
                        result.Append("-");
                    }
                }

                return result.ToString();
            }
            catch (TargetInvocationException tie)
            {
                Logger.Instance().Error("Unable to compute MD5 Hash: " + tie.Message);
            }
            catch (InvalidOperationException ioe)
            {
                Logger.Instance().Error("Unable to compute MD5 Hash: " + ioe.Message);
            }

            // Reached only after one of the two caught exceptions. Any other exception type
            // propagates to the caller.
            return string.Empty;
        }


        /// <summary>  Hash any arbitrary input using SHA256.</summary>
        /// <param name="input"> Any arbitrary input for which we need SHA256 Hash.</param>
        /// <returns> Hashed value of the input.</returns>
        public static string SHA256Hashing(string input)
        {
            if (string.IsNullOrEmpty(input))
            {
                return string.Empty;
            }
            try
            {
                // Dashes are stripped before hashing, so "12-34" and "1234" hash the same. ASCII
                // turns each non-ASCII character into '?'.
                byte[] inputBytes = Encoding.ASCII.GetBytes(input.Replace("-",string.Empty));
                var sha256 = new SHA256CryptoServiceProvider();

                byte[] outputBytes = sha256.ComputeHash(inputBytes);
                // Output is 64 uppercase hex characters with the separators removed.
                return BitConverter.ToString(outputBytes).Replace("-", string.Empty);
            }
            catch (Exception ioe)
            {
             Logger.Instance().Error("Unable to compute SHA256 Hash: " + ioe.Message);
            }

            return string.Empty;
        }
        /// <summary>
        /// Method for converting to base64 string
        /// </summary>
        /// <param name="input">string</param>
        /// <returns>Base64String</returns>
        public static string ToBase64String(string input)
        {
            // A null input throws here, and non-ASCII characters are encoded as '?'.
            return Convert.ToBase64String(Encoding.ASCII.GetBytes(input));
        }
    }
}
