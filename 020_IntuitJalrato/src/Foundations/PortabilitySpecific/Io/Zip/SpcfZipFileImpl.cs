using System;
using System.Collections;
using System.Collections.Generic;
using Intuit.Jalrato.Foundations.Portability;
using Intuit.Jalrato.Foundations.Portability.Io;
using Intuit.Jalrato.Foundations.Portability.Io.Zip;
using Intuit.Jalrato.Foundations.Portability.Collections;
using Intuit.Jalrato.Foundations.PortabilitySpecific.Collections;
using ICSharpCode.SharpZipLib.Zip;

namespace Intuit.Jalrato.Foundations.PortabilitySpecific.Io.Zip {

    /// <summary>
    /// SpcfZipFile Class
    /// </summary>

    internal class SpcfZipFileImpl : SpcfZipFile {

        /// <summary>
        /// Every operation delegates to this archive, opened by a constructor; no method reopens
        /// it.
        /// </summary>
        private ZipFile mPlatformSpecific;

        /// <summary> 
        /// Construct the zip file to use
        /// </summary>
        ///
        /// <param name="file"> The Spc file object that specifies the zip file to use.</param> 
        ///
        /// <exception cref="SpcfFileNotFoundException"> when the file value can't be localized.</exception> 

        public SpcfZipFileImpl( SpcfFile file ) : this( file, 1 ) {
        }

        /// <summary>
        /// Stays 1 for archives opened by path name, so Close never deletes those files.
        /// </summary>
        private int mMode = 1;

        /// <summary> 
        /// Construct the zip file to use
        /// </summary>
        ///
        /// <param name="name"> The Path to the zip file.</param> 
        ///
        /// <exception cref="SpcfFileNotFoundException"> when the file value can't be localized.</exception> 
        
        public SpcfZipFileImpl( String name ) {

            SpcfParamValidator.CheckIsNotNull( name, "name" );

            // A blank or whitespace-only name is refused before the file system is asked whether
            // it exists.
            bool b = (name.Trim().Length != 0) && SpcfFile.Exists(name);
            if( !b ) {
                throw new SpcfFileNotFoundException();
            }

            try {
                // Library zip and I/O failures are rethrown as the matching Spcf exceptions, so
                // callers see only Spcf types.
                mPlatformSpecific = new ZipFile(name);
            } catch( ZipException e ) {
                throw new SpcfZipException(e);
            } catch( System.IO.IOException e ) {
                throw new SpcfIOException(e);
            }
        }

        /// <summary> 
        /// Construct the zip file to use
        /// </summary>
        ///
        /// <param name="file"> The Spc file object that specifies the zip file to use.</param> 
        /// <param name="mode"> The mode in which the file is opened.</param> 
        ///
        /// <exception cref="SpcfFileNotFoundException"> when the file value can't be localized.</exception> 

        public SpcfZipFileImpl( SpcfFile file, int mode ) {

            SpcfParamValidator.CheckIsNotNull( file, "file" );

            bool b = file.Exists();
            if( !b ) {
                throw new SpcfFileNotFoundException();
            }

            // Only modes 1 and 5 are accepted; any other value throws and no archive is opened.
            b =  ((mode != 1) && (mode != 5));
            if( !b ) {
                // Mode 5 has bit 4 set, which makes Close delete the archive file afterwards.
                mMode = mode;
                try {
                    mPlatformSpecific = new ZipFile(file.Path);
                } catch( ZipException e ) {
                    throw new SpcfZipException(e);
                } catch( System.IO.IOException e ) {
                    throw new SpcfIOException(e);
                }
            } else {
                throw new SpcfIllegalArgumentException("mode value is not correct!");
            }
        }

        /// <summary> 
        /// Method used to get a Spc Zip Entry
        /// </summary>
        ///
        /// <param name="name"> The Zip entry name.</param> 
        /// 
        /// <returns> The Zip Entry that corresponds to the specified argument.</returns> 

        public override SpcfZipEntry GetEntry(String name) {

            SpcfParamValidator.CheckIsNotNull( name, "name" );

            SpcfZipEntry e1 = null;
            ZipEntry e2 = null;
            try {
                // An InvalidOperationException from the library becomes SpcfIllegalStateException.
                e2 = mPlatformSpecific.GetEntry(name);
            } catch ( System.InvalidOperationException e ) {
                throw new SpcfIllegalStateException( e );
            }
            
            // A name with no matching entry yields null, not an exception.
            if( e2 != null ) {
                e1 = new SpcfZipEntryImpl(e2);
            }
            return e1;
        }

        /// <summary> 
        /// Method used to get the input stream for the specified Zip Entry
        /// </summary>
        ///
        /// <param name="entry"> A Zip entry.</param> 
        /// 
        /// <returns> An input stream for reading the contents of the specified zip file entry.</returns> 
        ///
        /// <exception cref="SpcfException">when an error state occurs.</exception> 

        public override SpcfStream GetInputStream(SpcfZipEntry entry) {

            SpcfParamValidator.CheckIsNotNull( entry, "entry" );
            
            System.IO.Stream s = null;
            try {
                // The entry must be a SpcfZipEntryImpl; any other SpcfZipEntry fails the cast, and
                // that cast error is not translated.
                s = mPlatformSpecific.GetInputStream(((SpcfZipEntryImpl)entry).ToSpecific());
                    return new SpcfZipEntryReader(s);
            } catch( ZipException e ) {
                throw new SpcfZipException(e);
            } catch( System.IO.IOException e ) {
                throw new SpcfIOException(e);
            } catch( System.InvalidOperationException e ) {
                throw new SpcfIllegalStateException( e );
            }
        }

        /// <summary>
        /// Returns the path name of this Zip file.
        /// </summary>
        public override String Name {
            get {
                return mPlatformSpecific.Name;
            }
        }

        /// <summary> 
        /// Closes the ZIP file.
        /// </summary>
        ///
        /// <exception cref="SpcfIOException"> when an I/O error occurs.</exception> 
    
        public override void Close() {
            try {
                mPlatformSpecific.Close();
            } catch( System.IO.IOException e ) {
                throw new SpcfIOException( e );
            } finally  {
                // This runs in finally, so a file opened with mode 5 is deleted even when closing
                // the archive throws.
                bool b = ( (mMode & 4) == 4 );
                if ( b ) {
                    SpcfFile.Delete(Name);
                }
            } 
        }
    
        /// <summary>
        /// An enumerator for the entries in this ZIP file.
        /// </summary>
        ///
        /// <seealso cref="SpcfIteratorImpl"> A for the Spc Iterator default implementation.</seealso> 

        public override ISpcfIterator<SpcfZipEntry> Iterator {
            get {
                // Each access builds a new iterator over the library's own entry enumerator.
                IEnumerator licenseEnumerator = mPlatformSpecific.GetEnumerator();
                SpcfZipEntryEnumerator<SpcfZipEntry> enumerator = new SpcfZipEntryEnumerator<SpcfZipEntry>(licenseEnumerator); // get the enumerator
                return new SpcfIteratorImpl<SpcfZipEntry>( enumerator );
            }
        }

        /// <returns>The number of entries in the ZIP file.</returns>
        ///
        /// <exception cref="SpcfIllegalArgumentException"> If an alteration on the Zip file status is attampted.</exception>

        public override int ZipEntriesCount {
            get {
                try {
                    return mPlatformSpecific.Size;
                } catch( System.InvalidOperationException e ) {
                    // An InvalidOperationException here is rethrown as
                    // SpcfIllegalArgumentException, not as an illegal-state exception.
                    throw new SpcfIllegalArgumentException(e);
                }
            }
        }

        /// <summary>
        /// Returns the .NET C# ZipFile associated with this object.
        /// </summary>

        public ZipFile ToSpecific() {
            return mPlatformSpecific;
        }
    }
    
    ///
    /// The Spc Zip Entry Enumerator.
    /// It adapts the zip library's entry enumerator so that it yields Spc zip entries.
    ///

    internal class SpcfZipEntryEnumerator<T> : IEnumerator<T> {

        private IEnumerator mEnumerator;
        
        internal SpcfZipEntryEnumerator( IEnumerator en ) {
            this.mEnumerator = en;
        }
    
        public virtual T Current {
            get {
                // T must be assignable from SpcfZipEntryImpl, or this cast throws.
                return (T)((IEnumerator)this).Current;
            }
        }

        Object System.Collections.IEnumerator.Current {
            get {
                // Each read of Current wraps the library entry in a new object, so two reads
                // return distinct instances for the same entry.
                return new SpcfZipEntryImpl((ZipEntry)this.mEnumerator.Current);
            }
        }
     
        public virtual bool MoveNext() {
            return mEnumerator.MoveNext();
        }

        public virtual void Reset() {
            mEnumerator.Reset();
        }

        /// <summary>
        /// Disposing leaves the wrapped enumerator untouched.
        /// </summary>
        public void Dispose() {}
    }
    
        
}
