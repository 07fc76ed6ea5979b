/*
 * Holds a resource id and its fingerprint. They come either from a new pair generated by
 * SecurityManager or from a SystemData XML element, and ToXml writes them back in the same element
 * shape. Validate asks SecurityManager whether the pair still matches and throws
 * ResourceIdCheckFailedException when it does not.
 */
using System;
using System.Text;
using System.Xml;

using Intuit.Jalrato.Map.Features.EntitlementClient.Common.ExceptionHandling;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Security;


namespace Intuit.Jalrato.Map.Features.EntitlementClient.Common.Data
{
    internal sealed class SystemData
    {
        private String mResourceId;
        private String mResourceFingerPrint;

        private SystemData(String resourceId, String resourceFingerPrint)
        {
            mResourceId = resourceId;
            mResourceFingerPrint = resourceFingerPrint;
        }

        /// <summary>
        /// Missing children leave their field null. Unknown children are ignored.
        /// </summary>
        internal SystemData(XmlElement element)
        {
            foreach (XmlNode child in element.ChildNodes)
            {
                if (child.Name == "ResourceId")
                {
                    mResourceId = child.InnerText;
                }
                else if (child.Name == "ResourceFingerPrint")
                {
                    mResourceFingerPrint = child.InnerText;
                }
            }
        }

        /// <summary>
        /// Both values are written without escaping.
        /// </summary>
        public String ToXml()
        {
            StringBuilder builder = new StringBuilder();
            builder.Append("<SystemData>");
            builder.AppendFormat("<ResourceId>{0}</ResourceId>", mResourceId);
            builder.AppendFormat("<ResourceFingerPrint>{0}</ResourceFingerPrint>", mResourceFingerPrint);
            builder.Append("</SystemData>");

            return builder.ToString();
        }

        internal void Validate()
        {
            if (!SecurityManager.IsResourceIdValid(mResourceId, mResourceFingerPrint))
            {
                throw new ResourceIdCheckFailedException("The data file is corrupt.");
            }
        }

        /// <summary>
        /// The only way to obtain a new pair, because the value constructor is private.
        /// </summary>
        internal static SystemData GenerateSystemData()
        {
            String resourceId;
            String resourceFingerPrint;

            SecurityManager.GenerateResourceId(out resourceId, out resourceFingerPrint);

            SystemData systemData = new SystemData(resourceId, resourceFingerPrint);
            return systemData;
        }

        public String ResourceId
        {
            get { return mResourceId; }
        }
    }
}
