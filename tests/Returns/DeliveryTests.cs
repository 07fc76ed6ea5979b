/*
 * Covers three parts of forms availability on the delivery side. The first is the static mapping
 * between form set ids and update component names. The second is downloading one form set's
 * availability XML from a local HTTP server through the delivery command. The third is reading a
 * form's dates from per-form-set files in the configured folder. Each test points the availability
 * folder setting at a fresh temp directory and deletes it in a finally block. The download test
 * subscribes the download handler on the delivery mediator itself and unsubscribes it afterwards.
 */
using System.Collections.Generic;
using System.IO;
using System.Net;
using Intuit.Dalvevik.Wte.Service.Delivery;
using Intuit.Dalvevik.Wte.Service.Forms.Availability;
using LocalServers;
using Xunit;

namespace Tests.Returns
{
    [Collection("ConfigManager")]
    public class DeliveryTests
    {
        /// <summary>
        /// Serves a single availability file. Any other path gets 404 with an empty body, so the
        /// missing-file case can be tested.
        /// </summary>
        private class FormsAvailabilityServer : LocalHttpServer
        {
            protected override string Handle(HttpListenerRequest request, string body, out int status, out string contentType)
            {
                contentType = "text/xml";
                status = request.Url.AbsolutePath == "/fa/S2023AZC.xml" ? 200 : 404;
                return status == 200
                    ? "<formsavail timestamp=\"2024-01-15T10:00:00\"><platform type=\"windows\"><product type=\"turbotax\">" +
                      "<formset formsetid=\"S2023AZC\" live=\"2024-02-01\" temp=\"2024-01-20\" /></product></platform></formsavail>"
                    : "";
            }
        }

        // Last year's form set ids map to this year's update component, and back.
        [Fact]
        public void FormSetMapsToItsUpdateComponent()
        {
            // The lookup takes the earlier year's id and yields the component name. The reverse
            // lookup returns the following year's id, so a round trip does not give back the id it
            // started from.
            Assert.True(eStoreMapping.TryGetComponentName("S2022AZC", out string component));
            Assert.Equal("wazcbpmStateIS", component);
            Assert.True(eStoreMapping.TryGetFSIDFromComponentName(component, out string fsid));
            Assert.Equal("S2023AZC", fsid);
            // An id with no mapping makes the lookup return false.
            Assert.False(eStoreMapping.TryGetComponentName("S2023ZZZ", out component));
        }

        // The list is downloaded through the delivery command the start subscribes, then read.
        [Fact]
        public void FormsAvailabilityXmlIsDownloadedAndRead()
        {
            // The test never creates this folder, yet deletes it in finally, so the download is
            // what creates it.
            string folder = Path.Combine(Path.GetTempPath(), "returns-fa-" + Path.GetRandomFileName());
            using (var server = new FormsAvailabilityServer())
            using (new WntaConfig(new Dictionary<string, string> { { "Intuit.Dalvevik.Wte.Service.Delivery.FAXMLLocation", folder } }))
            {
                // FAXmlHandler fetches its file through this command, so nothing downloads unless
                // a handler is subscribed.
                DeliveryMediator.CommandMediator.Subscribe("Intuit.Dalvevik.Wte.Service.Delivery.DownloadXMLFile", FAXmlHandler.DownloadXmlFile);
                try
                {
                    var handler = new FAXmlHandler(server.BaseUrl + "fa/", "S2023AZC");
                    // getDate returns the formset element's attribute as written. timestamp is
                    // parsed into a DateTime from the root element's attribute.
                    Assert.Equal("2024-02-01", handler.getDate("live"));
                    Assert.Equal(new System.DateTime(2024, 1, 15, 10, 0, 0), handler.timestamp);
                    // A form set the server answers with 404 gives null rather than an exception.
                    Assert.Null(new FAXmlHandler(server.BaseUrl + "fa/", "S2023ZZZ").getDate("live"));
                }
                finally
                {
                    DeliveryMediator.CommandMediator.Unsubscribe("Intuit.Dalvevik.Wte.Service.Delivery.DownloadXMLFile", FAXmlHandler.DownloadXmlFile);
                    Directory.Delete(folder, true);
                }
            }
        }

        // A form's dates come from the file of the form set asked for, also when another form set's file
        // names the same form and was asked last.
        [Fact]
        public void FormDatesAreReadFromTheAskedFormSetsFile()
        {
            string folder = Path.Combine(Path.GetTempPath(), "returns-fa-" + Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            // The placeholders are filled per file with the form set id and the form's actual
            // e-file date. The same form, F1, therefore has a different date in each file.
            string file = "<formsavail><platform><product><formset formsetid=\"{0}\"><form formid=\"F1\" formactualefiledate=\"{1}\" />" +
                          "</formset></product></platform></formsavail>";
            File.WriteAllText(Path.Combine(folder, "S2023AZC.xml"), string.Format(file, "S2023AZC", "2024-02-01"));
            File.WriteAllText(Path.Combine(folder, "S2023CAC.xml"), string.Format(file, "S2023CAC", "2024-03-01"));
            using (new WntaConfig(new Dictionary<string, string> { { "Intuit.Dalvevik.Wte.Service.Delivery.FAXMLLocation", folder } }))
            {
                try
                {
                    var availability = new FormsAvailability();
                    // The date comes back reformatted as month/day/year.
                    Assert.Equal("02/01/2024", availability.RequestAvailabilityDate("S2023AZC", "F1", AvailabilityDate.ActualEfileDate, false));
                    Assert.Equal("03/01/2024", availability.RequestAvailabilityDate("S2023CAC", "F1", AvailabilityDate.ActualEfileDate, false));
                    // Asking for the first form set again after the second must return its own
                    // date. A lookup must not be answered from the file read last.
                    Assert.Equal("02/01/2024", availability.RequestAvailabilityDate("S2023AZC", "F1", AvailabilityDate.ActualEfileDate, false));
                }
                finally
                {
                    Directory.Delete(folder, true);
                }
            }
        }
    }
}
