/*
 * Produces PDFs from the K-1 packets held by the PDF print service. One path merges every packet's
 * form copies into a single randomly named PDF and opens it in the viewer. The other writes one
 * PDF per packet into a folder the user picks. Both methods return the same constant string on
 * every path. They report problems by logging and by publishing alert commands on the service
 * command mediator rather than by throwing.
 */
using Intuit.Dalvevik.LoggerWindows;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Map.UI;
using Intuit.Dalvevik.Map.UI.WinForm;
using Intuit.Dalvevik.Wte.Kernel;
using Intuit.Dalvevik.Wte.Service.Print;
using Intuit.Dalvevik.Wte.Service.Printer.ViewModel;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using System.Runtime.Remoting.Messaging;
using Environment = System.Environment;

namespace Intuit.Dalvevik.Wte.Service.Printer.EasyStep.SmallBusiness
{
    public static class PrintActions
    {
        /// <summary>
        /// Tag attached to each cloud log entry written by this class.
        /// </summary>
        private const string printTag = "PrintMetrics";

        public static string PrintK1Packets(string param1, string param2, string param3)
        {
            IPdfPrintService printService = Ioc.Resolve<IPdfPrintService>();
            List<K1PacketEntry> k1Packets = printService.K1Packets;
            // With no packets, nothing is generated or shown.
            if(k1Packets.Count > 0)
            {
                // A random name gives each preview its own file.
                string pdfName = SaveToPdfPrompt.RandomPdfFileName;
                new ProgressEventArgs("printInfo", "Generating Document...");
                List<string> formList = new List<string>();
                // Addresses are concatenated in packet order, so packet 1's forms precede packet
                // 2's in the merged document.
                foreach (K1PacketEntry k1Packet in k1Packets)
                {
                    formList.AddRange(k1Packet.FormCopyAddresses);
                }
                try
                {
                    printService.GeneratePdf(pdfName, formList);
                }
                catch (Exception ex)
                {
                    LoggerUtil.CloudLoggingError(printTag, "Failure: PrintManager.print K1s :: Exception thrown by GeneratePDF" + ex.Message);
                    Logger.Instance().Error("Could not generate temporary random file to print K1s. Exception: ", ex);
                }

                // The viewer is opened based on whether the file exists on disk, not on the
                // outcome of the try block.
                if (File.Exists(pdfName))
                {
                    LoggerUtil.CloudLoggingInfo(printTag, "Success : print preview successful");
                    Ioc.Resolve<IPrintManager>().View(pdfName);
                }
            }
            return "kEPRC_Unknown";
        }

        public static string SaveK1PacketsAsPDF(string param1, string param2, string param3)
        {
            IPdfPrintService printService = Ioc.Resolve<IPdfPrintService>();
            List<K1PacketEntry> k1Packets = printService.K1Packets;
            // Starts true only when packets exist, then serves as the loop's success flag.
            bool result = k1Packets.Count > 0;
            if (result)
            {
                
                FolderBrowserDialog preview = new FolderBrowserDialog();
                preview.Description = "Choose where to save the K1 PDF files";

                // The folder browser starts in the user's Personal (Documents) folder.
                preview.SelectedPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal); 
                CommonDialogPromptProxy dialogPrompt = new CommonDialogPromptProxy(preview);
                // The dialog is shown through the command mediator; a null result is treated like
                // a cancel.
                object promptResult = ServiceMediator.CommandMediator.Publish("Intuit.Dalvevik.Wte.Kernel.ServiceCommands.DialogPrompt", dialogPrompt, new EventArgs());
                if (promptResult != null && DialogResult.OK == (DialogResult)promptResult)
                {
                    try
                    {
                        string folderPath = preview.SelectedPath;
                        int count = 0;
                        foreach(K1PacketEntry k1 in k1Packets)
                        {
                            count++;
                            string sCount = count.ToString();
                            // For example, the third packet for recipient R is saved as
                            // FedStateK1_R003.pdf; PadLeft keeps three digits up to 999, and
                            // larger counts simply grow longer.
                            sCount = sCount.PadLeft(3, '0');

                            // Path.Combine throws ArgumentException for invalid path characters,
                            // such as ones in a recipient name; that exception lands in the outer
                            // catch.
                            string saveFilePath = Path.Combine(folderPath, "FedStateK1_" + k1.RecipientName + sCount + ".pdf");
                            try
                            {
                                printService.GeneratePdf(saveFilePath, k1.FormCopyAddresses);
                            }
                            catch (Exception ex)
                            {
                                AlertEventArgs args = new AlertEventArgs("We could not save your PDF file to \"" + folderPath + "\"\n\n1. Check that the file name is valid and that there isn’t a file with the same name already open in another application.\n2. Make sure you have write access to the selected location.", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                                ServiceMediator.CommandMediator.Publish("Intuit.Dalvevik.Wte.Kernel.ServiceCommands.AlertPrompt", null, args);
                                
                                LoggerUtil.CloudLoggingError(printTag, "Failure: Could not save.print K1s :: Exception thrown by GeneratePDF" + ex.Message);
                                Logger.Instance().Error("Could not save " + saveFilePath + ". Exception :", ex);
                                
                                // Clearing the flag stops the loop after the first failed packet;
                                // files already written remain, and no success alert is shown.
                                result = false;
                            }
                            
                            if(!result)
                            {
                                break;
                            }
                        }
                        // The success alert appears only when every packet was saved.
                        if(result)
                        {
                            LoggerUtil.CloudLoggingInfo(printTag, "Success: K-1 PDF files saved succesfully");
                            AlertEventArgs args = new AlertEventArgs("Your PDF files have been saved to " + folderPath, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                            ServiceMediator.CommandMediator.Publish("Intuit.Dalvevik.Wte.Kernel.ServiceCommands.AlertPrompt", null, args);
                        }
                    }
                    catch (ArgumentException ex)
                    {
                        // Reached for an ArgumentException raised outside GeneratePdf, such as
                        // from Path.Combine; failures inside GeneratePdf are handled by the inner
                        // catch.
                        AlertEventArgs args = new AlertEventArgs("We could not save your K-1 PDF files to the selected location. Try choosing a different location.", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        ServiceMediator.CommandMediator.Publish("Intuit.Dalvevik.Wte.Kernel.ServiceCommands.AlertPrompt", null, args);
                        LoggerUtil.CloudLoggingError(printTag, "Failure: We could not save your K-1 PDF files to the selected location" + ex.Message);
                        Logger.Instance().Error("SaveK1PacketsAsPDF threw an exception: ", ex);
                    }
                }
            }

            return "kEPRC_Unknown";
        }
    }
}
