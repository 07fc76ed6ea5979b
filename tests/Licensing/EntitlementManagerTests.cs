/*
 * Drives the entitlement client's public managers against local servers from LicensingServers: a
 * gateway HTTP server and a license server on this machine. Each test takes a fresh
 * EntitlementManager from NewManager and gets a sub-manager from it, such as the gateway,
 * transfer, connection helper or admin manager. It then asserts which calls succeed and which
 * refuse, and with which exception. Checks computed from the input alone, such as the license
 * number check digits, run normally.
 */
using System;
using System.IO;
using System.Text;
using Intuit.Jalrato.Map.Features.EntitlementClient.Api.Common;
using Intuit.Jalrato.Map.Features.EntitlementClient.Api.EntitlementServerAccess;
using Intuit.Jalrato.Map.Features.EntitlementClient.Api.EntitlementServerAdmin;
using Intuit.Jalrato.Map.Features.EntitlementClient.Api.Entitlements;
using Intuit.Jalrato.Map.Features.EntitlementClient.Api.Gateway;
using Intuit.Jalrato.Map.Features.EntitlementClient.Api.Logging;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Data.Gateway;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.ExceptionHandling;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Remoting;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Utilities;
using Intuit.Jalrato.Map.Features.EntitlementClient.WinInet;
using LicensingServers;
using Xunit;

namespace Tests.Licensing
{
    /// <summary>
    /// The licensing API as a caller uses it. The client's key and hash resources are not in the
    /// tree and the assembly is not signed, so every check that needs them refuses.
    /// </summary>
    public class EntitlementManagerTests
    {
        // 100000000000 shifted by ten bits with its check digits (1); 10000 shifted by four with its (1).
        private const string LicenseNumber = "102400000000001";
        private const string OfferingCode = "160001";

        /// <summary>
        /// Each test gets its own manager with only the manifest path set, under licensing-tests in
        /// the temp folder; that folder is not created here.
        /// </summary>
        private static EntitlementManager NewManager()
        {
            EntitlementManager manager = new EntitlementManager();
            manager.EntitlementManifestFileName = Path.Combine(Path.GetTempPath(), "licensing-tests", "manifest.ecml");
            return manager;
        }

        [Fact]
        public void LicenseNumberCheckDigitsAreCheckedAndOfferingCodesNeedTheSignedClient()
        {
            EntitlementManager manager = NewManager();
            Assert.True(manager.CheckLicenseNumber(LicenseNumber));
            // Changing the last check digit makes the check fail.
            Assert.False(manager.CheckLicenseNumber("102400000000002"));
            // A 14-digit number is refused as well.
            Assert.False(manager.CheckLicenseNumber("10240000000001"));
            // An offering code must also stand in the local data store, which only the signed
            // client may open.
            Assert.Throws<UnauthorizedAccessException>(() => manager.CheckOfferingCode(OfferingCode));
        }

        [Fact]
        public void ActivationRequestIsNotSignedAndTheGatewayAnswerDoesNotVerify()
        {
            using (GatewayServer gateway = new GatewayServer())
            {
                IGatewayManager gatewayManager = NewManager().GetGatewayManager();
                string request = "<GatewayRequest xmlns=\"" + GatewayStringConstants.GatewayNamespace +
                                 "\"><EnablementRequest Id=\"EnablementRequestContents\"/></GatewayRequest>";

                Assert.Throws<UnauthorizedAccessException>(() =>
                {
                    bool userCancelled;
                    // The call throws before anything is sent, as the null LastRequest below
                    // shows.
                    gatewayManager.SendGenericGatewayRequestViaInternet(request, "EnablementRequest",
                        "EnablementRequestContents", IntPtr.Zero, gateway.BaseUrl, "EnablementResponse", out userCancelled);
                });
                Assert.Null(gateway.LastRequest);

                // The same request is posted directly with HttpClient, skipping the refused step,
                // to get a real gateway answer for ValidateGenericGatewayResponse to check.
                HttpClient client = new HttpClient(IntPtr.Zero);
                client.Url = gateway.BaseUrl;
                client.ContentType = "text/xml";
                client.UploadContent = Encoding.UTF8.GetBytes(request);
                bool cancelled;
                client.Send(out cancelled);
                // The local gateway's answer does not verify, and the exception message mentions
                // GatewayResponse.
                SignatureCheckFailedException refused = Assert.Throws<SignatureCheckFailedException>(
                    () => gatewayManager.ValidateGenericGatewayResponse(client.ResponseContent, "EnablementResponse"));
                Assert.Contains("GatewayResponse", refused.Message);
            }
        }

        [Fact]
        public void EntitlementsAreNotCopiedFromAFolderTheClientDidNotWrite()
        {
            IEntitlementTransferManager transfer = NewManager().GetEntitlementTransferManager();
            string folder = Path.Combine(Path.GetTempPath(), "licensing-tests", Guid.NewGuid().ToString());

            // No local data store can be made without the keys, so there is nothing to copy.
            Assert.Equal(0, transfer.CopyEntitlements("user1", folder));
            // A path to a file that does not exist retrieves nothing rather than throwing.
            Assert.Equal(0, transfer.RetrieveEntitlements("user1", Path.Combine(folder, "missing.ecml")));

            // A file with the data store's name but arbitrary content is refused with
            // UnauthorizedAccessException rather than read.
            Directory.CreateDirectory(folder);
            string copied = Path.Combine(folder, "EntitlementDataStore.ecml");
            File.WriteAllText(copied, "not written by the entitlement client");
            Assert.Throws<UnauthorizedAccessException>(() => transfer.RetrieveEntitlements("user1", copied));
        }

        [Fact]
        public void LicenseServerOnThisMachineIsFoundAndRefusesKeys()
        {
            EntitlementManager manager = NewManager();
            using (new LicenseServer())
            {
                // Queries is static, so it is read before the enumeration and compared after it;
                // the enumeration makes exactly one query.
                int queries = LicenseServer.Queries;
                IEntitlementServerConnectionEnumerator servers = manager.GetEntitlementServerConnectionHelper()
                    .GetEntitlementServerConnectionEnumerator("CorePropertySet", 10, -1, "localhost");
                // The server answers but holds no licence to share.
                Assert.False(servers.MoveNext());
                Assert.Equal(queries + 1, LicenseServer.Queries);

                // Acquire is called directly on a proxy to localhost; with no licence held, the
                // server answers NotEnoughKeysException.
                EntitlementServerProxy server = new EntitlementServerProxy("localhost");
                Assert.Throws<NotEnoughKeysException>(() => server.Acquire(OfferingCode, LicenseNumber,
                    "DefaultPartitionName", new KeyValueArrayList(), Environment.MachineName, OfferingCode, LicenseNumber));
            }
        }

        [Fact]
        public void AdministrationReadsSessionsAndReportsOfTheServer()
        {
            EntitlementManager manager = NewManager();
            IAdminManager admin = manager.GetAdminManager();
            // Before any connection specifier is set, asking for reports throws
            // NullServerSpecifierException.
            Assert.Throws<NullServerSpecifierException>(() => admin.GetReportEntries(LicenseNumber, null, null));

            using (new LicenseServer())
            {
                IEntitlementServerConnectionSpecifier specifier =
                    manager.GetEntitlementServerConnectionHelper().CreateEntitlementServerConnectionSpecifier();
                // Only ComputerName is set on the new specifier before the admin manager uses it.
                specifier.ComputerName = "localhost";
                admin.EntitlementServerConnectionSpecifier = specifier;
                // No client holds a session, so the session enumeration is empty.
                Assert.False(admin.EntitlementServerSessionEnumerator.MoveNext());

                const string lanLicenseNumber = "999900000000001";
                // The server records this refused request: the next report lookup for
                // lanLicenseNumber returns exactly one entry, a DenyAccess for partition
                // Accounting.
                Assert.Throws<NotEnoughKeysException>(() => new EntitlementServerProxy("localhost").Acquire(
                    OfferingCode, lanLicenseNumber, "Accounting", new KeyValueArrayList(), "pc1", OfferingCode, LicenseNumber));
                IReportEntryEnumerator reports = admin.GetReportEntries(lanLicenseNumber, null, null);
                Assert.True(reports.MoveNext());
                ILanReportEntry entry = (ILanReportEntry)reports.Current;
                Assert.Equal("DenyAccess", entry.Action);
                Assert.Equal("Accounting", entry.Partition);
                Assert.False(reports.MoveNext());
                // A license number with no recorded request yields no report entries.
                Assert.False(admin.GetReportEntries("999999999999999", null, null).MoveNext());
            }
        }

        [Fact]
        public void TheLogHoldsTheApiTrace()
        {
            Assert.Throws<UnauthorizedAccessException>(() => NewManager().GetOfferingProperties(LicenseNumber, OfferingCode));

            // The refusal goes to the error log; the log read here holds the API trace. A background
            // writer writes the log, so it is read again until the trace is there (at most 5 s).
            bool found = false;
            // The first pass skips the sleep, so the polling waits at most 49 × 100 ms in total.
            for (int i = 0; i < 50 && !found; i++)
            {
                System.Threading.Thread.Sleep(i == 0 ? 0 : 100);
                // A new LogManager on each pass re-reads the log; found is OR-ed over every entry,
                // so one matching line is enough.
                IStringEnumerator entries = new LogManager().GetLogEntries();
                while (entries.MoveNext())
                {
                    found |= entries.Current.Contains("ECAPI");
                }
            }
            Assert.True(found);
        }
    }
}
