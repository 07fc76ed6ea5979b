/*
 * Wraps a 16-byte GUID value held in mBytes in the byte order used by Guid.ToByteArray. The value
 * can come from a new random GUID, the base class's empty GUID string, a GUID string, raw bytes or
 * a Guid. String input goes through ValidateFormat, which accepts 32 hex digits with or without
 * hyphens and with optional braces or parentheses. It rewrites them to the hyphenated 36-character
 * form, which Guid then parses. Equals compares the bytes one by one, and ToString,
 * StandardFormatString and Specific rebuild a Guid from those bytes.
 */
using System;
using System.Text;
using Intuit.Jalrato.Foundations.Portability;

using JavaStringBuffer = System.Text.StringBuilder;

namespace Intuit.Jalrato.Foundations.PortabilitySpecific {
    [Serializable]
    class SpcfUniqueIdImpl : SpcfUniqueId {
        private const long serialVersionUID = -5416092023493031186L;
        /// <summary>
        /// The byte[] constructor stores the caller's array reference, and ToByteArray() returns
        /// this same array. A change made through any of these references therefore changes the id.
        /// </summary>
        private byte[] mBytes = null;

        public SpcfUniqueIdImpl()
            : this(false) {
        }

        /// <summary>
        /// Both branches end in ToByteArray(string). The random branch uses a new Guid's text, and
        /// the other uses the base class's EmptyGuid string.
        /// </summary>
        public SpcfUniqueIdImpl(bool initializeToRandomValue) {
            String s = null;

            if (initializeToRandomValue) {
                s = DoGenerateRandomUniqueIdString();
            }
            else {
                s = EmptyGuid;
            }


            mBytes = ToByteArray(s);
        }

        /// <summary>
        /// Throws SpcfIllegalArgumentException if parameter is left empty
        /// </summary>
        /// <param name="s"></param>
        public SpcfUniqueIdImpl(String s) {
            // The null check comes first because ValidateFormat reads s.Length straight away.
            SpcfParamValidator.CheckIsNotNull(s, "s");
            mBytes = ToByteArray(ValidateFormat(s));
        }

        public SpcfUniqueIdImpl(byte[] bytes) {
            SpcfParamValidator.CheckIsNotNull(bytes, "bytes");
            // Exactly 16 bytes are required because ToString and Specific pass mBytes to the
            // Guid(byte[]) constructor.
            if (bytes.Length != 16) {
                throw new Intuit.Jalrato.Foundations.Portability.SpcfIllegalArgumentException("bytes must be 16 bytes in length");
            }

            mBytes = bytes;
        }

        public SpcfUniqueIdImpl(Guid guid) {
            // Goes through the Guid's text and back to bytes, giving the same byte order as the
            // other constructors.
            mBytes = ToByteArray(guid.ToString());
        }

        /// <summary>
        /// Only another SpcfUniqueIdImpl can be equal, so other SpcfUniqueId types compare as false
        /// even when they hold the same value.
        /// </summary>
        public override bool Equals(object o) {
            if (o == null) {
                return false;
            }
            else if (o is SpcfUniqueIdImpl) {
                byte[] bytes = ((SpcfUniqueIdImpl)o).ToByteArray();
                if (bytes.Length != mBytes.Length) {
                    return false;
                }
                for (int i = 0; i < mBytes.Length; i++) {
                    if (mBytes[i] != bytes[i]) {
                        return false;
                    }
                }
                return true;
            }

            return false;
        }

        /// <summary>
        /// Each byte is multiplied by 31, XORed with its distance from the end (15 for the first
        /// byte, 0 for the last), and the results are summed. Example: a first byte of 1
        /// contributes 31 ^ 15 = 16. Equal byte arrays always give equal sums, which keeps this
        /// consistent with Equals.
        /// </summary>
        public override int GetHashCode() {
            int hash = 0;
            for (int i = 0; i < mBytes.Length; i++) {
                hash += (mBytes[i] * 31) ^ (mBytes.Length - (i + 1));
            }
            return hash;
        }

        public override string ToString() {
            // Guid(byte[]) reads the bytes in the order Guid.ToByteArray wrote them, so a
            // string-to-bytes-to-string round trip gives back the same text in lower-case
            // hyphenated form.
            Guid guid = new Guid(mBytes);
            return guid.ToString();
        }

        public override string StandardFormatString {
            get {
                return ToString();
            }
        }

        protected override string DoGenerateRandomUniqueIdString() {
            Guid g = Guid.NewGuid();
            return g.ToString();
        }

        public byte[] ToByteArray() {
            return mBytes;
        }

        /// <summary>
        /// Does not touch mBytes. Guid throws FormatException for text it cannot parse, so
        /// constructors call ValidateFormat first.
        /// </summary>
        public byte[] ToByteArray(String standardizedString) {
           Guid guid = new Guid(standardizedString);
            return guid.ToByteArray();
        }

        public Guid Specific {
            get {
                return new Guid(mBytes);
            }
        }

        /// <summary>
        /// Worked trace: "{0A1B2C3D-0000-1111-2222-333344445555}" has length 38. It is lowered and
        /// the braces are stripped, leaving 36 characters. The separator at index 8 is then checked
        /// against indexes 13, 18 and 23. The separators are removed to leave 32 hex digits, and
        /// hyphens are re-inserted in an 8-4-4-4-12 layout. Any non-alphanumeric separator is
        /// accepted as long as all four positions match, so '_' works as well as '-'.
        /// </summary>
        protected String ValidateFormat(String s) {
            int len = s.Length;
            String sLocal = s.ToLower();

            if (len == 0) {
                throw new Intuit.Jalrato.Foundations.Portability.SpcfIllegalArgumentException("Unique ID: " + s + " cannot be zero length.");
            }

            // The valid lengths are 32 (bare), 34 (bracketed bare), 36 (hyphenated) and 38
            // (bracketed hyphenated). Lengths 33, 35 and 37 pass this check but are caught by the
            // length check after stripping.
            if (len > 38 || len < 32) {
                throw new Intuit.Jalrato.Foundations.Portability.SpcfIllegalArgumentException("Unique ID: " + s + " is not the correct size");
            }

            if (s[0] == '{') {
                if (s[len - 1] != '}') {
                    throw new Intuit.Jalrato.Foundations.Portability.SpcfIllegalArgumentException("Unique ID: " + s + " does not have the correct format.");
                }

                sLocal = sLocal.Substring(1, (len - 2));
            }

            // Both bracket checks test the first character of the original string, which cannot be
            // both '{' and '(', so at most one pair is stripped.
            if (s[0] == '(') {
                if (s[len - 1] != ')') {
                    throw new Intuit.Jalrato.Foundations.Portability.SpcfIllegalArgumentException("Unique ID: " + s + " does not have the correct format.");
                }

                sLocal = sLocal.Substring(1, (len - 2));
            }

            // A length of 36 here means the hyphenated layout. Any other length skips straight to
            // the 32-character check.
            if (sLocal.Length == 36) {
                char c = sLocal[8];
                bool error = false;

                if (char.IsLetterOrDigit(c)) {
                    throw new Intuit.Jalrato.Foundations.Portability.SpcfIllegalArgumentException("Unique ID: " + s + " does not have the correct format.");
                }

                if (sLocal[13] != c) {
                    error = true;
                }

                if (sLocal[18] != c) {
                    error = true;
                }

                if (sLocal[23] != c) {
                    error = true;
                }

                if (error) {
                    throw new Intuit.Jalrato.Foundations.Portability.SpcfIllegalArgumentException("Unique ID: " + s + " does not have the correct format.");
                }

                JavaStringBuffer sb = new JavaStringBuffer();
                sb.Append(sLocal.Substring(0, 8));
                sb.Append(sLocal.Substring(9, 4));
                sb.Append(sLocal.Substring(14, 4));
                sb.Append(sLocal.Substring(19, 4));
                sb.Append(sLocal.Substring(24));

                sLocal = sb.ToString();
            }

            if (sLocal.Length != 32) {
                throw new Intuit.Jalrato.Foundations.Portability.SpcfIllegalArgumentException("Unique ID: " + s + " does not have the correct format.");
            }

            // Every remaining character must be 0-9 or a-f; the earlier ToLower means upper-case
            // input also passes.
            for (int i = 0; i < sLocal.Length; i++) {
                char c = sLocal[i];
                if (!Uri.IsHexDigit(c)) {
                    throw new Intuit.Jalrato.Foundations.Portability.SpcfIllegalArgumentException("Unique ID: " + s + " has invalid hexadecimal digits.");
                }
            }

            // The output is always lower case with hyphens in the 8-4-4-4-12 layout.
            JavaStringBuffer sb1 = new JavaStringBuffer();
            sb1.Append(sLocal.Substring(0, 8));
            sb1.Append("-");
            sb1.Append(sLocal.Substring(8, 4));
            sb1.Append("-");
            sb1.Append(sLocal.Substring(12, 4));
            sb1.Append("-");
            sb1.Append(sLocal.Substring(16, 4));
            sb1.Append("-");
            sb1.Append(sLocal.Substring(20));

            return sb1.ToString();
        }


    }
}
