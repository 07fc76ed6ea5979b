/*
 * Launches a problem report under a parent window, using a settable license number and offering
 * code.
 */
namespace Intuit.Jalrato.Map.Features.EntitlementClient.Api.Support
{
	using System;

	public interface IProblemReporter
	{
		void Launch( IntPtr parentWindow );

		string LicenseNumber
		{
			set;
			get;
		}

		string OfferingCode
		{
			set;
			get;
		}
	}
}
