/*
 * Adapts an IEnumerator<T> to the HasNext/Next iterator style by reading one element ahead. The
 * constructor and each MoveNext advance the wrapped enumerator past the item being taken, so
 * HasNext can answer without using up an element. Next asks HasNext, then calls MoveNext and
 * returns the item MoveNext stored in mCurrentItem. An InvalidOperationException from the wrapped
 * enumerator reaches the caller as SpcfConcurrentModificationException.
 */
using System;
using Intuit.Jalrato.Foundations.Portability;
using Intuit.Jalrato.Foundations.Portability.Collections;
using System.Collections.Generic;

namespace Intuit.Jalrato.Foundations.PortabilitySpecific.Collections
{
    #region Generic Iterator Implementations
    class SpcfIteratorImpl<T> : SpcfIterator<T>
    {
        protected IEnumerator<T> mThirdPartyIterator;
        /// <summary>
        /// True while the wrapped enumerator is positioned on an element that has not yet been
        /// handed out.
        /// </summary>
        private bool mHasNextElement = false;
        /// <summary>
        /// Set when the sequence has at least one element, and cleared the first time the lookahead
        /// runs out. MoveNext uses it to report true for the final element it reads.
        /// </summary>
        private bool mFinalFlag = false;

        public SpcfIteratorImpl(System.Collections.Generic.IEnumerator<T> thirdPartyIterator)
        {
            SpcfParamValidator.CheckIsNotNull(thirdPartyIterator, "thirdPartyIterator");
            mThirdPartyIterator = thirdPartyIterator;
            // Reads the first element at once. For an empty sequence both flags stay false, and
            // HasNext is false from the start.
            mHasNextElement = mThirdPartyIterator.MoveNext();
            if (mHasNextElement)//there is at least one element in the thirdPartyIterator.
            {
                mFinalFlag = true;//the last element still has to be returned once.
            }

        }

        public System.Collections.Generic.IEnumerator<T> ToSpecific()
        {
            mThirdPartyIterator.Reset();
            return mThirdPartyIterator;
        }

        public override bool HasNext()
        {
            // Once the lookahead is used up, the wrapped enumerator is advanced again. An
            // InvalidOperationException there, which standard enumerators throw when their
            // collection changed, turns HasNext to true, so the following MoveNext hits the
            // failure and rethrows it as SpcfConcurrentModificationException.
            if (!mHasNextElement)
            {
                try
                {
                    mThirdPartyIterator.MoveNext();
                }
                catch (System.InvalidOperationException)
                {
                    mHasNextElement = true;
                }

            }

            return mHasNextElement;
        }

        public override T Next()
        {
            if (!mHasNextElement && mHasCurrentItem)
            {
                mHasCurrentItem = false;//prevent calling two times.
            }

            if (this.HasNext())
            {
                MoveNext();
            }
            else
            {
                throw new SpcfNoSuchElementException("Invalid element in iterator.");
            }

            return mCurrentItem;
        }

        public override bool MoveNext()
        {
            try
            {
                mHasCurrentItem = false;
                // Takes the element the lookahead points at, then advances to fill the lookahead
                // again. For [a, b]: the first call takes a and sees b, so it returns true; the
                // second takes b, finds nothing more, clears mFinalFlag and still returns true; a
                // third call returns false.
                if (this.HasNext())
                {
                    mCurrentItem = mThirdPartyIterator.Current;
                    mHasCurrentItem = true;
                }
                else //can not get next element.
                {
                    mThirdPartyIterator.MoveNext();
                    return false;
                }

                mHasNextElement = mThirdPartyIterator.MoveNext();
            }
            catch (System.InvalidOperationException e)
            {
                throw new SpcfConcurrentModificationException(e);
            }

            // Without this step, reading the final element would return false, because no further
            // element is left to look ahead to.
            if (!mHasNextElement)//there is no further element in the mThirdPartyIterator.
            {
                if (mFinalFlag)//the last element has just been read, report it once.
                {
                    mFinalFlag = false;
                    return true;
                }
            }

            return mHasNextElement;
        }
    }
    #endregion
}
