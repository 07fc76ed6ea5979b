/*
 * Tests EMVParameterParser.Generate. It reads a file of fixed-width records tagged HDR, BIN, LMT,
 * KEY or TLR, and writes device parameters for either the contact or the contactless interface.
 * Run writes the lines to a temp file, runs Generate with a set device name and returns the output
 * text. Run returns null when Generate reports failure. On success, Run also checks the creation
 * date from the header and the BIN's fallback indicator.
 */
using System;
using System.IO;
using Intuit.LORVIVIO.Common;
using Xunit;

namespace Tests.LorvivioCommon
{
    public class EmvParameterParserTests
    {
        const string Hdr = "HDR202401150003";
        /// <summary>
        /// An RID, then the AID padded to 32 columns, then the fallback indicator Y that Run reads
        /// back by RID, then four more digits.
        /// </summary>
        static readonly string Bin = "BIN" + "A000000003" + "A0000000031010".PadRight(32) + "Y" + "0096";
        /// <summary>
        /// A limit line is LMT, a letter, and three 12-digit amounts. The second amount is the one
        /// reported as TransactionLimit: 5000 from LMTC in the contact run, and 2000 from LMTL in
        /// the contactless run.
        /// </summary>
        const string LmtContact = "LMTC" + "000000001000" + "000000005000" + "000000000300";
        const string LmtContactless = "LMTL" + "000000000000" + "000000002000" + "000000000100";
        const string Key00 = "KEY00A0000000039203    20301231";
        /// <summary>
        /// The key's modulus runs across the KEY01 and KEY02 lines, and the output joins the 200
        /// A's and BBBB into one Modulus value.
        /// </summary>
        static readonly string Key01 = "KEY0120240101202401020EA00000000392" + new string('A', 200);
        static readonly string Key02 = "KEY0220240101202401020EA00000000392" + "BBBB";
        const string Tlr = "TLR000007";

        static string Run(bool contactless, params string[] lines)
        {
            var input = Path.GetTempFileName();
            var output = Path.GetTempFileName();
            try
            {
                File.WriteAllLines(input, lines);
                File.WriteAllText(output, "");
                var parser = new EMVParameterParser { DeviceName = "iPP320" };
                if (!parser.Generate(input, output, contactless))
                    return null;
                Assert.Equal(new DateTime(2024, 1, 15), parser.FileCreationDate);
                Assert.Equal("Y", parser.RIDFallBackIndicatorCollection["A000000003"]);
                return File.ReadAllText(output);
            }
            finally { File.Delete(input); File.Delete(output); }
        }

        [Fact]
        public void GenerateWritesTheDeviceParametersOfItsInterface()
        {
            // KEY02 is padded to 235 characters, yet Modulus ends right after BBBB, so trailing
            // spaces are trimmed.
            var text = Run(true, Hdr, Bin, LmtContact, LmtContactless, Key00, Key01, Key02.PadRight(235), Tlr);
            Assert.Contains("DeviceName=iPP320", text);
            Assert.Contains("Interface=Contactless", text);
            Assert.Contains("[AID A0000000031010]", text);
            Assert.Contains("TransactionLimit=2000", text);
            Assert.DoesNotContain("TransactionLimit=5000", text);
            Assert.Contains("[CAPK A000000003 92]", text);
            Assert.Contains("Modulus=" + new string('A', 200) + "BBBB" + Environment.NewLine, text);

            Assert.Contains("TransactionLimit=5000", Run(false, Hdr, Bin, LmtContact, LmtContactless, Tlr));
        }

        [Fact]
        public void GenerateFailsOnAMalformedLine()
        {
            // A short limit line, a non-digit in an amount, an empty line and a non-numeric
            // trailer each make Generate return false.
            Assert.Null(Run(false, Hdr, Bin, "LMTCabc"));
            Assert.Null(Run(false, Hdr, Bin, "LMTC" + "00000000100x" + "000000005000" + "000000000300"));
            Assert.Null(Run(false, Hdr, Bin, ""));
            Assert.Null(Run(false, Hdr, Bin, "TLR00000x"));
        }
    }
}
