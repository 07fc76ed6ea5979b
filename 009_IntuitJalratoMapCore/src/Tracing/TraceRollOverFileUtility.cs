namespace Intuit.Jalrato.Map.Core.Tracing
{
    using System;
    using System.IO;
    using System.Text;

    public class TraceRollOverFileUtility
    {
        #region Static data fields
        private static FileInfo sLogFileInfo = null;
        private static string sFileName = null;
        private static TextWriter sWriter = null;
        private static int sLogCounter;
        private static int sThreshold;
        private static int sLogFileBufferSize;
        #endregion Static data fields

        #region Public static methods
        /// <summary>
        /// If the log file size exceed the threshold value then
        /// it will rename and delete the old file and create new file in its place.
        /// It will also create back up files of the old file
        /// </summary>
        /// <param name="writer">writer which will open the file again</param>
        /// <param name="fileName">Name of the file to be rolled over</param>
        /// <param name="threshold">size to check before rollover</param>
        /// <param name="logFileBufferSize">Size to create the File with</param>
        public static TextWriter RolloverIfNecessary(TextWriter writer,
            string fileName, int threshold, int logFileBufferSize)
        {
            sWriter = writer;
            sFileName = fileName;
            sThreshold = threshold;
            sLogFileBufferSize = logFileBufferSize;
            // Must run first, since the rollover uses the FileInfo set there.
            if (IsRolloverNecessary())
            {
                PerformRenameRollover();
            }
            // Callers must keep this writer, not the one passed in, because a rollover closes that
            // one.
            return sWriter;
        }
        #endregion Public static methods

        #region Private static methods
        private static void PerformRenameRollover()
        {
            if (sLogFileInfo.Exists)
            {
                // rollover by renaming file name
                string newFilename = GetNewFilename();
                // Closed before the move, since its open handle on the log file would block the
                // rename.
                sWriter.Close();
                // File.Move throws when the target exists, so the backup from ten rollovers
                // earlier is deleted first.
                if (File.Exists(newFilename))
                {
                    File.Delete(newFilename);
                }
                File.Move(sLogFileInfo.FullName, newFilename);
                sWriter = GetNewLogFileWriter();
            }
        }

        private static TextWriter GetNewLogFileWriter()
        {
            if (sLogFileInfo.Exists)
            {
                File.Delete(sLogFileInfo.FullName);
            }
            FileStream fileStream = sLogFileInfo.Create();
            fileStream.Close();
            sLogFileInfo.CreationTime = DateTime.Now;
            return new StreamWriter(sLogFileInfo.FullName, true, Encoding.UTF8, sLogFileBufferSize);
        }

        private static string GetNewFilename()
        {
            if (sLogCounter >= 10)
            {
                sLogCounter = 0;
            }
            // The digit is appended to the full name, so "trace.log" becomes "trace.log0" through
            // "trace.log9". The counter starts at 0 in each process run, so backup 0 is
            // overwritten first after a restart.
            string newFilename = sFileName + sLogCounter;
            sLogCounter++;
            return newFilename;
        }

        private static bool IsRolloverNecessary()
        {
            bool result = false;
            sLogFileInfo = new FileInfo(sFileName);
            if (!sLogFileInfo.Exists)
            {
                result = false;
            }
            else
            {
                // Rolls only when the length in bytes exceeds the threshold; a file exactly at the
                // threshold is kept.
                result = (sLogFileInfo.Length > sThreshold) ? true : false;
            }
            return result;
        }
        #endregion Private static methods
    }
}
