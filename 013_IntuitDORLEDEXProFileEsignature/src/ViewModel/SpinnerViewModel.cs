/*
 * Drives the progress window shown while a signature request is being sent. The constructor keeps
 * the service, provider and request supplied by the caller and shows a translated "preparing"
 * message, and RequestSignature then does the work on a background task. That task checks the
 * request, records telemetry, asks the service for the account status and hands the request to the
 * provider, whose callbacks update WindowMessage and Close. The view follows those two properties
 * to show progress and to shut itself.
 */
using Intuit.DORLEDEX.Accelerators.ServiceContainer;
using Intuit.DORLEDEX.Accelerators.Services;
using Intuit.DORLEDEX.ProFile.Esignature.Model;
using Intuit.DORLEDEX.ProFile.Esignature.Providers;
using Intuit.DORLEDEX.ProFile.Esignature.Service;
using System;
using System.Collections.Generic;
using System.Linq;
using Intuit.DORLEDEX.Accelerators.Logging;
using System.Threading.Tasks;
using Intuit.DORLEDEX.Accelerators.Telemetry;
using System.Windows;
using System.Windows.Input;
using Intuit.DORLEDEX.Accelerators.Configuration;

namespace Intuit.DORLEDEX.ProFile.Esignature.ViewModel
{
    public class SpinnerViewModel : ViewModelBase
    {
        private readonly ILog<SpinnerViewModel> log;
        private readonly ITelemetry telemetryService;
        private readonly IConfigurationReader configurationReader;
        private ILanguageService languageService;
        private readonly IESignatureProvider eSignatureProvider;
        private EnvelopRequest envelopRequestDetails;
        private IESignatureService service;
        private string provider;
        private bool close;
        private string windowMessage;
        public ICommand LabelSpinningCommand { get; set; }

        public bool Close
        {
            get => close;
            set
            {
                close = value;
                SetPropertyChanged(nameof(Close));
            }
        }

        /// <summary>
        /// Set from the background task as well as the constructor; the setter does no translation,
        /// so callers pass display text rather than keys.
        /// </summary>
        public string WindowMessage
        {
            get => windowMessage;
            set
            {
                windowMessage = value;
                SetPropertyChanged(nameof(WindowMessage));
            }
        }

        public SpinnerViewModel(IESignatureService service, IESignatureProvider eSignatureProvider, EnvelopRequest envelopRequestDetails, string provider)
        {
            this.service = service;
            this.provider = provider;
            this.eSignatureProvider = eSignatureProvider;
            this.envelopRequestDetails = envelopRequestDetails;
            log = ServiceContainer.Resolve<ILog<SpinnerViewModel>>();
            telemetryService = ServiceContainer.Resolve<ITelemetry>();
            this.languageService = ServiceContainer.Resolve<ILanguageService>();
            this.configurationReader = ServiceContainer.Resolve<IConfigurationReader>();
            WindowMessage = languageService.GetDisplayString("Esig_PreparingEnvelopMessage");
        }

        /// <summary>
        /// Returns as soon as the task is started; results surface only through WindowMessage and
        /// Close.
        /// </summary>
        public void RequestSignature()
        {
            var task = new Task(() =>
            {
                // A missing request, an empty recipient list or a blank Documents string is
                // rejected before any telemetry or service call, with a translated message, and
                // the window is closed.
                if (envelopRequestDetails == null ||
                envelopRequestDetails.Recipients == null ||
                envelopRequestDetails.Recipients.Count < 1 ||
                string.IsNullOrWhiteSpace(envelopRequestDetails.Documents))
                {
                    WindowMessage = languageService.GetDisplayString("Esig_EnvelopMandatoryFieldMissingText");
                    this.Close = true;
                    return;
                }

                // Telemetry is best effort: any exception here, such as one from a null
                // ReturnDetail, is logged and sending continues.
                try
                {
                    Dictionary<string, string> properties = new Dictionary<string, string>();
                    properties.Add("RequestSignature", "Sending Envelop");
                    properties.Add("Module", this.envelopRequestDetails.ReturnDetail.Module);

                    properties.Add("Recipients Count", this.envelopRequestDetails.Recipients.Count.ToString());
                    // Documents holds names separated by ";", so "a.pdf;b.pdf" counts as 2, and a
                    // trailing ";" adds an empty entry that is counted too.
                    properties.Add("Documents Count", this.envelopRequestDetails.Documents.Split(';').Length.ToString());
                    properties.Add("ESigProvider", provider);
                    telemetryService.TrackWithoutEnabledFeatureCheckAsync("ProEsignatureInfo", properties);
                }
                catch (Exception ex)
                {
                    log.Error(ex.Message, ex);
                }
                // A null status is treated as the service being unavailable.
                Model.BYOAStatus currentStatus = service.GetBYOAStatus();

                if (currentStatus == null)
                {
                    WindowMessage = languageService.GetDisplayString("Esig_ServeUnavailableText");
                    this.Close = true;
                    return;
                }

                // With no ProviderAccountId the provider is not called and the window simply
                // closes.
                if (currentStatus != null && currentStatus.ProviderAccountId != null)
                {
                    eSignatureProvider.CreateEnvelop((msg) =>
                    {
                        WindowMessage = msg;
                    },
                    (close) =>
                    {
                        this.Close = close;
                    }, languageService, envelopRequestDetails,
                    service,
                    currentStatus
                    );
                }
                // Runs after CreateEnvelop returns, so Close ends true even if the provider's
                // callback set it to false.
                this.Close = true;
            });
            // Only a failure to start the task is caught here; exceptions thrown inside the task
            // body outside the telemetry block are not observed by this method.
            try
            {
                task.Start();
            }
            catch (Exception ex)
            {
                log.Error(ex.Message, ex);
            }
        }
    }
}
