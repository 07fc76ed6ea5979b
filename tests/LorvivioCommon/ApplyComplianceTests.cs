/*
 * Tests MiscUtils.ApplyCompliance. It takes a template name and the template XML, and returns the
 * rewritten template through an out parameter. For the receipt templates here, it inserts a
 * missing required field as the band's first or last child and updates ObjListCount, ObjListNames
 * and ObjListTypes to match. It also enlarges the band and some fields, and sets Mandatory or
 * DesignEditType attributes. Label returns true with an empty result, and XML that does not parse
 * returns false with an empty result.
 */
using System.Xml;
using Intuit.LORVIVIO.Common;
using Xunit;

namespace Tests.LorvivioCommon
{
    public class ApplyComplianceTests
    {
        // A 40-column receipt template: the header lacks the document date; the other card-receipt fields stand.
        const string Template =
            "<Template>" +
            "<TREBand.DocumentHeader Height='300' ObjListCount='1' ObjListNames='TRERTIField.StoreName&#13;&#10;'>" +
            "<TRERTIField.StoreName Height='40' Top='1'><Font FontName='Arial' FontSize='6'/></TRERTIField.StoreName>" +
            "<ObjListTypes item0='3'/></TREBand.DocumentHeader>" +
            "<TREBand.Subtotals40><TRERTIField.ReceiptTotal_GrandTotalLine40 Height='20'/></TREBand.Subtotals40>" +
            "<TREBand.TenderDetail40><TRERTIField.ReceiptTender_TransactionDateTime40/><TRERTIField.ReceiptTender_TipTotalSignatureLine40/>" +
            "<TRERTIField.ReceiptTender_ReferenceLine40/><TRERTIField.ReceiptTender_CardName40/><TRERTIField.ReceiptTender_AmountLine40 Mandatory='0'/></TREBand.TenderDetail40>" +
            "<TREBand.DocumentFooter ObjListNames='TRERTIField.ComplianceDisclosure'><TRERTIField.ComplianceDisclosure/><ObjListTypes item0='10'/></TREBand.DocumentFooter>" +
            "</Template>";

        [Fact]
        public void ComplianceAddsTheMissingFieldAndMarksTheOthersMandatory()
        {
            string updated;
            Assert.True(MiscUtils.ApplyCompliance("Receipt 40 column", Template, out updated));
            var doc = new XmlDocument();
            doc.LoadXml(updated);
            var header = doc.SelectSingleNode("//TREBand.DocumentHeader");
            // ObjListCount goes from 1 to 2, and the new name is prepended to ObjListNames with a
            // CRLF after it, matching its place as the first child.
            Assert.Equal("2", header.Attributes["ObjListCount"].Value);
            Assert.StartsWith("TRERTIField.DocDateAndTime\r\n", header.Attributes["ObjListNames"].Value);
            Assert.Equal("TRERTIField.DocDateAndTime", header.FirstChild.Name);
            // The type list shifts with it: the new field's type 10 takes item0, and the old item0
            // (3) moves to item1.
            Assert.Equal("10", header.SelectSingleNode("ObjListTypes/@item0").Value);
            Assert.Equal("3", header.SelectSingleNode("ObjListTypes/@item1").Value);
            // Sizes grow: the header from 300 to 350, the StoreName font from 6 to 8, and the
            // grand total line from 20 to 35.
            Assert.Equal("350", header.Attributes["Height"].Value);
            Assert.Equal("8", doc.SelectSingleNode("//TRERTIField.StoreName/Font/@FontSize").Value);
            Assert.Equal("35", doc.SelectSingleNode("//TRERTIField.ReceiptTotal_GrandTotalLine40/@Height").Value);
            // CardName40 had no Mandatory attribute and gets 1, while AmountLine40 keeps its
            // explicit Mandatory='0'.
            Assert.Equal("1", doc.SelectSingleNode("//TRERTIField.ReceiptTender_CardName40/@Mandatory").Value);
            // The disclosure already in the footer is not added again; it only gains
            // DesignEditType 2.
            Assert.Equal("2", doc.SelectSingleNode("//TRERTIField.ComplianceDisclosure/@DesignEditType").Value);
            Assert.Equal("0", doc.SelectSingleNode("//TRERTIField.ReceiptTender_AmountLine40/@Mandatory").Value);
        }

        [Fact]
        public void ComplianceLeavesOtherTemplatesAndRejectsBadXml()
        {
            string updated;
            // Label comes back true but with an empty string, so callers tell "nothing to change"
            // apart from a rewritten template by the empty result.
            Assert.True(MiscUtils.ApplyCompliance("Label", Template, out updated));
            Assert.Equal("", updated);
            // An unclosed Template element fails to parse, giving false; updated is still set to
            // empty.
            Assert.False(MiscUtils.ApplyCompliance("Receipt 40 column", "<Template>", out updated));
            Assert.Equal("", updated);
        }

        // A letter template whose footer lacks the disclosure: its type goes last, beside its name.
        [Fact]
        public void LetterDisclosureTypeIsAppendedBesideItsName()
        {
            // Its footer lists one object, Note with type 3, and no disclosure.
            const string letter =
                "<Template><TREBand.PageHeader><TRERTIField.DocDate/></TREBand.PageHeader>" +
                "<TREBand.Subtotals><TRERTIField.ReceiptTotal_GrandTotalLine/></TREBand.Subtotals>" +
                "<TREBand.TenderDetail><TRERTIField.ReceiptTender_TransactionDateTime/><TRERTIField.ReceiptTender_TipTotalSignatureLine/>" +
                "<TRERTIField.ReceiptTender_AmountLine/></TREBand.TenderDetail>" +
                "<TREBand.DocumentFooter ObjListCount='1' ObjListNames='TRERTIField.Note&#13;&#10;'><TRERTIField.Note/>" +
                "<ObjListTypes item0='3'/><FooterListTypes/></TREBand.DocumentFooter></Template>";
            string updated;
            Assert.True(MiscUtils.ApplyCompliance("Receipt Letter", letter, out updated));
            var doc = new XmlDocument();
            doc.LoadXml(updated);
            // The disclosure name is appended after Note, and each name ends with CRLF.
            Assert.Equal("TRERTIField.Note\r\nTRERTIField.ComplianceDisclosure\r\n", doc.SelectSingleNode("//TREBand.DocumentFooter/@ObjListNames").Value);
            Assert.Equal("3", doc.SelectSingleNode("//TREBand.DocumentFooter/ObjListTypes/@item0").Value);
            Assert.Equal("2", doc.SelectSingleNode("//TREBand.DocumentFooter/ObjListTypes/@item1").Value);
        }
    }
}
