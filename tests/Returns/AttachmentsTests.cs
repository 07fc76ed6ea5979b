/*
 * Round-trips a return's attachment list and tax link through the native data service. One
 * instance stores them and serializes to bytes; a second instance deserializes those bytes and
 * reads the values back under the same section and key strings.
 */
using System.Collections.Generic;
using Intuit.Dalvevik.Wte.Service;
using Intuit.Dalvevik.Wte.Service.TaxPersistence.NativeWindowsDataModel;
using Xunit;

namespace Tests.Returns
{
    [Collection("ConfigManager")]
    public class AttachmentsTests
    {
        // Attachments and the tax link kept with a return are written into the return's native
        // data and read back from it when the return is opened again.
        [Fact]
        public void AttachmentsAreSavedWithTheReturnAndReadBack()
        {
            var attachments = new List<AttachmentsInfoElement>
            {
                new AttachmentsInfoElement { AttachmentPath = "/tmp/w2.pdf", AttachmentScreenDetails = new InterviewBookmarkElement { AbsoluteInterviewTopicUrlEntry = "W2/Upload" } }
            };
            var saving = new NativeWindowsPersistentObjectService();
            // The section and key strings must match exactly on read, spelling included.
            saving.StoreData("Attachement", "PdfAttachements", attachments);
            saving.StoreData("TaxLink", "Name", "household.qdf");
            byte[] nativeData = saving.Serialize();

            var opening = new NativeWindowsPersistentObjectService();
            opening.Deserialize(nativeData);

            var read = (List<AttachmentsInfoElement>)opening.RetrieveData("Attachement", "PdfAttachements");
            Assert.Equal("/tmp/w2.pdf", read[0].AttachmentPath);
            // The bookmark is compared for equality with the original, so it must survive
            // serialization as an equal value.
            Assert.Equal(attachments[0].AttachmentScreenDetails, read[0].AttachmentScreenDetails);
            Assert.Equal("household.qdf", opening.RetrieveData("TaxLink", "Name"));
            // Storing under a section the service does not accept is expected to throw
            // InvalidOperationException.
            Assert.Throws<System.InvalidOperationException>(() => opening.StoreData("Picture", "x", null));
        }
    }
}
