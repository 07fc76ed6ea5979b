using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Map.Net;
using Intuit.Dalvevik.Wte.Service.Converters;
using Intuit.Dalvevik.Wte.Service.Import;
using Intuit.Dalvevik.Wte.Service.TaxDataModel;
using LocalServers;
using Xunit;

namespace Tests.Returns
{
    [Collection("ConfigManager")]
    public class ImportTests
    {
        // A PDF is checked, posted to the extraction service and its FormML loaded into the
        // return, marked as imported from PDF; a file that is no PDF never reaches the service.
        [Fact]
        public void PdfIsImportedThroughTheExtractionService()
        {
            string pdf = Path.GetTempFileName();
            string text = Path.GetTempFileName();
            File.WriteAllText(pdf, "%PDF-1.4\n1 0 obj << /FT /Tx /T (W2.WagesAmt) /V (52000.00) >> endobj\n" +
                                   "2 0 obj << /FT /Tx /T (W2.EmployerEIN) /V (12-3456789) >> endobj\n%%EOF", Encoding.ASCII);
            File.WriteAllText(text, "not a pdf");
            var engine = new EngineDouble { FederalFormsetId = "F2023" };
            var previous = new object[] { Ioc.TryResolve<ITaxDataModelService>(), Ioc.TryResolve<IWebResponse>(), Ioc.TryResolve<IImportInterop>(), Ioc.TryResolve<IImportService>() };
            using (var server = new DataExtractionServer())
            using (new WntaConfig(new Dictionary<string, string>
                {
                    { "TriageDataExtraction.AuthKey", "key" },
                    { DataStoreConstants.OfferingIDKey, "offering" },
                    { "Intuit.Dalvevik.Wte.Service.Import.ConnectivityCheckHost", "localhost" }
                },
                new Dictionary<string, string>
                {
                    { "Endpoint.ExtractDataFromPDFToFormML", "<Endpoint xmlns=\"http://Intuit.Dalvevik.Map.Net/Endpoint.xsd\"><Address>" + server.BaseUrl + "extract</Address>" +
                                                             "<BasicHttpBinding><Method>POST</Method></BasicHttpBinding></Endpoint>" }
                }, productAttributes: new Dictionary<string, string> { { "Edition", "Deluxe" } }))
            {
                Ioc.Register<ITaxDataModelService>(engine);
                Ioc.Register<IWebResponse>(new WebResponse());
                Ioc.Register<IImportInterop>(IntuitTaxInterop.ImportInterop.Instance());
                Ioc.Register<IImportService>(ImportService.Instance);
                var alerts = new List<string>();
                Intuit.Dalvevik.Map.Mediator.CommandHandler alert = (s, e) => { alerts.Add(((Intuit.Dalvevik.Map.UI.AlertEventArgs)e).Prompt); return e; };
                Intuit.Dalvevik.Wte.Kernel.ServiceMediator.CommandMediator.Subscribe("Intuit.Dalvevik.Wte.Kernel.ServiceCommands.AlertPrompt", alert);
                try
                {
                    Assert.True(ImportPDFManager.Import(pdf), string.Join("|", alerts));
                    Assert.Contains("<Field id=\"WagesAmt\">52000.00</Field>", engine.FormML);
                    Assert.Contains("<Field id=\"EmployerEIN\">12-3456789</Field>", engine.FormML);
                    Assert.Equal(new[] { "TransferFromPDF=1" }, engine.NamedAttributeValues);
                    Assert.Equal("PDFImport", Ioc.Resolve<IImportService>().ImportContext.SelectedSourceID);

                    Assert.False(ImportPDFManager.Import(text));
                    Assert.Equal(1, server.Requests);
                    Assert.Contains("We can't read the file", alerts[0]);
                }
                finally
                {
                    Intuit.Dalvevik.Wte.Kernel.ServiceMediator.CommandMediator.Unsubscribe("Intuit.Dalvevik.Wte.Kernel.ServiceCommands.AlertPrompt", alert);
                    Ioc.Register((ITaxDataModelService)previous[0]);
                    Ioc.Register((IWebResponse)previous[1]);
                    Ioc.Register((IImportInterop)previous[2]);
                    Ioc.Register((IImportService)previous[3]);
                    File.Delete(pdf);
                    File.Delete(text);
                }
            }
        }

        // The e-file forms of an orchestration request become FormML, a field per data element,
        // split into answers of at most the configured number of forms.
        [Fact]
        public void ExtractedFormsAreConvertedToFormML()
        {
            string returnXml = "<returns><IRS1040 uuid=\"r1\"><Return xmlns=\"http://www.irs.gov/efile\"><ReturnData>" +
                               "<IRSW2 uuid=\"w2-a\"><WagesAmt>52000</WagesAmt><EmployerUSAddress><CityNm>Austin</CityNm></EmployerUSAddress></IRSW2>" +
                               "<IRSW2 uuid=\"w2-b\"><WagesAmt>1000</WagesAmt></IRSW2></ReturnData></Return></IRS1040></returns>";
            string request = "<doOrchestration><request uuid=\"req-1\"><method>POST</method><content><![CDATA[" + returnXml + "]]></content></request></doOrchestration>";
            var previous = Ioc.TryResolve<ITaxDataModelService>();
            using (new WntaConfig(new Dictionary<string, string> { { "Intuit.Dalvevik.Wte.Service.Import.TransactionPartitionSize", "1" } }))
            {
                Ioc.Register<ITaxDataModelService>(new EngineDouble { FederalFormsetId = "F2023" });
                try
                {
                    var responses = XElement.Parse(MEFFormMLManager.Instance.GetResponse(request)).Elements("response").ToList();

                    Assert.Equal(2, responses.Count);
                    Assert.All(responses, r => Assert.Equal("200", (string)r.Element("responseCode")));
                    XElement first = responses[0].Descendants("Form").Single();
                    Assert.Equal("F2023", (string)responses[0].Descendants("Formset").Single().Attribute("id"));
                    Assert.Equal("w2-a", (string)first.Attribute("uuid"));
                    Assert.Equal("52000", first.Elements("Field").Single(f => (string)f.Attribute("id") == "WagesAmt").Value);
                    Assert.Equal("Austin", first.Elements("Field").Single(f => (string)f.Attribute("id") == "EmployerUSAddress/CityNm").Value);
                    Assert.Equal("1", (string)responses[1].Descendants("Form").Single().Attribute("copy"));
                    Assert.Equal(string.Empty, MEFFormMLManager.Instance.GetResponse("<doOrchestration />"));
                }
                finally
                {
                    Ioc.Register(previous);
                }
            }
        }

        // The employer lookup sends the number without its hyphen, with the tax year and the
        // API key, and hands back the service's list of payroll partners.
        [Fact]
        public void EmployerIsLookedUpByItsEin()
        {
            var previous = new object[] { Ioc.TryResolve<IWebResponse>(), Ioc.TryResolve<IImportService>() };
            using (var server = new EinLookupServer())
            using (new WntaConfig(new Dictionary<string, string> { { "TriageDataExtraction.AuthKey", "key" } },
                new Dictionary<string, string>
                {
                    { "Endpoint.TISEINLookup", "<Endpoint xmlns=\"http://Intuit.Dalvevik.Map.Net/Endpoint.xsd\"><Address>" + server.BaseUrl + "ein</Address>" +
                                               "<BasicHttpBinding><Method>GET</Method></BasicHttpBinding></Endpoint>" }
                }, null, new Dictionary<string, string> { { "Edition", "Deluxe" } }, new Dictionary<string, string> { { "Edition", "Deluxe" } }))
            {
                server.AddPartner("123456789", "ADP", "Payroll Partner");
                Ioc.Register<IWebResponse>(new WebResponse());
                Ioc.Register<IImportService>(ImportService.Instance);
                try
                {
                    XElement partners = XElement.Parse(ImportRegistryManager.GetEINLookupResponseXml("12-3456789"));

                    Assert.Equal("ADP", (string)partners.Element("partner").Attribute("id"));
                    Assert.StartsWith("?ein=123456789&taxYear=", server.Queries[0]);
                    Assert.Empty(XElement.Parse(ImportRegistryManager.GetEINLookupResponseXml("98-7654321")).Elements());
                    Assert.Equal(string.Empty, ImportRegistryManager.GetEINLookupResponseXml(""));
                    Assert.Equal(2, server.Queries.Count);
                }
                finally
                {
                    Ioc.Register((IWebResponse)previous[0]);
                    Ioc.Register((IImportService)previous[1]);
                }
            }
        }
    }
}
