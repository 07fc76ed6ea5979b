using System;
using System.Collections.Generic;
using System.IO;
using Intuit.Dalvevik.Map;

namespace Intuit.Dalvevik.Wte.Service.Printer.ViewModel
{
    /// <summary>
    /// Saving to PDF: the temporary PDFs made for previews, removed again when the print window
    /// closes.
    /// </summary>
    public static class SaveToPdfPrompt
    {
        private static readonly List<string> myPreviewFiles = new List<string>();

        /// <summary>
        /// A new PDF file name in the temporary folder, kept to be cleaned up with the previews.
        /// </summary>
        public static string RandomPdfFileName
        {
            get
            {
                string fileName = Path.Combine(Path.GetTempPath(), Path.GetFileNameWithoutExtension(Path.GetRandomFileName()) + ".pdf");
                lock (myPreviewFiles)
                {
                    myPreviewFiles.Add(fileName);
                }

                return fileName;
            }
        }

        /// <summary>
        /// Deletes the preview files made so far; a file still open is kept for the next clean-up.
        /// </summary>
        public static void CleanPreviewFiles()
        {
            lock (myPreviewFiles)
            {
                foreach (string fileName in myPreviewFiles.ToArray())
                {
                    try
                    {
                        File.Delete(fileName);
                        myPreviewFiles.Remove(fileName);
                    }
                    catch (IOException e)
                    {
                        Logger.Instance().Warn(e);
                    }
                    catch (UnauthorizedAccessException e)
                    {
                        Logger.Instance().Warn(e);
                    }
                }
            }
        }
    }
}
