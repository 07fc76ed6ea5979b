using System;
using System.Collections;
using System.Globalization;
using System.Text;
using System.Xml;

namespace Intuit.Jalrato.Map.Features.EntitlementClient.Common.Data
{
    /// <summary>
    /// Properties are kept in four lists, one per type, each keyed by the lower-cased invariant
    /// name and sorted by that key.
    /// </summary>
    [Serializable]
    public sealed class Properties
     {
         /// <summary>
         /// Adds a collection of properties to this object.
         /// </summary>
         /// <param name="element">The properties to initialize the collection with.</param>
         public void AddProperties(XmlElement element)
         {
             // Child elements whose names match none of the four type names are skipped without
             // error.
             foreach (XmlNode node in element.ChildNodes)
             {
                 if (node.Name == StringProperty.TypeName)
                 {
                     // A later element with the same name, ignoring case, replaces an earlier one
                     // of the same type.
                     StringProperty property = new StringProperty((XmlElement)node);
                     SetStringProperty(property);
                 }
                 else if (node.Name == IntegerProperty.TypeName)
                 {
                     IntegerProperty property = new IntegerProperty((XmlElement)node);
                     SetIntegerProperty(property);
                 }
                 else if (node.Name == BooleanProperty.TypeName)
                 {
                     BooleanProperty property = new BooleanProperty((XmlElement)node);
                     SetBooleanProperty(property);
                 }
                 else if (node.Name == DateTimeProperty.TypeName)
                 {
                     DateTimeProperty property = new DateTimeProperty((XmlElement)node);
                     SetDateTimeProperty(property);
                 }
             }
         }

         /// <summary>
         /// Clear out the existiing property collection for reuse
         /// </summary>
         public void ClearAllProperties()
         {
             mStringProperties.Clear();
             mBooleanProperties.Clear();
             mIntegerProperties.Clear();
             mDateTimeProperties.Clear();
         }

         /// <summary>
         /// Obtains the count of all properties.
         /// </summary>
         /// <returns>Returns the count of all properties.</returns>
         public int GetTotalPropertyCount()
         {
             return mStringProperties.Count + mBooleanProperties.Count + mIntegerProperties.Count + mDateTimeProperties.Count;
         }

         /// <summary>
         /// Returns the Property based on the index. 
         /// The index is determined by lenght of Collection
         /// </summary>
         /// <returns>Property</returns>
         public Property GetProperty(int index)
         {
             // The flat index runs through strings, then integers, then booleans, then date-times.
             // For example, with 2 strings, 1 integer, 3 booleans and 1 date-time, index 3 is
             // boolean 0 and index 6 is date-time 0.
             int stringIndex = mStringProperties.Count;
             int intIndex = stringIndex + mIntegerProperties.Count;
             int booleanIndex = intIndex + mBooleanProperties.Count;

             // The Count checks skip empty groups, so a boundary shared by an empty group falls
             // through to the next non-empty group below it.
             if (index >= booleanIndex && mDateTimeProperties.Count > 0)
             {
                 // Datetime
                 return GetDateTimeProperty(index-booleanIndex);
             }
             if (index >= intIndex && mBooleanProperties.Count > 0)
             {
                 // Boolean
                 return GetBooleanProperty(index-intIndex);
             }
             else if (index >= stringIndex && mIntegerProperties.Count > 0)
             {
                 // Integer
                 return GetIntegerProperty(index-stringIndex);
             }
             else
             {
                 //String
                 return GetStringProperty(index);
             }
         }

         /// <summary>
         /// Returns the Property that matches the property name.
         /// Case insensitive
         /// </summary>
         /// <returns>Property</returns>
         public Property GetProperty(string name)
         {
             // Lookup is case-insensitive and tries types in a fixed order. If the same name
             // exists under two types, the string property wins.
             Property property = GetStringProperty(name);
            
             if (property == null)
                 property = GetIntegerProperty(name);
             if (property == null)
                 property = GetBooleanProperty(name);
             if (property == null)
                 property = GetDateTimeProperty(name);

             // This returns null when no type holds the name.
             return property;
         }

         /// <summary>
         /// Adds the property to its propers Collection based on the 
         /// property type. Either String, Integer, Boolean or DateTime
         /// </summary>
         public void SetProperty(Property prop)
         {
             // A property of any other type is ignored without error.
             if (prop is StringProperty)
                 SetStringProperty(prop);
            else if (prop is IntegerProperty)
                SetIntegerProperty(prop);
             else if (prop is BooleanProperty)
               SetBooleanProperty(prop);
             else if (prop is DateTimeProperty)
                 SetDateTimeProperty(prop);
         }

         internal void RemoveProperty(Property prop)
         {
             // Removal happens only in the list that matches the property's runtime type. A
             // property with the same name under another type stays.
             string name = prop.Name.ToLower(CultureInfo.InvariantCulture);
             if (prop is StringProperty)
                 mStringProperties.Remove(name);
             else if (prop is IntegerProperty)
                 mIntegerProperties.Remove(name);
             else if (prop is BooleanProperty)
                 mBooleanProperties.Remove(name);
             else if (prop is DateTimeProperty)
                 mDateTimeProperties.Remove(name);
         }

         internal string ToXml()
         {
             StringBuilder xmlBuilder = new StringBuilder();

             // Elements are written in the same type order as the flat index, and each group is
             // sorted by lower-cased name.
             xmlBuilder.Append("<Properties>");

             // Add all String properties
             foreach (Property prop in mStringProperties.Values)
                 xmlBuilder.Append(prop.ToXml());

             // Add all Integer properties
             foreach (Property prop in mIntegerProperties.Values)
                 xmlBuilder.Append(prop.ToXml());

             //Add all Boolean properties
             foreach (Property prop in mBooleanProperties.Values)
                 xmlBuilder.Append(prop.ToXml());

             foreach (Property prop in mDateTimeProperties.Values)
                 xmlBuilder.Append(prop.ToXml());

             xmlBuilder.Append("</Properties>");

             return xmlBuilder.ToString();
         }

         /// <summary>
         /// Keys are always the lower-cased invariant form of Name, so names that differ only in
         /// case collide.
         /// </summary>
         private SortedList mStringProperties = new SortedList();
         private SortedList mIntegerProperties = new SortedList();
         private SortedList mDateTimeProperties = new SortedList();
         private SortedList mBooleanProperties = new SortedList();

         /// <summary>
         /// Obtains the count of all string properties.
         /// </summary>
         /// <returns>Returns the count of all string properties.</returns>
         public int GetStringPropertyCount()
         {
            return mStringProperties.Count;
         }

         /// <summary>
         /// Retrieves a string property at a specific index.
         /// </summary>
         /// <param name="index">The index to retrieve the string at.</param>
         /// <returns>Returns a <see cref="StringProperty" />.</returns>
         public StringProperty GetStringProperty(int index)
         {
            // The index is into the sorted string list, so positions shift when properties are
            // added or removed.
            return (StringProperty)mStringProperties.GetByIndex(index);
         }

         /// <summary>
         /// Retrieves a specific string property.
         /// </summary>
         /// <param name="name">The name of the string property to retrieve.</param>
         /// <returns>Returns a <see cref="StringProperty" />.</returns>
         public StringProperty GetStringProperty(String name)
         {
            String nameKey = name.ToLower(CultureInfo.InvariantCulture);
            return (StringProperty)mStringProperties[nameKey];
         }

         /// <summary>
         /// Updates a string property.
         /// </summary>
         /// <param name="prop">The string property to update.</param>
         public void SetStringProperty(Property prop)
         {
             // Setting a property replaces any existing one with the same name, ignoring case. The
             // stored object keeps its original casing in Name.
             string name = prop.Name.ToLower(CultureInfo.InvariantCulture);
             mStringProperties.Remove(name);
             mStringProperties[name] = prop;
         }

         /// <summary>
         /// Obtains the count of all integer properties.
         /// </summary>
         /// <returns>Returns the count of all integer properties.</returns>
         public int GetIntegerPropertyCount()
         {
            return mIntegerProperties.Count;
         }

         /// <summary>
         /// Retrieves a integer property at a specific index.
         /// </summary>
         /// <param name="index">The index to retrieve the integer at.</param>
         /// <returns>Returns a <see cref="IntegerProperty" />.</returns>
         public IntegerProperty GetIntegerProperty(int index)
         {
            return (IntegerProperty)mIntegerProperties.GetByIndex(index);
         }

         /// <summary>
         /// Retrieves a specific integer property.
         /// </summary>
         /// <param name="name">The name of the integer property to retrieve.</param>
         /// <returns>Returns a <see cref="IntegerProperty" />.</returns>
         public IntegerProperty GetIntegerProperty(String name)
         {
            String nameKey = name.ToLower(CultureInfo.InvariantCulture);
            return (IntegerProperty)mIntegerProperties[nameKey];
         }

         /// <summary>
         /// Updates a integer property.
         /// </summary>
         /// <param name="prop">The integer property to update.</param>
         public void SetIntegerProperty(Property prop)
         {
             string name = prop.Name.ToLower(CultureInfo.InvariantCulture);
             mIntegerProperties.Remove(name);
             mIntegerProperties[name] = prop;
         }

         /// <summary>
         /// Obtains the count of all dateTime properties.
         /// </summary>
         /// <returns>Returns the count of all dateTime properties.</returns>
         public int GetDateTimePropertyCount()
         {
             return mDateTimeProperties.Count;
         }

         /// <summary>
         /// Retrieves a dateTime property at a specific index.
         /// </summary>
         /// <param name="index">The index to retrieve the date at.</param>
         /// <returns>Returns a <see cref="DateTimeProperty" />.</returns>
         public DateTimeProperty GetDateTimeProperty(int index)
         {
             return (DateTimeProperty)mDateTimeProperties.GetByIndex(index);
         }

         /// <summary>
         /// Retrieves a specific dateTime property.
         /// </summary>
         /// <param name="name">The name of the date property to retrieve.</param>
         /// <returns>Returns a <see cref="DateTimeProperty" />.</returns>
         public DateTimeProperty GetDateTimeProperty(String name) {
             String nameKey = name.ToLower(CultureInfo.InvariantCulture);
             return (DateTimeProperty)mDateTimeProperties[nameKey];
         }

         /// <summary>
         /// Updates a dateTime property.
         /// </summary>
         /// <param name="prop">The dateTime property to update.</param>
         public void SetDateTimeProperty(Property prop) 
         {
             string name = prop.Name.ToLower(CultureInfo.InvariantCulture);
             mDateTimeProperties.Remove(name);
             mDateTimeProperties[name] = prop;
         }

         /// <summary>
         /// Obtains the count of all boolean properties.
         /// </summary>
         /// <returns>Returns the count of all boolean properties.</returns>
         public int GetBooleanPropertyCount()
         {
            return mBooleanProperties.Count;
         }

         /// <summary>
         /// Retrieves a boolean property at a specific index.
         /// </summary>
         /// <param name="index">The index to retrieve the boolean at.</param>
         /// <returns>Returns a <see cref="BooleanProperty" />.</returns>
         public BooleanProperty GetBooleanProperty(int index)
         {
            return (BooleanProperty)mBooleanProperties.GetByIndex(index);
         }

         /// <summary>
         /// Retrieves a specific boolean property.
         /// </summary>
         /// <param name="name">The name of the boolean property to retrieve.</param>
         /// <returns>Returns a <see cref="BooleanProperty" />.</returns>
         public BooleanProperty GetBooleanProperty(String name)
         {
            String nameKey = name.ToLower(CultureInfo.InvariantCulture);
            return (BooleanProperty)mBooleanProperties[nameKey];
         }

         /// <summary>
         /// Updates a boolean property.
         /// </summary>
         /// <param name="prop">The boolean property to update.</param>
         public void SetBooleanProperty(Property prop) {
             string name = prop.Name.ToLower(CultureInfo.InvariantCulture);
             mBooleanProperties.Remove(name);
             mBooleanProperties[name] = prop;
         }

         public IEnumerator GetEnumerator()
         {
             // The enumerator reads the live collection through the flat index, so changes made
             // during enumeration affect what it returns.
             return new PropertiesEnumerator(this);
         }

        #region PropertiesEnumerator Class
        private class PropertiesEnumerator : IEnumerator
         {
             public PropertiesEnumerator(Properties properties)
             {
                 mProperties = properties;
                 // Starting at -1 means MoveNext must be called before Current is valid.
                 mIndex = -1;
             }

             public bool MoveNext()
             {
                 mIndex++;
                 // Enumeration ends once the index reaches the total count of all four lists.
                 if (mIndex >= mProperties.GetTotalPropertyCount())
                     return false;
                 return true;
             }

             public void Reset()
             {
                 mIndex = -1;
             }

             public object Current
             {
                 get
                 {
                     return mProperties.GetProperty(mIndex);
                 }
             }

             private Properties mProperties;
             private int mIndex;
         }
         #endregion
    }
}
