using System.Windows.Documents;
using System.Windows.Media;
using System.Xml;
using System.Xml.Linq;

namespace Intuit.Dalvevik.Wte.Service.EasyStep.DebugViewer
{
    /// <summary>
    /// Shows the XML of a web transaction indented, one element a line, in a debug view's document;
    /// data that is no XML is shown as it came.
    /// </summary>
    public class PrettyXmlConverter
    {
        public void RenderToSection(Section section, string data)
        {
            string text;
            try
            {
                text = XDocument.Parse(data).ToString();
            }
            catch (XmlException)
            {
                text = data;
            }

            Paragraph paragraph = new Paragraph(new Run(text.Replace('\0', ' ')));
            paragraph.FontFamily = new FontFamily("Consolas");
            section.Blocks.Add(paragraph);
        }
    }
}
