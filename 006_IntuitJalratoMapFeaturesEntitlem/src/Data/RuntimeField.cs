/*
 * Named runtime values that serialize to an XML element with Name and Value children, under an
 * element named after the concrete type. The abstract base stores both as strings and builds the
 * XML. Each sealed subclass supplies its TypeName, and the integer, boolean and date kinds add a
 * typed view that parses or formats the stored string. XmlStringRuntimeField differs: it reads
 * Value as inner XML, so its markup is kept rather than reduced to text.
 */
using System;
using System.Xml;
using System.Text;

namespace Intuit.Jalrato.Map.Features.EntitlementClient.Common.Data
{
    public abstract class RuntimeField
    {
        /// <summary>
        /// Only Name and Value children are read, by exact name. Other children are ignored, a
        /// missing child leaves its field null, and a repeated child overwrites the earlier one.
        /// </summary>
        internal RuntimeField(XmlElement element)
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
            }
        }

        protected RuntimeField(string name, string value)
        {
            mName = name;
            mValue = value;
        }

        public abstract string ToXml();

        /// <summary>
        /// Name and Value are formatted into the XML as they are, with no escaping. This is how
        /// XmlStringRuntimeField writes its markup back out as elements.
        /// </summary>
        internal string ToXml(string elementId)
        {
            StringBuilder builder = new StringBuilder();
            builder.AppendFormat("<{0}>", elementId);
            builder.AppendFormat("<Name>{0}</Name>", Name);
            builder.AppendFormat("<Value>{0}</Value>", Value);
            builder.AppendFormat("</{0}>", elementId);

            return builder.ToString();
        }

        /// <summary>
        /// Parameterless constructor used by XmlStringRuntimeField, which fills Name and Value
        /// itself.
        /// </summary>
        public RuntimeField() { }

        public string Name
        {
            get
            {
                return mName;
            }
            set
            {
                mName = value;
            }
        }

        public string Value
        {
            get
            {
                return mValue;
            }
            set
            {
                mValue = value;
            }
        }


        /// <summary>
        /// Name is reached only through its property, while subclasses use mValue directly in their
        /// typed accessors.
        /// </summary>
        private string mName;


        protected string mValue;
    }

    /// <summary>
    /// This is StringRuntimeField
    /// </summary>
    [Serializable]
    public sealed class StringRuntimeField : RuntimeField
    {
        public static readonly string TypeName = "StringRuntimeField";

        public StringRuntimeField(string name, string value) : base(name, value)
        {
        }

        public StringRuntimeField(XmlElement node) : base(node)
        {
        }

        public override string ToXml()
        {
            return ToXml(TypeName);
        }

    }

    /// <summary>
    /// This is IntegerRuntimeField
    /// </summary>
    [Serializable]
    public sealed class IntegerRuntimeField : RuntimeField
    {

        public static readonly string TypeName = "IntegerRuntimeField";

        public IntegerRuntimeField(string name, string value) : base(name,value)
        {
        }

        public IntegerRuntimeField(XmlElement node) : base(node)
        {
        }

        public override string ToXml()
        {
            return ToXml(TypeName);
        }
        /// <summary>
        /// Parsed on every read with the current culture, so null or non-numeric text throws. The
        /// setter writes the decimal string; for example, -7 becomes "-7".
        /// </summary>
        public int ValueAsInteger
        {

            get { return Int32.Parse(mValue);}
            set { mValue = value.ToString();}
        }
    }

    /// <summary>
    /// This is BooleanRuntimeField
    /// </summary>
    [Serializable]
    public sealed class BooleanRuntimeField : RuntimeField
    {
        public static readonly string TypeName = "BooleanRuntimeField";

        public BooleanRuntimeField(string name, string value) : base(name,value)
        {
        }

        public BooleanRuntimeField(XmlElement node) : base(node)
        {
        }

        public override string ToXml()
        {
            return ToXml(TypeName);
        }

        /// <summary>
        /// Reads True or False in any case. The setter always writes True or False.
        /// </summary>
        public bool ValueAsBoolean
        {
            get { return Boolean.Parse(mValue);}
            set { mValue = value.ToString();}
        }
    }

    /// <summary>
    /// This DateTime RuntimeField
    /// </summary>
    [Serializable]
    public sealed class DateTimeRuntimeField : RuntimeField
    {
        public static readonly string TypeName = "DateTimeRuntimeField";

        public DateTimeRuntimeField(string name, string value) : base(name,value)
        {
        }

        public DateTimeRuntimeField(XmlElement node) : base(node)
        {
        }

        public override string ToXml()
        {
            return ToXml(TypeName);
        }
        /// <summary>
        /// Both directions use the current culture's date format.
        /// </summary>
        public DateTime ValueAsDateTime
        {
            get { return DateTime.Parse(mValue); }
            set { mValue = Convert.ToString(value); }
        }
    }

    /// <summary>
    /// This XmlString RuntimeField
    /// NOTE - This class is different from the other fields in that it contains
    /// unescapted XML tags as the value.  It is most often used for custom data
    /// fields to extend the license model
    /// </summary>
    [Serializable]
    public sealed class XmlStringRuntimeField : RuntimeField
    {
        public static readonly string TypeName = "XmlStringRuntimeField";

        public XmlStringRuntimeField(string name, string value) : base(name,value)
        {
        }

        /// <summary>
        /// Value is taken as InnerXml so that child markup survives; for example,
        /// &lt;Value&gt;&lt;a x="1"/&gt;&lt;/Value&gt; stores &lt;a x="1"/&gt;. Name uses plain
        /// text.
        /// </summary>
        public XmlStringRuntimeField(XmlElement node)
        {
            foreach(XmlNode child in node.ChildNodes)
            {
                if (child.Name == "Name")
                {
                    this.Name = child.InnerText;
                }
                else if (child.Name == "Value")
                {
                    this.Value = child.InnerXml;
                }
            }
        }

        public override string ToXml()
        {
            return ToXml(TypeName);
        }
    }
}
