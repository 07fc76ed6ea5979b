using System;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Wte.Persistence;

namespace Intuit.Dalvevik.Wte.Service.Fuego.Services.DAS
{
    /// <summary>
    /// This class contains logic to save and load container format return files.    
    /// Currently, it only deals TXF/1040 format. Extend this behavior if more container formats are needed to be supported.
    /// </summary>
    internal class DASUETaxContainerReturnPersistentService
    {
        /// <summary>
        /// Gets a document context object containing the document to be saved and related saving information.
        /// </summary>
        /// <returns>Document context containing content to be saved along with provider info and save path.</returns>
        public DocumentContext GetDocumentToBeSaved()
        {
            DocumentContext documentContext = null;
            try
            {
                Logger.Instance().Info("FileIO.DASUETaxContainerReturnPersistentService.GetDocumentToBeSaved.Start");

                if (!string.IsNullOrEmpty(DASUETaxReturnPersistentService.Instance.Data))
                {
                    // This encodes as UTF-8, matching the load below, so non-ASCII
                    // characters are kept.
                    byte[] bytes = System.Text.Encoding.UTF8.GetBytes(DASUETaxReturnPersistentService.Instance.Data);
                    // GetBytes never returns null, so this check always passes.
                    if (bytes != null)
                    {
                        documentContext = new DocumentContext()
                        {
                            DocumentType = EntityType.TaxReturn,
                            DocumentContent = bytes
                        };
                    }
                }

                Logger.Instance().Info("FileIO.DASUETaxContainerReturnPersistentService.GetDocumentToBeSaved.End");
            }
            catch (Exception e)
            {
                Logger.Instance().Error(e);
            }
            // Returns null when the data is empty or an exception occurred.
            return documentContext;
        }

        /// <summary>
        /// Loads the DAS UE data from the bytes of a tax return data file.
        /// </summary>
        /// <param name="byteData">Data file as bytes, containing a tax return.</param>      
        public void LoadData(byte[] byteData)
        {
            if (byteData == null)
            {
                return;
            }
            
            try
            {
                Logger.Instance().Info("FileIO.DASUETaxContainerReturnPersistentService.LoadData.Start");

                // Replaces the shared data completely; an empty array gives empty data.
                DASUETaxReturnPersistentService.Instance.Data = System.Text.Encoding.UTF8.GetString(byteData, 0, byteData.Length);
               
                Logger.Instance().Info("FileIO.DASUETaxContainerReturnPersistentService.LoadData.End");
            }
            catch (Exception e)
            {
                Logger.Instance().Error(e);
            }
        }
    }
}
