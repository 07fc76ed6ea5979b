/*
 * Runs the diagnostics send against a local server. The test creates a table with two file fields
 * and points the reachability and upload settings at the server. It places an ini file in a
 * redirected application data folder and enters a wage in the engine. The send then runs twice:
 * first it must create a single record, then, with the server failing, it must return an error
 * message and remove the copy. The finally block restores XDG_CONFIG_HOME, even when it was unset.
 */
using System;
using System.IO;
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Wte.Kernel.Config;
using Intuit.Dalvevik.Wte.Service.Reporter.Reporter;
using Intuit.Dalvevik.Wte.Service.TaxDataModel;
using LocalServers;
using Xunit;

namespace Tests.Services
{
    [Collection("ConfigManager")]
    public class DiagnosticTests
    {
        // The diagnostics dialog's send: the open return is written to the sanitized copy, and the copy with the
        // zipped logs is added as a record of the support table; the dialog gets the record id, or a message
        // when the table refuses.
        [Fact]
        public void DiagnosticFilesAreAddedAsARecordOfTheSupportTable()
        {
            // Saved so that the finally block can put it back; if it was null, setting null
            // removes the variable again.
            string previousConfigHome = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
            using (var server = new QuickBaseServer())
            {
                // The two field names are the keys the record is read by below.
                string dbid = server.CreateTable("Diagnostics");
                server.AddField(dbid, "Tax File", "file", 7);
                server.AddField(dbid, "Log File", "file", 8);
                server.AddTicket("support-ticket");
                string upload = ServicesTestConfig.Endpoint(server.BaseUrl + "db/" + dbid + "?ticket=support-ticket");
                using (var config = new ServicesTestConfig(new[] { "DiagnosticFile.ReachabilityUri", server.BaseUrl }, new string[0], new[] { "Endpoint.UploadToQB", upload }))
                {
                    try
                    {
                        // the logs the program keeps in its application data folder
                        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", config.Folder);
                        // Under Mono, ApplicationData follows XDG_CONFIG_HOME, so this folder lies
                        // inside the test's own folder rather than the user's.
                        string appData = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + TaxYearConst.CyAppDataDir;
                        Directory.CreateDirectory(appData);
                        File.WriteAllText(Path.Combine(appData, "perwin.ini"), "[Settings]");

                        var engine = IntuitTaxInterop.TaxDataModel.Instance();
                        // The same engine instance is registered as ITaxDocument, so anything
                        // resolving that interface sees the wage set on the next line.
                        Ioc.Register<ITaxDocument>((ITaxDocument)engine);
                        engine.SetFormFieldValue("W2", "Wages", 0, "41250");
                        var copy = Path.Combine(config.Folder, "Sanitized.tax");
                        var context = new PersistTaxReturnProjectContext(engine.ActiveTaxReturnProject, copy);

                        // "1" is the id of the first record in the new table.
                        Assert.Equal("1", new DiagnosticService().sendDiagnosticFiles(context, true));
                        var record = Assert.Single(server.GetRecords(dbid));
                        Assert.StartsWith("TTWin-Sanitized-", record["Tax File"]);
                        Assert.Equal("Log.zip", record["Log File"]);
                        // The written copy holds the entered wage, so it was produced from the
                        // open return.
                        Assert.Contains("41250", File.ReadAllText(copy));

                        // From here on the server answers requests with status 500.
                        server.FailWithStatus = 500;
                        string failed = new DiagnosticService().sendDiagnosticFiles(context, false);
                        Assert.StartsWith("Error occurred", failed);
                        // After the failed send, the sanitized copy no longer exists.
                        Assert.False(File.Exists(copy));
                    }
                    finally
                    {
                        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", previousConfigHome);
                    }
                }
            }
        }
    }
}
