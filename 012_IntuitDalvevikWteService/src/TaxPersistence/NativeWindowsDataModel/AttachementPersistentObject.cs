/*
 * Holds the list of attachment info elements and moves it into and out of the PdfAttachments array
 * of the shared NativeWindowsPersistentObjects container. StoreData replaces the whole list, and
 * RetrieveData ignores its dataType argument and returns that same list.
 */
using Intuit.Dalvevik.Wte.Service.Interview;
using System.Collections.Generic;
using System.Linq;

namespace Intuit.Dalvevik.Wte.Service.TaxPersistence.NativeWindowsDataModel
{
    public class AttachementPersistentObject : IPersistentObject
    {
        internal List<AttachmentsInfoElement> _allAttachmentsInfo = new List<AttachmentsInfoElement>();

        public PersistentObjectType PersistentObjectType
        {
            get { return PersistentObjectType.Attachement; }
        }

        public void StoreData(string dataType, object value)
        {
            // The 'as' cast yields null for a null value or for any type other than this list
            // type, so both cases throw below.
            _allAttachmentsInfo = value as List<AttachmentsInfoElement>;

            if (_allAttachmentsInfo == null)
            {
                throw new System.InvalidOperationException(string.Format("Invalid data passed to Attachement Persistent object {0}", value));
            }
        }

        public void Serialize(NativeWindowsPersistentObjects serializer)
        {
            serializer.PdfAttachments = _allAttachmentsInfo.ToArray();
        }

        public bool Deserialize(NativeWindowsPersistentObjects deserializer)
        {
            if (deserializer.PdfAttachments != null)
            {
                // Returning false tells the service that the container held no attachments, so it
                // does not keep this object.
                _allAttachmentsInfo = new List<AttachmentsInfoElement>(deserializer.PdfAttachments);

                return true;
            }

            return false;
        }

        public object RetrieveData(string dataType)
        {
            return _allAttachmentsInfo;
        }
    }
}
