/*
 * Writes one entry to a temp file through SpcfZipWriter, then reopens the file with SpcfZipFile
 * and checks the entry count, the compression method and the bytes read back. The entry is closed
 * and the writer is closed before the file is read.
 */
using System;
using System.IO;
using System.Text;
using Intuit.Jalrato.Foundations.Portability;
using Intuit.Jalrato.Foundations.Portability.Io;
using Intuit.Jalrato.Foundations.Portability.Io.Zip;
using Xunit;

namespace Tests.Foundations
{
    public class ZipTests
    {
        [Fact]
        public void AnEntryWrittenByTheZipWriterIsReadBackByTheZipFile()
        {
            string path = Path.Combine(Path.GetTempPath(), "foundations-zip-" + Guid.NewGuid() + ".zip");
            byte[] content = Encoding.UTF8.GetBytes("portable zip content");

            SpcfZipWriter writer = SpcfFactory.Instance.CreateZipWriter(SpcfFile.CreateInstance(path).OpenForBinaryWriting());
            writer.PutNextEntry(SpcfFactory.Instance.CreateZipEntry("dir/a.txt"));
            writer.Write(content, 0, content.Length);
            writer.CloseEntry();
            // Closing the writer completes the archive before SpcfZipFile opens it.
            writer.Close();

            SpcfZipFile zip = SpcfFactory.Instance.CreateZipFile(path);
            Assert.Equal(1, zip.ZipEntriesCount);
            SpcfZipEntry entry = zip.GetEntry("dir/a.txt");
            Assert.Equal(SpcfCompressionMethod.Deflated, entry.CompressionMethod);
            SpcfStream input = zip.GetInputStream(entry);
            byte[] read = input.ReadBytes(content.Length);
            // The bytes are read before Close, because the input stream comes from the open zip
            // file.
            zip.Close();
            Assert.Equal(content, read);
        }
    }
}
