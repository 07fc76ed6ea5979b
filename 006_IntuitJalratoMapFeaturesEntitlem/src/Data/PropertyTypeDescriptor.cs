/*
 * Describes one property type read from XML (its id, type name, domain and optional value
 * constraint) and acts as a factory and lookup for Property instances of that type. The
 * constructor picks the constraint class from the constraint element's name and the domain.
 * CreateProperty then hands the value to that constraint, takes an enumeration's property id where
 * there is one, and builds the Property subclass that matches the domain. The other lookups work
 * only for enumerated types and throw InvalidPropertyTypeForOperationException otherwise.
 */
using System;
using System.Globalization;
using System.Xml;

using Intuit.Jalrato.Map.Features.EntitlementClient.Common.ExceptionHandling;

namespace Intuit.Jalrato.Map.Features.EntitlementClient.Common.Data
{
    /// <summary>
    /// Definition of a Property Type
    /// </summary>
    public sealed class PropertyTypeDescriptor
    {
        public PropertyTypeDescriptor(XmlElement node)
        {
            // The Id attribute becomes the DescriptorId that created properties carry. An absent
            // attribute gives an empty string.
            mDescriptorId = node.GetAttribute("Id");
            foreach (XmlNode child in node.ChildNodes)
            {
                if (child.Name == "TypeName")
                {
                    mName = child.InnerText;
                }
                else if(child.Name == "DomainName")
                {
                    mDomainName = child.InnerText;
                }
                else if(child.Name == "ModelTypeId")
                {
                    mModelTypeId = int.Parse(child.InnerText, CultureInfo.InvariantCulture);
                }
                else if(child.Name == "DomainValueConstraint")
                {
                    // Only the first child of DomainValueConstraint is used. A Range becomes an
                    // integer or date-time range for those domains; for example, Range under
                    // domain Integer gives IntegerRangeConstraint. Anything else, including a
                    // Range on another domain, is treated as an enumeration. DomainName must
                    // already be read at this point, so its child has to come before
                    // DomainValueConstraint.
                    XmlElement constraint = (XmlElement)child.FirstChild;
                    if ((constraint.Name == "Range") && (DomainName.ToLower() == "integer"))
                    {
                        mConstraint = new IntegerRangeConstraint(constraint);
                    }
                    else if ((constraint.Name == "Range") && (DomainName.ToLower() == "datetime"))
                    {
                        mConstraint = new DateTimeRangeConstraint(constraint);
                    }
                    else
                    {
                        mConstraint = new EnumerationConstraint(constraint);
                    }
                }
            }
        }


        /// <summary>
        /// Creates a property based on this definition.
        /// </summary>
        public Property CreateProperty(string propertyValue)
        {
            int propertyId;
            // For an enumeration, the property id is looked up from the value. Other constraints
            // are only given the value to Check, and the id stays 0. With no constraint, the value
            // is used as it stands.
            if (mConstraint is EnumerationConstraint)
            {
                propertyId = ((EnumerationConstraint)mConstraint).GetPropertyIdFromEnumeratedValue(propertyValue);
            }
            else if (mConstraint != null)
            {
                propertyId = 0;
                mConstraint.Check(propertyValue);
            }
            else
            {
                propertyId = 0;
            }

            Property property;
            // The domain picks the subclass case-insensitively; for example, DateTime gives
            // DateTimeProperty. Any other domain throws ArgumentOutOfRangeException, with the
            // lowercased domain text passed as the parameter-name argument.
            switch (DomainName.ToLower(CultureInfo.InvariantCulture))
            {
                case "string":
                    property = new StringProperty();
                    break;
                case "integer":
                    property = new IntegerProperty();
                    break;
                case "boolean":
                    property = new BooleanProperty();
                    break;
                case "datetime":
                    property = new DateTimeProperty();
                    break;
                default:
                    throw new ArgumentOutOfRangeException(
                        DomainName.ToLower(CultureInfo.InvariantCulture) + " is not supported");
            }
            // The new property is filled from this descriptor, so its ToXml output carries the
            // descriptor's id, name and model type along with the given value.
            property.ModelTypeId = mModelTypeId;
            property.DescriptorId = mDescriptorId;
            property.Name = mName;
            property.Value = propertyValue;
            property.PropertyId = propertyId;

            return property;
        }

        /// <summary>
        /// Returns the enumeration's allowed values. Types without an enumeration constraint throw
        /// instead of returning an empty array.
        /// </summary>
        public String[] GetValidProperties()
        {
            EnumerationConstraint enumerationConstraint = Constraint as EnumerationConstraint;

            if (null == enumerationConstraint)
            {
                throw new InvalidPropertyTypeForOperationException(
                    "Unable to get enumeration values for " + mName);
            }

            return enumerationConstraint.GetValues();
        }

        public int GetPropertyIdByValue(String propertyValue)
        {
            EnumerationConstraint enumerationConstraint = Constraint as EnumerationConstraint;

            if (null == enumerationConstraint)
            {
                throw new InvalidPropertyTypeForOperationException(
                    "Unable to get enumeration values for " + mName);
            }

            return enumerationConstraint.GetPropertyIdFromEnumeratedValue(propertyValue);
        }

        /// <summary>
        /// Maps an id back to its enumerated text: the constraint supplies the EnumeratedValue, and
        /// its Value is returned.
        /// </summary>
        public string GetPropertyValueById(int propertyId)
        {
            EnumerationConstraint enumerationConstraint = Constraint as EnumerationConstraint;

            if (null == enumerationConstraint)
            {
                throw new InvalidPropertyTypeForOperationException(
                    "Unable to get enumeration values for " + mName);
            }

            EnumeratedValue enumeratedValue = enumerationConstraint.GetEnumeratedValueFromPropertyId(propertyId);
            return enumeratedValue.Value;
        }


        public string DescriptorId
        {
            get { return mDescriptorId; }
        }

        public PropertyTypeDescriptorConstraint Constraint
        {
            get { return mConstraint; }
        }

        public string Name
        {
            get { return mName; }
        }

        public string DomainName
        {
            get { return mDomainName; }
        }

        public int ModelTypeId
        {
            get { return mModelTypeId; }
        }

        private string mDescriptorId;
        private PropertyTypeDescriptorConstraint mConstraint;
        private string mName;
        private string mDomainName;
        private int mModelTypeId;
    }
}
