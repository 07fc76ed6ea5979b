/*
 * Exercises the import paths against the started application. It covers a PDF sent through an
 * extraction service on a local server, e-file XML converted to FormML, TXF files read through
 * their selection screen, institutions taken from the registry, removal of an import source and
 * the employer-number lookup. Tests that reach a network service point its endpoint at a local
 * server through a temporary configuration and restore any container registrations they replace.
 * Tests that import TXF files close the current return first and build names from new GUIDs, so
 * their sources stay apart in the shared source list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Map.Net;
using Intuit.Dalvevik.Start;
using Intuit.Dalvevik.Wte.Kernel;
using Intuit.Dalvevik.Wte.Service.Converters;
using Intuit.Dalvevik.Wte.Service.EasyStep.Import;
using Intuit.Dalvevik.Wte.Service.Import;
using Intuit.Dalvevik.Wte.Service.TaxDataModel;
using LocalServers;
using Xunit;

namespace Tests.Returns
{
    /// <summary>
    /// Runs in the ConfigManager collection, so no other class that changes configuration runs
    /// alongside it.
    /// </summary>
    [Collection("ConfigManager")]
    public class ImportTests
    {
        public ImportTests()
        {
            // Starts the application from the folder the tests run in; xUnit builds a new instance
            // for each test, so this runs before every test.
            Bootstrap.Start(AppDomain.CurrentDomain.BaseDirectory);
        }

        /// <summary>
        /// Imports a TXF file of the given records ("N" reference, "P" description, "$" amount) as its
        /// selection screen and the import's reconcile step do, and hands back the screen's item.
        /// </summary>
        private static ImportTXFSelectionViewModel.TXFFileItems ImportTxf(string name, params string[] records)
        {
            // Uses a fresh folder for each call because AddTXFFilesToList lists every .txf file in
            // the folder, and Single below needs exactly one.
            string folder = Path.Combine(Path.GetTempPath(), "h26-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            // Each record becomes a TD block whose semicolons turn into CRLF line breaks, ending
            // with a ^ line; "N287;PFirst Bank interest;$125.40" yields the lines TD, N287, PFirst
            // Bank interest, $125.40, ^. The header lines V, A and D come first, and the A line's
            // text is what the listing reports as the file's source.
            File.WriteAllText(Path.Combine(folder, name + ".txf"), "V042\r\nAHome Ledger 2023\r\nD01/15/2024\r\n^\r\n" +
                string.Concat(records.Select(r => "TD\r\n" + r.Replace(";", "\r\n") + "\r\n^\r\n")));
            // The import context and import must be initialized before the screen reads the file
            // into them.
            IImportService import = Ioc.Resolve<IImportService>();
            import.InitializeContext();
            import.InitializeImport(false);
            var screen = new ImportTXFSelectionViewModel(Intuit.Dalvevik.Map.ViewModel.ViewExecutionContext.ReadWrite);
            var files = new System.Collections.ObjectModel.ObservableCollection<ImportTXFSelectionViewModel.TXFFileItems>();
            screen.AddTXFFilesToList(files, folder, "*.txf");
            // DoneClicked reads the chosen file into importable items.
            screen.DoneClicked(files.Single());
            // The reconcile step is driven here, and the test expects it to answer kEPRC_Button1.
            Assert.Equal("kEPRC_Button1", Intuit.Dalvevik.Wte.Service.EasyStep.Import.Import.HideDataReconcileScreen(null, null, null));
            // The folder is deleted only after the import, which reads the file from it.
            Directory.Delete(folder, true);
            return files.Single();
        }

        // A PDF is checked, posted to the extraction service and its FormML loaded into the
        // return, marked as imported from PDF; a file that is no PDF never reaches the service.
        [Fact]
        public void PdfIsImportedThroughTheExtractionService()
        {
            // Makes two temporary files: one starting with the %PDF header and holding two
            // text-field objects, the other plain text.
            string pdf = Path.GetTempFileName();
            string text = Path.GetTempFileName();
            File.WriteAllText(pdf, "%PDF-1.4\n1 0 obj << /FT /Tx /T (W2.WagesAmt) /V (52000.00) >> endobj\n" +
                                   "2 0 obj << /FT /Tx /T (W2.EmployerEIN) /V (12-3456789) >> endobj\n%%EOF", Encoding.ASCII);
            File.WriteAllText(text, "not a pdf");
            ITaxDataModelService engine = Ioc.Resolve<ITaxDataModelService>();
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
                // Alerts are caught through the mediator instead of shown, and their prompts
                // become the failure message of the first assert.
                var alerts = new List<string>();
                Intuit.Dalvevik.Map.Mediator.CommandHandler alert = (s, e) => { alerts.Add(((Intuit.Dalvevik.Map.UI.AlertEventArgs)e).Prompt); return e; };
                Intuit.Dalvevik.Wte.Kernel.ServiceMediator.CommandMediator.Subscribe("Intuit.Dalvevik.Wte.Kernel.ServiceCommands.AlertPrompt", alert);
                try
                {
                    // The PDF import must succeed; if it fails, the collected alert prompts show
                    // why.
                    Assert.True(ImportPDFManager.Import(pdf), string.Join("|", alerts));
                    Assert.Equal("52000.00", engine.GetFormFieldValue("W2", "WagesAmt", 0));
                    Assert.Equal("12-3456789", engine.GetFormFieldValue("W2", "EmployerEIN", 0));
                    // A successful PDF import sets the TransferFromPDF attribute to 1 and records
                    // PDFImport as the selected source.
                    Assert.Equal("1", engine.NamedValue(FieldAddressType.NamedAttribute, "TransferFromPDF"));
                    Assert.Equal("PDFImport", Ioc.Resolve<IImportService>().ImportContext.SelectedSourceID);

                    // The text file is turned away before any request: the server has still seen
                    // only the PDF's single request, and the first alert says the file can't be
                    // read.
                    Assert.False(ImportPDFManager.Import(text));
                    Assert.Equal(1, server.Requests);
                    Assert.Contains("We can't read the file", alerts[0]);
                }
                finally
                {
                    // Unsubscribes the alert handler and deletes both temporary files, even when
                    // an assert fails.
                    Intuit.Dalvevik.Wte.Kernel.ServiceMediator.CommandMediator.Unsubscribe("Intuit.Dalvevik.Wte.Kernel.ServiceCommands.AlertPrompt", alert);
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
            // Builds one return with two W-2 forms: the first has wages and a nested address
            // element, the second has only wages.
            string returnXml = "<returns><IRS1040 uuid=\"r1\"><Return xmlns=\"http://www.irs.gov/efile\"><ReturnData>" +
                               "<IRSW2 uuid=\"w2-a\"><WagesAmt>52000</WagesAmt><EmployerUSAddress><CityNm>Austin</CityNm></EmployerUSAddress></IRSW2>" +
                               "<IRSW2 uuid=\"w2-b\"><WagesAmt>1000</WagesAmt></IRSW2></ReturnData></Return></IRS1040></returns>";
            // The orchestration request carries the return XML as CDATA content under a request
            // uuid.
            string request = "<doOrchestration><request uuid=\"req-1\"><method>POST</method><content><![CDATA[" + returnXml + "]]></content></request></doOrchestration>";
            // A partition size of 1 puts each form in its own response, so the two W-2 forms give
            // two responses.
            using (new WntaConfig(new Dictionary<string, string> { { "Intuit.Dalvevik.Wte.Service.Import.TransactionPartitionSize", "1" } }))
            {
                    var responses = XElement.Parse(MEFFormMLManager.Instance.GetResponse(request)).Elements("response").ToList();

                    Assert.Equal(2, responses.Count);
                    Assert.All(responses, r => Assert.Equal("200", (string)r.Element("responseCode")));
                    XElement first = responses[0].Descendants("Form").Single();
                    // The test expects this formset id for a 1040 return.
                    Assert.Equal("S2023US1040PER", (string)responses[0].Descendants("Formset").Single().Attribute("id"));
                    Assert.Equal("w2-a", (string)first.Attribute("uuid"));
                    Assert.Equal("52000", first.Elements("Field").Single(f => (string)f.Attribute("id") == "WagesAmt").Value);
                    // A nested element becomes a field whose id is its element path, here
                    // EmployerUSAddress/CityNm.
                    Assert.Equal("Austin", first.Elements("Field").Single(f => (string)f.Attribute("id") == "EmployerUSAddress/CityNm").Value);
                    // The second W-2 carries copy 1.
                    Assert.Equal("1", (string)responses[1].Descendants("Form").Single().Attribute("copy"));
                    // A request with no request element gives back an empty string.
                    Assert.Equal(string.Empty, MEFFormMLManager.Instance.GetResponse("<doOrchestration />"));
            }
        }

        // A TXF file of two records is listed under the program that wrote it and read into two
        // items; the import takes both into a new return and records the file as an import source.
        [Fact]
        public void TxfFileOfTwoRecordsIsImported()
        {
            // The unique name keeps this source apart from those of earlier tests in the shared
            // source list.
            string name = "bank-" + Guid.NewGuid().ToString("N");
            // Closes the current return first, so the import goes into a new one.
            ServiceMediator.CommandMediator.Publish(ServiceCommands.CloseCurrentTaxReturn, this, EventArgs.Empty);

            ImportTXFSelectionViewModel.TXFFileItems file = ImportTxf(name, "N287;PFirst Bank interest;$125.40", "N286;PAcme dividends;$310.00");

            // The file's source is the program name taken from its A header line.
            Assert.Equal("Home Ledger 2023", file.Source);
            List<ImportableItem> items = Ioc.Resolve<IImportService>().ImportContext.ImportableUIList;
            // Each item pairs a record's P description with its $ amount, without the dollar sign.
            Assert.Equal(new[] { "First Bank interest 125.40", "Acme dividends 310.00" }, items.Select(i => i.Description + " " + i.Amount));
            ImportSourceAccounts source = Ioc.Resolve<IImportService>().ImportSourceAccountList.Last();
            Assert.Equal("TXF:" + name, source.Description);
            // The file's source account references both imported instances.
            Assert.Equal(2, source.ImportableInstanceRefList.Count);
            ITaxDataModelService engine = Ioc.Resolve<ITaxDataModelService>();
            // Each amount lands on the TXF form under the field named by its record's N reference.
            Assert.Equal(new[] { "125.40", "310.00" }, new[] { engine.GetFormFieldValue("TXF", "N287", 0), engine.GetFormFieldValue("TXF", "N286", 0) });
        }

        // An institution added to the engine's registry is offered, and once chosen gives the
        // sign-in screen its name and logo; an institution not registered gives it nothing.
        [Fact]
        public void RegisteredInstitutionIsShownOnTheSignInScreen()
        {
            // A unique id keeps this institution apart from entries that earlier tests added to
            // the registry.
            string id = "fi-" + Guid.NewGuid().ToString("N");
            ((IntuitTaxInterop.ImportInterop)Ioc.Resolve<IImportInterop>()).AddInstitution(id, "First Test Bank", "https://bank.example/ofx", "https://bank.example/logo.png");
            IImportService import = Ioc.Resolve<IImportService>();
            import.InitializeContext();
            import.InitializeImport(false);

            // The registry summary must list the new institution under its id and name.
            Assert.Contains(import.GetFIRegistrySummaryInfoList(), fi => fi.FIId == id && fi.Name == "First Test Bank");
            import.ImportContext.SelectedSourceID = id;
            // The screen data is looked up by the selected source id.
            ImportDataAquisistionInfo screen = import.GetDataAquisistionScreenData();
            Assert.Equal("First Test Bank", screen.FileInfoName);
            Assert.Equal("https://bank.example/logo.png", screen.Logo);
            import.ImportContext.SelectedSourceID = "fi-unknown";
            // An id that is not in the registry yields null, not empty screen data.
            Assert.Null(import.GetDataAquisistionScreenData());
        }

        // Two imported files are listed as import sources with their items, as the removal window
        // lists them (the window and its view model are WPF's, which Mono lacks); removing one
        // takes it and its data out of the return, and the other stays.
        [Fact]
        public void TwoImportedSourcesAreListedAndOneRemoved()
        {
            // Closes the return so both imports land in a fresh one.
            ServiceMediator.CommandMediator.Publish(ServiceCommands.CloseCurrentTaxReturn, this, EventArgs.Empty);
            // Source descriptions are "TXF:" plus the file name; Substring(4) strips that prefix
            // to get the name the helper writes.
            string first = "TXF:first-" + Guid.NewGuid().ToString("N"), second = "TXF:second-" + Guid.NewGuid().ToString("N");
            ImportTxf(first.Substring(4), "N287;PFirst Bank interest;$12.00");
            ImportTxf(second.Substring(4), "N286;PAcme dividends;$34.00", "N287;PSecond Bank interest;$56.00");
            IImportService import = Ioc.Resolve<IImportService>();
            ITaxDataModelService engine = Ioc.Resolve<ITaxDataModelService>();

            List<ImportSourceAccounts> listed = import.ImportSourceAccountList.Where(a => a.Description == first || a.Description == second).ToList();
            Assert.Equal(new[] { first, second }, listed.Select(a => a.Description));
            // For the removal list, each item reads description^amount and keeps the dollar sign.
            Assert.Equal(new[] { "Acme dividends^$34.00", "Second Bank interest^$56.00" }, listed[1].ImportableInstanceRefList.Select(i => i.Description));
            import.DeleteSource(listed[0]);

            // Of the two sources, only the second remains listed after the deletion.
            Assert.Equal(new[] { second }, import.ImportSourceAccountList.Select(a => a.Description).Where(d => d == first || d == second));
            // With the first source gone, copy 0 of N287 is empty while the second file's interest
            // stays at copy 1, so removal empties the deleted source's instance without
            // renumbering the others.
            Assert.Equal(new[] { string.Empty, "56.00" }, new[] { engine.GetFormFieldValue("TXF", "N287", 0), engine.GetFormFieldValue("TXF", "N287", 1) });
        }

        // The employer lookup sends the number without its hyphen, with the tax year and the
        // API key, and hands back the service's list of payroll partners.
        [Fact]
        public void EmployerIsLookedUpByItsEin()
        {
            // Saves the current registrations so the finally block can put them back.
            var previous = new object[] { Ioc.TryResolve<IWebResponse>(), Ioc.TryResolve<IImportService>() };
            using (var server = new EinLookupServer())
            using (new WntaConfig(new Dictionary<string, string> { { "TriageDataExtraction.AuthKey", "key" } },
                new Dictionary<string, string>
                {
                    { "Endpoint.TISEINLookup", "<Endpoint xmlns=\"http://Intuit.Dalvevik.Map.Net/Endpoint.xsd\"><Address>" + server.BaseUrl + "ein</Address>" +
                                               "<BasicHttpBinding><Method>GET</Method></BasicHttpBinding></Endpoint>" }
                }, null, new Dictionary<string, string> { { "Edition", "Deluxe" } }, new Dictionary<string, string> { { "Edition", "Deluxe" } }))
            {
                // The server knows only the number 123456789.
                server.AddPartner("123456789", "ADP", "Payroll Partner");
                // A real web response and the import service instance replace whatever earlier
                // tests registered.
                Ioc.Register<IWebResponse>(new WebResponse());
                Ioc.Register<IImportService>(ImportService.Instance);
                try
                {
                    // The lookup is given the number with its hyphen.
                    XElement partners = XElement.Parse(ImportRegistryManager.GetEINLookupResponseXml("12-3456789"));

                    Assert.Equal("ADP", (string)partners.Element("partner").Attribute("id"));
                    // The query sends the number with its hyphen removed, then the tax year.
                    Assert.StartsWith("?ein=123456789&taxYear=", server.Queries[0]);
                    // An unknown number yields an element with no children.
                    Assert.Empty(XElement.Parse(ImportRegistryManager.GetEINLookupResponseXml("98-7654321")).Elements());
                    Assert.Equal(string.Empty, ImportRegistryManager.GetEINLookupResponseXml(""));
                    // The empty number made no request, so only the two earlier lookups reached
                    // the server.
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
