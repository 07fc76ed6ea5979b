using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using Intuit.Jalrato.Esd.Client.Common.Exceptions;

namespace Intuit.Jalrato.Esd.Client.BusinessLogic.Specific
{
	/// <summary>
	/// An exception which wraps one or more exceptions.
	/// </summary>
	[Serializable]
	public class CompoundException : ClientModuleException
	{
		private Exception[] mExceptions;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="message"> The exception message </param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public CompoundException(string message) : base(message) { }

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="message"> The exception message </param>
		/// <param name="exceptions"> The exceptions which caused the CompoundException to be thrown </param>
		public CompoundException(string message, params Exception[] exceptions)
			: base(message)
		{
			// The params array is kept as given, not copied, so it is null only when null is
			// passed explicitly.
			mExceptions = exceptions;
		}

		/// <summary>
		/// The wrapped exceptions
		/// </summary>
		public Exception[] Exceptions
		{
			get { return mExceptions; }
		}

		/// <summary>
		/// Serialization constructor
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public CompoundException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
			// The array is read first only to learn its length; each element is then read back
			// from its own indexed key, matching GetObjectData.
			this.mExceptions = (Exception[])info.GetValue("mExceptions", typeof(Exception[]));

			if (this.mExceptions != null)
			{
				for (int index = 0; index < this.mExceptions.Length; index++)
				{
					this.mExceptions[index] = (Exception)info.GetValue("mExceptions_" + index, typeof(Exception));
				}
			}
		}

		/// <summary>
		/// Serialization method
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// Each element is also stored under "mExceptions_" plus its index, so the constructor
			// can restore them one by one; both sides must keep the same key names.
			info.AddValue("mExceptions", this.mExceptions);
			if (this.mExceptions != null)
			{
				for (int index = 0; index < this.mExceptions.Length; index++)
				{
					info.AddValue("mExceptions_" + index, this.mExceptions[index]);
				}
			}

			base.GetObjectData(info, context);
		}
	}
}
