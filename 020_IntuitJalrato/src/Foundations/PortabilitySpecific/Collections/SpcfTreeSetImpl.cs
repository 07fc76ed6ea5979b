using System; 
using System.Collections.Generic; 
using System.Web;
using Intuit.Jalrato.Foundations.Portability;
using Intuit.Jalrato.Foundations.Portability.Collections;
using Intuit.Jalrato.Foundations.Portability.Io;
using Intuit.Jalrato.Foundations.Portability.Text;
using Intuit.Jalrato.Foundations.Portability.Net;
using Intuit.Jalrato.Foundations.Portability.Reflect;

namespace Intuit.Jalrato.Foundations.PortabilitySpecific.Collections
{
	/// <summary>
	/// Base class serializable data structure that implements red-black tree
	/// to store a set of unique objects. For specific documentation of each class
	/// member, see the Portability\SpcfTreeSet.cs file.
	/// </summary>
	[Serializable()]
	internal class SpcfTreeSetImpl<T> : SpcfTreeSet<T>, ICloneable
	{
		// This member is protected so that Reflect.SpcfClassImpl.GetGenericParameters() can get at it
		protected RBTree<T, System.Object> mThirdPartyTreeSet;

		public SpcfTreeSetImpl(ISpcfComparator<T> c)
		{
			// The comparator is cast to IComparer<T>, so it must also implement that interface or
			// this cast throws InvalidCastException.
			this.mThirdPartyTreeSet = new RBTree<T, System.Object>(c);
		}

		public SpcfTreeSetImpl()
		{
			this.mThirdPartyTreeSet = new RBTree<T, System.Object>();
		}

		public SpcfTreeSetImpl(SpcfClass typeParam)
		{
			this.mTypeParameters = new SpcfClass[] { typeParam };
			this.mThirdPartyTreeSet = new RBTree<T, System.Object>();
		}

		// private constructor used for SpcfCloneable interface
		private SpcfTreeSetImpl(RBTree<T, System.Object> rbTree)
		{
			// Only Clone() calls this, and it hands over a copied tree; the null check guards
			// against a Clone that returns null.
			SpcfParamValidator.CheckIsNotNull(rbTree, "rbTree");
			this.mThirdPartyTreeSet = rbTree;
		}

		public RBTree<T, System.Object> ToSpecific()
		{
			return this.mThirdPartyTreeSet;
		}

		public override bool Add(T obj)
		{
			bool result = false;

			// Null is rejected only for reference types, so a boxed value type never reaches the
			// null check.
			if (!(obj is System.ValueType))
			{
				SpcfParamValidator.CheckIsNotNull(obj, "obj");
			}

			try
			{
				//Attempt to add Object specified
				if (!mThirdPartyTreeSet.Contains(obj))
				{
					mThirdPartyTreeSet.Add(obj);
					// if we get here, the item was added
					result = true;
				}
			}
			catch (SpcfClassCastException e)
			{
				throw new SpcfIllegalArgumentException(e);
			}
			catch (System.ArgumentException e)
			{
				throw new SpcfIllegalArgumentException(e);
			}

			return result;
		}

		public override bool AddAll(SpcfCollection<T> collection)
		{
			bool result = false;

			SpcfParamValidator.CheckIsNotNull(collection, "collection");

			try
			{
				// legacy Spcf methods have "atomic" behavior, so we will clone now
				// then add the items. If any errors occur only the original will remain.
				SpcfTreeSetImpl<T> clone = (SpcfTreeSetImpl<T>)this.Clone();

				ISpcfIterator<T> colIt = collection.Iterator;
				// A null iterator is reported as a parameter error rather than a
				// NullReferenceException inside the loop.
				SpcfParamValidator.CheckIsNotNull(colIt, "colIt");

				while (colIt.HasNext())
				{
					//Attempt to add Object specified
					if (clone.Add(colIt.Next()))
					{
						// if we get here, at least one element added successfully
						result = true;
					}
				}

				//This code will only execute if no errors occur
				this.mThirdPartyTreeSet = clone.ToSpecific();
			}
			catch (NotSupportedException e)
			{
				throw new SpcfUnsupportedOperationException(e);
			}
			catch (NullReferenceException e)
			{
				throw new SpcfNullPointerException(e);
			}

			return result;
		}

		public override void Clear()
		{
			try
			{
				this.mThirdPartyTreeSet.Clear();
			}
			catch (NotSupportedException e)
			{
				throw new SpcfUnsupportedOperationException(e);
			}
		}

		public override bool Remove(T obj)
		{
			if (!(obj is System.ValueType))
			{
				SpcfParamValidator.CheckIsNotNull(obj, "obj");
			}

			try
			{
				// Contains is checked first so the return value reports whether the item was
				// present, whatever the tree's Remove returns.
				bool isContained = this.mThirdPartyTreeSet.Contains(obj);

				if (isContained)
				{
					this.mThirdPartyTreeSet.Remove(obj);
				}

				return isContained;
			}
			catch (NotSupportedException e)
			{
				throw new SpcfUnsupportedOperationException(e);
			}
			catch (System.ArgumentException e)
			{
				throw new SpcfIllegalArgumentException(e);
			}
			catch (SpcfClassCastException e)
			{
				throw new SpcfIllegalArgumentException(e);
			}
		}

		public override int Size
		{
			get
			{
				return this.mThirdPartyTreeSet.Count;
			}
		}

		public override ISpcfIterator<T> Iterator
		{
			get
			{
				return new SpcfIteratorImpl<T>(mThirdPartyTreeSet.GetEnumerator());
			}
		}

		Object ICloneable.Clone()
		{
			return Clone();
		}

		public override SpcfTreeSet<T> Clone()
		{
			RBTree<T, System.Object> clonedTree = (RBTree<T, System.Object>)mThirdPartyTreeSet.Clone();
			return new SpcfTreeSetImpl<T>(clonedTree);
		}

		public override bool Contains(T obj)
		{
			try
			{
				if (!(obj is System.ValueType))
				{
					SpcfParamValidator.CheckIsNotNull(obj, "obj");
				}

				return mThirdPartyTreeSet.Contains(obj);
			}
			catch (System.ArgumentException e)
			{
				throw new SpcfIllegalArgumentException(e);
			}
			catch (SpcfClassCastException e)
			{
				throw new SpcfIllegalArgumentException(e);
			}
		}

		public override System.Object[] ToArray()
		{
			return SpcfToArrayImpl.ToArray<T>(this);
		}

		public override E[] ToArray<E>(E[] a)
		{
			return SpcfToArrayImpl.ToArray<E, T>(a, this);
		}

		public override T First()
		{
			// Min and Max are cast to T; what an empty set yields here depends on RBTree.
			return mThirdPartyTreeSet.Min;
		}

		public override T Last()
		{
			return mThirdPartyTreeSet.Max;
		}

		public override ISpcfComparator<T> Comparator()
		{
			try
			{
				// Any failure while reading or casting the comparator is treated as "no
				// comparator" and returns null.
				return (ISpcfComparator<T>)mThirdPartyTreeSet.Comparator;
			}
			catch (System.Exception)
			{
				return null;
			}
		}
	}
}
