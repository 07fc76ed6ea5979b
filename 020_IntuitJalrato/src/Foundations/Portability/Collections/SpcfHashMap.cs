using System;
using System.Collections.Generic;

using Intuit.Jalrato.Foundations.Portability;
using Intuit.Jalrato.Foundations.Portability.Collections;
using Intuit.Jalrato.Foundations.Portability.Reflect;

namespace Intuit.Jalrato.Foundations.Portability.Collections
{
    /// <summary>
    /// This class defines common behavior for all Hash Map (Dictionary) Collections
    /// It acts as a lightweight version of a Dictionary.
    /// </summary>
    [Serializable()]
    internal abstract class SpcfHashMap<K,V> : SpcfMap<K, V>, ISpcfCloneable<SpcfHashMap<K,V>>
    {
        private const long serialVersionUID = 3058468422619424942L;

        #region ISpcfCloneable<M> members

        /// <summary>
        /// This Method is used to create a clone of the object
        /// </summary>
        /// <returns></returns>
        public abstract SpcfHashMap<K,V> Clone();

        #endregion

        /// <summary>
        /// Default constructor.
        /// </summary>
        public SpcfHashMap()
        {
        }

        /// <summary>
        /// This method creates a new instance of the SpcfHashMap interface.
        /// </summary>
        /// <returns> instance of the SpcfHashMap interface </returns>
        public static SpcfHashMap<L, W> CreateInstance<L, W>()
        {
            // Construction goes through the factory, because this class is abstract.
            return SpcfFactory.Instance.CreateHashMap<L, W>();
        }

        /// <summary>
        /// This method creates a new instance of the SpcfHashMap interface.
        /// </summary>
        /// <returns> instance of the SpcfHashMap interface </returns>
        public static SpcfHashMap<L, W> CreateInstance<L, W>(SpcfClass param1, SpcfClass param2)
        {
            return SpcfFactory.Instance.CreateHashMap<L, W>(param1, param2);
        }

        /// <summary>
        ///  This method creates a new instance of the SpcfHashMap interface.
        /// </summary>
        /// <param name="initialCapacity"> capacity The initial capacity of the map. </param>
        /// <returns> instance of the SpcfHashMap interface </returns>
        public static SpcfHashMap<L, W> CreateInstance<L, W>(Int32 initialCapacity)
        {
            // The capacity is passed to the factory unchanged; this class does no range checking.
            return SpcfFactory.Instance.CreateHashMap<L, W>(initialCapacity);
        }

        /// <summary>
        ///  This method creates a new instance of the SpcfHashMap interface.
        /// </summary>
        /// <param name="initialCapacity"> capacity The initial capacity of the map. </param>
        /// <returns> instance of the SpcfHashMap interface </returns>
        public static SpcfHashMap<L, W> CreateInstance<L, W>(Int32 initialCapacity, SpcfClass param1, SpcfClass param2)
        {
            // Both a capacity and the key and value type parameters are forwarded to the factory.
            return SpcfFactory.Instance.CreateHashMap<L, W>(initialCapacity, param1, param2);
        }
    }
}
