/*
 * Builds lower-cased CDN URLs for a delivery target's XML files. The constructor combines the
 * server base URL with the target's domain, version, name, platform and optional parent to form a
 * base URL. It stores that base once in mBaseUrl, and every getter appends a file name to it.
 */
using Intuit.Jalrato.Esd.Core.Portable.DeliveryInfo;
using Intuit.Jalrato.Esd.Core.Portable.Definitions;
using System;
using System.Globalization;

namespace Intuit.Jalrato.Esd.Core.Specific.ContentDelivery
{
	public class DeliveryTargetToCdnUrlConverter
	{
		#region - Non-public fields -

		private const char CHANNEL_NAME_SEPARATOR = '~';

		private const string PATH_SEPARATOR = "/";

		private const string APPLICATION_TARGET_TOKEN = "app";
		private const string COMPONENT_TARGET_TOKEN = "comp";
		private const string APPLICATION_ROOT = "requestadapter";

		private const string DELIVERY_TARGET_XML_FILE_NAME_FORMAT = "deliverytarget_{0}.xml";
		private const string DELIVERY_TARGET_HASH_XML_FILE_NAME_FORMAT = "deliverytarget_{0}_hash.xml";
		private const string DELIVERY_PACKAGE_XML_FILE_NAME = "deliverypackage.xml";
		private const string MAJOR_VERSION_PREFIX = "v";

		#endregion

		#region - Non-public members -

		private string mBaseUrl;

		#endregion

		/// <summary>
		/// Example: Domain d, Version 3, Name n, Platform win and no ParentName give the path
		/// requestadapter/d/app/3/n/win; with ParentName p the path becomes
		/// requestadapter/d/comp/3/p/n/win. Assigning Path replaces any path already present in
		/// serverBaseUrl.
		/// </summary>
		public DeliveryTargetToCdnUrlConverter(string serverBaseUrl, DeliveryTargetData deliveryTargetData)
		{
			UriBuilder cdnUrlBuilder = new UriBuilder(serverBaseUrl);

			if (string.IsNullOrEmpty(deliveryTargetData.ParentName))
			{
				cdnUrlBuilder.Path = APPLICATION_ROOT + PATH_SEPARATOR
									+ deliveryTargetData.Domain + PATH_SEPARATOR
									+ APPLICATION_TARGET_TOKEN + PATH_SEPARATOR
									+ deliveryTargetData.Version + PATH_SEPARATOR
									+ deliveryTargetData.Name + PATH_SEPARATOR
									+ deliveryTargetData.Platform;
			}
			else
			{
				cdnUrlBuilder.Path = APPLICATION_ROOT + PATH_SEPARATOR
									+ deliveryTargetData.Domain + PATH_SEPARATOR
									+ COMPONENT_TARGET_TOKEN + PATH_SEPARATOR
									+ deliveryTargetData.Version + PATH_SEPARATOR
									+ deliveryTargetData.ParentName + PATH_SEPARATOR
									+ deliveryTargetData.Name + PATH_SEPARATOR
									+ deliveryTargetData.Platform;
			}

			this.mBaseUrl = cdnUrlBuilder.Uri.ToString();
		}

		/// <summary>
		/// The phase enum is formatted by its name, and the whole URL, base included, is
		/// lower-cased, so a phase named Foo yields base/deliverytarget_foo.xml.
		/// </summary>
		public string GetDeliveryTargetXmlUrl(PublishingPhase phase)
		{
			return (this.mBaseUrl + PATH_SEPARATOR
						+ string.Format(CultureInfo.InvariantCulture, DELIVERY_TARGET_XML_FILE_NAME_FORMAT, phase)).ToLowerInvariant();
		}

		public string GetDeliveryTargetHashXmlUrl(PublishingPhase phase)
		{
			return (this.mBaseUrl + PATH_SEPARATOR
						+ string.Format(CultureInfo.InvariantCulture, DELIVERY_TARGET_HASH_XML_FILE_NAME_FORMAT, phase)).ToLowerInvariant();
		}

		/// <summary>
		/// A non-null baseUri wins and is returned unchanged and not lower-cased, even when it is
		/// empty. Otherwise internalName Pkg, major 2 and minor 5 give
		/// base/pkg/v2/5/deliverypackage.xml.
		/// </summary>
		public string GetDeliveryPackageXmlUrl(string baseUri, string internalName, int majorVersion, int minorVersion)
		{
			if(baseUri != null)
            {
				return baseUri;
            }
			else
			{
				return (this.mBaseUrl + PATH_SEPARATOR + internalName + PATH_SEPARATOR
						+ MAJOR_VERSION_PREFIX + majorVersion.ToString(NumberFormatInfo.InvariantInfo) + PATH_SEPARATOR
						+ minorVersion.ToString(NumberFormatInfo.InvariantInfo) + PATH_SEPARATOR + DELIVERY_PACKAGE_XML_FILE_NAME).ToLowerInvariant();
            }
		}
	}
}
