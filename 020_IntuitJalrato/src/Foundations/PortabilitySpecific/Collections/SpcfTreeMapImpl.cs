using System;
using System.Collections;
using System.Collections.Generic;

using Intuit.Jalrato.Foundations.Portability;
using Intuit.Jalrato.Foundations.Portability.Collections;
using Intuit.Jalrato.Foundations.Portability.Reflect;

namespace Intuit.Jalrato.Foundations.PortabilitySpecific.Collections
{

   
    /// <summary>
    /// <para>
    /// Life cycle bound third-party TreeMap wrapping implementation
    /// </para>
    ///  
    /// </summary>
    /// <typeparam name="K">Any type</typeparam>
    /// <typeparam name="V">Any type</typeparam>
    [Serializable]
    internal class SpcfTreeMapImpl<K,V>:SpcfTreeMap<K,V>
    {
        #region internal state
        /// <summary>
        /// AddAll replaces this reference with a clone, so a tree obtained earlier from ToSpecific
        /// stops being the live one after AddAll.
        /// </summary>
        protected RBTree<K,V> mThirdPartyTreeMap;               
        #endregion

        #region constructors

        public SpcfTreeMapImpl()
        {
            this.mThirdPartyTreeMap = new RBTree<K,V>();
        }

        public SpcfTreeMapImpl(SpcfClass param1, SpcfClass param2)
        {
            this.mTypeParameters = new SpcfClass[] {param1,param2 };
             this.mThirdPartyTreeMap = new RBTree<K,V>();
        }

        public SpcfTreeMapImpl(ISpcfComparator<K> c)
        {
            // The comparator is cast to IComparer<K>; an object that does not also implement it
            // fails here with InvalidCastException.
            this.mThirdPartyTreeMap = new RBTree<K,V>(c);
        }

        /// <summary>
        /// The given tree is adopted without copying; Clone relies on this to wrap its own copy.
        /// </summary>
        public SpcfTreeMapImpl(RBTree<K, V> thirdPartyTreeMap)
        {
            SpcfParamValidator.CheckIsNotNull(thirdPartyTreeMap,"thirdPartyTreeMap");
            this.mThirdPartyTreeMap = thirdPartyTreeMap;
        }
        #endregion

        #region extension methods

        /// <summary>
        /// Exposes the underlying red-black-tree
        /// </summary>
        /// <returns>found</returns>
        public RBTree<K,V> ToSpecific()
        {
            return this.mThirdPartyTreeMap;
        }
        #endregion


        #region collection method impls
        /// <summary>
        /// Functionally identical with <code>Set(K,V)</code>
        /// </summary>
        /// <param name="key">new or old key</param>
        /// <param name="val">value primarily associated with key</param>
        /// <returns>null or previously associated key value</returns>
        /// <exception cref="SpcfNullPointerException">if key is null</exception>
        /// <exception cref="SpcfClassCastException">if key cannot be entered since it is not comparable to 
        /// keys in the tree</exception>
        /// <exception cref="SpcfUnsupportedOperationException">if the underlying impl. does not support this op.</exception>
        /// <exception cref="SpcfIllegalArgumentException">if key cannot be compared to kes in the tree</exception>
        public override V Add(K key, V val)
        {
            // Runs outside the try, so a null key throws from the validator untranslated.
            KeyNullCheck(key);
            
           
             
            // in decreasing order of likelyhood of being thrown
            try
            {
                 // remove silently and remember removed value
                V firstValue = this.mThirdPartyTreeMap.Remove(key);
                
                // add back
                this.mThirdPartyTreeMap.Add(key, val);


                // first val may be null but that is allowed
                return firstValue;

            }    
            catch (NotSupportedException nse)
            {
                throw new SpcfUnsupportedOperationException(nse);
            }
            catch (ArgumentException ae)
            {
                throw new SpcfIllegalArgumentException(ae);
            }
            catch (NullReferenceException nullExc)
            {
                throw new SpcfNullPointerException(nullExc);
            }
            catch (SpcfClassCastException cce)
            {
                throw new SpcfIllegalArgumentException(cce);
            }
            catch (InvalidCastException ice)
            {
                throw new SpcfIllegalArgumentException(ice);
            }

        }

        /// <summary>
        /// Adds all in a map parameter into the local map by key.
        /// See Collection interface.
        /// </summary>
        /// <param name="map">see collection interface</param>
        /// <exception cref="SpcfClassCastException">if calls add with illegal casts on keys</exception>
        /// <exception cref="SpcfNullPointerException">if any key or value ar null</exception>
        /// <exception cref="SpcfIllegalArgumentException">if a key is illegal</exception>
        public override void AddAll(SpcfMap<K, V> map)
        {
            // Null map is rejected before any cloning work.
            SpcfParamValidator.CheckIsNotNull(map, "map");
            // in decreasing order of likelyhood of being thrown
            try
            {
                // clone tree so that elements are not entered in event of failure
                RBTree<K, V> localThirdParytTreeClone = (RBTree<K,V>)this.mThirdPartyTreeMap.Clone();

                // unwrap key and value iterators and handle updates and removal
                SpcfCollection<K> keyList = map.KeyList;
                SpcfCollection<V> valueList = map.ValueList;

                SpcfParamValidator.CheckIsNotNull(keyList, "keyList");
                SpcfParamValidator.CheckIsNotNull(valueList, "valueList");


                ISpcfIterator<K> keyIt = keyList.Iterator;
                ISpcfIterator<V> valueIt = valueList.Iterator;

                SpcfParamValidator.CheckIsNotNull(keyIt, "keyIt");
                SpcfParamValidator.CheckIsNotNull(valueIt, "valueIt");
                
                // Keys and values are paired by position; iteration stops when the shorter
                // sequence ends.
                while (keyIt.HasNext() && valueIt.HasNext())
                {
                    K currentKey = keyIt.Next();

                    // remove key value mapping silently
                    localThirdParytTreeClone.Remove(currentKey);

                    // re-add key value mapping
                    localThirdParytTreeClone.Add(currentKey, valueIt.Next());
                }

                // operation is successful so update local map
                this.mThirdPartyTreeMap = localThirdParytTreeClone;

            }           
            catch (NotSupportedException nse)
            {
                throw new SpcfUnsupportedOperationException(nse);
            }
            catch (NullReferenceException nre)
            {
                throw new SpcfNullPointerException(nre);
            }          
            catch (ArgumentException ae)
            {
                throw new SpcfIllegalArgumentException(ae);
            }
            catch (SpcfClassCastException cce)
            {
                throw new SpcfIllegalArgumentException(cce);
            }

        }

        /// <summary>
        /// Mirrors the third-party <code>Clear()</code>
        /// </summary>
        public override void Clear()
        {
            try
            {
                this.mThirdPartyTreeMap.Clear();
            }
            catch (NotSupportedException nse)
            {
                throw new SpcfUnsupportedOperationException(nse);
            }
        }

        /// <summary>
        /// Mirrors the third-party <code>Clone()</code>
        /// </summary>
        /// <returns>a map wrapping a clone of the underlying tree</returns>
        public override SpcfTreeMap<K, V> Clone()
        {
            RBTree<K, V> treeMapClone = (RBTree<K,V>)this.mThirdPartyTreeMap.Clone();
            return new SpcfTreeMapImpl<K,V>(treeMapClone);
        }


        /// <summary>
        /// Mirrors the third-party <code>Contains()</code>
        /// </summary>
        /// <returns>true if the key is mapped</returns>
        public override Boolean ContainsKey(K key)
        {
            bool resultObj = false;
            try
            {
                // Inside the try, so the validator's exception passes through unless it is one of
                // the caught types.
                KeyNullCheck(key);
                // let the tree handle comparison errors
                resultObj = this.mThirdPartyTreeMap.Contains(key);
            }
            catch (ArgumentException ae)
            {
                throw new SpcfIllegalArgumentException(ae);
            }
            catch (InvalidCastException ice)
            {
                throw new SpcfIllegalArgumentException(ice);
            }
            catch (SpcfClassCastException cce)
            {
                throw new SpcfIllegalArgumentException(cce);
            }
            catch (NullReferenceException nre)
            {
                throw new SpcfNullPointerException(nre);
            }
            return resultObj;
        }

        /// <summary>
        /// Searches the values of the tree for the given value
        /// </summary>
        /// <returns>true if the value is mapped</returns>
        public override Boolean ContainsValue(V val)
        {

            try
            {                
                EqualityComparer<V> cmp = EqualityComparer<V>.Default;
                                
                // rely on data elements to perform comparison
                try
                {
                    // Linear scan over all values; the tree's ordering does not help value lookup.
                    foreach (V nextVal in this.mThirdPartyTreeMap.ValueSet())
                    {
                        if (cmp.Equals(nextVal, val))
                        {
                            return true;
                        }
                    }
                }
                catch (InvalidOperationException ioe)
                {
                    // A failing enumeration is reported as concurrent modification; the outer
                    // handler maps the same type the same way.
                    throw new SpcfConcurrentModificationException(ioe);
                }
                return false;
            }
            catch (ArgumentException ae)
            {
                throw new SpcfIllegalArgumentException(ae);
            }
            catch (InvalidOperationException ioe)
            {
                throw new SpcfConcurrentModificationException(ioe);
            }
            catch (InvalidCastException ice)
            {
                throw new SpcfIllegalArgumentException(ice);
            }
            catch (NullReferenceException nre)
            {
                throw new SpcfNullPointerException(nre);
            }
            catch (SpcfClassCastException cce)
            {
                throw new SpcfIllegalArgumentException(cce);
            }

        }

        /// <summary>
        /// Mirrors the third-party <code>Get()</code>
        /// </summary>
        /// <returns>the value mapped to the key</returns>
        public override V GetItem(K key)
        {
            // handleErrors for this method
            try
            {
                KeyNullCheck(key);
                // MAY STILL throw exc even though key != null -- see tree impl
                return this.mThirdPartyTreeMap.Get(key);
            }
            catch (SpcfClassCastException cce)
            {
                throw new SpcfIllegalArgumentException(cce);
            }
            catch (ArgumentException ae)
            {
                throw new SpcfIllegalArgumentException(ae);
            }
        }

        /// <summary>
        /// Mirrors the third-party <code>Remove()</code>
        /// </summary>
        /// <param name="key">Key to be removed.</param>
        /// <returns>the removed value</returns>
        public override V Remove(K key)
        {
            V resultObj = default(V);
            try
            {
                KeyNullCheck(key);
                resultObj = this.mThirdPartyTreeMap.Remove(key);
            }
            catch (ArgumentException ae)
            {
                throw new SpcfIllegalArgumentException(ae);
            }
            catch (NotSupportedException nse)
            {
                throw new SpcfUnsupportedOperationException(nse);
            }
            catch (InvalidCastException ice)
            {
                throw new SpcfIllegalArgumentException(ice);
            }
            catch (NullReferenceException nre)
            {
                throw new SpcfNullPointerException(nre);
            }
            catch (SpcfClassCastException cce)
            {
                throw new SpcfIllegalArgumentException(cce);
            }

            return resultObj;
        }


        /// <summary>
        ///  Return number of mappings in the tree.
        /// </summary>
        public override int Size
        {
            get
            {
                return this.mThirdPartyTreeMap.Count;
            }
        }

        /// <summary>
        /// Return read-only view of the keys.
        /// </summary>
        public override SpcfCollection<K> KeyList
        {
            get
            {
                return new SpcfCollectionReadOnlyImpl<K>(this.mThirdPartyTreeMap.KeySet());
            }
        }

        /// <summary>
        /// Return read-only view of the values.
        /// </summary>
        public override SpcfCollection<V> ValueList
        {
            get
            {
                return new SpcfCollectionReadOnlyImpl<V>(this.mThirdPartyTreeMap.ValueSet());
            }
        }
        #endregion collection method impls

        #region NavigableMap interface

        /// <summary>
        /// Return first key in the key set.
        /// </summary>
        /// <returns>the lowest key</returns>
        public override K FirstKey()
        {
            // The cast to K assumes Min already holds a K; its behaviour on an empty tree is
            // whatever the tree does.
            return this.mThirdPartyTreeMap.Min;
        }

        /// <summary>
        /// Return last key in the key set.
        /// </summary>
        /// <returns>the highest key</returns>
        public override K LastKey()
        {
            return this.mThirdPartyTreeMap.Max;
        }
        
        /// <summary>
        /// See interface documentation.
        /// </summary>
        /// <returns>the comparator, or null if it is not a portable comparator</returns>
        public override ISpcfComparator<K> Comparator()
        {
            try
            {
                // Casting through object lets any comparator type compile; one that is not a
                // portable comparator throws InvalidCastException, caught below.
                return (ISpcfComparator<K>)(object)this.mThirdPartyTreeMap.Comparator;
            }
            catch (Exception)
            {
                // Every exception, not only a failed cast, yields null.
                return null;
            }
        }



        #endregion NavigableMap interface
  

        #region helper methods

        /// <summary>
        /// Validates the keys passed as arguments.
        /// </summary>
        /// <param name="key">any key</param>
        /// <exception cref="SpcfNullPointerException">if key argument is null</exception>
        private void KeyNullCheck<T>(T key)
        {
            // Value-type keys cannot be null, so only references and boxed nullables reach the
            // validator; a null Nullable key is not a ValueType instance and is checked.
            if (!(key is ValueType))
            {
                SpcfParamValidator.CheckIsNotNull(key,"key");
            }

        }       

        #endregion helper methods

        

    }



}
