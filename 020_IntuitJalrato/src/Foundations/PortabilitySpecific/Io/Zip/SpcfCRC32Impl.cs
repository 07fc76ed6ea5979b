/*
 * Wraps SharpZipLib's Crc32 behind the portable SpcfCRC32 type, forwarding reset, update and value
 * calls to one Crc32 instance kept for the object's life. Callers feed bytes through the Update
 * overloads, read Value at any point, and call Reset to start a new checksum.
 */
using System;
using Intuit.Jalrato.Foundations.Portability;
using Intuit.Jalrato.Foundations.Portability.Io;
using Intuit.Jalrato.Foundations.Portability.Io.Zip;
using ICSharpCode.SharpZipLib.Checksum;

namespace Intuit.Jalrato.Foundations.PortabilitySpecific.Io.Zip
{
    internal class SpcfCRC32Impl : Portability.Io.Zip.SpcfCRC32
    {
        private Crc32 mPlatformSpecific;

        /// <summary>
        /// Default constructor.
        /// </summary>
        public SpcfCRC32Impl()
        {
            mPlatformSpecific = new Crc32();
        }

        public override long Value
        {
            get
            {
                return mPlatformSpecific.Value;                    
            }
        }

        public override void Reset()
        {
            mPlatformSpecific.Reset();
        }

        public override void Update(byte[] buffer)
        {
            SpcfParamValidator.CheckIsNotNull(buffer, "buffer");

            mPlatformSpecific.Update(buffer);
        }

        public override void Update(byte[] buffer, int off, int len)
        {
            SpcfParamValidator.CheckIsNotNull(buffer, "buffer");

            try
            {
                // Wrapping the range in an ArraySegment checks off and len. For example, a 4-byte
                // buffer with off 2 and len 3 fails there and is reported as
                // SpcfIndexOutOfBoundsException.
                mPlatformSpecific.Update(new ArraySegment<byte>(buffer, off, len));
            }
            catch (ArgumentException ex)
            {
                throw new SpcfIndexOutOfBoundsException(ex);
            }
        }

        public override void Update(int bval)
        {
            mPlatformSpecific.Update(bval);
        }
    }
}
