/*
 * Binds resource values to an entitlement over the internet, either as generated request bytes
 * plus an applied response or in one ViaInternet call, and exposes the bound values as a string
 * list.
 */
namespace Intuit.Jalrato.Map.Features.EntitlementClient.Api.Entitlements.Custom
{
	using System;

	using Intuit.Jalrato.Map.Features.EntitlementClient.Api.Common;

	public interface IResourceBindingEntitlement : IEntitlement
	{
		byte[] GenerateInternetBindResourceRequest( string resourceValue, out string contentType );

		void ApplyInternetBindResourceResponse( byte[] bindResourceResponse );

		void BindResourceViaInternet( IntPtr parentWindowHandle, string gatewayUrl, string resourceValue, out bool userCancelled );

		IStringList BoundResourceValues
		{
			get;
		}
	}
}
