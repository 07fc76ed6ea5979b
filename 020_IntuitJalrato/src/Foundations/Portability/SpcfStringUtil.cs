/*
 * Routes string operations to a single platform implementation held in sStringUtil. The static
 * constructor fetches that implementation from SpcfFactory.Instance the first time the class is
 * used. Each public static method then passes its arguments unchanged to the matching protected Do
 * method. The factory present at that first use is the one kept afterwards, so it must be
 * installed before any member here is touched.
 */
using System;
using Intuit.Jalrato.Foundations.Portability.Text;

namespace Intuit.Jalrato.Foundations.Portability
{
    /// <summary>
    /// Static front for string operations whose behaviour is platform specific. Every public
    /// member forwards to the one implementation the factory supplies.
    /// </summary>
    internal abstract class SpcfStringUtil : SpcfParamValidator
    {
        /// <summary>
        /// It is shared by every caller, and it is protected and not readonly, so a subclass can
        /// replace it.
        /// </summary>
        protected static SpcfStringUtil sStringUtil;

        static SpcfStringUtil()
        {
            // This runs once, before the first static member access, as the runtime guarantees for
            // static constructors.
            sStringUtil = SpcfFactory.Instance.CreateStringUtil();
        }

        public static byte[] GetBytes(String s, SpcfEncoding encoding)
        {
            return sStringUtil.DoGetBytes(s, encoding);
        }

        public static void GetChars(String s, int srcBegin, int srcEnd, char[] dst, int dstBegin)
        {
            // No range check is done here; srcBegin, srcEnd and dstBegin are validated, if at all,
            // by the implementation.
            sStringUtil.DoGetChars(s, srcBegin, srcEnd, dst, dstBegin);
        }

        public static String GetReplaceAll(String s, String regex, String replacement, bool escapeMetaCharacters)
        {
            // escapeMetaCharacters is forwarded untouched; its effect on how regex is read belongs
            // to the implementation.
            return sStringUtil.DoGetReplaceAll(s, regex, replacement, escapeMetaCharacters);
        }

        public static String GetReplaceFirst(String s, String regex, String replacement, bool escapeMetaCharacters)
        {
            return sStringUtil.DoGetReplaceFirst(s, regex, replacement, escapeMetaCharacters);
        }

        protected abstract int DoCompareStringsIgnoreCase(String strA, String strB);
        protected abstract byte[] DoGetBytes(String s, SpcfEncoding encoding);
        protected abstract void DoGetChars(String s, int srcBegin, int srcEnd, char[] dst, int dstBegin);
        protected abstract String DoGetReplaceAll(String s, String regex, String replacement, bool escapeMetaCharacters);
        protected abstract String DoGetReplaceFirst(String s, String regex, String replacement, bool escapeMetaCharacters);
        protected abstract String[] DoSplit(String s, String regex, int limit, bool escapeMetaCharacters);
        protected abstract String DoToLowerCase(String s, SpcfLocaleInfo locale);
        protected abstract String DoToUpperCase(String s, SpcfLocaleInfo locale);
    }
}
