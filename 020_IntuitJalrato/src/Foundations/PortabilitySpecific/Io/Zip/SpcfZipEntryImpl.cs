/*
 * Wraps a SharpZipLib ZipEntry as the portable SpcfZipEntry, translating its values and exceptions
 * into portable forms. An entry is built from a name, from another SpcfZipEntryImpl, or around an
 * existing ZipEntry, and ToSpecific hands the library object back to zip code that needs it. Size,
 * compressed size and CRC report a stored 0 as -1, and a zero DOS time reads as null. Compression
 * method is limited to stored and deflated. Library ArgumentOutOfRangeExceptions become
 * SpcfIllegalArgumentException.
 */
using System;
using Intuit.Jalrato.Foundations.Portability;
using Intuit.Jalrato.Foundations.Portability.Io;
using Intuit.Jalrato.Foundations.Portability.Util;
using ICSharpCode.SharpZipLib.Zip;
using Intuit.Jalrato.Foundations.PortabilitySpecific.Util;
using SpcfCompressionMethod = Intuit.Jalrato.Foundations.Portability.Io.Zip.SpcfCompressionMethod;

namespace Intuit.Jalrato.Foundations.PortabilitySpecific.Io.Zip
{
    internal class SpcfZipEntryImpl : Portability.Io.Zip.SpcfZipEntry
    {
        /// <summary>
        /// Library entry that every property reads and writes; it is shared with whoever passed it
        /// in or received it from ToSpecific.
        /// </summary>
        private ZipEntry mPlatformSpecific;

        public SpcfZipEntryImpl(string zipEntryName)
        {
            SpcfParamValidator.CheckIsNotNullOrEmptyString(zipEntryName, "zipEntryName");

            // Names longer than 65535 characters are rejected here, before the library sees them;
            // ZipEntry can still reject a shorter name, which is rethrown below.
            if (zipEntryName.Length > 0xFFFF)
            {
                throw new SpcfIllegalArgumentException("entry name too long");
            }

            try
            {
                mPlatformSpecific = new ZipEntry(zipEntryName);
            }
            catch (ArgumentOutOfRangeException ex)
            {
                throw new SpcfIllegalArgumentException(ex);
            }
        }

        public SpcfZipEntryImpl(Portability.Io.Zip.SpcfZipEntry zipEntry)
        {
            SpcfParamValidator.CheckIsNotNull(zipEntry, "zipEntry");

            // The argument must be an SpcfZipEntryImpl. Its wrapped ZipEntry is passed to the
            // ZipEntry constructor that takes an entry, so this wrapper gets its own library
            // object rather than the same one.
            mPlatformSpecific = new ZipEntry(((SpcfZipEntryImpl)zipEntry).ToSpecific());           
        }

        /// <summary>
        /// Wraps the given ZipEntry as is, so changes through this wrapper show in the library
        /// object and the reverse.
        /// </summary>
        internal SpcfZipEntryImpl(ZipEntry zipEntry)
        {
            SpcfParamValidator.CheckIsNotNull(zipEntry, "zipEntry");

            mPlatformSpecific = zipEntry;
        }

        public override bool IsDirectory()
        {
            return mPlatformSpecific.IsDirectory;
        }

        public override string Name
        {
            get
            {
                return mPlatformSpecific.Name;
            }
        }

        public override SpcfCalendar Time
        {
            get
            {
                SpcfCalendar result = null;

                // A DOS time of 0 is treated as no time set and reported as null rather than
                // converted.
                if (mPlatformSpecific.DosTime != 0)
                {
                    result = new SpcfCalendarImpl(mPlatformSpecific.DateTime);
                }
                
                return result;
            }
            
            set
            {
                if (value == null)
                {
                    // Assigning null stamps the entry with the current local time.
                    mPlatformSpecific.DateTime = DateTime.Now;
                }
                else
                {
                    mPlatformSpecific.DateTime = (value as SpcfCalendarImpl).ToSpecific();
                }
            }
        }

        public override long Size
        {
            get
            {
                long size = mPlatformSpecific.Size;
                // A wrapped size of 0, such as for an empty file, reads as -1; any other value,
                // including -1, is returned unchanged.
                return (size == 0) ? -1 : size;
            }
            
            set
            {
                try
                {
                    mPlatformSpecific.Size = value;
                }
                catch (ArgumentOutOfRangeException ex)
                {
                    throw new SpcfIllegalArgumentException(ex);
                }
            }
        }

        public override long CompressedSize
        {
            get
            {
                long compressedSize = mPlatformSpecific.CompressedSize;
                // Uses the same mapping as Size: a compressed size of 0 reads as -1.
                return (compressedSize == 0) ? -1 : compressedSize;
            }
            
            set
            {
                try
                {
                    mPlatformSpecific.CompressedSize = value;
                }
                catch (ArgumentOutOfRangeException ex)
                {
                    throw new SpcfIllegalArgumentException(ex);
                }
            }
        }

        public override long Crc
        {
            get
            {
                long crc = mPlatformSpecific.Crc;
                // A CRC of 0 reads as -1, matching Size and CompressedSize.
                return (crc == 0) ? -1 : crc;
            }
            
            set
            {
                // Only values that fit in 32 unsigned bits are accepted; for example -1 or
                // 0x100000000 throws before the library is touched.
                if (value < 0 || value > 0xFFFFFFFF)
                {
                    throw new SpcfIllegalArgumentException("invalid entry crc-32");
                }

                try
                {
                    mPlatformSpecific.Crc = value;
                }
                catch (ArgumentOutOfRangeException ex)
                {
                    throw new SpcfIllegalArgumentException(ex);
                }
            }
        }

        public override SpcfCompressionMethod CompressionMethod
        {
            get
            {
                // Library methods other than Stored and Deflated read as Unknown.
                SpcfCompressionMethod result = SpcfCompressionMethod.Unknown;

                if (mPlatformSpecific.CompressionMethod == ICSharpCode.SharpZipLib.Zip.CompressionMethod.Stored)
                {
                    result = SpcfCompressionMethod.Stored;
                }
                else if (mPlatformSpecific.CompressionMethod == ICSharpCode.SharpZipLib.Zip.CompressionMethod.Deflated)
                {
                    result = SpcfCompressionMethod.Deflated;
                }
                else
                {
                    result = SpcfCompressionMethod.Unknown;
                }
                
                return result;
            }
            
            set
            {
                if (value == SpcfCompressionMethod.Stored)
                {
                    mPlatformSpecific.CompressionMethod = ICSharpCode.SharpZipLib.Zip.CompressionMethod.Stored;
                }
                else if (value == SpcfCompressionMethod.Deflated)
                {
                    mPlatformSpecific.CompressionMethod = ICSharpCode.SharpZipLib.Zip.CompressionMethod.Deflated;
                }
                else
                {
                    // Unknown, or any other value, cannot be written and throws.
                    throw new SpcfIllegalArgumentException("invalid compression method");
                }
            }
        }

        public override string Comment
        {
            get
            {
                return mPlatformSpecific.Comment;
            }
            
            set
            {
                try
                {
                    // A comment the library rejects as out of range is reported as
                    // SpcfIllegalArgumentException.
                    mPlatformSpecific.Comment = value;
                }
                catch (ArgumentOutOfRangeException ex)
                {
                    throw new SpcfIllegalArgumentException(ex);
                }
            }
        }

        public ZipEntry ToSpecific()
        {
            // Returns the wrapped instance itself, so changes made to it change this entry.
            return mPlatformSpecific;
        }
    }
}
