using System;
using System.Runtime.Serialization;

namespace Intuit.Jalrato.Map.Features.EntitlementClient.Common.ExceptionHandling
{
	///<summary>
	/// This class provides a constructor to initialize a customized hresult value when
	/// constructing specific exceptions.  The logic in compliant with FACILITY_ITF type.
	///</summary>
	[Serializable]
	public abstract class CustomException : ApplicationException
	{
		/// <summary>
		///  Facility code for Windows exceptions
		/// </summary>
		public const int FacilityWin32 = 7;

		/// <summary>
		/// Error severity code.  
		/// </summary>
		public const int Error = 1;

		/// <summary>
		/// Facility code of the application.
		/// </summary>
		private static readonly int mFacilityCode = 4;

		/// <summary>
		/// Severity code of the application.
		/// </summary>
		private static readonly int mSeverity = 1;

		/// <summary>
		/// Deserialization overload.  Sets the Facility and Severity codes.
		/// </summary>
		/// <param name="info">Serialization information</param>
		/// <param name="context">Streaming context</param>
		protected CustomException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}

		/// <summary>
		/// Constructor which sets the HResult 
		/// </summary>
		/// <param name="code"> Error code </param>
		public CustomException(CustomErrors.Code code) : base()
		{
			// Every derived exception gets severity 1 and facility 4 here, so only the code
			// distinguishes them.
			HResult = MakeHResult( mSeverity, mFacilityCode, (int)code );
		}
		
		/// <summary>
		/// Constructor which takes error message and sets the HResult.
		/// </summary>
		/// <param name="code"> Error code </param>
		/// <param name="message"> Error message </param>	
		public CustomException(CustomErrors.Code code, string message) : base(message)
		{
			HResult = MakeHResult( mSeverity, mFacilityCode, (int)code );
		}

		/// <summary>
		/// Constructor which takes error message and inner exception, and sets the HResult.
		/// </summary>
		/// <param name="code"> Error code </param>
		/// <param name="message"> Error message </param>	
		/// <param name="innerException"> Inner exception </param>	
		public CustomException(CustomErrors.Code code, string message, System.Exception innerException)
			: base(message, innerException)
		{
			HResult = MakeHResult( mSeverity, mFacilityCode, (int)code );
		}

		/// <summary>
		/// Compute HRESULT value
		/// </summary>
		/// <param name="severity">Severity bits</param>
		/// <param name="facility">Facility bits</param>
		/// <param name="errorCode">ErrorCode bits</param>
		/// <returns>Underlied HRESULT</returns>
		public static int MakeHResult(int severity, int facility, int errorCode)
		{
			// Severity goes to the sign bit and facility to bits 16 and up, so a code wider than
			// 16 bits would overwrite facility bits. Example: severity 1, facility 4, code 5 gives
			// 0x80040005.
			return (((int)(severity)) << 31) | (((int)(facility)) << 16) | (errorCode);
		}

		/// <summary>
		/// This property allows retrieval of the HRESULT value
		/// </summary>
		public int MyHResult
		{ 
			get
			{
				// Exposes the protected HResult so callers outside the hierarchy can read the
				// coded value.
				return HResult;
			}
		}
	}
}
