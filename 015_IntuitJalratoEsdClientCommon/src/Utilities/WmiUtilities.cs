/*
 * Checks for and reads WMI classes and properties through WQL queries built by string
 * concatenation. Every class and field name must first pass IsWmiIdentifier, and a name that fails
 * makes the query methods return false or null without querying WMI.
 */
using System.Management;
using System.Text.RegularExpressions;

namespace Intuit.Jalrato.Esd.Client.Common.Utilities
{
    static class WmiUtilities
    {
        public static bool DoesWmiClassExist(string className)
        {
            if (!IsWmiIdentifier(className)) return false;
            // Querying meta_class matches class definitions, so a class with no instances still
            // counts as existing.
            var meta = new ManagementObjectSearcher ("SELECT * FROM meta_class WHERE __CLASS = \"" + className + "\"");
            ManagementObjectCollection metaClasses = meta.Get(); 
            if (metaClasses == null) return false;             
            if (metaClasses.Count <= 0) return false;
            
            return true;
        }
        public static object QueryWmi (string className, string field)
        {
            object fieldValue = null;           
            if (!IsWmiIdentifier(className) || !IsWmiIdentifier(field)) return fieldValue;
            var wmi = new WqlObjectQuery("SELECT " + field + " FROM " + className);
            var wmiCommand = new ManagementObjectSearcher(wmi);
            ManagementObjectCollection instances = wmiCommand.Get(); 
            if ((instances != null) && (instances.Count >= 1))
            {
                // Only the first enumerated instance is read, and any further instances are
                // ignored.
                foreach (var instance in instances)
                {
                    return instance[field];
                }
            }
            return fieldValue;
        }

        public static string QueryWmiText(string domain, string field)
        {
            // A non-string property value makes this cast throw, while a null value passes through
            // as null.
            return (string)QueryWmi(domain, field);
        }

        private static bool IsWmiIdentifier(string value)
        {
            return value != null && Regex.IsMatch(value, "^[A-Za-z0-9_]+$");
        }
    }
}
