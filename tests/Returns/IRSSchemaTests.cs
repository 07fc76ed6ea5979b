/*
 * Checks that the handler filling a return's security fields stamps them on its first call only,
 * using an encrypted token from a local HTTP server. The test swaps an engine double and a
 * web-response object into the container and points the IP endpoint at the local server through a
 * temporary configuration. It then updates, changes the active return, updates again and runs the
 * submission update. The earlier container registrations are put back in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Net;
using Intuit.Dalvevik.Map.Net;
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Wte.Service.IRSSchema;
using Intuit.Dalvevik.Wte.Service.TaxDataModel;
using LocalServers;
using Xunit;

namespace Tests.Returns
{
    /// <summary>
    /// Shares the ConfigManager collection with the other test classes, so xUnit runs them one
    /// after another while each swaps process-wide configuration and container registrations.
    /// </summary>
    [Collection("ConfigManager")]
    public class IRSSchemaTests
    {
        // Stands in for the IP security service: answers each request with an encrypted token
        // that names the request type (rt) it was asked for.
        private class IPSecurityServer : LocalHttpServer
        {
            /// <summary>
            /// Holds every request body in arrival order, so a test can read the first one posted.
            /// </summary>
            public readonly List<string> Bodies = new List<string>();

            protected override string Handle(HttpListenerRequest request, string body, out int status, out string contentType)
            {
                Bodies.Add(body);
                status = 200;
                contentType = "text/plain";
                // Echoes whatever follows the first "rt=" in the body, so a body ending in "rt=c"
                // yields "ENC-c".
                return "ENC-" + body.Substring(body.IndexOf("rt=", StringComparison.Ordinal) + 3);
            }
        }

        // Opening a new return stamps the return id, the creator's IP and time and the encrypted
        // IP from the security service; reopening keeps what was stamped first.
        [Fact]
        public void SecurityFieldsAreStampedOnceWhenTheReturnIsCreated()
        {
            var engine = new EngineDouble { ActiveTaxReturnProject = new TaxReturnProject { Id = "{RETURN-1}" } };
            // These registrations are read before anything is replaced, so the finally block can
            // restore them for later tests in the collection.
            var previousEngine = Ioc.TryResolve<ITaxDataModelService>();
            var previousWeb = Ioc.TryResolve<IWebResponse>();
            using (var server = new IPSecurityServer())
            using (new WntaConfig(new Dictionary<string, string>(), new Dictionary<string, string>
            {
                { IRSSchemaHandler.endpointIPService, "<Endpoint xmlns=\"http://Intuit.Dalvevik.Map.Net/Endpoint.xsd\"><Address>" + server.BaseUrl + "ip</Address>" +
                                                      "<BasicHttpBinding><Method>POST</Method></BasicHttpBinding></Endpoint>" }
            }))
            {
                Ioc.Register<ITaxDataModelService>(engine);
                Ioc.Register<IWebResponse>(new Intuit.Dalvevik.Map.Net.WebResponse());
                try
                {
                    IRSSchemaHandler.UpdateIRSSchemaInformation();

                    // The first update copies the active return's id into UUID and puts the token
                    // for "rt=c" into IPSUMCRE.
                    Assert.Equal("{RETURN-1}", engine.GetFormFieldValue("FEFHDSUM", "UUID", 0));
                    Assert.Equal("ENC-c", engine.GetFormFieldValue("FEFHDSUM", "IPSUMCRE", 0));
                    // The first body posted to the server starts with the return id, followed by a
                    // did parameter.
                    Assert.StartsWith("rid={RETURN-1}&did=", server.Bodies[0]);
                    Assert.False(string.IsNullOrEmpty(engine.GetFormFieldValue("FEFHDSUM", "IPCREATE", 0)));
                    string created = engine.GetFormFieldValue("FEFHDSUM", "IPTIME", 0);
                    // IPTIME must be a UTC timestamp in whole seconds ending in Z.
                    Assert.Matches(@"^\d{4}-\d\d-\d\dT\d\d:\d\d:\d\dZ$", created);

                    // After switching to a second return and updating again, the first return's
                    // stamps must stay as they were.
                    engine.ActiveTaxReturnProject = new TaxReturnProject { Id = "{RETURN-2}" };
                    IRSSchemaHandler.UpdateIRSSchemaInformation();
                    // Only the submission update fills IPSUMSUB, here with the token for "rt=s".
                    IRSSchemaHandler.IPAddressUpdateSubmission();

                    Assert.Equal("{RETURN-1}", engine.GetFormFieldValue("FEFHDSUM", "UUID", 0));
                    Assert.Equal("ENC-c", engine.GetFormFieldValue("FEFHDSUM", "IPSUMCRE", 0));
                    Assert.Equal(created, engine.GetFormFieldValue("FEFHDSUM", "IPTIME", 0));
                    Assert.Equal("ENC-s", engine.GetFormFieldValue("FEFHDSUM", "IPSUMSUB", 0));
                }
                finally
                {
                    // Restores the engine and web response that other tests registered.
                    Ioc.Register(previousEngine);
                    Ioc.Register(previousWeb);
                }
            }
        }
    }
}
