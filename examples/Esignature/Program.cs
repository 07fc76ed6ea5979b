using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using Intuit.DORLEDEX.Accelerators.ServiceContainer;
using Intuit.DORLEDEX.ProFile.Esignature;
using Intuit.DORLEDEX.ProFile.Esignature.Interfaces;
using Intuit.DORLEDEX.ProFile.Esignature.Model;
using Intuit.DORLEDEX.ProFile.Esignature.Providers;
using Intuit.DORLEDEX.ProFile.Esignature.Service;
using Intuit.DORLEDEX.ProFile.Esignature.ViewModel;

namespace EsignatureExample
{
    // Plays the host of the e-signature plug-in: installs it, resolves its controller and runs
    // connect, request signature, status and disconnect against the local service stand-in.
    // The plug-in's windows are WPF and the browser sign-in needs a desktop browser, so the
    // example takes the browser's part of the sign-in and drives the spinner's view model itself.
    static class Program
    {
        static void Main()
        {
            using (var server = new EsignatureServer.EsignatureServer(ConfigurationManager.AppSettings[@"Esig\ServiceURL"]))
            {
                // Install runs before Resolve, so the container has the controller registered when
                // it is asked for.
                new EsignatureFramework().Install();
                var controller = ServiceContainer.Resolve<IEsignatureController>();
                Console.WriteLine("Installed; controller: " + controller.GetType().Name);
                Console.WriteLine("Status: " + (BYOAConnectionStatus) controller.GetBYOAConnectionStatus(EsigProvider.DocuSign));

                var service = ESigServiceFactory.CreateEsignatureService(EsigProvider.DocuSign);
                var signIn = (HttpWebRequest) WebRequest.Create(service.GetAuthorizationURI(ConfigurationManager.AppSettings[@"Esig\RedirectURL"]));
                // Redirects are not followed, so the first response's Location header can be read.
                // Everything after its last '=' is taken as the token, so an ending such as
                // ?code=abc gives abc.
                signIn.AllowAutoRedirect = false;
                string token;
                using (var response = signIn.GetResponse())
                    token = response.Headers["Location"].Split('=').Last();
                Console.WriteLine("Sign-in redirected with a token");
                var user = service.GetAuthorizationUserProfile(token);
                // The first listed account becomes the default before connecting; an empty account
                // list would throw here.
                user.DefaultAccount = user.AccountList[0];
                Console.WriteLine("Connect " + user.DefaultAccount.EsigProviderAccountName + ": " + service.ConnectAccount(token, user));
                Console.WriteLine("Status: " + (BYOAConnectionStatus) controller.GetBYOAConnectionStatus(EsigProvider.DocuSign));

                var document = Path.Combine(Path.GetTempPath(), "return.pdf");
                File.WriteAllText(document, "return to sign");
                var request = new EnvelopRequest
                {
                    Recipients = new List<Recipient> { new Recipient { Name = "Ann Client", Email = "ann@example.com" } },
                    Documents = document,
                    ReturnDetail = new ReturnInfo { Module = "T1" }
                };
                var spinner = new SpinnerViewModel(service, ESignatureProviderFactory.CreateEsignatureProvider(EsigProvider.DocuSign), request, "DocuSign");
                var closed = new ManualResetEventSlim();
                // Two changes matter: window messages are echoed, and closed is set only when
                // Close changes to true.
                spinner.PropertyChanged += (s, e) =>
                {
                    if (e.PropertyName == "WindowMessage") Console.WriteLine("  spinner: " + spinner.WindowMessage);
                    if (e.PropertyName == "Close" && spinner.Close) closed.Set();
                };
                spinner.RequestSignature();
                // Wait gives up after 20000 ms, so the dashboard and disconnect still run if the
                // spinner never closes.
                closed.Wait(20000);
                foreach (var envelop in service.GetDashboard())
                    Console.WriteLine("Dashboard: " + envelop.EnvelopId + " " + envelop.Status);

                Console.WriteLine("Disconnect: " + controller.DisConnectFromEsigProvider(EsigProvider.DocuSign));
                Console.WriteLine("Status: " + (BYOAConnectionStatus) controller.GetBYOAConnectionStatus(EsigProvider.DocuSign));
                Console.WriteLine("Service saw: " + string.Join(", ", server.Requests));
            }
        }
    }
}
