using System.IO;
using HTMLConverter;
using Intuit.Dalvevik.Wte.Service.Help.Help.Model;
using Xunit;

namespace Tests.Services
{
    [Collection("ConfigManager")]
    public class HelpTests
    {
        // The help search asks the help-search engine for the pages of the product's help index that hold
        // every word; each result names its topic, the page and the help file it comes from.
        [Fact]
        public void HelpIsSearchedInTheProductsHelpIndex()
        {
            using (var config = new ServicesTestConfig(new string[0], new string[0], null, new[] { "EngineOptions.FormPath1", "{folder}" }))
            {
                string index = Path.Combine(config.Folder, "dhtmlHelp", "s2009us1040per");
                Directory.CreateDirectory(index);
                File.WriteAllText(Path.Combine(index, "prgw2.htm"), "<html><title>Entering your W-2</title><body>Enter the wages from box 1.</body></html>");
                File.WriteAllText(Path.Combine(index, "prgint.htm"), "<html><title>Interest</title><body>Enter the interest from your bank.</body></html>");

                QueryResult result = Assert.Single(new QueryService().Query("enter WAGES"));

                Assert.Equal("Entering your W-2", result.Topic);
                Assert.Equal("prgw2.htm", result.FileName);
                Assert.Equal("s2009us1040per.chm", result.ChmFile);
                Assert.Null(new QueryService().Query("dividends"));
            }
        }

        // A screen's help (HTML in the help file) becomes FlowDocument blocks: text in paragraphs with its
        // formatting, web addresses as links and the product's own links kept in the link's Tag.
        [Fact]
        public void ScreenHelpHtmlBecomesFlowDocumentBlocks()
        {
            string xaml = HtmlToXamlConverter.ConvertHtmlToXaml(
                "<p>Enter your <b>wages</b> &amp; tips<br/>See <a href=\"http://help.example/w2\">W-2</a></p><ul><li>Box 1</li></ul>text <a href=\"HyperToForm^W2_1\">form</a>",
                false, false);

            Assert.Equal(
                "<Paragraph><Run Text=\"Enter your \" /><Bold><Run Text=\"wages\" /></Bold><Run Text=\" &amp; tips\" /><LineBreak /><Run Text=\"See \" />" +
                "<Hyperlink NavigateUri=\"http://help.example/w2\"><Run Text=\"W-2\" /></Hyperlink></Paragraph>" +
                "<List><ListItem><Paragraph><Run Text=\"Box 1\" /></Paragraph></ListItem></List>" +
                "<Paragraph><Run Text=\"text \" /><Hyperlink Tag=\"HyperToForm^W2_1\"><Run Text=\"form\" /></Hyperlink></Paragraph>",
                xaml);
        }
    }
}
