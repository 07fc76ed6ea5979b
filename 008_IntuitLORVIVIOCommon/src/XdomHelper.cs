/*
 * Extension helpers for reading typed values out of LINQ to XML elements and attributes, and for
 * writing optional values back. Each reader looks up one direct child element or attribute by name
 * and returns a fallback (empty string, 0, -1, false, DateTime.MinValue or null) when it is
 * missing. A present value goes through the type's Parse, so malformed text throws, except in
 * ElementDate and ElementsDouble, which use TryParse. Serialize and StringToDictionary form a
 * round trip for string dictionaries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security;
using System.Xml.Linq;

namespace Intuit.LORVIVIO.Common
{
   public static class XdomHelper
   {
      /// <summary>
      /// Returns the text of the first direct child with this name, or an empty string when there
      /// is none, so callers cannot tell a missing element from an empty one.
      /// </summary>
      public static string ElementString(this XElement el, XName elementName)
      {
         XElement element = el.Element(elementName);
         if (element != null)
            return element.Value;
         return "";
      }
      public static string ElementStringCloud(this XElement el, XName elementName)
      {
         XElement element = el.Element(elementName);
         // Since Cloud doesn't send empty element, if Description tag is missing in XML payload,
         // it means empty string. To make this dirty work with Error checking,
         // we have to return some string not empty
         if (element != null)
         {
            return string.IsNullOrEmpty(element.Value) ? " " : element.Value;
         }
         return " ";
      }

      public static string AttributeString(this XElement el, XName attributeName)
      {
         XAttribute attribute = el.Attribute(attributeName);
         if (attribute != null)
            return attribute.Value;
         return "";
      }
      /// <summary>
      /// A missing attribute gives -1. Text that is not an integer makes int.Parse throw
      /// FormatException, and an out-of-range number throws OverflowException.
      /// </summary>
      public static int AttributeInt(this XElement el, XName attributeName)
      {
         XAttribute attribute = el.Attribute(attributeName);
         if (attribute != null)
            return int.Parse(attribute.Value);
         return -1;
      }
      /// <summary>
      /// Uses the same -1 fallback as AttributeInt; double.Parse reads the text with the current
      /// culture's number format.
      /// </summary>
      public static double AttributeDouble(this XElement el, XName attributeName)
      {
         XAttribute attribute = el.Attribute(attributeName);
         if (attribute != null)
            return double.Parse(attribute.Value);
         return -1;
      }
      public static long AttributeLong(this XElement el, XName attributeName)
      {
         XAttribute attribute = el.Attribute(attributeName);
         if (attribute != null)
            return long.Parse(attribute.Value);
         return 0; // 0 is a valid id for qbxml in my opinion. So don't use -1 as null
      }
      /// <summary>
      /// Reads a bool attribute on a named child element; a missing child and a missing attribute
      /// both give false. bool.Parse accepts only true or false, in any letter case, so text such
      /// as 1 throws.
      /// </summary>
      public static bool AttributeBoolofElement(this XElement el, XName attributeName, XName elementName)
      {
          XElement element = el.Element(elementName);
          if (element != null)
          {
             XAttribute attribute = element.Attribute(attributeName);
             if (attribute != null)
                 return bool.Parse(attribute.Value);
          }
          return false;
      }
      public static bool AttributeBool(this XElement el, XName attributeName)
      {
          XAttribute attribute = el.Attribute(attributeName);
          if (attribute != null)
              return bool.Parse(attribute.Value);
          return false;
      }

      public static bool ElementBool(this XElement el, XName elementName)
      {
          XElement element = el.Element(elementName);
          if (element != null)
              return bool.Parse(element.Value);
          return false;
      }
      public static long ElementLong(this XElement el, XName elementName)
      {
         XElement element = el.Element(elementName);
         if (element != null)
            return long.Parse(element.Value);
         return 0;
      }
      public static UInt32 ElementUint(this XElement el, XName elementName)
      {
         XElement element = el.Element(elementName);
         if (element != null)
             return UInt32.Parse(element.Value);
         return 0;
      }
      public static UInt64 ElementULong(this XElement el, XName elementName)
      {
         XElement element = el.Element(elementName);
         if (element != null)
             return UInt64.Parse(element.Value);
         return 0;
      }
      /// <summary>
      /// Unlike the other element readers, this never throws on bad text: a missing element and
      /// unparsable text both give DateTime.MinValue.
      /// </summary>
      public static DateTime ElementDate(this XElement el, XName elementName)
      {
         XElement element = el.Element(elementName);
         if (element != null)
         {
             DateTime d;
             if (DateTime.TryParse(element.Value, out d) == false)
                 return DateTime.MinValue;

             return d;
         }

         return DateTime.MinValue;
      }
      public static int ElementInt(this XElement el, XName elementName)
      {
         XElement element = el.Element(elementName);
         if (element != null)
            return int.Parse(element.Value);
         return 0;
      }
      /// <summary>
      /// An element that is present but empty also gives 0 instead of throwing; for example, an
      /// empty Qty element returns 0.
      /// </summary>
      public static double ElementDouble(this XElement el, XName elementName)
      {
         XElement element = el.Element(elementName);
         if (element != null && !string.IsNullOrEmpty(element.Value))
            return double.Parse(element.Value);
         return 0;
      }
      /// <summary>
      /// Walks down the path one child at a time. For example, names A then B on R containing A
      /// containing B with text x return x. If any step is missing the result is an empty string,
      /// and an empty path returns the full text of el itself.
      /// </summary>
      public static string ElementsString(this XElement el, IEnumerable<XName> elementNames)
      {
         XElement element = el;
         foreach (XName name in elementNames)
         {
            element = element.Element(name);
            if (element == null)
               return "";
         }

         if (element != null)
            return element.Value;
         return "";
      }
      /// <summary>
      /// Takes plain strings, which convert implicitly to XName; a missing element and a missing
      /// attribute both give an empty string.
      /// </summary>
      public static string ElementAttributeString(this XElement e1, string elementName, string attributeName)
      {
         XElement element =e1.Element(elementName);
         if (element == null)
             return "";

         return AttributeString(element, attributeName);
      }

      /// <summary>
      /// A missing element and an element holding 0 both return null, so 0 counts as no id. Any
      /// other text goes through UInt64.Parse and throws unless it is a non-negative integer.
      /// </summary>
      public static UInt64? ElementId(this XElement el, XName elementName)
      {
         XElement element = el.Element(elementName);
         if (element != null)
         {
            UInt64 id = UInt64.Parse(element.Value);
            if (id != 0)
               return id;
         }
         return null;
      }
      /// <summary>
      /// Returns the stored token minus one, so 5 gives 4. A value of 0 or a missing element gives
      /// null, and because 0 is excluded the subtraction cannot wrap below zero.
      /// </summary>
      public static uint? ElementSyncToken(this XElement el, XName elementName)
      {
         XElement element = el.Element(elementName);
         if (element != null)
         {
            uint token = uint.Parse(element.Value);
            if (token != 0)
               return token - 1;
         }
         return null;
      }
      /// <summary>
      /// Uses TryParse on the text at the path, so a missing path (empty string) and non-numeric
      /// text both yield 0.
      /// </summary>
      public static double ElementsDouble(this XElement el, IEnumerable<XName> elementNames)
      {
         double d;

         return !double.TryParse(el.ElementsString(elementNames), out d) ? 0 : d;
      }

      /// <summary>
      /// Null or empty input gives an empty string, and text that does not parse as a date is
      /// returned unchanged. A parsed date is re-rendered with DateTime.ToString in the current
      /// culture, so the result carries no offset and no fractional seconds.
      /// </summary>
      public static string DateString(this string s)
      {
          //2008-03-17T14:50:19.0743919-07:00
          if (string.IsNullOrEmpty(s))
              return "";
          else
          {
              DateTime dt;

              if (DateTime.TryParse(s, out dt) == false)
                  return s;
              return dt.ToString();
          }
      }

      /// <summary>
      /// Builds the text by repeated string concatenation inside Aggregate, with entries in the
      /// dictionary's enumeration order. An empty dictionary yields only the opening and closing
      /// Dictionary tags.
      /// </summary>
      public static string Serialize(this IDictionary<string, string> dictionary)
      {
         // Keys and values are XML-escaped before concatenation, so StringToDictionary can parse
         // them back.
         string result = dictionary.Aggregate("<Dictionary>", (current, kvp) => current + ("<Entry>" + "<Key>" + SecurityElement.Escape(kvp.Key) + "</Key>"
                                                                                       + "<Value>" + SecurityElement.Escape(kvp.Value) + "</Value>" + "</Entry>"));
         return result + "</Dictionary>";
      }

      /// <summary>
      /// Reads every Entry child of the root, whatever the root is named, and a missing Key or
      /// Value becomes an empty string. Malformed XML makes XElement.Parse throw, and two entries
      /// with the same key make ToDictionary throw ArgumentException.
      /// </summary>
      public static Dictionary<string, string> StringToDictionary(string source)
      {
          XElement xmlSource = XElement.Parse(source);

          // convert the nodes to a dictionary
          return xmlSource.Elements("Entry").ToDictionary(xmlEntry => xmlEntry.ElementString("Key"), xmlEntry => xmlEntry.ElementString("Value"));
      }

      /// <summary>
      /// Returns null instead of an element when there is no value. LINQ to XML ignores null
      /// content, so the result can be passed straight into a parent's constructor or Add to leave
      /// the element out.
      /// </summary>
      public static XElement NullableToXml<T>(this Nullable<T> value, XName name) where T : struct
      {
          return value.HasValue ? new XElement(name, value) : null;
      }
      /// <summary>
      /// Follows the same pattern as NullableToXml, with 0 treated as absent.
      /// </summary>
      public static XElement NonZeroToXml(this long value, XName name)
      {
          return value != 0 ? new XElement(name, value) : null;
      }
   }
}
