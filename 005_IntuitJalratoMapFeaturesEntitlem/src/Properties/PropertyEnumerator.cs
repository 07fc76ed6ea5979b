/*
 * Adapts a dictionary enumerator to IPropertyEnumerator, yielding each entry's value as an
 * IProperty and ignoring the keys. Each member traces the call, delegates to the wrapped
 * enumerator, and logs then rethrows any exception.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.InteropServices;

using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Logging;

namespace Intuit.Jalrato.Map.Features.EntitlementClient.Api.Properties
{
	/// <summary>
	/// This class implements the <see cref="IPropertyEnumerator"/> interface.
	/// </summary>
	[ComVisible(false)]
	[EditorBrowsable(EditorBrowsableState.Never)]
	[ClassInterface(ClassInterfaceType.None)]
	public class PropertyEnumerator : IPropertyEnumerator
    {
        #region Locals

        private static readonly ILog mLog = LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);

        #endregion // Locals

        /// <summary>
        /// Internal, so only this assembly can create one. It keeps a reference to the given
        /// enumerator, so advancing either one moves the other.
        /// </summary>
        internal PropertyEnumerator(IDictionaryEnumerator enumerator)
		{
			mDictionaryEnumerator = enumerator;
		}

		#region IPropertyEnumerator Members

		public IProperty Current
		{
			get
			{
				try
				{
					mLog.Method("ECAPI", MethodInfo.GetCurrentMethod());

					// Current is unboxed as a DictionaryEntry and its Value is cast to IProperty.
					// A value of any other type throws InvalidCastException, which is logged and
					// rethrown.
					DictionaryEntry entry = (DictionaryEntry)mDictionaryEnumerator.Current;
					return (IProperty) entry.Value;
				}
				catch (Exception exc)
				{
					mLog.Error(exc);
					throw;
				}
			}
		}
		
		public bool MoveNext()
		{
			try
			{
				mLog.Method("ECAPI", MethodInfo.GetCurrentMethod());

				// The caller must call this before reading Current. Once the entries are used up,
				// it returns false.
				return mDictionaryEnumerator.MoveNext();
			}
			catch (Exception exc)
			{
				mLog.Error(exc);
				throw;
			}
		}
		
		public void Reset()
		{
			try
			{
				mLog.Method("ECAPI", MethodInfo.GetCurrentMethod());

				// Moves the wrapped enumerator back to before its first entry, so MoveNext must be
				// called again before Current is read.
				mDictionaryEnumerator.Reset();
			}
			catch (Exception exc)
			{
				mLog.Error(exc);

				throw;
			}
		}
		#endregion

        private IDictionaryEnumerator mDictionaryEnumerator;
    }
}
