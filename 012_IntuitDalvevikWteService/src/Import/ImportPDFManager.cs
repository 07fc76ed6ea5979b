/*
 * Imports tax data from a PDF chosen by the user. Import sets up a fresh ImportContext for the
 * "PDFImport" source and registers it with IImportService. It then calls LoadFile, which checks
 * the file's size, whether it is locked, its header and the network connection. If those checks
 * pass, it posts the file to the extraction endpoint and fills version placeholders in the
 * returned FormML. Finally it hands the FormML to the tax data model service and tags the data
 * with a PDF-import attribute. Every failure path shows an alert through ReportError or logs the
 * exception, and Import returns false.
 */
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Wte.Service.Outline;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Wte.Service.Net;
using System.Windows.Forms;
using Intuit.Dalvevik.Wte.Service.TaxDataModel;
using Intuit.Dalvevik.Map.UI;
using Intuit.Dalvevik.Wte.Kernel;
using Intuit.Dalvevik.Wte.Service.Delivery;

namespace Intuit.Dalvevik.Wte.Service.Import
{
    public class ImportPDFManager
    {
        /// <summary>
        /// LoadFile compares the first four bytes of the file with this table to decide whether it
        /// is accepted as a PDF.
        /// </summary>
        private static readonly byte[] PDFHeader = new byte[] { 0x25, 0x50, 0x44, 0x46 };
        /// <summary>
        /// This limit is compared with the file length in bytes using strict less-than, so a file
        /// of exactly 2000000 bytes is rejected as too big.
        /// </summary>
        private const int MaxFileSize = 2000000;
        /// <summary>
        /// Returns true only when FormML was received and passed to the tax data model service.
        /// Every other path returns false, after either an alert, a log entry, or neither when the
        /// service cannot be resolved.
        /// </summary>
        public static bool Import(string fileName)
        {
            ImportContext importContext = new ImportContext();

            //load import params
            Ioc.Resolve<IImportInterop>().InitializeImportParameters(importContext);

            importContext.SelectedSourceID = "PDFImport";
            importContext.ImportableIDList = new List<string>();

            // The context is registered before the file is read, so it stays in place on
            // IImportService even when loading fails later.
            Ioc.Resolve<IImportService>().ImportContext = importContext;

            try
            {
                var fileData = LoadFile(fileName);

                // LoadFile returns null after any failed check and has already shown its own
                // alert, so this path returns false without a second message. The encoded contents
                // serve only as this gate; the endpoint below is given the file name.
                if (string.IsNullOrEmpty(fileData))
                {
                    return false;
                }

                ServiceMediator.EventMediator.Publish(ServiceEvents.Progress, null, new ProgressEventArgs(ImportProcessUseCase.ImportProcessId, "Getting your tax data from PDF file..."));

                var response = TriageDataExtractionEndPoint.PostExtractDataFromPDFToFormML(fileName);

                // If FormML is present but ITaxDataModelService cannot be resolved, no alert is
                // shown and control falls through to the final return false.
                if (response != null && !string.IsNullOrWhiteSpace(response.FormML))
                {
                    var formMD = response.FormML;

                    ITaxDataModelService srv = Ioc.TryResolve<ITaxDataModelService>();
                    if (srv != null)
                    {
                        // Placeholders are filled before SetFormML so that the model receives
                        // concrete version and formset values.
                        formMD = PopulateFormMLComponenetDetails(formMD, srv.FederalFormsetId);
                        srv.SetFormML(formMD);

                        //To know in the LogDataCollectionDocument command that the Materials is Imported by PDF
                        SetPDFImportedAttribute();

                        return true;
                    }
                }
                else if (response != null && response.Error != null && !string.IsNullOrWhiteSpace(response.Error.message))
                {
                    ReportError(response.Error.message);
                }
                else
                {
                    ReportError("This import was unsuccessful. \n\nNo problem - we'll help you enter the information and continue with your return.");
                }

                return false;
            }
            catch (Exception e)
            {
                // Any exception, including one from the endpoint call, is logged first and then
                // checked for a connection-security cause, which may produce its own warning.
                Logger.Instance().Error("ImportPDFManager::Import - Error importing from PDF", e);

                // if the exception is caused by an expired/invalid certificate, warn the user
                WebError.WarnIfConnectionNotSecure(e, "We're unable to import your PDF file because your connection is not secure. A secure connection is necessary to keep your information safe.");

                return false;
            }
        }

        /// <summary>
        /// Swaps version placeholders in the FormML for values from the delivery service's module
        /// list. Module names are matched with case-sensitive string equality. For example, a "TPS"
        /// entry with version v replaces "%FormML.serviceImplementationVersion%" with v. If the
        /// delivery service is missing or the list is empty, nothing is replaced, not even the
        /// formset id.
        /// </summary>
        private static string PopulateFormMLComponenetDetails(string formML, string federalFormsetId)
        {
            IDeliveryService delSrv = Ioc.TryResolve<IDeliveryService>();
            if (delSrv != null)
            {
                var versionDetails = delSrv.GetInternalVersionDetails();
                if (versionDetails != null && versionDetails.VersionList != null && versionDetails.VersionList.Any())
                {
                    var tpsDetails = versionDetails.VersionList.FirstOrDefault(o=>o.ModuleName.Equals("TPS"));
                    if (tpsDetails != null)
                    {
                        formML = formML.Replace("%FormML.serviceImplementationVersion%", tpsDetails.ModuleVersion);
                    }

                    var usIndiDetails = versionDetails.VersionList.FirstOrDefault(o => o.ModuleName.Equals("USIndividual"));
                    if (usIndiDetails != null)
                    {
                        formML = formML.Replace("%FormML.compatibilityVersion%", usIndiDetails.ModuleVersion);
                    }

                    formML = formML.Replace("%formset.id%", federalFormsetId);

                    // The formset's implementation version is found by using the federal formset
                    // id itself as the module name.
                    var fedModDetails = versionDetails.VersionList.FirstOrDefault(o => o.ModuleName.Equals(federalFormsetId));
                    if (fedModDetails != null)
                    {
                        formML = formML.Replace("%formset.implementationVersion%", fedModDetails.ModuleVersion);
                    }
                }
            }
            return formML;
        }

        /// <summary>
        /// Runs its checks in this order: size, lock, header, connectivity. The first failure shows
        /// an alert and returns null. If all checks pass, it returns the whole file Base64-encoded.
        /// A file that does not exist makes FileInfo.Length throw, and the catch below handles that
        /// case.
        /// </summary>
        private static string LoadFile(string fileToLoad)
        {
            string base64String = null;
            try
            {
                FileInfo fileInfo = new FileInfo(fileToLoad);
                if (fileInfo.Length < MaxFileSize)
                {
                    if (IsFileLocked(fileInfo))
                    {
                        ReportError("This import was unsuccessful. \n\nLooks like the PDF you’re trying to import is in use by another application. Close the PDF and try again.");
                        return base64String;
                    }
                    var pdfBytes = File.ReadAllBytes(fileToLoad);
                    var headerBytes = new byte[4];
                    // A file shorter than four bytes copies only what it has, and the remaining
                    // header bytes stay zero, so the comparison fails and the unreadable-file
                    // alert is shown.
                    Array.Copy(pdfBytes, headerBytes, Math.Min(4, pdfBytes.Length));
                    if (!headerBytes.SequenceEqual(PDFHeader))
                    {
                        ReportError("This import was unsuccessful. \n\nWe can't read the file you uploaded. Make sure you selected the right file. If that doesn't work, we'll help you enter your info manually so you can keep working on your taxes.");
                        return base64String;
                    }
                    if (!ImportWebRequestHelper.IsConnected())
                    {
                        ReportError("This import was unsuccessful. \n\nWe’re unable to import your file because you’re not connected to the Internet. Make sure you’re connected, and then try again.");
                        return base64String;
                    }
                    base64String = Convert.ToBase64String(pdfBytes);
                }
                else
                {
                    ReportError("This import was unsuccessful. \n\nThe file you selected is too big. Make sure you selected the right file. Don't worry, if it's still too big, we'll help you enter your info manually so you can keep working on your taxes.");
                }
            }
            catch (Exception e)
            {
                // On an exception, base64String is still null, so the caller treats the result as
                // a failed load.
                Logger.Instance().Error("failed in ImportPDFManager.LoadFile");
                Logger.Instance().Error(e);

                // if the exception is caused by an expired/invalid certificate, warn the user
                WebError.WarnIfConnectionNotSecure(e, "We're unable to import your PDF file because your connection is not secure. A secure connection is necessary to keep your information safe.");
            }

            return base64String;
        }

        /// <summary>
        /// Tries to open the file for reading with FileShare.None. If any other handle is open, the
        /// open throws an IOException and the file counts as locked. The probe stream is closed in
        /// finally either way, so the check itself does not keep the file open.
        /// </summary>
        private static bool IsFileLocked(FileInfo file)
        {
            FileStream stream = null;

            try
            {
                stream = file.Open(FileMode.Open, FileAccess.Read, FileShare.None);
            }
            catch (IOException)
            {
                //the file is unavailable because it is:
                //still being written to
                //or being processed by another thread
                //or does not exist (has already been processed)
                return true;
            }
            finally
            {
                if (stream != null)
                    stream.Close();
            }

            //file is not locked
            return false;
        }

        /// <summary>
        /// Sends the message to the AlertPrompt service command as an OK-only exclamation box, with
        /// no sender.
        /// </summary>
        private static void ReportError(string errorMsg)
        {
            var alertArgs = new AlertEventArgs(errorMsg, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            ServiceMediator.CommandMediator.Publish("Intuit.Dalvevik.Wte.Kernel.ServiceCommands.AlertPrompt", null, alertArgs);
        }
        /// <summary>
        /// Stores TransferFromPDF=1 as a named attribute on the tax data model, so that later steps
        /// can tell the data came from a PDF import.
        /// </summary>
        private static void SetPDFImportedAttribute()
        {
            ITaxDataModelService srv = Ioc.TryResolve<ITaxDataModelService>();
            if (srv != null)
            {
                var attValues = new List<string>();
                attValues.Add("TransferFromPDF=1");
                srv.SetNamedAttributeValues(attValues, true, false);
            }
        }
    }
}
