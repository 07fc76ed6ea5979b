/*
 * Reports an invalid meta configuration entry as a more specific kind of invalid-configuration
 * error. Each constructor only forwards its arguments to the base exception, and the two-string
 * forms supply a default message. Serialization support passes straight through to the base class,
 * and the error-category property is the one behaviour it adds.
 */
using System;
using System.Runtime.Serialization;
using Intuit.Jalrato.Foundations.Primary.Config.Util;

namespace Intuit.Jalrato.Foundations.Primary.Config
{
    [Serializable]
	internal class SpcfMetaConfigEntryInvalidException : SpcfConfigInvalidException
	{

		private const long serialVersionUID = 21818691765440854L;

        /// <summary>
        /// Rebuilds the exception during deserialization; the class declares no instance fields, so
        /// base state is complete.
        /// </summary>
        public SpcfMetaConfigEntryInvalidException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);
		}		
		/// <seealso cref="SpcfMetaConfigEntryInvalidException"/>
		public SpcfMetaConfigEntryInvalidException(String message) : base(message)
		{
		}

		/// <seealso cref="SpcfMetaConfigEntryInvalidException"/>

		public SpcfMetaConfigEntryInvalidException(String message, System.Exception cause) : base(message, cause)
		{
		}

		/// <seealso cref="SpcfMetaConfigEntryInvalidException"/>

		public SpcfMetaConfigEntryInvalidException(String id, String configValue) : 
			base(id, configValue, "A meta configuration entry is invalid.")
		{
		}

		/// <seealso cref="SpcfMetaConfigEntryInvalidException"/>

		public SpcfMetaConfigEntryInvalidException(String id, String configValue, String message) : 
			base(id, configValue, message)
		{
		}


		/// <summary>
		/// Lets callers that inspect the error category tell meta-configuration problems apart from
		/// other invalid-configuration errors.
		/// </summary>
		internal override SpcfConfigErrorEnum SpcfConfigError
		{
			get
			{
				return SpcfConfigErrorEnum.InvalidMetaConfig;
			}
		}

	}
}
