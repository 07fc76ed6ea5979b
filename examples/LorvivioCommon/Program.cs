/*
 * Exercises helpers of the common library on inputs it builds itself: the messenger's
 * publish/subscribe, the EMV parameter parser on a small fixed-width file, an INI read, an image
 * converted to base64 text, compliance applied to a receipt template, and the XElement attribute
 * and element readers. Files go into one temp folder. Each result is printed as it comes back.
 */
using System;
using System.Drawing;
using System.IO;
using System.Xml.Linq;
using Intuit.LORVIVIO.Common;

namespace LorvivioCommonExample
{
    // Runs the part's helpers on small inputs it makes and prints what came back.
    static class Program
    {
        static void Main()
        {
            // The subscription is disposed right after the single SendMessage, so the handler sees
            // only that one message.
            using (Messenger.WhenMessage<string>().Subscribe(m => Console.WriteLine("Messenger got: " + m)))
                Messenger.SendMessage("hello");

            var dir = Path.Combine(Path.GetTempPath(), "lorvivio-example");
            Directory.CreateDirectory(dir);
            var parameters = Path.Combine(dir, "chase.txt");
            var emv = Path.Combine(dir, "emv.ini");
            // Each line starts with its record tag, and the fields follow at fixed widths.
            // PadRight(32) pads the second value of the BIN line to 32 characters, so the fields
            // after it start at a fixed column.
            File.WriteAllLines(parameters, new[] {
                "HDR202401150003",
                "BIN" + "A000000003" + "A0000000031010".PadRight(32) + "Y" + "0096",
                "LMTC" + "000000001000" + "000000005000" + "000000000300",
                "KEY00" + "A000000003" + "92" + "03    " + "20301231",
                "KEY01" + "20240101" + "20240102" + "0E" + "A000000003" + "92" + new string('C', 200),
                "TLR000005" });
            var parser = new EMVParameterParser { DeviceName = "iPP320" };
            // Generate writes emv.ini; its return value is printed, then the file it wrote.
            Console.WriteLine("EMV Generate: " + parser.Generate(parameters, emv));
            Console.Write(File.ReadAllText(emv));
            // A line with a four-character tag and no data is appended, and Generate runs again on
            // the same files to show its result for a line it can't parse.
            File.AppendAllText(parameters, "LMTX\n");
            Console.WriteLine("EMV Generate with a malformed line: " + parser.Generate(parameters, emv));

            // The value is printed between quotes, so an empty result still shows.
            Console.WriteLine("INI read: '" + INIHelper.GetInstance().IniReadValue(INIConstants.GeneralAttribute, INIConstants.TimeOutKey, INIConstants.POSShellINIFileName) + "'");

            var image = Path.Combine(dir, "image.png");
            // A blank 4x4 bitmap saved with no format argument is written as PNG.
            using (var bmp = new Bitmap(4, 4))
                bmp.Save(image);
            var mime = MiscUtils.BitmapToMime(image);
            // Only the length of the converted text is printed.
            Console.WriteLine("Image as base64 JPEG: " + mime.Length + " characters");

            string updated;
            // The template has a header band with one listed field, 40-column subtotal and tender
            // bands, and a footer that lists a compliance disclosure; ApplyCompliance returns a
            // result and hands the changed template back through updated.
            var template =
                "<Template>" +
                "<TREBand.DocumentHeader Height='300' ObjListCount='1' ObjListNames='TRERTIField.StoreName&#13;&#10;'>" +
                "<TRERTIField.StoreName Height='40' Top='1'><Font FontName='Arial' FontSize='6'/></TRERTIField.StoreName>" +
                "<ObjListTypes item0='3'/></TREBand.DocumentHeader>" +
                "<TREBand.Subtotals40><TRERTIField.ReceiptTotal_GrandTotalLine40 Height='20'/></TREBand.Subtotals40>" +
                "<TREBand.TenderDetail40><TRERTIField.ReceiptTender_TransactionDateTime40/><TRERTIField.ReceiptTender_TipTotalSignatureLine40/>" +
                "<TRERTIField.ReceiptTender_ReferenceLine40/><TRERTIField.ReceiptTender_CardName40/><TRERTIField.ReceiptTender_AmountLine40 Mandatory='0'/></TREBand.TenderDetail40>" +
                "<TREBand.DocumentFooter ObjListNames='TRERTIField.ComplianceDisclosure'><TRERTIField.ComplianceDisclosure/><ObjListTypes item0='10'/></TREBand.DocumentFooter>" +
                "</Template>";
            Console.WriteLine("ApplyCompliance (40 column): " + MiscUtils.ApplyCompliance("Receipt 40 column", template, out updated) + " " + updated);

            var item = XElement.Parse("<Item Id='7'><Name>cup</Name></Item>");
            // The Missing attribute is absent, which shows what AttributeInt gives in that case.
            Console.WriteLine("XdomHelper: " + item.ElementString("Name") + " " + item.AttributeInt("Id") + " " + item.AttributeInt("Missing"));
        }
    }
}
