using System;
using System.Runtime.Serialization;

namespace Intuit.Jalrato.Map.Features.EntitlementClient.Common.ExceptionHandling
{
	/// <summary>
	/// Duplicate partition entitlement data set exception
	/// </summary>
	[Serializable]
	public class DuplicatePartitionDataSetException : CustomException
	{
		/// <summary>
		/// Constructor
		/// </summary>
		public DuplicatePartitionDataSetException() 
			: base(CustomErrors.Code.DuplicatePartitionDataSet)
		{
		}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="message">Error message</param>
		public DuplicatePartitionDataSetException(string message) 
			: base(CustomErrors.Code.DuplicatePartitionDataSet, message )
		{
		}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="message">Error message</param>
		/// <param name="innerException">Inner exception that resulted in this exception being thrown</param>
		public DuplicatePartitionDataSetException(string message, System.Exception innerException) 
			: base(CustomErrors.Code.DuplicatePartitionDataSet, message, innerException)
		{
		}

		/// <summary>
		/// This constructor is used for deserialization.
		/// </summary>
		/// <param name="info"></param>
		/// <param name="context"></param>
		protected DuplicatePartitionDataSetException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
	}
}
