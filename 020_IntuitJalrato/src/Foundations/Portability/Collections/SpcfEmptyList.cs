using System;

using Intuit.Jalrato.Foundations.Portability;
using Intuit.Jalrato.Foundations.Portability.Collections;
using Intuit.Jalrato.Foundations.Portability.Reflect;

namespace Intuit.Jalrato.Foundations.Portability.Collections
{
    /// <summary>
    /// This is empty ArrayList for portability.
    /// </summary>
    [SerializableAttribute()]
    internal abstract class SpcfEmptyList<T> : SpcfList<T>
    {
        private const long serialVersionUID = -4631815555624240262L;

        /// <summary>
        /// Returns the elements of this list as an array.
        /// </summary>
        public abstract override object[] ToArray();

        /// <summary>
        /// Returns the elements of this list in the given array type.
        /// </summary>
        public abstract override E[] ToArray<E>(E[] a);

        /// <summary>
        /// Default constructor.
        /// </summary>
        public SpcfEmptyList()
        {
        }

        /// <summary>
        /// This method determines whether two Collections are equal.
        /// An empty list equals any list of size 0.
        /// </summary>
        /// <param name="o"> The object to compare with
        /// </param>
        /// <returns> If the Object passed in is an empty list or not. </returns>
        public override bool Equals(object o)
        {
            // Equality depends only on size, so this list equals any ISpcfList of size 0, whatever
            // its element type.
            return o is ISpcfList && (((ISpcfList)o).Size == 0);
        }

        /// <summary>
        /// This method defines an object's hash code to use in all situations.
        /// Since empty lists are always equal, their hash codes must also be equal.
        /// </summary>
        /// <returns> The Hash Code of the Object. </returns>
        public override int GetHashCode()
        {
            // A constant 0 keeps the hash consistent with Equals: all equal empty lists share one
            // hash.
            const int hashCode = 0;
            return hashCode;
        }

        /// <summary>
        /// This is inserts an element into the list at the specified position.
        /// It is cannot add anything.
        /// </summary>
        /// <param name="index"> The index into the list to insert the Object into. </param>
        /// <param name="obj"> The Object to insert into the list. </param>
        public override void Add(int index, T obj)
        {
        }

        /// <summary>
        /// This method returns the element at the position corresponding to the index argument.
        /// </summary>
        /// <param name="index"> The index of the element to retrieve. </param>
        /// <returns> The default value. </returns>
        public override T GetItem(int index)
        {
            // Any index returns default(T), with no range check. For a value type this is the
            // type's zero value, not null.
            return default(T);
        }

        /// <summary>
        /// This returns the first index in th list for the given object
        /// </summary>
        /// <param name="obj"> The object whose index should be found </param>
        /// <returns> -1 </returns>
        public override int IndexOf(T obj)
        {
            // No element can match, so every search fails with -1.
            return -1;
        }

        /// <summary>
        /// This returns the last index in the list for the given object
        /// </summary>
        /// <param name="obj"> The object whose index should be found </param>
        /// <returns> -1 </returns>
        public virtual int LastIndexOf(T obj)
        {
            return -1;
        }

        /// <summary>
        /// This is removes the element at the specified index from the list.
        /// It has no effect.
        /// </summary>
        /// <param name="index"> The position of the object to remove. </param>
        public override void RemoveAt(int index)
        {
        }

        /// <summary>
        /// This replaces the element at the specified position with the specified element.
        /// It has no effect.
        /// </summary>
        /// <param name="index"> index of the element to set. </param>
        /// <param name="obj"> The Object that will take the place of the old object. </param>
        public override void SetItem(int index, T obj)
        {
        }

        /// <summary>
        /// This adds the given element to the list at the last position
        /// </summary>
        /// <param name="obj"> The Object to add to the ArrayList. </param>
        /// <returns> false </returns>
        public override bool Add(T obj)
        {
            // Additions are ignored and report false, so the list stays empty.
            return false;
        }

        /// <summary>
        /// This copies all of the elements of a Collection object into this list.
        /// It adds nothing.
        /// </summary>
        /// <param name="collection"> The Collection object to add the contents of to this list. </param>
        /// <returns> false </returns>
        public override bool AddAll(SpcfCollection<T> collection)
        {
           return false;
        }

        /// <summary>
        /// This removes all elements from the list.
        /// </summary>
        public override void Clear()
        {
        }

        /// <summary>
        /// This method checks whether an object exists in the list.
        /// </summary>
        /// <param name="obj"> The Object to check existence of in this list. </param>
        /// <returns> false </returns>
        public override bool Contains(T obj)
        {
            return false;
        }

        /// <summary>
        /// This method removes the first occurrence of the specified element from this list.
        /// </summary>
        /// <param name="obj"> The Object to remove from this list.
        /// </param>
        /// <returns> false </returns>
        public override bool Remove(T obj)
        {
            return false;
        }

        /// <summary>
        /// This method static method creates a new instance of an empty list.
        /// </summary>
        /// <returns> new Instance of an empty list </returns>
        public static SpcfList<S> CreateInstance<S>()
        {
            // Instances come from the factory, because this class is abstract.
            return SpcfFactory.Instance.CreateEmptyList<S>();
        }

        /// <summary>
        /// This is static method creates a new instance of an empty list.
        /// </summary>
        /// <returns> new Instance of an empty list </returns>
        public static SpcfList<S> CreateInstance<S>(SpcfClass typeParam)
        {
            return SpcfFactory.Instance.CreateEmptyList<S>(typeParam);
        }

        /// <summary>
        /// Returns the size of this list.
        /// </summary>
        /// <returns> 0 </returns>
        public override int Size
        {
           // Fixed at 0, which is what Equals on other empty collections relies on.
           get { return 0; }
        }
    }
}
