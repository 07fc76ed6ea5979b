/*
 * Adds an attach-file action to the interview's generic action buttons: the constructor registers
 * a handler under the efattach key, and Release removes it. On a click, the handler shows an
 * open-file dialog through the command mediator and accepts a PDF or one of several image types.
 * Images are first converted to a PDF beside the original. The handler then publishes an
 * attachments-option command and a metrics event, records the file with the current interview
 * bookmark, and returns a SetFieldValue command string. A cancel, an unsupported extension, a
 * failed conversion or a failed store yields an empty string instead.
 */
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Map.UI;
using Intuit.Dalvevik.Map.UI.WinForm;
using Intuit.Dalvevik.Wte.Service.Outline;
using Intuit.Dalvevik.Wte.Service.TaxDataModel;
using Intuit.Dalvevik.Wte.UseCase;
using static Intuit.Dalvevik.Wte.UseCase.UseCaseMeditor;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Intuit.Dalvevik.Wte.Kernel;

namespace Intuit.Dalvevik.Wte.Service.Interview.Interview.GenericActions.Button
{
    class AttachFileGenericButton
    {
        /// <summary>
        /// Key under which the handler is registered and later removed, so both calls must use the
        /// same value.
        /// </summary>
        const string kAttachFileVal = "efattach";
        /// <summary>
        /// Extensions accepted at all, compared against the lowercased extension with its dot; this
        /// is the image list plus .pdf.
        /// </summary>
        private List<string> attachmentsExtensionsSupported = new List<string>()
        {
            ".pdf", ".png", ".jpg", ".jpeg", ".bmp", ".gif", ".tiff", ".tif", ".jpe", ".jfif"
        };

        /// <summary>
        /// Extensions converted to PDF before attaching; the only accepted extension not listed
        /// here, .pdf, is attached as is.
        /// </summary>
        private List<string> imageExtensionsSupported = new List<string>()
        {
            ".png", ".jpg", ".jpeg", ".bmp", ".gif", ".tiff", ".tif", ".jpe", ".jfif"
        };

        /// <summary>
        /// Default ctor
        /// </summary>
        public AttachFileGenericButton()
        {
            // Registration is skipped silently when no IGenericActions resolves, and the button
            // then has no handler.
            var oActions = Ioc.TryResolve<IGenericActions>();
            if (oActions != null)
            {
                oActions.AddButtonHandler(kAttachFileVal, AttachFileButtonHandler);
            }
        }

        /// <summary>
        /// called when the button needs to be released and all its associated resources
        /// </summary>
        public void Release()
        {
            var oActions = Ioc.TryResolve<IGenericActions>();
            if (oActions != null)
            {
                oActions.RemoveButtonHandler(kAttachFileVal);
            }
        }

        /// <summary>
        /// Function that is called when the user clicks on the Generic Actions Button (efattach)
        /// </summary>
        public string AttachFileButtonHandler(int id, Dictionary<string, string> kvp)
        {
            string path = string.Empty;
            string attachedFilePath = string.Empty;
            string attachedFileExtension = string.Empty;

            // The dialog is not shown directly but wrapped in a proxy and published as a
            // DialogPrompt command, whose returned object is cast to DialogResult.
            OpenFileDialog ofd = new OpenFileDialog();
            ofd.Filter = UserPrompts.PDFOrImageOpenDialogFilter;
            ofd.Title = UserPrompts.PDFOrImageOpenDialogTitle;
            ofd.ValidateNames = true;
            CommonDialogPromptProxy cdpProxy = new CommonDialogPromptProxy(ofd);

            object result = CommandMediator.Publish("Intuit.Dalvevik.Wte.UseCase.Commands.DialogPrompt", cdpProxy, EventArgs.Empty);
            // A null result or anything but OK counts as cancel and falls through to the empty
            // return.
            if (null != result && DialogResult.OK == (DialogResult)result)
            {
                path = ofd.FileName;
                // GetExtension keeps the dot and the case, e.g. C:\scans\w2.JPG gives .JPG, which
                // is lowered to .jpg for the lookup; a file with no extension gives an empty
                // string and is rejected.
                attachedFileExtension = System.IO.Path.GetExtension(path);
                if (attachmentsExtensionsSupported.Contains(attachedFileExtension.ToLower()))
                {
                    attachedFilePath = GetAttachedFilesPDFPath(path);
                    // An empty path means conversion failed, and then no option command, metrics
                    // or store happen.
                    if (!string.IsNullOrEmpty(attachedFilePath))
                    {
                        // The option command and metrics are sent before storing, so they go out
                        // even if StoreAttachmentsInfo then returns false.
                        CommandMediator.Publish("Intuit.Dalvevik.Wte.UseCase.Commands.SetAttachmentsOption", this, new AttachmentsEventArgs(true));

                        SendMetrics(attachedFileExtension);
                        
                        if (StoreAttachmentsInfo(attachedFilePath))
                        {
                            return BuildResult(kvp, attachedFilePath);
                        }
                    }
                }
                else
                {
                    Logger.Instance().Error("Attached file is not a PDF or of a supported image format: " + path);
                    AlertEventArgs alertEventArgs = new AlertEventArgs("Attached file is not a PDF or a supported image format.", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);                    
                    ServiceMediator.CommandMediator.Publish(ServiceCommands.AlertPrompt, null, alertEventArgs);
                }

            }
            return string.Empty;
        }

        /// <summary>
        /// Records the path with the current bookmark's item. It returns false without an alert
        /// when no outline resolves, and logs, alerts and returns false if anything throws.
        /// </summary>
        private bool StoreAttachmentsInfo(string filePath)
        {
            try
            {
                AttachmentsInfoElement attachmentElement = new AttachmentsInfoElement();
                IOutline outline = Ioc.TryResolve<IOutline>();
                if (outline != null)
                {
                    attachmentElement.AttachmentPath    = filePath;                    
                    // The as-cast leaves the screen details null when the bookmark item is not an
                    // InterviewBookmarkElement.
                    attachmentElement.AttachmentScreenDetails = outline.CurrentBookmark.Item as InterviewBookmarkElement;                    
                    Outline.Outline.AttachmentsRepository.Instance.StoreAttachmentsInfo(attachmentElement);
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                Logger.Instance().Error("Unable to store attachments info in persistent object: " + filePath + ". Exception Message:" + ex.Message);
                AlertEventArgs alertEventArgs = new AlertEventArgs("Unable to store attachments info.", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);                                        
                ServiceMediator.CommandMediator.Publish(ServiceCommands.AlertPrompt, null, alertEventArgs);
                return false;
            }
        }

        /// <summary>
        /// Publishes a PDFAttachmentEvent with the form set id, the current outline item's
        /// description and the extension without its dot in upper case, e.g. .jpeg becomes JPEG.
        /// </summary>
        private void SendMetrics(string fileExtension)
        {
            IOutline outline = Ioc.Resolve<IOutline>();

            Dictionary<string, string> data = new Dictionary<string, string>();

            data["Formset"] = GetActiveFormSetID();
            data["AttachmentDescription"] = outline.CurrentItem.Description;
            data["AttachmentType"] = fileExtension.Replace(".", string.Empty).ToUpper();

            ServiceMediator.EventMediator.Publish("Intuit.Dalvevik.Map.MetricsEvent", null, new MetricsAggregatorEventArgs("PDFAttachmentEvent", data));
        }

        /// <summary>
        /// Walks from the tax data model service to the active return context and its active group
        /// template, returning an empty string when any of them is missing or the template id is
        /// empty.
        /// </summary>
        private string GetActiveFormSetID()
        {
            string id = string.Empty;

            TaxReturnContext context = null;
            ITaxDataModelService tdmService = Intuit.Dalvevik.Map.Factory.Ioc.TryResolve<ITaxDataModelService>();
            if (tdmService != null)
            {
                context = tdmService.ActiveTaxReturnContext;
                if (null != context)
                {
                    GroupTemplate activeGroupTemplate = context.ActiveGroupTemplate;
                    if (activeGroupTemplate != null && activeGroupTemplate.Id != "")
                    {
                        id = activeGroupTemplate.Id;
                    }
                }
            }
            return id;
        }


        /// <summary>
        /// Builds SetFieldValue^field^path. A dotted field keeps only its second segment, so
        /// Form1.Attach gives Attach and a.b.c gives b. An undotted field is used whole, and a
        /// missing field key gives SetFieldValue^^C:\scans\w2.pdf.
        /// </summary>
        internal string BuildResult(Dictionary<string, string> kvps, string pdfPath)
        {
            string field = "";

            if (kvps.ContainsKey("field"))
            {
                if (kvps["field"].Split('.').Length > 1)
                {
                    field = kvps["field"].Split('.')[1];
                }
                else
                {
                    field = kvps["field"];
                }
            }
            return "SetFieldValue^" + field + "^" + pdfPath;
        }


        /// <summary>
        /// Convert Image to PDF
        /// </summary>
        protected internal string GetAttachedFilesPDFPath(string attachedFilePath)
        {
            string pdfPath = string.Empty;
            string attachFileExtension = Path.GetExtension(attachedFilePath);

            // Images go through conversion, while any other accepted file, that is a PDF, is
            // returned unchanged; an empty result signals failure to the caller.
            if (imageExtensionsSupported.Contains(attachFileExtension.ToLower()))
            {
                pdfPath = ConvertImageToPDF(attachedFilePath);
            }
            else
            {
                pdfPath = attachedFilePath;
            }
            return pdfPath;
        }

        /// <summary>
        /// Convert an image file to PDF
        /// Return the newly created PDF path
        /// </summary>
        private string ConvertImageToPDF(string imagePath)
        {
            string pdfPath = string.Empty;
            string pdfFileName = Path.GetFileNameWithoutExtension(imagePath);

            // A progress event is published before conversion, and one with default arguments is
            // sent after it whether or not the PDF was created.
            EventMediator.Publish(UseCaseEvents.Progress, this, new ProgressEventArgs("Image to PDF Conversion", "Converting Image to PDF..."));

            //Call off to UC' API for converting an image to a pdf
            pdfPath = ConvertImageToPdf.GetPdfFileName(imagePath);
            // If creation reports failure the path is cleared, so callers see an empty string.
            if (!string.IsNullOrEmpty(pdfPath))
            {
                if (!ConvertImageToPdf.CreatePDF(imagePath, pdfPath))
                {
                    pdfPath = string.Empty;
                }
            }
            EventMediator.Publish(UseCaseEvents.Progress, this, new ProgressEventArgs());
            return pdfPath;
        }

    }

    /// <summary>
    /// This is just a very small utility that backs out the pdf path for a given image file
    /// </summary>
    public partial class ConvertImageToPdf
    {
        public static string GetPdfFileName(string imagePath)
        {
            // Puts the PDF in the image's own folder under the same base name, e.g.
            // C:\scans\w2.jpg gives C:\scans\w2.pdf.
            return Path.Combine(Path.GetDirectoryName(imagePath), Path.GetFileNameWithoutExtension(imagePath)) + ".pdf";
        }
    }
}
