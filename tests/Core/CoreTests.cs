/*
 * Checks parts of the core library: the rolling trace listener's rollover and tab-separated
 * columns, ComputerInfo's fallbacks without WMI, schema validation, and XmlFormatter's escaping.
 * The listener is added to the shared CoreTraceSource only for the duration of the try block and
 * removed in finally, so later traces elsewhere do not reach it.
 */
using System;
using System.IO;
using System.Linq;
using Intuit.Jalrato.Map.Core.Tracing;
using Intuit.Jalrato.Map.Core.Utility;
using Intuit.Jalrato.Map.Core.Xml;
using Xunit;

namespace Tests.Core
{
    public class CoreTests
    {
        [Fact]
        public void CoreTracesRollOverToNumberedFilesWithCallerColumns()
        {
            string folder = Path.Combine(Path.GetTempPath(), "core-trace-" + Guid.NewGuid().ToString("N"));
            RollingLogTraceListener listener = new RollingLogTraceListener(Path.Combine(folder, "Core.log"));
            // At most 4000 bytes in all over at most 2 files, or 2000 bytes a file. Forty entries
            // of about 110 characters overflow that, leaving exactly Core.1.log and Core.log.
            listener.Attributes.Add("maxTotalSizeInBytes", "4000");
            listener.Attributes.Add("maxFileCount", "2");
            CoreTraceSource.Instance.Listeners.Add(listener);
            try
            {
                for (int i = 0; i < 40; i++)
                    CoreTraceSource.Instance.Error("entry " + i + new string('x', 100));
                // Shutdown runs before the folder is listed and the files are read.
                listener.Shutdown();
            }
            finally
            {
                CoreTraceSource.Instance.Listeners.Remove(listener);
            }

            string[] files = Directory.GetFiles(folder).Select(Path.GetFileName).OrderBy(f => f).ToArray();
            Assert.Equal(new[] { "Core.1.log", "Core.log" }, files);
            string last = File.ReadAllLines(Path.Combine(folder, "Core.log")).Last();
            // The last line splits on tabs: column 3 is the level, 4 the source name, 6 the
            // calling type, 7 the calling method and 8 the message.
            string[] columns = last.Split('\t');
            Assert.Equal("Error", columns[3]);
            Assert.Equal("MAPCore", columns[4]);
            Assert.Equal(typeof(CoreTests).FullName, columns[6]);
            Assert.Equal(nameof(CoreTracesRollOverToNumberedFilesWithCallerColumns), columns[7]);
            Assert.StartsWith("entry 39", columns[8]);
            // The 2000 is the per-file share of 4000 over two files; the extra 200 allows for the
            // line that crossed the limit.
            Assert.True(new FileInfo(Path.Combine(folder, "Core.1.log")).Length <= 2000 + 200);
        }

        [Fact]
        public void ComputerFactsFallBackWhereWmiIsMissing()
        {
            ComputerInfo info = new ComputerInfo();

            Assert.Equal(Environment.ProcessorCount, info.ProcessorCount);
            // Where WMI is missing, the edition is Unknown and RAM null, while the processor count
            // still comes from Environment.
            Assert.Equal("Unknown", info.OSEdition);
            Assert.Null(info.PhysicalRamInMB);
        }

        [Fact]
        public void SchemaValidationReportsTheFirstViolation()
        {
            string xsd = "<xs:schema xmlns:xs='http://www.w3.org/2001/XMLSchema'><xs:element name='n' type='xs:int'/></xs:schema>";
            XmlSchemaValidator validator = new XmlSchemaValidator();

            Assert.True(validator.ValidateXmlAgainstSchema("<n>5</n>", xsd));
            // Five as text is no xs:int, so validation fails. IsValidXml and ValidationError then
            // describe this last call.
            Assert.False(validator.ValidateXmlAgainstSchema("<n>five</n>", xsd));
            Assert.False(validator.IsValidXml);
            Assert.NotEqual("", validator.ValidationError);
        }

        [Fact]
        public void FormatterEscapesValuesAndMakesTagsLegal()
        {
            // In the tag, the space and the question mark each become an underscore. In the value,
            // <, & and the double quotes become entities.
            Assert.Equal("<my_tag_>a&lt;b &amp; &quot;c&quot;</my_tag_>", XmlFormatter.Create("my tag?", "a<b & \"c\""));
        }
    }
}
