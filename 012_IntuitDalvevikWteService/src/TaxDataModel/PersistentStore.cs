using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.Factory;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace Intuit.Dalvevik.Wte.Service.TaxDataModel
{
    /// <summary>
    /// Implementation of Wte IPersistentStore which gets/sets persistent data from/to WTE settings.
    /// The IPersistentStore is main scope common sharing mechanism used by QT to persist and
    /// retrieve values.
    /// </summary>
    public class PersistentStore : IPersistentStore
    {
        /// <summary>
        /// Persistent data dictionary that holds the values in shared store.
        /// </summary>
        private Dictionary<string, string> myPersistentData = new Dictionary<string, string>();

        /// <summary>
        /// Initializes a new instance of the <see cref="PersistentStore"/> class.
        /// </summary>
        public PersistentStore()
        {
            LoadPersistence();
        }
        /// <summary>
        /// Stores the values in PersistentStore
        /// </summary>
        /// <param name="key">key which uniquely identifies the value</param>
        /// <param name="value">actual value to be stored under the key</param>
        public void StoreValue(string key, string value)
        {
            if (myPersistentData.ContainsKey(key))
            {
                myPersistentData[key] = value;
            }
            else
            {
                myPersistentData.Add(key, value);
            }
            SavePersistence();
        }
        /// <summary>
        /// Gets the value stored in the PersistentStore
        /// </summary>
        /// <param name="key">key which uniquely identifies the value</param>
        /// <returns>value stored under the key</returns>
        public string GetValue(string key)
        {
            if (myPersistentData.ContainsKey(key))
            {
                return myPersistentData[key];
            }
            return null;
        }

        /// <summary>
        /// Loads the persistence from the Settings. Reads the sharedPersistentData setting, which contains
        /// serialized list of string values and deserializes it into local myPersistentData instance.
        /// </summary>
        public void LoadPersistence()
        {
            ITaxDataModelService tdms = Ioc.TryResolve<ITaxDataModelService>();

            if (tdms != null)
            {
                string persistentDataStorage = tdms.PersistentDataStore;

                if (persistentDataStorage != null)
                {
                    StorageData = persistentDataStorage;
                }
                else
                {
                    myPersistentData = new Dictionary<string, string>();
                }
            }

        }

        /// <summary>
        /// Stores Persistent data dictionary into WTE settings.
        /// </summary>
        private void SavePersistence()
        {
            ITaxDataModelService tdms = Ioc.TryResolve<ITaxDataModelService>();

            if (tdms != null)
            {
                tdms.PersistentDataStore = StorageData;
            }
        }

        /// <summary>
        /// Gets or sets the storage data.
        /// </summary>
        /// <value>The storage data.</value>
        public string StorageData
        {
            get
            {
                return Serialize();
            }

            set
            {
                Deserialize(value);
            }
        }

        /// <summary>
        /// Serializes this instance.
        /// </summary>
        /// <returns></returns>
        internal string Serialize()
        {
            string serializedOutput = null;
            try
            {
                if ((myPersistentData == null) || (myPersistentData.Count == 0))
                {
                    return null;
                }

                PersistentDataList th = new PersistentDataList();
                foreach (KeyValuePair<string, string> pair in myPersistentData)
                {
                    PersistentDataItem item = new PersistentDataItem() { Key = pair.Key, Value = pair.Value };
                    th.ItemList.Add(item);
                }

                XmlSerializer xs = new XmlSerializer(typeof(PersistentDataList));
                StringBuilder stringBuilder = new StringBuilder();
                TextWriter textWriter = new System.IO.StringWriter(stringBuilder);
                xs.Serialize(textWriter, th);
                serializedOutput = stringBuilder.ToString();
            }
            catch (InvalidOperationException invExc)
            {
                Logger.Instance().Error(this, invExc);
            }
            catch (XmlException eXml)
            {
                Logger.Instance().Error(this, eXml);
            }
            return serializedOutput;
        }

        /// <summary>
        /// Deserializes the specified XML string.
        /// </summary>
        /// <param name="xmlString">The XML string.</param>
        internal void Deserialize(string xmlString)
        {
            try
            {
                myPersistentData = new Dictionary<string, string>();
                if (string.IsNullOrEmpty(xmlString))
                {
                    return;
                }

                XmlSerializer xs = new XmlSerializer(typeof(PersistentDataList));
                System.IO.TextReader textReader = new System.IO.StringReader(xmlString);
                PersistentDataList th = (PersistentDataList)xs.Deserialize(textReader);

                foreach (PersistentDataItem item in th.ItemList)
                {
                    myPersistentData.Add(item.Key, item.Value);
                }
            }
            catch (InvalidOperationException invExc)
            {
                Logger.Instance().Error(this, invExc);
            }
            catch (XmlException eXml)
            {
                Logger.Instance().Error(this, eXml);
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/PersistentStoreData.xsd")]
    [System.Xml.Serialization.XmlRootAttribute("PersistentData", Namespace="http://tempuri.org/PersistentStoreData.xsd", IsNullable=false)]
    public class PersistentDataList {
        
        private System.Collections.Generic.List<PersistentDataItem> itemField = new System.Collections.Generic.List<PersistentDataItem>();
        
        [System.Xml.Serialization.XmlElementAttribute("Item")]
        public PersistentDataItem[] Item {
            get {
                if ((this.itemField != null)) {
                    return (PersistentDataItem[])this.itemField.ToArray();
                }
                else {
                    return null;
                }
            }
            set {
                if ((value == null)) {
                    this.itemField = null;
                }
                else {
                    this.itemField = new System.Collections.Generic.List<PersistentDataItem>(value);
                }
            }
        }

        [System.Xml.Serialization.XmlIgnore()]
        public System.Collections.Generic.List<PersistentDataItem> ItemList
        {
            get
            {
                return this.itemField;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/PersistentStoreData.xsd")]
    public class PersistentDataItem {
        
        private string keyField;
        
        private string valueField;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Key {
            get {
                return this.keyField;
            }
            set {
                this.keyField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Value {
            get {
                return this.valueField;
            }
            set {
                this.valueField = value;
            }
        }
    }
}
