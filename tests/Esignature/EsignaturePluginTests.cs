/*
 * Tests the e-signature plug-in end to end against a local HTTP service that each test starts on a
 * free loopback port. The constructor writes the service and redirect addresses into a shared
 * static configuration, registers it in the service container and installs the framework, so each
 * test resolves its controller and services from that container. Link plays the sign-in for one
 * provider and connects its first account. Request drives a SpinnerViewModel's signature request
 * and waits for its window to close. Dispose stops the service after each test, and one test also
 * stops it partway through to see the unavailable message.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Intuit.DORLEDEX.Accelerators.Configuration;
using Intuit.DORLEDEX.Accelerators.ServiceContainer;
using Intuit.DORLEDEX.ProFile.Esignature;
using Intuit.DORLEDEX.ProFile.Esignature.Interfaces;
using Intuit.DORLEDEX.ProFile.Esignature.Model;
using Intuit.DORLEDEX.ProFile.Esignature.Providers;
using Intuit.DORLEDEX.ProFile.Esignature.Service;
using Intuit.DORLEDEX.ProFile.Esignature.ViewModel;
using Xunit;

namespace Tests.Esignature
{
    // The test plays the host: its configuration points the plug-in at the local stand-in service.
    // Mono cannot open a browser on a URL (Process.Start(url) fails), so the test plays the browser's
    // part of the sign-in: it follows the authorization address to the redirect with the token.
    public class EsignaturePluginTests : IDisposable
    {
        /// <summary>
        /// Serves configuration from a dictionary; a key that was never set yields null instead of
        /// throwing.
        /// </summary>
        class Configuration : IConfigurationReader
        {
            public readonly Dictionary<string, string> Values = new Dictionary<string, string>();
            public string GetConfiguration(string key) { string v; return Values.TryGetValue(key, out v) ? v : null; }
        }

        /// <summary>
        /// Static, so the single instance registered in the container is the one every test writes
        /// into; each constructor overwrites both addresses before Install runs.
        /// </summary>
        static readonly Configuration config = new Configuration();
        readonly EsignatureServer.EsignatureServer server;

        /// <summary>
        /// Binds a listener to port 0 so the operating system picks an unused loopback port, reads
        /// that port back, releases it and returns an http base address ending in a slash.
        /// </summary>
        static string FreeAddress()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint) l.LocalEndpoint).Port;
            l.Stop();
            return "http://127.0.0.1:" + port + "/";
        }

        /// <summary>
        /// Runs before each test: start a fresh service, then fill and register the configuration,
        /// then install, so the configuration is in the container by the time Install runs.
        /// </summary>
        public EsignaturePluginTests()
        {
            server = new EsignatureServer.EsignatureServer(FreeAddress());
            config.Values[@"Esig\ServiceURL"] = server.BaseAddress;
            config.Values[@"Esig\RedirectURL"] = FreeAddress();
            ServiceContainer.RegisterInstance<IConfigurationReader>(config);
            new EsignatureFramework().Install();
        }

        public void Dispose()
        {
            server.Dispose();
        }

        /// <summary>
        /// A second Install must keep the controller already registered, and the factory must hand
        /// out the same AdobeSign service object that the container resolves for
        /// IESignatureService.
        /// </summary>
        [Fact]
        public void InstallRegistersTheControllerOnce()
        {
            var controller = ServiceContainer.Resolve<IEsignatureController>();
            Assert.IsType<EsignatureController>(controller);
            new EsignatureFramework().Install();
            Assert.Same(controller, ServiceContainer.Resolve<IEsignatureController>());
            Assert.Same(ESigServiceFactory.CreateEsignatureService(EsigProvider.AdobeSign), ServiceContainer.Resolve<IESignatureService>());
        }

        /// <summary>
        /// Requests the authorization URI with redirects turned off, so the service's redirect
        /// response is read here instead of being followed. The redirect address passed in is
        /// therefore never contacted. The first account in the returned profile becomes the
        /// default, and connecting with it must succeed.
        /// </summary>
        static void Link(IESignatureService service)
        {
            var request = (HttpWebRequest) WebRequest.Create(service.GetAuthorizationURI("http://127.0.0.1:1/"));
            request.AllowAutoRedirect = false;
            string token;
            using (var response = request.GetResponse())
                token = response.Headers["Location"].Split('=').Last();
            var user = service.GetAuthorizationUserProfile(token);
            user.DefaultAccount = user.AccountList[0];
            Assert.True(service.ConnectAccount(token, user));
        }

        /// <summary>
        /// The status moves from NotLinked to Linked after Link and back after the disconnect; a
        /// second disconnect returns false because nothing is linked any more.
        /// </summary>
        [Fact]
        public void ConnectLinksTheSignedInAccountAndDisconnectUnlinksIt()
        {
            var controller = ServiceContainer.Resolve<IEsignatureController>();
            Assert.Equal((int) BYOAConnectionStatus.NotLinked, controller.GetBYOAConnectionStatus(EsigProvider.DocuSign));
            Link(ESigServiceFactory.CreateEsignatureService(EsigProvider.DocuSign));
            Assert.Equal((int) BYOAConnectionStatus.Linked, controller.GetBYOAConnectionStatus(EsigProvider.DocuSign));
            Assert.Equal("acct-DocuSign", controller.GetBYOAInfo(EsigProvider.DocuSign).ProviderAccountId);
            Assert.Equal("DocuSign", controller.GetActiveProviders());
            Assert.True(controller.DisConnectFromEsigProvider(EsigProvider.DocuSign));
            Assert.False(controller.GetBYOAInfo(EsigProvider.DocuSign).ProviderAccountLinked);
            Assert.False(controller.DisConnectFromEsigProvider(EsigProvider.DocuSign));
        }

        /// <summary>
        /// The request finishes on its own schedule, so this waits up to 20 seconds for Close to
        /// turn true, then returns the view model so callers can read its WindowMessage.
        /// </summary>
        static SpinnerViewModel Request(EsigProvider provider, EnvelopRequest envelop)
        {
            var service = ESigServiceFactory.CreateEsignatureService(provider);
            var viewModel = new SpinnerViewModel(service, ESignatureProviderFactory.CreateEsignatureProvider(provider), envelop, provider.ToString());
            var closed = new ManualResetEventSlim();
            // Only a change of Close to true ends the wait; every other property change is
            // ignored.
            viewModel.PropertyChanged += (s, e) => { if (e.PropertyName == "Close" && viewModel.Close) closed.Set(); };
            viewModel.RequestSignature();
            Assert.True(closed.Wait(20000));
            return viewModel;
        }

        [Fact]
        public void RequestSignatureCreatesTheEnvelopeWithItsDocumentsAndSigners()
        {
            // Both providers are linked first, since a request without a linked account creates
            // nothing, as the last test shows.
            foreach (var provider in new[] { EsigProvider.DocuSign, EsigProvider.AdobeSign })
                Link(ESigServiceFactory.CreateEsignatureService(provider));
            var file = Path.GetTempFileName();
            var consent = Path.GetTempFileName();
            File.WriteAllText(file, "return pdf");
            File.WriteAllText(consent, "consent pdf");
            try
            {
                // Documents is one string of file paths joined by ';', here the return file and
                // then the consent file.
                var envelop = new EnvelopRequest
                {
                    Recipients = new List<Recipient> { new Recipient { Name = "Ann", Email = "ann@example.com" } },
                    Documents = file + ";" + consent,
                    ReturnDetail = new ReturnInfo { Module = "T1" }
                };
                Request(EsigProvider.DocuSign, envelop);
                Request(EsigProvider.AdobeSign, envelop);
                var service = ESigServiceFactory.CreateEsignatureService(EsigProvider.AdobeSign);
                // Single also asserts that the dashboard holds exactly one envelope.
                var created = service.GetDashboard().Single();
                Assert.Equal("created", created.Status);
                byte[] content;
                // The document is fetched by the file name alone, without its folder.
                Assert.True(service.DownloadDocument(created.EnvelopId, Path.GetFileName(file), out content));
                Assert.Equal("return pdf", System.Text.Encoding.UTF8.GetString(content));
                Assert.True(service.SendEnvelope(created.EnvelopId));
                Assert.Single(ESigServiceFactory.CreateEsignatureService(EsigProvider.DocuSign).GetDashboard());
                // Counts the envelope view requests the service recorded across both Request calls
                // above; exactly two are expected.
                Assert.Equal(2, server.Requests.Count(r => r.StartsWith("GET envelopes/") && r.EndsWith("/view")));

                // The same envelope with no recipients fails validation, and the window shows the
                // resource key for a missing mandatory field.
                envelop.Recipients.Clear();
                Assert.Equal("Esig_EnvelopMandatoryFieldMissingText", Request(EsigProvider.DocuSign, envelop).WindowMessage);
            }
            finally { File.Delete(file); File.Delete(consent); }
        }

        /// <summary>
        /// Without Link, the request leaves the dashboard empty. Once the service is disposed, the
        /// same request ends with the service-unavailable message key instead.
        /// </summary>
        [Fact]
        public void RequestSignatureWithoutALinkedAccountCreatesNothing()
        {
            var file = Path.GetTempFileName();
            try
            {
                var envelop = new EnvelopRequest { Recipients = new List<Recipient> { new Recipient { Name = "Ann" } }, Documents = file, ReturnDetail = new ReturnInfo() };
                Request(EsigProvider.DocuSign, envelop);
                Assert.Empty(ESigServiceFactory.CreateEsignatureService(EsigProvider.DocuSign).GetDashboard());
                server.Dispose();
                Assert.Equal("Esig_ServeUnavailableText", Request(EsigProvider.DocuSign, envelop).WindowMessage);
            }
            finally { File.Delete(file); }
        }
    }
}
