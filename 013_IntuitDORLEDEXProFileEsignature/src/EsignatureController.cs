/*
 * Drives eSignature provider features for the desktop app. Each public method builds a
 * provider-specific service through the factories, and a provider helper where one is needed, then
 * stores them in the shared fields before it queries status, opens a WPF dialog or reads a
 * configured link. Connecting runs an authorization handshake in three steps: the authorization
 * URL opens in the browser, a local HttpListener on the configured redirect URI captures the
 * response_token query value, and the token is exchanged for a user profile. The number of
 * accounts in that profile decides between an account selection dialog and a direct connect. Every
 * call that takes a provider overwrites the shared service field, so GetActiveProviders uses
 * whichever service was built last.
 */
namespace Intuit.DORLEDEX.ProFile.Esignature
{
    using Intuit.DORLEDEX.Accelerators.Configuration;
    using Intuit.DORLEDEX.Accelerators.Logging;
    using Intuit.DORLEDEX.Accelerators.ServiceContainer;
    using Intuit.DORLEDEX.Accelerators.Services;
    using Intuit.DORLEDEX.Accelerators.Settings;
    using Intuit.DORLEDEX.Accelerators.Telemetry;
    using Intuit.DORLEDEX.ProFile.Esignature.Interfaces;
    using Intuit.DORLEDEX.ProFile.Esignature.Model;
    using Intuit.DORLEDEX.ProFile.Esignature.Providers;
    using Intuit.DORLEDEX.ProFile.Esignature.Service;
    using Intuit.DORLEDEX.ProFile.Esignature.ViewModel;
    using Intuit.DORLEDEX.ProFile.Esignature.View;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Diagnostics;
    using System.Net;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows.Threading;

    public class EsignatureController : IEsignatureController
    {
        /// <summary>
        /// Replaced on each call that takes a provider; GetActiveProviders reads whatever value was
        /// assigned last.
        /// </summary>
        private IESignatureService service;

        /// <summary>
        /// Set by the connect, dashboard and signature methods; the browser-wait loop uses it to
        /// check processes, and the spinner view model receives it.
        /// </summary>
        private IESignatureProvider esignatureProvider;

        private readonly ILog<EsignatureController> log;
        private readonly ITelemetry telemetryService;
        private readonly ILanguageService languageService;
        private readonly IConfigurationReader configurationReader;

        /// <summary>
        /// Settings module and keys read by ShowConnectDocuSignStartUp to decide whether the
        /// start-up prompt appears.
        /// </summary>
        private const string SettingsModuleName = "ESignature";
        private const string DontShowEnable = "DontShowEnable";
        private const string ReminderDate = "ReminderDate";

        /// <summary>
        /// Serves as the redirect target sent to the provider, as the local listener prefix, and as
        /// the refresh target of the success page, so all three always match.
        /// </summary>
        private string RedirectURI;


        public EsignatureController(ILog<EsignatureController> log, ITelemetry telemetryService, ILanguageService languageService, IConfigurationReader configurationReader)
        {
            this.log = log;
            this.telemetryService = telemetryService;
            this.languageService = languageService;
            this.configurationReader = configurationReader;

            // Read once at construction and reused for every connection attempt made by this
            // instance.
            RedirectURI = configurationReader.GetConfiguration(@"Esig\RedirectURL");
        }

        /// <summary>
        /// Returns the connection state as an int; when the service returns a null status, the
        /// method reports NotLinked instead of failing.
        /// </summary>
        public int GetBYOAConnectionStatus(EsigProvider provider)
        {
            log.Information("GetBYOAConnectionStatus is called");
            service = ESigServiceFactory.CreateEsignatureService(provider);
            BYOAStatus result = service.GetBYOAStatus();

            if (result != null)
            {
                return (int)result.ConnectionStatus;
            }
            return (int)BYOAConnectionStatus.NotLinked;
        }

        /// <summary>
        /// Returns true only when a token was captured and then either the single account connected
        /// or the account selection dialog reported a connection. Any exception during the browser
        /// handshake is logged, sent to telemetry and yields false.
        /// </summary>
        public bool ConnectToEsigProvider(EsigProvider provider)
        {
            service = ESigServiceFactory.CreateEsignatureService(provider);
            esignatureProvider = ESignatureProviderFactory.CreateEsignatureProvider(provider);

            telemetryService.TrackWithoutEnabledFeatureCheck("ProEsignatureInfo", "Connection", "Started " + provider.ToString() + " Setup");
            string url = service.GetAuthorizationURI(RedirectURI);
            // An invalid authorization URL ends the attempt before any listener is created.
            if (ESigServiceHelper.IsValidUrl(url))
            {
                // Written by the listener task and read after the wait loop, so it stays empty if
                // no redirect carrying response_token arrived before the listener stopped.
                string AccessToken = string.Empty;
                try
                {
                    var http = new HttpListener();
                    http.Prefixes.Add(RedirectURI);

                    // The listener starts before the browser opens, so the redirect always has a
                    // listener to arrive at.
                    http.Start();

                    System.Diagnostics.Process.Start(url);

                    // Waits on a background task for exactly one request. Only a request whose
                    // query string contains response_token gets the success page and sets the
                    // token.
                    Task task = new Task(() =>
                    {
                        Task<HttpListenerContext> context = http.GetContextAsync();

                        HttpListenerResponse response = context.Result.Response;

                        if (context.Result.Request.QueryString.Get("response_token") != null)
                        {
                            string responseString = GetResponseHtml(provider);
                            byte[] buffer = System.Text.Encoding.UTF8.GetBytes(responseString);
                            response.ContentLength64 = buffer.Length;
                            var responseOutput = response.OutputStream;
                            // The output stream is closed once the asynchronous write completes,
                            // which finishes the browser's request.
                            responseOutput.WriteAsync(buffer, 0, buffer.Length).ContinueWith((task1) =>
                            {
                                responseOutput.Close();
                            });

                            AccessToken = context.Result.Request.QueryString.Get("response_token");
                        }
                    });
                    task.Start();

                    // Waits for the browser to finish. After an initial 3 s pause, each pass scans
                    // every process with the provider's IsActive check. A match sleeps 5 s and
                    // rescans without advancing count. A pass with no match sleeps 3 s and
                    // increments count, and the third such pass stops the listener and exits.
                    // Because count is never reset, with no active process at all the wait is
                    // about 3 + 3 + 3 = 9 s plus scan time.
                    bool isActive = false;
                    Thread.Sleep(3000);
                    int count = 1;
                    while (true)
                    {
                        isActive = false;
                        foreach (var item in Process.GetProcesses())
                        {
                            isActive = esignatureProvider.IsActive(item);
                            if (isActive)
                            {
                                log.Information("is active is true for process: " + item.MainWindowTitle + "; procees name: " + item.ProcessName);
                                Thread.Sleep(5000); //wait for some time to make sure browser window closes
                                break;
                            }
                        }
                        if (!isActive)
                        {
                            if (count > 2)
                            {
                                http.Stop();
                                break;
                            }
                            Thread.Sleep(3000);
                            count++;
                        }
                    }
                }
                catch (Exception ex)
                {
					log.Error(ex.Message, ex);
                    // The error message, stack trace and provider name all go to telemetry so a
                    // failed handshake can be traced per provider.
                    Dictionary<string, string> newMetric = new Dictionary<string, string>();
                    newMetric.Add("Connection", "Error while handshaking");
                    newMetric.Add("Error Message", ex.Message);
                    newMetric.Add("Error Exception", ex.StackTrace);
                    newMetric.Add("ErrorProvider", provider.ToString());
                    telemetryService.TrackWithoutEnabledFeatureCheckAsync("ProEsignatureInfo", newMetric);
                    return false;
                }

                if (!string.IsNullOrEmpty(AccessToken))
                {
                    // The captured token is exchanged for the user profile, and the size of its
                    // account list chooses the path below.
                    EsigProviderUser esigProviderUser = service.GetAuthorizationUserProfile(AccessToken);

                    //more than one connected account found
                    if ((esigProviderUser != null)
                        && (esigProviderUser.AccountList != null) && (esigProviderUser.AccountList.Count > 1))
                    {
                        // With two or more accounts the user picks one in a modal dialog. The view
                        // model's ConnectionStatus after the dialog closes becomes the result, and
                        // this path sends no completion telemetry here.
                        AccountSelection accountSelection = new AccountSelection();
                        AccountSelectionViewModel viewModel = (AccountSelectionViewModel)accountSelection.DataContext;

                        // If the view supplies no view model, the connection fails without showing
                        // the dialog.
                        if (viewModel != null)
                        {
                            viewModel.ProviderUser = esigProviderUser;
                            viewModel.AccessToken = AccessToken;
                            viewModel.Provider = provider;

                            // An existing list on the view model is reused, so it is cleared first
                            // instead of being appended to.
                            if (viewModel.ProviderAccounts == null)
                            {
                                viewModel.ProviderAccounts = new ObservableCollection<EsigProviderAccount>();
                            }
                            else
                            {
                                viewModel.ProviderAccounts.Clear();
                            }

                            foreach (EsigProviderAccount account in esigProviderUser.AccountList)
                            {
                                viewModel.ProviderAccounts.Add(account);
                            }

                            accountSelection.ShowDialog();


                            return viewModel.ConnectionStatus;
                        }
                        else
                        {
                            return false;
                        }
                    }
                    //only one connected account found
                    else
                    {
                        // A null profile or an empty account list fails the connection; past this
                        // check exactly one account remains.
                        if ((esigProviderUser == null)
                            || (esigProviderUser.AccountList == null) || (esigProviderUser.AccountList.Count == 0))
                        {
                            return false;
                        }

                        // The only account becomes the default as a copy of its id, name and base
                        // URI, and this must happen before the service connects it.
                        esigProviderUser.DefaultAccount = new EsigProviderAccount
                        {
                            EsigProviderAccountId = esigProviderUser.AccountList[0].EsigProviderAccountId,
                            EsigProviderAccountName = esigProviderUser.AccountList[0].EsigProviderAccountName,
                            ProviderBaseURI = esigProviderUser.AccountList[0].ProviderBaseURI
                        };


                        // The outcome of the connect is recorded in telemetry as success or
                        // failure before returning.
                        bool result = service.ConnectAccount(AccessToken, esigProviderUser);
                        if (result)
                        {
                            telemetryService.TrackWithoutEnabledFeatureCheck("ProEsignatureInfo", "Connection", provider.ToString() + " Setup Completed Successfully");
                            return true;
                        }
                        else
                        {
                            telemetryService.TrackWithoutEnabledFeatureCheck("ProEsignatureInfo", "Connection", provider.ToString() + " Setup Unsuccessful");
                            return false;
                        }

                    }
                }
                return false;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Opens the dashboard modally for the given return; Provider and ReturnDetails are set
        /// only when the view supplies its own view model.
        /// </summary>
        public void ShowDashboard(ReturnInfo returnInfo, EsigProvider provider)
        {
            service = ESigServiceFactory.CreateEsignatureService(provider);
            esignatureProvider = ESignatureProviderFactory.CreateEsignatureProvider(provider);

            telemetryService.TrackWithoutEnabledFeatureCheck("ProEsignatureInfo", "EsigPage", provider.ToString() + " Dashboard");
            log.Information("ShowDashboard is going to open a dialog");
            Dashboard dashbaord = new Dashboard();
            DashboardViewModel viewModel = (DashboardViewModel)dashbaord.DataContext;
            if (viewModel != null)
            {
                viewModel.Provider = provider;
                viewModel.ReturnDetails = returnInfo;
            }
            dashbaord.ShowDialog();
        }

        public void RequestSignature(EnvelopRequest envelopRequestDetails, EsigProvider provider)
        {
            service = ESigServiceFactory.CreateEsignatureService(provider);
            esignatureProvider = ESignatureProviderFactory.CreateEsignatureProvider(provider);

            telemetryService.TrackWithoutEnabledFeatureCheck("ProEsignatureInfo", "EsigPage", provider.ToString() + " RequestSignature");
            try
            {
                // The spinner gets a view model built around the freshly created service and
                // provider. RequestSignature runs through the current thread's dispatcher before
                // the modal spinner opens, and any exception is only logged.
                SpinnerView spinnerView = new SpinnerView();
                SpinnerViewModel viewModel = new SpinnerViewModel(service, esignatureProvider, envelopRequestDetails, provider.ToString());
                spinnerView.DataContext = viewModel;
                Dispatcher.CurrentDispatcher.Invoke(() => viewModel.RequestSignature());
                spinnerView.ShowDialog();
            }
            catch (Exception ex)
            {
                log.Error(ex.Message, ex);
            }
        }

        /// <summary>
        /// Records the disconnect in telemetry before calling the service, then returns the
        /// service's own result.
        /// </summary>
        public bool DisConnectFromEsigProvider(EsigProvider provider)
        {
            service = ESigServiceFactory.CreateEsignatureService(provider);
            telemetryService.TrackWithoutEnabledFeatureCheck("ProEsignatureInfo", "Connection", "Disconnected " + provider.ToString());
            return service.DisconnectAccount();
        }

        public void ShowConnectDocuSignStartUp()
        {
            log.Information("ConnectDocuSignStartUp is going to open a dialog");

            try
            {
                ISettingsProvider settingsProvider = ServiceContainer.Resolve<ISettingsProvider>();
                // The prompt is skipped when DontShowEnable is true; a missing value defaults to
                // false. A value that is not a boolean throws and is logged by the outer catch, so
                // no prompt appears.
                if (!Convert.ToBoolean(settingsProvider.GetValueOrDefault(SettingsModuleName, DontShowEnable, "false")))
                {
                    DateTime reminderDateTime = DateTime.Now;
                    try
                    {
                        // A missing ReminderDate defaults to today's date in the same MM/dd/yyyy
                        // form. That parses to midnight today, which is not after now. An
                        // unparsable value leaves DateTime.Now in place. In both cases the prompt
                        // shows, and only a stored date later than now postpones it.
                        reminderDateTime = DateTime.ParseExact(settingsProvider.GetValueOrDefault(SettingsModuleName, ReminderDate, $"{DateTime.Now:MM/dd/yyyy}"), "MM/dd/yyyy", null);
                    }
                    catch (Exception ex)
                    {
                        //bad data ignore it
                        log.Error("Esignature remind date is corrupted {0}", ex.ToString());
                    }
                    if (reminderDateTime <= DateTime.Now)
                    {
                        telemetryService.TrackWithoutEnabledFeatureCheck("ProEsignatureInfo", "EsigPage", "FTU");
                        ConnectDocuSignStartUp connectStartup = new ConnectDocuSignStartUp();
                        connectStartup.ShowDialog();
                    }
                }
            }
            catch (Exception ex)
            {
                log.Error("Esignature error in ShowConnectDocuSignStartUp {0}", ex.ToString());
            }
        }

        /// <summary>
        /// Unlike GetBYOAConnectionStatus, returns the whole status object. When the service
        /// returns null, a new status with ProviderAccountLinked false takes its place.
        /// </summary>
        public BYOAStatus GetBYOAInfo(EsigProvider provider)
        {
            log.Information("GetBYOAConnectionStatus is called");
            service = ESigServiceFactory.CreateEsignatureService(provider);
            BYOAStatus result = service.GetBYOAStatus();
            if (result == null)
            {
                result = new BYOAStatus();
                result.ProviderAccountLinked = false;
            }
            return result;
        }
        /// <summary>
        /// Builds the page sent back to the browser after a token arrives, in French when that is
        /// the current language and in English otherwise. The meta tag points at RedirectURI, and
        /// the provider name comes from the enum's ToString.
        /// </summary>
        private string GetResponseHtml(EsigProvider provider)
        {
            string message;
            string providerName = provider.ToString();
            if (languageService.CurrentLanguage == Language.French)
            {
                message = string.Format("<html>" +
                "<head>" +
                        @"<meta content='10;url=" + RedirectURI + @"/ '>" +
                    "<title>eSignature</title>" +
                "</head>" +
                "<body>" +
                    "<table class=\"center\" width=\"auto\" height=\"auto\" style=\"margin: 100px auto auto auto\"> " +
                "<tr style = \"padding-top:200px\" >" +
                    "<td>" +
                    "<table class=\"center\" style=\"height: 100px; width:450px; border: 2px solid ;\"> " +
                    "<tr><td style = \"padding-left:20px\"><label><b>ProFile est connect&#233 &#224 " + providerName + "&#174;. <br>Veuillez fermer cet onglet et retourner &#224 ProFile. <br /></b></label></td></tr></table>" +
                    "</td></tr></table>" +
                "</body>" +
                "</html>");

            }
            else
            {
                message = string.Format("<html>" +
                "<head>" +
                        @"<meta content='10;url=" + RedirectURI +  @"/ '>" +
                    "<title>eSignature</title>" +
                "</head>" +
                "<body>" +
                    "<table class=\"center\" width=\"auto\" height=\"auto\" style=\"margin: 100px auto auto auto\">  " +
                    "<tr style = \"padding-top:200px\" >" +
                    "<td>" +
                    "<table class=\"center\" style=\"height: 100px; width:450px; border: 2px solid ;\">  " +
                    "<tr><td style = \"padding-left:20px\"><label><b>ProFile is successfully connected to " + providerName + "&#174;. <br>Please close this tab and return to ProFile. " + " <br /></b></label></td></tr></table>" +
                    "</td></tr></table>" +
                "</body>" +
                "</html>");
            }
            return message;
        }

        /// <summary>
        /// Opens the feedback survey only when the created-envelope count is exactly 1 or 10; any
        /// other count, including 0, does nothing.
        /// </summary>
        public void CollectFeedback(EsigProvider provider)
        {
            service = ESigServiceFactory.CreateEsignatureService(provider);

            int exportCount = service.GetCreatedEnvelopCount();
            if ((exportCount == 1) || (exportCount == 10))
            {
                telemetryService.TrackWithoutEnabledFeatureCheck("ProEsignatureInfo", "EsigPage", provider.ToString() + " Feedback");
                FeedbackSurvey feedbackSurvey = new FeedbackSurvey();
                feedbackSurvey.ShowDialog();
            }
        }
        /// <summary>
        /// The help link key depends only on the language, not on the provider; the provider is
        /// used only in the telemetry label.
        /// </summary>
        public string GetIntegrationLink(EsigProvider provider)
        {
            var esigProvider = provider.ToString();
            telemetryService.TrackWithoutEnabledFeatureCheck("ProEsignatureInfo", "EsigPage", provider.ToString() + " Integration Link Clicked");
            string link = string.Empty;
            if (languageService.CurrentLanguage == Language.French)
            {
                link = configurationReader.GetConfiguration(string.Format(@"Esig\esigIntegrationHelpLink\French"));
            }
            else
            {
                link = configurationReader.GetConfiguration(string.Format(@"Esig\esigIntegrationHelpLink\English"));
            }
            return link;
        }

        /// <summary>
        /// The account creation key embeds the provider name, so a provider whose ToString is X
        /// reads Esig\X\createAccountLink\English unless the current language is French.
        /// </summary>
        public string GetAccountCreationLink(EsigProvider provider)
        {
            telemetryService.TrackWithoutEnabledFeatureCheck("ProEsignatureInfo", "EsigPage", "New " + provider.ToString() + " Account Creation Link Clicked");
            var esigProvider = provider.ToString();
            string link = string.Empty;
            
            if (languageService.CurrentLanguage == Language.French)
            {
                link = configurationReader.GetConfiguration(string.Format(@"Esig\{0}\createAccountLink\French",esigProvider));
            }
            else
            {
                link = configurationReader.GetConfiguration(string.Format(@"Esig\{0}\createAccountLink\English",esigProvider));
            }
            return link;
        }

        /// <summary>
        /// Reads from the service built by the most recent provider call on this instance and
        /// creates none itself, so a provider method must have run first.
        /// </summary>
        public string GetActiveProviders()
        {
            return service.GetActiveProviders();
        }
    }
}
