using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Map.Net;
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
    }
}
