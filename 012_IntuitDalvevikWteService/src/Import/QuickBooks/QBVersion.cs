using System;
using System.Linq;

namespace Intuit.Dalvevik.Wte.Service.Import.QuickBooks
{
    /// <summary>
    /// Class used for property comparison operations between different versions of QuickBooks.
    /// 
    /// This class provides facility to compare two different versions of QuickBooks
    /// on the following operators :
    /// 
    ///     ==  - returns true, when values are equal
    ///     !=  - returns true, when values are not equal
    ///     >=  - returns true, when LHS is greater than or equal to RHS
    ///     <=  - returns true, when LHS is smaller than or equql to RHS
    ///     >   - returns true, when LHS is greater than RHS
    ///     <   - returns true, when LHS is smaller than RHS
    /// </summary>
    public class QBVersion
    {
        public QBVersion(int _majorVersion, int _minorVersion)
        {
            majorVersion = _majorVersion;
            minorVersion = _minorVersion;
        }

        public int MajorVersion { get { return majorVersion; } set { majorVersion = value; } }
        private int majorVersion;

        public int MinorVersion { get { return minorVersion; } set { minorVersion = value; } }
        private int minorVersion;

        public override string ToString()
        {
            return String.Format("{0}.{1}", MajorVersion, MinorVersion);
        }

        /// <summary>
        /// Reads "major.minor", and a missing part becomes 0. "13" gives 13.0. Non-numeric parts
        /// throw FormatException, and a null string throws NullReferenceException.
        /// </summary>
        public static QBVersion Parse(string versionStr)
        {
            string[] versionParts = versionStr.Split(new char[] { '.' });
            int majorVersion = (versionParts.Length > 0 ? int.Parse(versionParts[0]) : 0);
            int minorVersion = (versionParts.Length > 1 ? int.Parse(versionParts[1]) : 0);
            return new QBVersion(majorVersion, minorVersion);
        }

        /// <summary>
        /// Parse the double as a version number.
        /// The double version uses a single digit for the minor version number 
        /// hence, strings for version "2.1" and "2.10" must be differntiable.
        /// Double will not differentiate between the two because both are 
        /// represented by 2.1.
        /// </summary>
        /// <param name="version"></param>
        /// <returns></returns>
        public static QBVersion Parse(double version)
        {
            // Formatting with "0.0" keeps one decimal place, so 2.1 gives "2.1", giving minor 1.
            // The text always uses '.' as the decimal separator, whatever the current culture.
            return Parse(version.ToString("0.0", System.Globalization.CultureInfo.InvariantCulture));
        }

        #region Comparison

        /// <summary>
        /// Compare two QBVersion instances. Returns true, if all properties of given 
        /// instances have same values. 
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            bool result = false;
            if (obj != null && GetType() == obj.GetType())
            {
                QBVersion companion = (QBVersion)obj;
                if (this.MajorVersion == companion.MajorVersion && this.MinorVersion == companion.MinorVersion)
                {
                    result = true;
                }
            }
            return result;
        }

        /// <summary>
        /// Calculates and returns the hashcode for the instance of this type.
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            // Equal versions get equal hashes. Unequal ones may collide, for example 1.2 and 2.1
            // both give 3.
            return majorVersion + minorVersion;
        }

        /// <summary>
        /// Returns true, if the lhs and rhs match on all their properties.
        /// 
        /// This operator overload involves change in behaviour from the 
        /// default behaviour of reference comparison. Where reference compasison will
        /// return false if instance properties are compared.
        /// </summary>
        /// <param name="lhs"></param>
        /// <param name="rhs"></param>
        /// <returns></returns>
        public static bool operator ==(QBVersion lhs, QBVersion rhs)
        {
            // Handles a comparison where both sides are null, or both are the same instance,
            // before any member access.
            if (ReferenceEquals(lhs, rhs))
                return true;
            else if (ReferenceEquals(lhs, null) || ReferenceEquals(rhs, null))
                return false;

            return lhs.Equals(rhs);
        }

        /// <summary>
        /// Returns false, if the lhs and rhs match on all their properties.
        /// 
        /// This operator overload involves change in behaviour from the 
        /// default behaviour of reference comparison. Where reference compasison will
        /// return false if instance properties are compared.
        /// </summary>
        /// <param name="lhs"></param>
        /// <param name="rhs"></param>
        /// <returns></returns>
        public static bool operator !=(QBVersion lhs, QBVersion rhs)
        {
            return !(lhs == rhs);
        }

        /// <summary>
        /// Returns true, rhs is greater than lhs in terms of its QB SDK version.
        /// </summary>
        /// <param name="lhs"></param>
        /// <param name="rhs"></param>
        /// <returns></returns>
        public static bool operator <(QBVersion lhs, QBVersion rhs)
        {
            // Compares major first, then minor. A null operand throws NullReferenceException.
            if (lhs.MajorVersion < rhs.MajorVersion)
                return true;
            else if ((lhs.MajorVersion == rhs.MajorVersion) && (lhs.MinorVersion < rhs.MinorVersion))
                return true;
            return false;
        }

        /// <summary>
        /// Returns true, lhs is either equal to or greater than rhs 
        /// in terms of its QB SDK version.
        /// </summary>
        /// <param name="lhs"></param>
        /// <param name="rhs"></param>
        /// <returns></returns>
        public static bool operator >=(QBVersion lhs, QBVersion rhs)
        {
            return !(lhs < rhs);
        }

        /// <summary>
        /// Returns true, lhs is greater than rhs in terms of its QB SDK version.
        /// </summary>
        /// <param name="lhs"></param>
        /// <param name="rhs"></param>
        /// <returns></returns>
        public static bool operator >(QBVersion lhs, QBVersion rhs)
        {
            // Greater means neither less nor equal. For 3.1 against 3.0 this gives true.
            return !(lhs < rhs || lhs == rhs);
        }

        /// <summary>
        /// Returns true, lhs is either equal to or smaller than rhs
        /// in terms of its QB SDK version.
        /// </summary>
        /// <param name="lhs"></param>
        /// <param name="rhs"></param>
        /// <returns></returns>
        public static bool operator <=(QBVersion lhs, QBVersion rhs)
        {
            return (lhs < rhs || lhs == rhs);
        }
        #endregion
    }
}
