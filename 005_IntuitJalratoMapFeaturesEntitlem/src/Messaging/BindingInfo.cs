/*
 * Reads three flags from an element's children in the constructor and exposes them read-only. A
 * flag whose child is missing stays false.
 */
using System;
using System.Xml;
using System.Runtime.InteropServices;

namespace Intuit.Jalrato.Map.Features.EntitlementClient.Api.Messaging
{
    [ComVisible(false)]
	public sealed class BindingInfo
	{
		private bool mIsRebinding;
		private bool mIsGranted;
		private bool mWasPreviouslyBound;

		public BindingInfo(XmlElement node)
		{
			foreach (XmlNode childNode in node.ChildNodes)
			{
				// The root element's name is not checked and unknown children are skipped. Text
				// other than true or false throws from Boolean.Parse.
				if (childNode.Name == "IsReactivation")
				{
					mIsRebinding = Boolean.Parse(childNode.InnerText);
				}
				else if (childNode.Name == "WasPreviouslyActivated")
				{ 
					mWasPreviouslyBound = Boolean.Parse(childNode.InnerText);
				}
				else if (childNode.Name == "IsGranted")
				{
					mIsGranted = Boolean.Parse(childNode.InnerText);
				}
			}
		}

		public bool IsRebinding 
		{
			get { return mIsRebinding; }
		}

		public bool IsGranted
		{
			get { return mIsGranted; }
		}

		public bool WasPreviouslyBound
		{
			get { return mWasPreviouslyBound; }
		}
	}
}
