using Intuit.DORLEDEX.Accelerators.Configuration;
using Intuit.DORLEDEX.Accelerators.ServiceContainer;
using Intuit.DORLEDEX.Accelerators.Services;
using Intuit.DORLEDEX.ProFile.Esignature.Model;
using Intuit.DORLEDEX.ProFile.Esignature.Service;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;

namespace Intuit.DORLEDEX.ProFile.Esignature.Providers
{
    /// <summary>
    /// What both providers share: names and links from configuration, and an envelope request that
    /// ends in the provider's sender view, opened in the browser for the preparer to place the
    /// signature fields and send.
    /// </summary>
    public abstract class ESignatureProvider : IESignatureProvider
    {
        protected abstract EsigProvider Provider { get; }

        /// <summary>
        /// Text of the provider's browser window title.
        /// </summary>
        protected abstract string WindowTitle { get; }

        /// <summary>
        /// Creates the envelope with its documents and signers; null when the service refused.
        /// </summary>
        protected abstract EnvelopCreationResponse CreateEnvelopWithDocuments(IESignatureService service, EnvelopRequest request, List<string> files, BYOAStatus status);

        public string GetDefaultExt()
        {
            return ".pdf";
        }

        public string GetDownloadFileNamePreFix()
        {
            return Provider + "_";
        }

        public string GetDashboardHyperLink()
        {
            return ServiceContainer.Resolve<IConfigurationReader>().GetConfiguration(string.Format(@"Esig\{0}\dashboardLink", Provider));
        }

        public string GetHomePageUrl()
        {
            return ServiceContainer.Resolve<IConfigurationReader>().GetConfiguration(string.Format(@"Esig\{0}\homePageLink", Provider));
        }

        /// <summary>
        /// The document id that downloads all of an envelope's documents as one file.
        /// </summary>
        public string GetCombinedDownload()
        {
            return "combined";
        }

        public bool IsActive(Process proc)
        {
            try
            {
                return proc.MainWindowTitle.IndexOf(WindowTitle, StringComparison.OrdinalIgnoreCase) >= 0;
            }
            catch (Exception)
            {
                // The process ended or cannot be read.
                return false;
            }
        }

        public Document GetCertificationDoc(string envelopid)
        {
            byte[] content;
            if (!ESigServiceFactory.CreateEsignatureService(Provider).DownloadCertificationDocument(envelopid, out content))
                return null;
            return new Document { Name = GetDownloadFileNamePreFix() + envelopid + "_Certificate" + GetDefaultExt(), Content = content };
        }

        public void CreateEnvelop(Action<string> windowMessageCallBack, Action<bool> close, ILanguageService languageService, EnvelopRequest envelopRequestDetails, IESignatureService service, BYOAStatus bYOAStatus)
        {
            windowMessageCallBack(languageService.GetDisplayString("Esig_UploadingDocumentsMessage"));
            var files = envelopRequestDetails.Documents.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).ToList();
            var response = CreateEnvelopWithDocuments(service, envelopRequestDetails, files, bYOAStatus);
            if (response == null || !response.IsSuccess)
            {
                windowMessageCallBack(languageService.GetDisplayString("Esig_EnvelopCreationFailedText"));
                return;
            }
            string senderView = service.GetSenderView(response.EnvelopId);
            if (!ESigServiceHelper.IsValidUrl(senderView))
            {
                windowMessageCallBack(languageService.GetDisplayString("Esig_ServeUnavailableText"));
                return;
            }
            try
            {
                Process.Start(senderView);
            }
            catch (Win32Exception)
            {
                windowMessageCallBack(languageService.GetDisplayString("Esig_BrowserNotOpenedText"));
                return;
            }
            close(true);
        }
    }
}
