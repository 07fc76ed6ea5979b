using System;

namespace Intuit.Dalvevik.Wte.Service.TaxPersistence.NativeWindowsDataModel
{
    /// <summary>
    /// Class for the Persistent Object of TaxLink 
    /// </summary>
    public class TaxLinkPersistentObject : IPersistentObject
    {
        /// <summary>
        /// Enum for persistent date key
        /// </summary>
        internal enum DataKey
        {
            /// <summary>
            /// These names must match the dataType strings exactly, because Enum.TryParse is
            /// case-sensitive here. A numeric string such as "2" also parses, to whichever member
            /// has that value.
            /// </summary>
            ModificationTime,
            Name,
            Version,
            Interface,
            BeginDay,
            BeginMonth,
            BeginYear,
            EndDay,
            EndMonth,
            EndYear
        }

        #region Persistent Object Members
        /// <summary>
        /// Taxlink version
        /// </summary>
        internal int version;

        /// <summary>
        /// Taxlink modificationTime
        /// </summary>
        internal int modificationTime;

        /// <summary>
        /// Taxlink name
        /// </summary>
        internal string name;

        /// <summary>
        /// Taxlink BeginDay
        /// </summary>
        internal int beginDay;

        /// <summary>
        /// Taxlink beginMonth
        /// </summary>
        internal int beginMonth;

        /// <summary>
        /// Taxlink beginYear
        /// </summary>
        internal int beginYear;

        /// <summary>
        /// Taxlink endDay
        /// </summary>
        internal int endDay;

        /// <summary>
        /// Taxlink endMonth
        /// </summary>
        internal int endMonth;

        /// <summary>
        /// Taxlinks endYear
        /// </summary>
        internal int endYear;

        /// <summary>
        /// Gets the type of the persistent object.
        /// </summary>
        /// <value>The type of the persistent object.</value>
        public PersistentObjectType PersistentObjectType
        {
            get { return PersistentObjectType.TaxLink; }
        }

        /// <summary>
        /// Stores the data.
        /// </summary>
        /// <param name="dataType">Type of the data.</param>
        /// <param name="value">The value.</param>
        public void StoreData(string dataType, object value)
        {
            // Any string that does not parse throws. A number outside the defined range parses but
            // reaches the default branch and is ignored. The value must be a boxed int, or a
            // string for Name, or the cast throws. A null value for an int key throws too.
            DataKey key;
            if (!Enum.TryParse<DataKey>(dataType, out key))
            {
                throw new InvalidOperationException(string.Format("Incorrect persistent data type for TaxLink", dataType));
            }
            switch (key)
            {
                case DataKey.Version:
                    version = (int)value;
                    break;
                case DataKey.Name:
                    this.name = (string)value;
                    break;
                case DataKey.ModificationTime:
                    modificationTime = (int)value;
                    break;
                case DataKey.BeginDay:
                    beginDay = (int)value;
                    break;
                case DataKey.BeginMonth:
                    beginMonth = (int)value;
                    break;
                case DataKey.BeginYear:
                    beginYear = (int)value;
                    break;
                case DataKey.EndDay:
                    endDay = (int)value;
                    break;
                case DataKey.EndMonth:
                    endMonth = (int)value;
                    break;
                case DataKey.EndYear:
                    endYear = (int)value;
                    break;
                default:
                    break;
            }

        }

        /// <summary>
        /// Retrieves the data.
        /// </summary>
        /// <param name="dataType">Type of the data.</param>
        /// <returns></returns>
        public object RetrieveData(string dataType)
        {
            DataKey key;
            if (!Enum.TryParse<DataKey>(dataType, out key))
            {
                throw new InvalidOperationException(string.Format("Incorrect persistent data type for TaxLink", dataType));
            }

            // Only Version, Name and ModificationTime can be read back. The begin and end date
            // keys can be stored but throw here.
            switch (key)
            {
                case DataKey.Version:
                    return version;
                case DataKey.Name:
                    return name;
                case DataKey.ModificationTime:
                    return modificationTime;
                default:
                    throw new InvalidOperationException(string.Format("Data type not present for TaxLink", dataType));
            }
        }

        /// <summary>
        /// Serializes the specified serializer.
        /// </summary>
        /// <param name="serializer">The serializer.</param>
        public void Serialize(NativeWindowsPersistentObjects serializer)
        {
            // Replaces any TaxLink already on the serializer, and copies only version, name and
            // modification time. The begin and end date fields are not written.
            serializer.QuickenTaxLink = new TaxLink();
            serializer.QuickenTaxLink.modificationTime = modificationTime;
            serializer.QuickenTaxLink.name = name;
            serializer.QuickenTaxLink.version = version;
        }

        /// <summary>
        /// Deserializes the specified deserializer.
        /// </summary>
        /// <param name="deserializer">The deserializer.</param>
        /// <returns></returns>
        public bool Deserialize(NativeWindowsPersistentObjects deserializer)
        {
            // Without a TaxLink in the source, nothing is changed and false tells the caller no
            // data was restored.
            if (deserializer.QuickenTaxLink == null)
                return false;
            modificationTime = deserializer.QuickenTaxLink.modificationTime;
            name = deserializer.QuickenTaxLink.name;
            version = deserializer.QuickenTaxLink.version;

            return true;
        }
        #endregion
    }
}
