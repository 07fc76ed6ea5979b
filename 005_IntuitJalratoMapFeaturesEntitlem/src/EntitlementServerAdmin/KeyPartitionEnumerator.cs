using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Logging;
using System.ComponentModel;

namespace Intuit.Jalrato.Map.Features.EntitlementClient.Api.EntitlementServerAdmin
{
    // @cond NOSHOW

    /// <summary>
    /// COM consumable enumerator class for key partitions.
    /// This class implements the IKeyPartitionEnumerator interface.
    /// </summary>
    [ComVisible(false)]
    [ClassInterface(ClassInterfaceType.None)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class KeyPartitionEnumerator : IKeyPartitionEnumerator
    {
        private static readonly ILog mLog = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        private IEnumerator mKeyPartitionEnumerator;

        /// <summary>
        /// Wraps an enumerator over the manager's partition store; the enumerator is not copied, so
        /// it sees whatever state that store is in when it is walked.
        /// </summary>
        internal KeyPartitionEnumerator(IEnumerator keyPartitionEnumerator)
        {
            mKeyPartitionEnumerator = keyPartitionEnumerator;
        }

        #region IKeyPartitionEnumerator Members

        /// <summary>
        /// Gets the current element in the enumeration.
        /// </summary>
        public IKeyPartition Current
        {
            get
            {
                try
                {
                    mLog.Method("ECAPI", System.Reflection.MethodBase.GetCurrentMethod());

                    // The underlying enumerator yields DictionaryEntry items, so the partition is
                    // the entry's Value, not the item itself; a non-dictionary source fails this
                    // cast.
                    DictionaryEntry keyPartitionEnumerator = (DictionaryEntry)mKeyPartitionEnumerator.Current;
                    return ((IKeyPartition)(keyPartitionEnumerator.Value));
                } catch(Exception ex)
                {
                    // Errors are logged and rethrown unchanged, so COM and .NET callers still see
                    // the original exception.
                    mLog.Error(ex); throw;
                }
            }
        }

        /// <summary>
        /// Advances the enumerator to the next element of the enumeration.
        /// </summary>
        /// <returns>True if the enumerator was successfully advanced to the next element; 
        /// false if the enumerator has passed the end of the enumeration.</returns>
        public bool MoveNext()
        {
            try
            {
                mLog.Method("ECAPI", System.Reflection.MethodBase.GetCurrentMethod());

                // Returns false once past the end; Current is only valid after a call here has
                // returned true.
                return mKeyPartitionEnumerator.MoveNext();
            } catch(Exception ex)
            {
                mLog.Error(ex); throw;
            }
        }

        /// <summary>
        /// Sets the enumerator to its initial position, 
        /// which is before the first element in the collection.
        /// </summary>
        public void Reset()
        {
            try
            {
                mLog.Method("ECAPI", System.Reflection.MethodBase.GetCurrentMethod());

                // Delegates directly, so whether Reset is supported depends on the wrapped
                // enumerator.
                mKeyPartitionEnumerator.Reset();
            } catch(Exception ex)
            {
                mLog.Error(ex); throw;
            }
        }

        #endregion
    }

    // @endcond
}
