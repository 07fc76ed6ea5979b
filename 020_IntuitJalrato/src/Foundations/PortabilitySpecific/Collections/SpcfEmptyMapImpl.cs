/*
 * Supplies one shared empty map per K, V pair through Instance. The second constructor records
 * both type arguments as SpcfClass values in the inherited mTypeParameters.
 */
using System;
using Intuit.Jalrato.Foundations.Portability.Collections;
using Intuit.Jalrato.Foundations.Portability.Reflect;

namespace Intuit.Jalrato.Foundations.PortabilitySpecific.Collections
{
    [Serializable]
    class SpcfEmptyMapImpl<K, V> : SpcfEmptyMap<K, V>
    {
        private static readonly SpcfEmptyMap<K, V> emptyMap = new SpcfEmptyMapImpl<K, V>();

        public static SpcfEmptyMap<K, V> Instance
        {
            get
            {
                return emptyMap;
            }
        }

        public SpcfEmptyMapImpl() : base() { }

        /// <summary>
        /// Instances built through this constructor are distinct from the shared singleton.
        /// </summary>
        public SpcfEmptyMapImpl(SpcfClass param1, SpcfClass param2)
        {
            mTypeParameters = new SpcfClass[] { param1, param2 };
        }
    }
}
