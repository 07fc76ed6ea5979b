/*
 * Holds one owner's typed runtime fields in a Hashtable keyed by field name. The table is filled
 * either from a RuntimeFields element or through the Set methods, and ToXml writes it back. The
 * element name of each child picks a RuntimeField subclass by its TypeName, and each typed getter
 * casts the stored field to the type asked for. Since a name maps to a single field, setting the
 * same name again replaces the earlier field, whatever its type.
 */
using System.Collections;
using System.Security;
using System.Text;
using System.Xml;

namespace Intuit.Jalrato.Map.Features.EntitlementClient.Common.Data
{
    /// <summary>
    /// The runtime fields one owner keeps for an entitlement in the data store's RuntimeData
    /// element: &lt;RuntimeFields Owner="..."&gt; holding typed fields by name.
    /// </summary>
    public sealed class RuntimeFields
    {
        public RuntimeFields(string owner)
        {
            mOwner = owner;
        }

        public RuntimeFields(XmlElement element)
        {
            mOwner = element.GetAttribute("Owner");
            // Only element children become fields. Text, comments and elements whose local name
            // matches no known TypeName are skipped, so they are absent from the next ToXml.
            foreach (XmlNode child in element.ChildNodes)
            {
                XmlElement field = child as XmlElement;
                if (field == null)
                {
                    continue;
                }

                RuntimeField runtimeField = null;
                if (field.LocalName == StringRuntimeField.TypeName)
                {
                    runtimeField = new StringRuntimeField(field);
                }
                else if (field.LocalName == IntegerRuntimeField.TypeName)
                {
                    runtimeField = new IntegerRuntimeField(field);
                }
                else if (field.LocalName == BooleanRuntimeField.TypeName)
                {
                    runtimeField = new BooleanRuntimeField(field);
                }
                else if (field.LocalName == DateTimeRuntimeField.TypeName)
                {
                    runtimeField = new DateTimeRuntimeField(field);
                }
                else if (field.LocalName == XmlStringRuntimeField.TypeName)
                {
                    runtimeField = new XmlStringRuntimeField(field);
                }

                if (runtimeField != null)
                {
                    // If two elements carry the same name, the later one replaces the earlier.
                    mFields[runtimeField.Name] = runtimeField;
                }
            }
        }

        public string Owner
        {
            get { return mOwner; }
        }

        public string ToXml()
        {
            StringBuilder builder = new StringBuilder();
            builder.AppendFormat("<RuntimeFields xmlns=\"{0}\" Owner=\"{1}\">",
                DataRepository.DefaultNamespace, SecurityElement.Escape(mOwner));
            // Hashtable order is not insertion order, so the fields may come out in any order.
            foreach (RuntimeField field in mFields.Values)
            {
                builder.Append(field.ToXml());
            }
            builder.Append("</RuntimeFields>");
            return builder.ToString();
        }

        public StringRuntimeField GetStringField(string name)
        {
            // Returns null when the name is missing, because the Hashtable indexer gives null for
            // an absent key, or when the field stored under the name has another type.
            return mFields[name] as StringRuntimeField;
        }

        public IntegerRuntimeField GetIntegerField(string name)
        {
            return mFields[name] as IntegerRuntimeField;
        }

        public BooleanRuntimeField GetBooleanField(string name)
        {
            return mFields[name] as BooleanRuntimeField;
        }

        public DateTimeRuntimeField GetDateTimeField(string name)
        {
            return mFields[name] as DateTimeRuntimeField;
        }

        public XmlStringRuntimeField GetXmlStringField(string name)
        {
            return mFields[name] as XmlStringRuntimeField;
        }

        public void SetStringField(string name, string value)
        {
            // The value is XML-escaped here, so the field holds text ready for ToXml; for example,
            // "a<b" is stored as "a&lt;b".
            mFields[name] = new StringRuntimeField(name, SecurityElement.Escape(value));
        }

        public void SetIntegerField(string name, int value)
        {
            // Integers and booleans are stored as their ToString text, e.g. 42 as "42" and true as
            // "True".
            mFields[name] = new IntegerRuntimeField(name, value.ToString());
        }

        public void SetBooleanField(string name, bool value)
        {
            mFields[name] = new BooleanRuntimeField(name, value.ToString());
        }

        public void SetDateTimeField(string name, System.DateTime value)
        {
            DateTimeRuntimeField field = new DateTimeRuntimeField(name, null);
            // The DateTime goes in through the ValueAsDateTime setter rather than as constructor
            // text.
            field.ValueAsDateTime = value;
            mFields[name] = field;
        }

        public void SetXmlStringField(string name, string xml)
        {
            // The xml text is stored as given, without the escaping that SetStringField applies.
            mFields[name] = new XmlStringRuntimeField(name, xml);
        }

        private readonly string mOwner;
        private readonly Hashtable mFields = new Hashtable();
    }
}
