/*
 * Holds a single name/value pair that can be read from, and written back to, a NameValuePair-style
 * XML element with Name and Value children.
 */
using System.Xml;
using System.Text;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Logging;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Utilities;

namespace Intuit.Jalrato.Map.Features.EntitlementClient.Common.Data
{
    /// <summary>
    /// One-dimensional resource.
    /// </summary>
    public sealed class Resource
    {
        /// <summary>
        /// Stores both strings as given; either one may be null.
        /// </summary>
        public Resource(string name, string value)
        {
            mName = name;
            mValue = value;
        }

        public string Name
        {
            get { return mName; }
            set { mName = value; }
        }

        public string Value
        {
            get { return mValue; }
            set { mValue = value; }
        }

        /// <summary>
        /// Builds the NameValuePair element text by hand, passing Name and Value through
        /// XmlUtilities.XmlString before inserting them. It writes the same child names that the
        /// XmlElement constructor reads, so the two round-trip.
        /// </summary>
        internal string ToXml()
        {
            StringBuilder xmlData = new StringBuilder();

            xmlData.AppendFormat("<NameValuePair>");
            xmlData.AppendFormat("<Name>{0}</Name>",
                XmlUtilities.XmlString(Name));
            xmlData.AppendFormat("<Value>{0}</Value>",
                XmlUtilities.XmlString(Value));
            xmlData.AppendFormat("</NameValuePair>");

            return xmlData.ToString();
        }

        /// <summary>
        /// Reads Name and Value from direct children only. A missing child leaves its field null, a
        /// repeated one keeps the last text, and the element's own name is not checked.
        /// </summary>
        internal Resource(XmlElement element)
        {
            foreach (XmlNode node in element.ChildNodes)
            {
                if (node.Name == RESOURCENAME)
                {
                    mName = node.InnerText;
                }
                else if (node.Name == RESOURCEVALUE)
                {
                    mValue = node.InnerText;
                }
            }
        }

        private string mName;
        private string mValue;

        private const string RESOURCENAME = "Name";
        private const string RESOURCEVALUE = "Value";
    }
}
