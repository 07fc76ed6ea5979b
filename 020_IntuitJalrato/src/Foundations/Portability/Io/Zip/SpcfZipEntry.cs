using System;

using Intuit.Jalrato.Foundations.Portability.Collections;
using Intuit.Jalrato.Foundations.Portability.Util;

namespace Intuit.Jalrato.Foundations.Portability.Io.Zip
{
    /// <include file='doc/zipEntry.xml' path='doc/zipEntryClass/zipEntry'/>
    abstract class SpcfZipEntry
    {
        /// <summary>
        /// The concrete entry type comes from the shared factory.
        /// </summary>
        public static SpcfZipEntry CreateInstance(String zipEntryName)
        {
            return SpcfFactory.Instance.CreateZipEntry(zipEntryName);
        }

        /// <include file='doc/zipEntry.xml' path='doc/zipEntryClass/zipEntryName'/>
        public abstract String Name { get; }

        /// <returns>The number of bytes that are compressed.  -1 if N/A.</returns>
        public abstract long Size {get; set;}

        /// <include file='doc/zipEntry.xml' path='doc/zipEntryClass/zipEntrySetTime'/>
        public abstract SpcfCalendar Time {get; set;}

        /// <include file='doc/zipEntry.xml' path='doc/zipEntryClass/zipEntryGetCompressedSize'/>
        public abstract long CompressedSize {get; set;}

        /// <include file='doc/zipEntry.xml' path='doc/zipEntryClass/zipEntryCrc'/>
        public abstract long Crc {get; set;}

        /// <include file='doc/zipEntry.xml' path='doc/zipEntryClass/zipEntryCommentSetComment'/>
        public abstract SpcfCompressionMethod CompressionMethod {get; set;}

        /// <include file='doc/zipEntry.xml' path='doc/zipEntryClass/zipEntryCommentGetComment'/>
        public abstract String Comment {get; set;}

        /// <include file='doc/zipEntry.xml' path='doc/zipEntryClass/zipEntryIsDirectory'/>
        public abstract bool IsDirectory();
    }
}
