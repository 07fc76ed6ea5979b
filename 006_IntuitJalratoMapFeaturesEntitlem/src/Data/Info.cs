/*
 * Holds the four version stamps of a data file (major and minor syntax version, content version,
 * creation time), read either from an XML element or from constructor arguments.
 * ExtractInfoFromEncryptedFile decrypts a file, cuts out its Info fragment and hands the parsed
 * element to the XML constructor. ToXml writes the same four children back, and CompareTo orders
 * two stamps field by field.
 */
using System;
using System.IO;
using System.Xml;
using System.Text;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Utilities;

namespace Intuit.Jalrato.Map.Features.EntitlementClient.Common.Data
{
    public sealed class Info
    {
        private int mMajorSyntaxVersion;
        private int mMinorSyntaxVersion;
        private int mContentVersion;
        private DateTime mDateCreated;

        public int MajorSyntaxVersion
        {
            get
            {
                return mMajorSyntaxVersion;
            }
        }

        public int MinorSyntaxVersion
        {
            get
            {
                return mMinorSyntaxVersion;
            }
        }

        public int ContentVersion
        {
            get
            {
                return mContentVersion;
            }
        }

        public DateTime DateCreated
        {
            get
            {
                return mDateCreated;
            }
        }

        public string ToXml()
        {
            StringBuilder strb = new StringBuilder();
            strb.Append("<Info>");
            strb.AppendFormat("<MajorSyntaxVersion>{0}</MajorSyntaxVersion>", mMajorSyntaxVersion);
            strb.AppendFormat("<MinorSyntaxVersion>{0}</MinorSyntaxVersion>", mMinorSyntaxVersion);
            strb.AppendFormat("<ContentVersion>{0}</ContentVersion>", mContentVersion);
            // The "s" format writes the sortable ISO 8601 pattern without fractional seconds or
            // offset, which DateTime.Parse in the XML constructor can read back.
            strb.AppendFormat("<DateCreated>{0}</DateCreated>", mDateCreated.ToString("s"));
            strb.Append("</Info>");

            return strb.ToString();
        }

        public Info(XmlElement element)
        {
            // Children with other names are skipped, and a missing child leaves its field at zero
            // or DateTime.MinValue; non-numeric version text makes int.Parse throw
            // FormatException.
            foreach (XmlNode node in element.ChildNodes)
            {
                if (node.Name == "MajorSyntaxVersion")
                {
                    mMajorSyntaxVersion = int.Parse(node.InnerText);
                }
                else if (node.Name == "MinorSyntaxVersion")
                {
                    mMinorSyntaxVersion = int.Parse(node.InnerText);
                }
                else if (node.Name == "ContentVersion")
                {
                    mContentVersion = int.Parse(node.InnerText);
                }
                else if (node.Name == "DateCreated")
                {
                    mDateCreated = DateTime.Parse(node.InnerText);
                }
            }
        }

        public Info(int majorSyntaxVersion, int minorSyntaxVersion, int contentVersion, DateTime dateCreated)
        {
            mMajorSyntaxVersion = majorSyntaxVersion;
            mMinorSyntaxVersion = minorSyntaxVersion;
            mContentVersion = contentVersion;
            mDateCreated = dateCreated;
        }

        /// <summary>
        /// Returns at the first field that differs, so a higher major version decides the result
        /// whatever follows: major 2 minor 0 against major 1 minor 9 is positive from the major
        /// comparison alone, and the creation time only matters when all three versions are equal.
        /// </summary>
        public int CompareTo(Info toCompare)
        {
            int comparison;

            comparison = MajorSyntaxVersion.CompareTo(toCompare.MajorSyntaxVersion);
            if (comparison != 0)
            {
                return comparison;
            }

            comparison = MinorSyntaxVersion.CompareTo(toCompare.MinorSyntaxVersion);
            if (comparison != 0)
            {
                return comparison;
            }

            comparison = ContentVersion.CompareTo(toCompare.ContentVersion);
            if (comparison != 0)
            {
                return comparison;
            }

            return DateCreated.CompareTo(toCompare.DateCreated);
        }

        internal static Info ExtractInfoFromEncryptedFile(FileInfo file)
        {
            string content = Encryption.DecryptFile(file);

            // Get the info
            int start = content.IndexOf("<Info");
            string endElement = "</Info>";
            int end = content.IndexOf(endElement);
            // Takes the text from the first "<Info" through the end of the first "</Info>"; with
            // start 10 and end 50 the length is 50 - 10 + 7 = 47. Both markers must be present in
            // the decrypted text.
            string infoString = content.Substring(start, end - start + endElement.Length);

            // Build the XML document
            XmlDocument xmlDocument = new XmlDocument();
            xmlDocument.PreserveWhitespace = true;
            xmlDocument.LoadXml(infoString);

            // Return the info
            return new Info(xmlDocument.DocumentElement);
        }
    }
}
