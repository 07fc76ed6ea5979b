/*
 * Typed name-value properties that round-trip through an XML element with Name, Value, ModelTypeId
 * and PropertyId children and a DescriptorId attribute. The abstract base holds the data and does
 * the reading and writing. Each sealed subclass only supplies its element name, taken from its
 * TypeName. The integer, boolean and date kinds also add a typed view that parses or formats the
 * stored string on every access. A property can be built empty and filled through the setters, or
 * read from an XmlElement.
 */
using System;
using System.Globalization;
using System.Text;
using System.Xml;

using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Utilities;

namespace Intuit.Jalrato.Map.Features.EntitlementClient.Common.Data
{
    /// <summary>
    /// This is a Property
    /// </summary>
    [Serializable]
    public abstract class Property
    {
        protected Property()
        { }

        /// <summary>
        /// Children are matched by exact name. Unknown children are ignored, a missing child leaves
        /// its field null or zero, and a repeated child overwrites the earlier one. ModelTypeId and
        /// PropertyId are parsed with the invariant culture; non-numeric text throws
        /// FormatException, and out-of-range text throws OverflowException.
        /// </summary>
        internal Property(XmlElement element)
        {
            foreach (XmlNode child in element.ChildNodes)
            {
                if (child.Name == "Name")
                {
                    mName = child.InnerText;
                }
                else if (child.Name == "Value")
                {
                    mValue = child.InnerText;
                }
                else if (child.Name == "ModelTypeId")
                {
                    mModelTypeId = int.Parse(child.InnerText, CultureInfo.InvariantCulture);
                }
                else if (child.Name == "PropertyId")
                {
                    mPropertyId = int.Parse(child.InnerText, CultureInfo.InvariantCulture);
                }
            }
            // GetAttribute returns an empty string, not null, when the attribute is absent.
            mDescriptorId = element.GetAttribute("DescriptorId");
        }


        /// <summary>
        /// Name and Value pass through XmlUtilities.XmlString, while DescriptorId and the two
        /// numbers are written as they stand. The element name comes from the caller, which is each
        /// subclass's TypeName.
        /// </summary>
        internal string ToXml(string elementName)
        {
            StringBuilder builder = new StringBuilder();
            builder.AppendFormat("<{0} DescriptorId=\"{1}\">", elementName, DescriptorId);
            builder.AppendFormat("<Name>{0}</Name>", XmlUtilities.XmlString(Name));
            builder.AppendFormat("<Value>{0}</Value>", XmlUtilities.XmlString(Value));
            builder.AppendFormat("<ModelTypeId>{0}</ModelTypeId>", ModelTypeId);
            builder.AppendFormat("<PropertyId>{0}</PropertyId>", PropertyId);
            builder.AppendFormat("</{0}>", elementName);

            return builder.ToString();
        }

        /// <summary>
        /// Each subclass implements this by passing its TypeName to ToXml(string).
        /// </summary>
        public abstract string ToXml();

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

        public string DescriptorId
        {
            get { return mDescriptorId; }
            set { mDescriptorId = value; }
        }

        public int PropertyId
        {
            get { return mPropertyId; }
            set { mPropertyId = value; }
        }

        public int ModelTypeId
        {
            get { return mModelTypeId; }
            set { mModelTypeId = value; }
        }

        /// <summary>
        /// These fields are protected so that the subclasses' typed accessors can read and write
        /// the raw value string directly.
        /// </summary>
        protected string mName;
        protected string mValue;
        protected string mDescriptorId;
        protected int mPropertyId;
        protected int mModelTypeId;
    }

    [Serializable]
    public sealed class StringProperty : Property
    {
        public static readonly string TypeName = "StringProperty";

        public StringProperty()
            : base()
        {
        }

        public StringProperty(XmlElement node) : base(node)
        {
        }

        public override string ToXml()
        {
            return ToXml(TypeName);
        }
    }

    /// <summary>
    /// This is an IntegerProperty
    /// </summary>
    [Serializable]
    public sealed class IntegerProperty : Property
    {
        public static readonly string TypeName = "IntegerProperty";

        public IntegerProperty()
            : base()
        {
        }

        public IntegerProperty(XmlElement node) : base(node)
        {
        }

        public override string ToXml()
        {
            return ToXml(TypeName);
        }
        /// <summary>
        /// Parsed on every read with the current culture, so a null or non-numeric Value throws.
        /// The setter stores the number's string form; for example, 42 becomes "42".
        /// </summary>
        public int ValueAsInteger
        {
            get { return Int32.Parse(mValue); }
            set { mValue = value.ToString(); }
        }
    }

    /// <summary>
    /// This is BooleanProperty
    /// </summary>
    [Serializable]
    public sealed class BooleanProperty : Property
    {
        public static readonly string TypeName = "BooleanProperty";

        public BooleanProperty()
            : base()
        {
        }

        public BooleanProperty(XmlElement node) : base(node)
        {
        }

        public override string ToXml()
        {
            return ToXml(TypeName);
        }

        /// <summary>
        /// Boolean.Parse accepts only True or False, in any case. The setter writes True or False,
        /// so a value set here always reads back.
        /// </summary>
        public bool ValueAsBoolean
        {
            get { return Boolean.Parse(mValue); }
            set { mValue = value.ToString(); }
        }
    }

    /// <summary>
    /// This DateTime Property
    /// </summary>
    [Serializable]
    public sealed class DateTimeProperty : Property
    {
        public static readonly string TypeName = "DateTimeProperty";

        public DateTimeProperty()
            : base()
        {
        }

        public DateTimeProperty(XmlElement node) : base(node)
        {
        }

        public override string ToXml()
        {
            return ToXml(TypeName);
        }
        /// <summary>
        /// DateTime.Parse and Convert.ToString both use the current culture, so the stored text
        /// follows that culture's date format.
        /// </summary>
        public DateTime ValueAsDateTime
        {
            get { return DateTime.Parse(mValue); }
            set { mValue = Convert.ToString(value); }
        }
    }
}
