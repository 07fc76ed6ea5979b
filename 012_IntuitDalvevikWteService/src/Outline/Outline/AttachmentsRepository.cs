/*
 * Keeps one shared, in-memory list of attachment records and writes the whole list back to a
 * backing store each time a record is added or re-attached. The list is loaded once, when the
 * lazily created singleton is first built. IsSaveAsTaxContainerEnabled chooses the store: either
 * the native persistent-object service, which holds the list object itself, or the IOutline
 * service, which takes the list as an XML string made by ToXML and read back by FromXML.
 * UnloadAttachmentsInfo drops the singleton, so the next Instance access builds a new one and
 * reloads the list from the store.
 */
using System.Collections.Generic;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Map.Logging;
using Intuit.Dalvevik.Wte.Service.Interview;
using Intuit.Dalvevik.Wte.Service.TaxPersistence.NativeWindowsDataModel;

namespace Intuit.Dalvevik.Wte.Service.Outline.Outline
{
    public class AttachmentsRepository
    {
        #region Attribute

        /// <summary>
        /// Never null once the constructor has run, because LoadAttachmentsInfo always returns a
        /// list, even an empty one.
        /// </summary>
        List<AttachmentsInfoElement> allAttachmentsInfo;

        /// <summary>
        /// Shared by every Instance access until UnloadAttachmentsInfo or the internal setter
        /// replaces it.
        /// </summary>
        static AttachmentsRepository myInstance;

        #endregion Attribute

        #region Constructors

        private AttachmentsRepository()
        {
            // The field is still null at this point, so LoadAttachmentsInfo takes its load branch
            // and does not return an existing list.
            allAttachmentsInfo = LoadAttachmentsInfo();
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Built on first read, which reads the store once; later reads return the same object.
        /// </summary>
        public static AttachmentsRepository Instance
        {
            get
            {
                if (myInstance == null)
                {
                    myInstance = new AttachmentsRepository();
                }
                return myInstance;
            }
            internal set //for unit testing
            {
                myInstance = value;
            }
        }

        /// <summary>
        /// Returns the live list and not a copy, so callers' changes go straight into what the next
        /// StoreAttachmentsInfo persists.
        /// </summary>
        public List<AttachmentsInfoElement> AllAttachmentsInfo
        {
            get
            {
                return allAttachmentsInfo;
            }
        }
          #endregion Properties

        #region Methods
        public static void UnloadAttachmentsInfo()
        {
            myInstance = null;
        }

        /// <summary>
        /// A record is appended only when it is new; a re-attached record only updates the path of
        /// its existing entry. After that the full list, not just the changed record, is written to
        /// the store that is in use.
        /// </summary>
        public void StoreAttachmentsInfo(AttachmentsInfoElement attachmentsInfo)
        {
            // When it's reattah case, just store the new path.
            if (!IsItReattach(attachmentsInfo))
            {
                allAttachmentsInfo.Add(attachmentsInfo);
            }

            if (IsSaveAsTaxContainerEnabled())
            {
               NativeWindowsPersistentObjectService.Instance.StoreData(PersistentObjectType.Attachement.ToString(), "PdfAttachements", allAttachmentsInfo);
            }
            else
            {
            // TryResolve may give null, and then nothing is persisted, but the in-memory list
            // keeps the change.
            IOutline iOutline = Ioc.TryResolve<IOutline>();
            if ( iOutline != null)
            {
                if (allAttachmentsInfo.Count == 0)
                {
                    iOutline.StoreAttachmentsInfo(string.Empty); //uncheck attachment node if deleted all attachments.
                    return;
                }
              
                    if (allAttachmentsInfo.Count > 0)
                    {
                       iOutline.StoreAttachmentsInfo(ToXML(allAttachmentsInfo));
                    }
                }
            }
        }

        /// <summary>
        /// Starts from an empty list and replaces it only when the store yields something usable.
        /// If IOutline cannot be resolved, returns an empty XML string, or the native store gives
        /// back another type, the result is an empty list. Malformed XML makes Deserialize throw,
        /// and that exception leaves the constructor.
        /// </summary>
        List<AttachmentsInfoElement> LoadAttachmentsInfo()
        {
            if (allAttachmentsInfo == null)
            {
                allAttachmentsInfo = new List<AttachmentsInfoElement>();
                if (IsSaveAsTaxContainerEnabled())
                {
                  
                    var attachementList = NativeWindowsPersistentObjectService.Instance.RetrieveData(PersistentObjectType.Attachement.ToString(), "PdfAttachements");

                    if (attachementList != null && attachementList is List<AttachmentsInfoElement>)
                    {
                        allAttachmentsInfo = attachementList as List<AttachmentsInfoElement>;
                    }                    
                }
                else
                {
                    IOutline iOutline = Ioc.TryResolve<IOutline>();
                    if (iOutline != null)
                    {
                        string xmlString = iOutline.LoadAttachmentsInfo();
                        if (!string.IsNullOrEmpty(xmlString))
                        {
                            allAttachmentsInfo = FromXML(xmlString);
                        }
                    }
                }
            }
            return allAttachmentsInfo;
        }

        // Check if it's reattach case: 1) same object 2) same dialogKey but different file path
        private bool IsItReattach(AttachmentsInfoElement attachmentsInfo)
        {
            // Contains relies on AttachmentsInfoElement's own equality.
            if (allAttachmentsInfo.Contains(attachmentsInfo))
            {
                return true;
            }
            // Only the first entry with equal AttachmentScreenDetails gets the new path. The
            // caller's object is then not added, so the stored instance stays the one in the list.
            foreach (AttachmentsInfoElement attachElement in allAttachmentsInfo)
            {
                if (attachElement.AttachmentScreenDetails.Equals(attachmentsInfo.AttachmentScreenDetails))
                {
                    attachElement.AttachmentPath = attachmentsInfo.AttachmentPath;
                    return true;
                }
            }
            return false;
        }

        // Load list of attachment from Xml string.
        private static List<AttachmentsInfoElement> FromXML(string xmlString)
        {
            using (var sr = new System.IO.StringReader(xmlString))
            {
                var serializer = new System.Xml.Serialization.XmlSerializer(typeof(List<AttachmentsInfoElement>));

                return (List<AttachmentsInfoElement>)serializer.Deserialize(sr);
            }
        }
       
        private static bool IsSaveAsTaxContainerEnabled()
        { // Furture Implementation.
          return false;
        }

        /// <summary>
        /// Produces the XML that FromXML reads back, since both use an XmlSerializer for
        /// List&lt;AttachmentsInfoElement&gt;.
        /// </summary>
        private  string ToXML(List<AttachmentsInfoElement> obj)
        {
            using (var sw = new System.IO.StringWriter(new System.Text.StringBuilder()))
            {
               var serializer = new System.Xml.Serialization.XmlSerializer(typeof(List<AttachmentsInfoElement>));

                serializer.Serialize(sw, obj);

                return sw.ToString();
            }
        }
         #endregion
    }
}
