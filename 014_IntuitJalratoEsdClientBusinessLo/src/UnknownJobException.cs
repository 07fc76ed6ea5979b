using System;
using System.Runtime.Serialization;
using Intuit.Jalrato.Esd.Client.Common.Exceptions;

namespace Intuit.Jalrato.Esd.Client.BusinessLogic.Specific
{
	/// <summary>
	/// No transfer job is recorded for the ESD job id.
	/// </summary>
	[Serializable]
	public class UnknownJobException : ClientModuleException
	{
		public UnknownJobException(string esdJobId)
			: base("No transfer job is recorded for ESD job '" + esdJobId + "'.")
		{
		}

		public UnknownJobException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}
}
