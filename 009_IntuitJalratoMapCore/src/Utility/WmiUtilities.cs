using System;
using System.Management;

namespace Intuit.Jalrato.Map.Core.Utility
{
    /// <summary>
    /// Represents a collection of commonly-used Wmi Queries.
    /// </summary>
    public static class WmiUtilities
    {
        #region Public Methods

        /// <summary>
        /// Confirms the existence of a Wmi Class by name.
        /// </summary>
        /// <param name="className">ClassName that will be queried by the Wmi Interface</param>
        /// <returns>True if the Wmi query succeeds.</returns>
        public static bool DoesWmiClassExist(string className)
        {
            // Backslashes and double quotes are escaped so the name cannot break out of the quoted
            // WQL string.
            string escapedClassName = (className ?? string.Empty).Replace("\\", "\\\\").Replace("\"", "\\\"");

            // query class to validate its existence
            ManagementObjectSearcher classes = new ManagementObjectSearcher("SELECT * FROM meta_class WHERE __CLASS = \"" + escapedClassName + "\"");

            // enumerate the class (if it exists)
            ManagementObjectCollection queriedClasses = classes.Get();

            // return false if no class name returned at all,
            // if so, the wmi data class does not exist on this os
            if (queriedClasses == null)
                return false;

            // An empty result means this OS does not define the class.
            if (queriedClasses.Count <= 0)
                return false;

            // success otherwise, the field value should be valid
            return true;
        }

        /// <summary>
        /// Performs a Wmi Query for a given Class and Field name.
        /// </summary>
        /// <param name="className">name of the Class that will be queried.</param>
        /// <param name="field">Name of the Field within the class that will be queried.</param>
        /// <returns>Null if the query failed, otherwise the requested query value.</returns>
        public static object QueryWmi(string className, string field)
        {
            object result = null;

            // Names are put straight into the WQL text, so only letters, digits and underscores
            // are accepted; anything else gives null.
            if (!IsWmiIdentifier(className) || !IsWmiIdentifier(field))
                return result;

            WqlObjectQuery WmiObjectInstanceQuery = new WqlObjectQuery("SELECT " + field + " FROM " + className);
            ManagementObjectSearcher searchRAM = new ManagementObjectSearcher(WmiObjectInstanceQuery);
            ManagementObjectCollection objQuery = searchRAM.Get();

            if (objQuery != null && objQuery.Count >= 1)
            {
                // Only the first instance is read; on machines with more than one, such as several
                // processors, the rest are ignored.
                foreach (ManagementObject objRAM in objQuery)
                {
                    return objRAM[field];
                }
            }

            return result;
        }

        /// <summary>
        /// Performs a Wmi Query for a given Class and Field name and reads the result as a string.
        /// </summary>
        /// <param name="domain">Name of Class </param>
        /// <param name="field">Name of the Field within the class that will be queried.</param>
        /// <returns>Null if the query failed, otherwise the requested query value as a string.</returns>
        public static string QueryWmiText(string domain, string field)
        {
            // The direct cast throws if the property is not a string; a missing result stays null.
            return (string)QueryWmi(domain, field);
        }

        #endregion

        private static bool IsWmiIdentifier(string name)
        {
            // A null or empty name is never a valid identifier.
            if (string.IsNullOrEmpty(name))
                return false;

            foreach (char c in name)
            {
                if (!Char.IsLetterOrDigit(c) && c != '_')
                    return false;
            }
            return true;
        }
    }
}
