using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Reflection;

using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Logging;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Server;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Remoting;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Utilities;
using System.Xml.Serialization;

namespace Intuit.Jalrato.Map.Features.EntitlementClient.Api.EntitlementServerAdmin
{
    /// <summary>
    /// Represents a key partition used by an Entitlement server.
    /// </summary>
    /// <remarks>
    /// A key partition defines a collection of licenses that clients can check out.  Typically
    /// a key partition has a name and a key count.
    /// </remarks>
    /// <seealso cref="KeyPartitionManager">KeyPartitionManager Class</seealso>
    /// <seealso cref="IKeyPartitionManager">IKeyPartitionManager Interface</seealso>
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(false)]
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public sealed class KeyPartition : IKeyPartition
    {
        /// <summary>
        /// Constructs a KeyPartition instance.  This constructor is kept internal to allow
        /// clients of this assembly to have only interface references to this
        /// object.
        /// </summary>
        /// <seealso cref="IKeyPartition">IKeyPartition Interface</seealso>
        internal KeyPartition()
        {
        }

        /// <summary>
        /// Constructs a KeyPartition instance.  This constructor is kept internal to allow
        /// clients of this assembly to have only interface references to this
        /// object.
        /// </summary>
        /// <param name="name">Name of the key partition</param>
        /// <param name="keyCount">Number of licenses in this key partition</param>
        /// <seealso cref="IKeyPartition">IKeyPartition Interface</seealso>
        internal KeyPartition(string name, int keyCount)
        {
            // The name and count are stored as given, with no check for a null name or a negative
            // count.
            mName = name;
            mKeyCount = keyCount;
        }

        #region Public methods
        /// <summary>
        /// Gets the name of the key partition represented by this instance.
        /// </summary>
        /// <value>
        /// The value of the Name property gives the name of the key partition that
        /// is represented by this instance.
        /// </value>
        /// <remarks>
        /// The value of the Name property gives the name of the key partition that
        /// is represented by this instance.
        /// </remarks>
        public string Name
        {
            get 
            {
                try 
                {
                    mLog.Method("ECAPI", MethodBase.GetCurrentMethod());
                    return mName;
                }
                catch(Exception e) 
                {
                    mLog.Error(e);
                    throw;
                }
            }
        }
        /// <summary>
        /// Gets the number of licenses that are available from the key partition represented by this
        /// instance.
        /// </summary>
        /// <value>
        /// The value of the KeyCount property gives the total number of matching entitlements that can be checked out
        /// from this key partition.
        /// </value>
        /// <remarks>
        /// The value of the KeyCount property gives the number of licenses that are available from
        /// the key partition represented by this instance. 
        /// </remarks>
        public int KeyCount
        {
            get 
            {
                try 
                {
                    mLog.Method("ECAPI", MethodBase.GetCurrentMethod());
                    return mKeyCount;
                }
                catch(Exception e) 
                {
                    mLog.Error(e);
                    throw;
                }
            }
        }
        #endregion Public methods
        #region Private Fields and Methods

        private static readonly ILog mLog = LogManager.GetLogger (MethodBase.GetCurrentMethod().DeclaringType);


        /// <summary>
        /// Name of this key partition.
        /// </summary>
        private string mName;

        /// <summary>
        /// Key count
        /// </summary>
        private int mKeyCount;
        #endregion
    }

    /// <summary>
    /// For XML serialization of key partition information into the
    /// key partition file.
    /// </summary>
    /// <remarks>
    /// For XML serialization of key partition information into the
    /// key partition file.
    /// </remarks>
    [XmlRoot("KeyPartitionData")]
    [ComVisible (false)]
    internal class KeyPartitionData
    {
        /// <summary>
        /// Stores information for each key partition.
        /// </summary>
        [XmlElement("KeyPartition")]
        public SortedList mKeyPartitions;

        /// <summary>
        /// Constructor.
        /// </summary>
        internal KeyPartitionData()
        {
            mKeyPartitions = new SortedList();
        }

        /// <summary>
        /// Adds a keypartition to this collection.
        /// </summary>
        /// <param name="inKeyPartition"></param>
        internal void AddKeyPartition(InternalKeyPartition inKeyPartition)
        {
            KeyPartition keyPartition
                = new KeyPartition(inKeyPartition.Name, inKeyPartition.KeyCount);
            // Keys are lowercased with the invariant culture, so names that differ only in case
            // replace one another. For example, "Sales" followed by "SALES" leaves one entry,
            // holding the later count. A null name throws here.
            mKeyPartitions[keyPartition.Name.ToLower(CultureInfo.InvariantCulture)]
                = keyPartition;
        }
        /// <summary>
        /// Returns an enumerator for this collection.
        /// </summary>
        /// <returns></returns>
        internal IEnumerator GetEnumerator()
        {
            // This yields DictionaryEntry items whose Value is the KeyPartition, not KeyPartition
            // objects directly.
            return mKeyPartitions.GetEnumerator();
        }
        /// <summary>
        /// Returns the key partition of the same name as specified.
        /// </summary>
        /// <param name="name">Name of the key partition to return.</param>
        /// <returns></returns>
        internal KeyPartition GetKeyPartitionByName(string name)
        {
            // The lookup is case-insensitive, to match how keys are stored, and returns null when
            // no partition has that name. A null name throws.
            return (KeyPartition)mKeyPartitions[name.ToLower(CultureInfo.InvariantCulture)];
        }

        /// <summary>
        /// Removes all of the key partition list.
        /// </summary>
        internal void ClearKeyPartitions()
        {
            mKeyPartitions.Clear();
        }
    }
}
