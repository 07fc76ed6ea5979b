using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using GeneratedSoapClient;
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Map.Net;
using Intuit.Dalvevik.Wte.Kernel.Config;
using Intuit.Dalvevik.Wte.Service.BINLookup;
using Intuit.Dalvevik.Wte.Service.TaxDataModel;
using LocalServers;
using Xunit;

namespace Tests.Account
{
    [Collection("ConfigManager")]
    public class BINLookupServiceTests
    {
        // A Visa card is looked up over SOAP for the programs asked and the answer goes into the return; other cards are never sent.
        [Fact]
        public void VisaCardsAreLookedUpAndOthersAreNotSent()
        {
            using (var server = new CardLookupServer())
            {
                var endpoint = new Endpoint { Address = server.BaseUrl + "cardlookup", SoapHttpBinding = new SoapHttpBindingType { SoapClientType = typeof(CardLookupService).AssemblyQualifiedName, Timeout = 10000, TimeoutSpecified = true } };
                var text = new StringWriter();
                using (var writer = XmlWriter.Create(text, new XmlWriterSettings { OmitXmlDeclaration = true }))
                    new XmlSerializer(typeof(Endpoint)).Serialize(writer, endpoint);
                server.AddProgram("411111", "RewardsPlus");

                var engine = new Tests.Returns.EngineDouble();
                ITaxDataModelService previous = Ioc.TryResolve<ITaxDataModelService>();
                Ioc.Register<ITaxDataModelService>(engine);
                using (new TestSettings(ConfigConst.ProductUrlConfiguration, "[Endpoint]\r\nBINLookup=" + text + "\r\n", ConfigConst.WntaConfiguration, "[Intuit]\r\n"))
                try
                {
                    IBINLookupService service = BINLookupService.Instance;
                    Assert.True(service.BinLookup("4111111111111111", new List<string> { "RewardsPlus", "Cashback" }));
                    Assert.Equal(1, server.Requests);
                    // The return records, program by program, whether the card takes part.
                    Assert.Equal(new[] { "BalDueCCProgramYes=X", "BalDueCCProgramYes=" }, engine.NamedAttributeValues);

                    Assert.False(service.BinLookup("5500000000000004", new List<string> { "RewardsPlus" }));
                    Assert.Equal(1, server.Requests);
                }
                finally
                {
                    Ioc.Register<ITaxDataModelService>(previous);
                }
            }
        }
    }
}
