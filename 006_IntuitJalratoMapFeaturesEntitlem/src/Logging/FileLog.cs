/*
 * Appends log entries to one file and rolls it over when it grows past a size limit, keeping up to
 * three numbered backups. Initialize reads the enabled flag, file name and optional size limit
 * from a configuration node; Open then creates the writer that Write uses. Before each entry Write
 * checks the file size and, if needed, closes the streams, shifts the backups and reopens, so the
 * stream fields are replaced during a roll. Errors while writing or closing are reported to the
 * console rather than thrown.
 */
namespace Intuit.Jalrato.Map.Features.EntitlementClient.Common.Logging
{
    using System;
    using System.IO;
    using System.Globalization;
    using System.Xml;


    /// <summary>
    /// Writes log entries to a size-limited, rolling log file.
    /// </summary>
    class FileLog
    {
        #region Declarations
        protected bool mEnabled;

        private string mLogFileName;

        private FileInfo mLogFileInfo;

        private FileStream mFileStream;

        /// <summary>
        /// Default limit is 256 * 1024 = 262,144 bytes, kept when the configuration gives no
        /// maxFileSizeInMb value.
        /// </summary>
        private int mMaxFileSizeInBytes = 256 * 1024;

        private StreamWriter mStreamWriter;
        #endregion

        #region Initialization
        public void Initialize(XmlNode node)
        {
            string enabled = node.Attributes["enabled"].InnerText;
            // Any casing of "true" enables logging; every other value, including empty, disables
            // it. Both this attribute and fileName must exist, or reading InnerText throws.
            Enabled = enabled.ToLower((CultureInfo.InvariantCulture)).Equals("true");

            string fileName = node.Attributes["fileName"].InnerText;
            mLogFileInfo = Utilities.ConfigurationUtilities.GetDataFileLocation(fileName);
            mLogFileName = mLogFileInfo.FullName;

            XmlAttribute maxFileSizeInMbAttribute_ = node.Attributes["maxFileSizeInMb"];
            if (maxFileSizeInMbAttribute_ != null && maxFileSizeInMbAttribute_.InnerText.Length > 0)
            {
                // Megabytes may be fractional and are parsed with the current culture: "0.5" gives
                // 0.5 * 1024 * 1024 = 524,288 bytes.
                mMaxFileSizeInBytes = (int)(float.Parse(maxFileSizeInMbAttribute_.InnerText) * 1024 * 1024);
            }
        }
        #endregion

        #region Public Members
        public int MaxFileSizeInBytes
        {
            get
            {
                return mMaxFileSizeInBytes;
            }
            set
            {
                mMaxFileSizeInBytes = value;
            }
        }

        public bool Enabled
        {
            get
            {
                return mEnabled;
            }
            set
            {
                mEnabled = value;
            }
        }

        public string LogFileName
        {
            get
            {
                return mLogFileName;
            }
        }

        public FileInfo LogFileInfo
        {
            get
            {
                return mLogFileInfo;
            }
            set
            {
                mLogFileName = value.FullName;
                mLogFileInfo = value;
            }
        }
        #endregion

        #region Logging
        /// <summary>
        /// Rolls the log file if its too big.
        /// </summary>
        private void RollLogFileIfNecessary()
        {
            // FileInfo caches Length, so without Refresh the check would compare a size from an
            // earlier call.
            mLogFileInfo.Refresh();

            if (mLogFileInfo.Exists && mLogFileInfo.Length > MaxFileSizeInBytes)
            {
                // The file must be closed before it can be moved, because this class holds it open
                // for writing.
                Close();

                string fileBackup3_ = mLogFileName + ".3";
                string fileBackup2_ = mLogFileName + ".2";
                string fileBackup1_ = mLogFileName + ".1";

                // Backups shift oldest first: .3 is dropped, .2 becomes .3, .1 becomes .2, and the
                // live file becomes .1, so at most three old files remain.
                if (File.Exists(fileBackup3_))
                {
                    File.Delete(fileBackup3_);
                }

                if (File.Exists(fileBackup2_))
                {
                    File.Move(fileBackup2_, fileBackup3_);
                }

                if (File.Exists(fileBackup1_))
                {
                    File.Move(fileBackup1_, fileBackup2_);
                }

                File.Move(mLogFileName, fileBackup1_);

                Open();
            }
        }

        public void Open()
        {
            // Append mode creates the file if missing and writes at its end; FileShare.Read lets
            // other processes read the log while it is open.
            mFileStream = new FileStream(mLogFileName, FileMode.Append, FileAccess.Write, FileShare.Read);

            try
            {
                mStreamWriter = new StreamWriter(mFileStream);
            }
            catch (Exception exception)
            {
                // Closes the stream opened above so a failed writer does not leave the file open.
                mFileStream.Close();

                mFileStream = null;
                throw exception;
            }
        }

        public void Close()
        {
            try
            {
                if (mStreamWriter != null)
                {
                    mStreamWriter.Close();
                    mStreamWriter = null;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error closing stream writer: " + ex.Message);
            }

            // Each close has its own try, so a failure closing the writer still lets the file
            // stream close.
            try
            {
                if (mFileStream != null)
                {
                    mFileStream.Close();
                    mFileStream = null;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error closing file stream:" + ex.Message);
            }
        }

        public void Write(LogEntry toLog)
        {
            try
            {
                // The size check runs before writing, so the file can pass the limit by the entry
                // just written until the next Write rolls it.
                RollLogFileIfNecessary();

                toLog.Write(mStreamWriter);
            }
            catch (Exception exception)
            {
                // Failures, including a roll that cannot move a file, go to standard error and are
                // swallowed, so a failed entry does not throw to the caller.
                string errorMessage = string.Format(CultureInfo.CurrentUICulture, "Exception: {0} {1}. {2}", exception.Message, exception.Source, toLog);
                Console.Error.WriteLine(errorMessage);
            }
        }
        #endregion
    }
}
