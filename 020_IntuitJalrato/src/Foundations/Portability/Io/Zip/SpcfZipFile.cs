using System;

using Intuit.Jalrato.Foundations.Portability.Collections;
using Intuit.Jalrato.Foundations.Portability.Util;

namespace Intuit.Jalrato.Foundations.Portability.Io.Zip
{
    /// <include file='doc/zipFile.xml' path='doc/zipFileClass/zipFile'/>
    abstract class SpcfZipFile
    {
        /// <summary>
        /// Separate bits, 0x1 and 0x4, so they can be combined with OR into the mode argument.
        /// </summary>
        public const int OpenRead = 0x1;

        public const int OpenDelete = 0x4;

        public static SpcfZipFile CreateInstance(SpcfFile file)
        {
            return SpcfFactory.Instance.CreateZipFile(file);
        }


        public static SpcfZipFile CreateInstance(String name)
        {
            return SpcfFactory.Instance.CreateZipFile(name);
        }

        /// <summary>
        /// The mode is built from OpenRead and OpenDelete.
        /// </summary>
        public static SpcfZipFile CreateInstance(SpcfFile file, int mode)
        {
            return SpcfFactory.Instance.CreateZipFile(file, mode);
        }

        /// <returns>The entry from this zip file that has the name provided</returns>
        /// <param name="name"></param>
        public abstract SpcfZipEntry GetEntry(String name);
        
        /// <include file='doc/zipFile.xml' path='doc/zipFileClass/zipFileGetInputStream'/>        
        public abstract SpcfStream GetInputStream(SpcfZipEntry entry);

        /// <include file='doc/zipFile.xml' path='doc/zipFileClass/zipFileGetName'/>        
        public abstract string Name { get; }

        /// <returns>
        /// An iterator over all entries in this zip file.
        /// </returns>
        public abstract ISpcfIterator<SpcfZipEntry> Iterator { get; }

        /// <summary>
        /// Number of entries in the archive.
        /// </summary>
        public abstract int ZipEntriesCount { get; }

        /// <include file='doc/zipFile.xml' path='doc/zipFileClass/zipFileClose'/>        
        public abstract void Close();
    }
}
