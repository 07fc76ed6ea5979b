/*
 * Builds up an object from an XML fragment by reflection. DoLoadXml picks the starting element,
 * then Configure walks its attributes and child elements. SetMember resolves each name to a
 * settable property or a one-argument method, then either converts text to the member's type or
 * builds a child object. Child elements without a value attribute recurse, so a nested element
 * tree becomes a nested object graph. Failures for each member pass through
 * InternalHandleException, which decides whether they are rethrown or skipped.
 */
using System;
using System.Reflection;
using System.Xml;
using Intuit.Jalrato.Foundations.Portability.Reflect;
using Intuit.Jalrato.Foundations.Primary.ExceptionHandling.Config;
using Intuit.Jalrato.Foundations.PrimarySpecific.ExceptionHandling.TypeConverters;

namespace Intuit.Jalrato.Foundations.PrimarySpecific.ExceptionHandling.Config {
    /// <summary>
    /// Configures an object from XML by reflection. Each attribute sets the property of its name.
    /// Each child element sets the property of its name or is passed to the method Add + its name
    /// (for example &lt;Policy&gt; to AddPolicy); its value is the "value" attribute converted to
    /// the member's type, or else an object of the "type" attribute's type (or of the member's
    /// own type), made through its static CreateInstance() and configured from the element in
    /// turn. Strings are converted by Parse(string) where the target type has one.
    /// </summary>
    internal class SpcfDomConfiguratorImpl : SpcfDomConfigurator, ISpcfTypeConverter {
        private const BindingFlags Members = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;

        public override void DoLoadXml(Object toConfigure, String xml, String elementName) {
            XmlDocument doc = new XmlDocument();
            // With no resolver, the document cannot fetch external entities or DTDs while it
            // loads.
            doc.XmlResolver = null;
            doc.LoadXml(xml);
            XmlElement root = doc.DocumentElement;
            // When the root is not the requested element, the first element of that name anywhere
            // in the document is used. With no match, the empty node list yields null, and the
            // missing element is reported as a failed call.
            if (elementName != null && root.LocalName != elementName) {
                root = doc.GetElementsByTagName(elementName)[0] as XmlElement;
                if (root == null) {
                    throw new SpcfFailedToCallMethodException(elementName, toConfigure.GetType().FullName,
                        new XmlException("The element " + elementName + " is missing."));
                }
            }
            Configure(toConfigure, root);
        }

        private void Configure(Object target, XmlElement element) {
            foreach (XmlAttribute attr in element.Attributes) {
                // The type attribute selects the class of a child object in SetMember, so it is
                // not treated as a member name.
                if (attr.LocalName == "type") {
                    continue;
                }
                // Each member is tried on its own. When InternalHandleException returns false, the
                // failure is dropped and the remaining attributes and elements are still applied.
                try {
                    SetMember(target, attr.LocalName, attr.Value, null);
                } catch (Exception ex) {
                    if (InternalHandleException(ex)) {
                        throw;
                    }
                }
            }
            foreach (XmlNode node in element.ChildNodes) {
                XmlElement child = node as XmlElement;
                // Text, comment and whitespace nodes are skipped; only elements name members.
                if (child == null) {
                    continue;
                }
                try {
                    // An element with a value attribute is handled like an attribute. Without one,
                    // SetMember receives null text and instead builds and configures a child
                    // object from the element itself.
                    SetMember(target, child.LocalName, child.HasAttribute("value") ? child.GetAttribute("value") : null, child);
                } catch (Exception ex) {
                    if (InternalHandleException(ex)) {
                        throw;
                    }
                }
            }
        }

        /// <summary>Sets the property, or calls the Add method, named by the attribute or element.</summary>
        private void SetMember(Object target, String name, String text, XmlElement element) {
            Type type = target.GetType();
            PropertyInfo prop = type.GetProperty(name, Members);
            MethodInfo method = null;
            Type memberType;
            // A property counts only if it has a setter, public or not. A read-only property of
            // that name falls through to the method search.
            if (prop != null && prop.GetSetMethod(true) != null) {
                memberType = prop.PropertyType;
            } else {
                prop = null;
                // Add plus the name is preferred over the bare name, so <Policy> reaches AddPolicy
                // before a method called Policy. Only the first one-parameter method found by that
                // name is used.
                method = FindOneArgumentMethod(type, "Add" + name) ?? FindOneArgumentMethod(type, name);
                if (method == null) {
                    throw new SpcfFailedToCallMethodException(name, type.FullName, new MissingMemberException(type.FullName, name));
                }
                memberType = method.GetParameters()[0].ParameterType;
            }
            Object value;
            if (text != null) {
                value = TryConvertFrom(memberType, text);
                // Null from TryConvertFrom is the signal that the text could not be converted to
                // the member's type.
                if (value == null) {
                    throw new SpcfFailedToConvertValueException(text, name, type);
                }
            } else {
                // Text is null only on the child element path, so element is set here. Its type
                // attribute, resolved by name, can choose a more specific class than the member's
                // declared type.
                Type valueType = element.HasAttribute("type") ? ResolveType(element.GetAttribute("type")) : memberType;
                value = CreateObject(valueType);
                // The new object is configured from the same element before it is assigned, so the
                // parent receives a fully built child.
                Configure(value, element);
            }
            try {
                if (prop != null) {
                    prop.SetValue(target, value, null);
                } else {
                    method.Invoke(target, new Object[] { value });
                }
            } catch (TargetInvocationException ex) {
                // Reflection wraps exceptions thrown inside the setter or method, so unwrapping
                // reports the real failure as the cause.
                throw new SpcfFailedToCallMethodException(name, type.FullName, ex.InnerException);
            }
        }

        /// <summary>
        /// Scans public and non-public instance methods by exact name and returns the first with
        /// one parameter, in the order reflection lists them.
        /// </summary>
        private static MethodInfo FindOneArgumentMethod(Type type, String name) {
            foreach (MethodInfo m in type.GetMethods(Members)) {
                if (m.Name == name && m.GetParameters().Length == 1) {
                    return m;
                }
            }
            return null;
        }

        private static Object CreateObject(Type type) {
            // A public static parameterless CreateInstance is used only when its return type fits
            // the requested type. Otherwise the parameterless constructor, public or not, is
            // called.
            MethodInfo factory = type.GetMethod("CreateInstance", BindingFlags.Public | BindingFlags.Static, null, Type.EmptyTypes, null);
            if (factory != null && type.IsAssignableFrom(factory.ReturnType)) {
                return factory.Invoke(null, null);
            }
            return Activator.CreateInstance(type, true);
        }

        private static Type ResolveType(String typeName) {
            // Type.GetType handles assembly-qualified names and types in the calling assembly or
            // mscorlib. Otherwise every loaded assembly is searched, and the first match wins.
            Type t = Type.GetType(typeName, false);
            if (t != null) {
                return t;
            }
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies()) {
                t = a.GetType(typeName, false);
                if (t != null) {
                    return t;
                }
            }
            throw new TypeLoadException("Could not find the type " + typeName);
        }

        /// <summary>The text as a value of the target type, or null when it cannot be converted.</summary>
        public Object TryConvertFrom(Type targetType, String sourceValue) {
            // Any exception raised during conversion is swallowed, so text that cannot be
            // converted yields null instead of an error.
            try {
                if (targetType == typeof(String) || targetType == typeof(Object)) {
                    return sourceValue;
                }
                if (targetType.IsEnum) {
                    // Names match ignoring case, so "warn" parses to an enum member named Warn.
                    return Enum.Parse(targetType, sourceValue, true);
                }
                if (targetType.IsPrimitive) {
                    // The invariant culture keeps parsing independent of machine settings: "1.5"
                    // becomes the double 1.5 whatever the local decimal separator.
                    return Convert.ChangeType(sourceValue, targetType, System.Globalization.CultureInfo.InvariantCulture);
                }
                if (targetType == typeof(Type)) {
                    return ResolveType(sourceValue);
                }
                if (targetType == typeof(SpcfClass)) {
                    return SpcfClass.CreateInstance(ResolveType(sourceValue));
                }
                // Remaining types convert through a public static Parse(string) whose result fits
                // the target; a type without one falls through to null.
                MethodInfo parse = targetType.GetMethod("Parse", BindingFlags.Public | BindingFlags.Static, null, new Type[] { typeof(String) }, null);
                if (parse != null && targetType.IsAssignableFrom(parse.ReturnType)) {
                    return parse.Invoke(null, new Object[] { sourceValue });
                }
            } catch (Exception) {
            }
            return null;
        }
    }
}
