/*
 * Checks the card BIN lookup service against a local SOAP server in two ways: one test calls the
 * lookup directly, and the other runs the interview step, which reads the balance-due card from
 * the filing service and tokenizes it first. Each test points the BINLookup setting at the server
 * by serializing an Endpoint to XML and writing it into a product URL INI module through
 * TestSettings. Each test swaps in doubles through Ioc and puts the earlier registrations back in
 * a finally block. The server's request count shows whether a call reached it.
 */
using System.Collections.Generic;
using System.IO;
using System.Security;
using System.Xml;
using System.Xml.Serialization;
using GeneratedSoapClient;
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Map.Net;
using Intuit.Dalvevik.Wte.Kernel.Config;
using Intuit.Dalvevik.Wte.Service.BINLookup;
using Intuit.Dalvevik.Wte.Service.Filing;
using Intuit.Dalvevik.Wte.Service.TaxDataModel;
using LocalServers;
using Xunit;

namespace Tests.Account
{
    /// <summary>
    /// xUnit doesn't run tests of one collection in parallel. These tests reset the shared
    /// configuration manager and Ioc registrations, so running them side by side would let one test
    /// read another's settings.
    /// </summary>
    [Collection("ConfigManager")]
    public class BINLookupServiceTests
    {
        // A Visa card is looked up over SOAP for the programs asked and the answer goes into the return; other cards are never sent.
        [Fact]
        public void VisaCardsAreLookedUpAndOthersAreNotSent()
        {
            using (var server = new CardLookupServer())
            {
                // The SOAP binding names the client type by its assembly-qualified name.
                // TimeoutSpecified is set because XmlSerializer writes Timeout only when its
                // matching Specified flag is true.
                var endpoint = new Endpoint { Address = server.BaseUrl + "cardlookup", SoapHttpBinding = new SoapHttpBindingType { SoapClientType = typeof(CardLookupService).AssemblyQualifiedName, Timeout = 10000, TimeoutSpecified = true } };
                var text = new StringWriter();
                // Leaving out the XML declaration makes the text after "BINLookup=" the Endpoint
                // element alone.
                using (var writer = XmlWriter.Create(text, new XmlWriterSettings { OmitXmlDeclaration = true }))
                    new XmlSerializer(typeof(Endpoint)).Serialize(writer, endpoint);
                // The server knows BIN 411111 only for RewardsPlus. The first six digits of
                // 4111111111111111 are that BIN.
                server.AddProgram("411111", "RewardsPlus");

                var engine = new Tests.Returns.EngineDouble();
                // The earlier engine registration is kept so the finally block can restore it.
                ITaxDataModelService previous = Ioc.TryResolve<ITaxDataModelService>();
                Ioc.Register<ITaxDataModelService>(engine);
                using (new TestSettings(ConfigConst.ProductUrlConfiguration, "[Endpoint]\r\nBINLookup=" + text + "\r\n", ConfigConst.WntaConfiguration, "[Intuit]\r\n"))
                try
                {
                    IBINLookupService service = BINLookupService.Instance;
                    // Both programs go in one call. RewardsPlus is known for this BIN and Cashback
                    // is not, so the values below are X and then empty, in the order the programs
                    // were asked.
                    Assert.True(service.BinLookup("4111111111111111", new List<string> { "RewardsPlus", "Cashback" }));
                    Assert.Equal(1, server.Requests);
                    // The return records, program by program, whether the card takes part.
                    Assert.Equal(new[] { "BalDueCCProgramYes=X", "BalDueCCProgramYes=" }, engine.NamedAttributeValues);

                    // A card starting with 5 is not sent at all: the lookup is expected to return
                    // false, and the request count stays at 1.
                    Assert.False(service.BinLookup("5500000000000004", new List<string> { "RewardsPlus" }));
                    Assert.Equal(1, server.Requests);
                }
                finally
                {
                    // This runs even when an assertion fails, so tests that run later resolve the
                    // service they found.
                    Ioc.Register<ITaxDataModelService>(previous);
                }
            }
        }

        /// <summary>
        /// Listing IElectronicFilingInterop again re-implements the interface. Calls through that
        /// interface therefore reach this hiding property, not the base class's, and get the fixed
        /// card number.
        /// </summary>
        private class CardFiling : IntuitTaxInterop.Filing, IElectronicFilingInterop
        {
            public new string BalanceDueCreditCardNumber { get { return "4111111111111111"; } }
        }

        /// <summary>
        /// IsToken is false for every input, so nothing counts as already tokenized. The token
        /// keeps the 411111 prefix, so its BIN matches the card's.
        /// </summary>
        private class Vault : ITokenizeCreditCard
        {
            public bool IsToken(SecureString data) { return false; }
            public TokenResult TokenizeCard(SecureString data) { return new TokenResult { Token = "4111110000001111" }; }
        }

        // The interview's BIN lookup step tokenizes the balance-due card and looks the token up.
        [Fact]
        public void LookupStepLooksTheTokenizedCardUp()
        {
            using (var server = new CardLookupServer())
            {
                var endpoint = new Endpoint { Address = server.BaseUrl + "cardlookup", SoapHttpBinding = new SoapHttpBindingType { SoapClientType = typeof(CardLookupService).AssemblyQualifiedName, Timeout = 10000, TimeoutSpecified = true } };
                var text = new StringWriter();
                using (var writer = XmlWriter.Create(text, new XmlWriterSettings { OmitXmlDeclaration = true }))
                    new XmlSerializer(typeof(Endpoint)).Serialize(writer, endpoint);

                ITaxDataModelService previous = Ioc.TryResolve<ITaxDataModelService>();
                IElectronicFilingInterop previousFiling = Ioc.TryResolve<IElectronicFilingInterop>();
                ITokenizeCreditCard previousVault = Ioc.TryResolve<ITokenizeCreditCard>();
                // The filing and vault doubles supply the card and its token. No program is added
                // to the server, so the test checks only that one request is made, not what it
                // returns.
                Ioc.Register<ITaxDataModelService>(new Tests.Returns.EngineDouble());
                Ioc.Register<IElectronicFilingInterop>(new CardFiling());
                Ioc.Register<ITokenizeCreditCard>(new Vault());
                using (new TestSettings(ConfigConst.ProductUrlConfiguration, "[Endpoint]\r\nBINLookup=" + text + "\r\n", ConfigConst.WntaConfiguration, "[Intuit]\r\n"))
                try
                {
                    // The step runs with an empty argument dictionary.
                    new BINLookupService().BinLookupStep(new Dictionary<string, string>());
                    Assert.Equal(1, server.Requests);
                }
                finally
                {
                    // All three registrations are restored, even after a failed assertion.
                    Ioc.Register<ITaxDataModelService>(previous);
                    Ioc.Register<IElectronicFilingInterop>(previousFiling);
                    Ioc.Register<ITokenizeCreditCard>(previousVault);
                }
            }
        }
    }
}
