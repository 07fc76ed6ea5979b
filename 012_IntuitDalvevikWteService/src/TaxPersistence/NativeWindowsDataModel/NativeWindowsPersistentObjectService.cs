/*
 * Keeps one persistent object per PersistentObjectType in a process-wide instance and converts
 * them to and from XML bytes of a NativeWindowsPersistentObjects container. StoreData and
 * RetrieveData find the object by parsing the type name against the enum, and StoreData creates
 * the object the first time its type is used. Serialize has each object fill its own part of one
 * container before XmlSerializer writes it. Deserialize first drops every current object, then has
 * each known type try to read its part, and keeps only the objects that found data.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;

namespace Intuit.Dalvevik.Wte.Service.TaxPersistence.NativeWindowsDataModel
{
    public class NativeWindowsPersistentObjectService : INativeWindowsPersistentObjectService
    {
        /// <summary>
        /// Holds at most one entry per type, because StoreData first looks up an existing entry and
        /// adds a new one only when none is found.
        /// </summary>
        internal List<IPersistentObject> _persistentObjectList;

        private static INativeWindowsPersistentObjectService _myInstance;

        internal NativeWindowsPersistentObjectService()
        {
            _persistentObjectList = new List<IPersistentObject>();
        }

        public static INativeWindowsPersistentObjectService Instance
        {
            get
            {
                // The instance is created on first access, and the internal setter lets another
                // implementation replace it.
                _myInstance = _myInstance ?? new NativeWindowsPersistentObjectService();

                return _myInstance;
            }
            internal set { _myInstance = value; }
        }

        public void StoreData(string objectType, string dataType, Object value)
        {
            PersistentObjectType parsedPersistentObjectType;

            // The name is parsed with the default case-sensitive matching, so "TaxLink" parses but
            // "taxlink" throws.
            if (!Enum.TryParse(objectType, out parsedPersistentObjectType))
            {
                throw new InvalidOperationException(string.Format("Incorrect persistent object type {0}", objectType));
            }

            var po = _persistentObjectList.FirstOrDefault(p => p.PersistentObjectType == parsedPersistentObjectType);

            if (po == null)
            {
                switch (parsedPersistentObjectType)
                {
                    case PersistentObjectType.Attachement:
                        po = new AttachementPersistentObject();
                        break;
                    case PersistentObjectType.TaxLink:
                        po = new TaxLinkPersistentObject();
                        break;
                }

                _persistentObjectList.Add(po);
            }

            // This is reached when the name parses to an enum value that has no case in the switch
            // above.
            if (po == null)
            {
                throw new InvalidOperationException(string.Format("Unable to get persistent object of {0}", objectType));
            }

            po.StoreData(dataType, value);
        }

        public byte[] Serialize()
        {
            // Returns null when nothing has been stored, and Deserialize treats null input as
            // empty data.
            if (!_persistentObjectList.Any()) return null;

            var npo = new NativeWindowsPersistentObjects();

            foreach (var ipo in _persistentObjectList)
            {
                ipo.Serialize(npo);
            }

            var serializer = new XmlSerializer(typeof(NativeWindowsPersistentObjects));
            var bytesToSerialize = new MemoryStream();

            serializer.Serialize(bytesToSerialize, npo);

            // ToArray copies the whole stream content, whatever the stream's current position is.
            return bytesToSerialize.ToArray();
        }

        public void Deserialize(byte[] nativeData)
        {
            // The list is reset before the null check, so passing null clears all stored data.
            _persistentObjectList = new List<IPersistentObject>();

            if (nativeData == null) return;

            var deserializer = new XmlSerializer(typeof(NativeWindowsPersistentObjects));
            var bytesToDeserialize = new MemoryStream(nativeData);
            var npo = deserializer.Deserialize(bytesToDeserialize) as NativeWindowsPersistentObjects;

            if (npo == null) return;

            // Each enum value is tried once, and values without a case are skipped.
            foreach (PersistentObjectType pot in Enum.GetValues(typeof(PersistentObjectType)))
            {
                switch (pot)
                {
                    case PersistentObjectType.Attachement:
                        var ao = new AttachementPersistentObject();
                        if (ao.Deserialize(npo))
                        {
                            _persistentObjectList.Add(ao);
                        }
                        break;
                    case PersistentObjectType.TaxLink:
                        var to = new TaxLinkPersistentObject();
                        if (to.Deserialize(npo))
                        {
                            _persistentObjectList.Add(to);
                        }
                        break;
                }
            }
        }

        public object RetrieveData(string objectType, string dataType)
        {
            PersistentObjectType parsedPersistentObjectType;

            if (!Enum.TryParse(objectType, out parsedPersistentObjectType))
            {
                throw new InvalidOperationException(string.Format("Incorrect persistent object type {0}", objectType));
            }

            var po = _persistentObjectList.FirstOrDefault(p => p.PersistentObjectType == parsedPersistentObjectType);

            // Gives null when no object of that type has been stored or deserialized.
            return po == null ? null : po.RetrieveData(dataType);
        }
    }
}
