/*
 * Checks small shared helpers from Intuit.LORVIVIO.Common. It covers the Messenger's live
 * subscriptions and its held, one-shot messages, and image-to-base64 conversion. It also covers
 * the XElement readers' defaults for missing values and the dictionary serialize-and-parse round
 * trip.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Xml.Linq;
using Intuit.LORVIVIO.Common;
using Xunit;

namespace Tests.LorvivioCommon
{
    public class CommonHelpersTests
    {
        /// <summary>
        /// A message type private to this class, so no other subscriber of a type matches it.
        /// </summary>
        class Ping { public string Text; }

        [Fact]
        public void MessengerDeliversSentMessagesAndHandsHeldOnesOutOnce()
        {
            var received = new List<string>();
            // Disposing the subscription ends delivery, so the Ping sent after the block never
            // arrives; the string message never matches Ping.
            using (Messenger.WhenMessage<Ping>().Subscribe(p => received.Add(p.Text)))
            {
                Messenger.SendMessage(new Ping { Text = "a" });
                Messenger.SendMessage("not a ping");
            }
            Messenger.SendMessage(new Ping { Text = "after" });
            Assert.Equal(new[] { "a" }, received);

            // Holding a second message of the same type replaces the first; RetrieveMessage hands
            // it out once and then returns null.
            Messenger.HoldMessage(new Ping { Text = "old" });
            Messenger.HoldMessage(new Ping { Text = "new" });
            Assert.Equal("new", Messenger.RetrieveMessage<Ping>().Text);
            Assert.Null(Messenger.RetrieveMessage<Ping>());
        }

        [Fact]
        public void BitmapToMimeGivesBase64Jpeg()
        {
            var file = Path.GetTempFileName();
            try
            {
                using (var bmp = new Bitmap(7, 5))
                    bmp.Save(file, ImageFormat.Png);
                // The PNG comes back re-encoded as JPEG in base64 with its 7x5 size kept; a file
                // that is not an image gives an empty string.
                var mime = MiscUtils.BitmapToMime(file);
                using (var back = Image.FromStream(new MemoryStream(Convert.FromBase64String(mime))))
                {
                    Assert.Equal(ImageFormat.Jpeg.Guid, back.RawFormat.Guid);
                    Assert.Equal(new Size(7, 5), back.Size);
                }
                File.WriteAllText(file, "no image");
                Assert.Equal("", MiscUtils.BitmapToMime(file));
            }
            finally { File.Delete(file); }
        }

        [Fact]
        public void XdomHelperReadsValuesAndDefaultsForMissingOnes()
        {
            var el = XElement.Parse("<Item Id='12' Ok='true'><Name>cup</Name><Qty>3</Qty><Desc/></Item>");
            Assert.Equal("cup", el.ElementString("Name"));
            // A missing element gives "", an empty element read with ElementStringCloud gives one
            // space, and missing attributes default to -1 for int but 0 for long.
            Assert.Equal("", el.ElementString("None"));
            Assert.Equal(" ", el.ElementStringCloud("Desc"));
            Assert.Equal(12, el.AttributeInt("Id"));
            Assert.Equal(-1, el.AttributeInt("None"));
            Assert.Equal(0L, el.AttributeLong("None"));
            Assert.True(el.AttributeBool("Ok"));
            Assert.Equal(3L, el.ElementLong("Qty"));
            // ElementLong parses the element text, so non-numeric content throws FormatException.
            Assert.Throws<FormatException>(() => el.ElementLong("Name"));
        }

        [Fact]
        public void SerializedDictionaryReadsBackWithAmpersandsAndAngles()
        {
            var entries = new Dictionary<string, string> { { "Store", "Smith & Sons" }, { "Rule", "total < 100" } };
            // Values holding & and < survive the round trip unchanged.
            Assert.Equal(entries, XdomHelper.StringToDictionary(entries.Serialize()));
        }
    }
}
