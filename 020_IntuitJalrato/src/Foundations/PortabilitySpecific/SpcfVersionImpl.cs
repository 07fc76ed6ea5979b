/*
 * Holds a dotted version as up to four string parts, named major, minor, release and patch. The
 * parts come from splitting a string on '.' or from four ints. They are kept as text, so "02" and
 * "2" are different values. ToString joins the parts in order and stops at the first missing one.
 * SpcfSystemImpl compares this output with "2.0" and "3.0" exactly.
 */
using System;
using System.Text;
using Intuit.Jalrato.Foundations.Portability;

using JavaStringBuffer = System.Text.StringBuilder;

namespace Intuit.Jalrato.Foundations.PortabilitySpecific {
    class SpcfVersionImpl : SpcfVersion {
        private string major;
        private string minor;
        private string release;
        private string patch;

        public SpcfVersionImpl() {
            major = null;
            minor = null;
            release = null;
            patch = null;
        }

        public SpcfVersionImpl(int maj, int min, int rel, int pat) {
            SpcfParamValidator.CheckIsNotNull(maj, "maj");
            SpcfParamValidator.CheckIsNotNull(min, "min");
            SpcfParamValidator.CheckIsNotNull(rel, "rel");
            SpcfParamValidator.CheckIsNotNull(pat, "pat");
            // Concatenating with "" turns each int into its decimal text.
            major = "" + maj;
            minor = "" + min;
            release = "" + rel;
            patch = "" + pat;
        }

        /// <summary>
        /// Example: "2.0.1" gives release "1" and patch null. Fewer than two parts throws. Five or
        /// more parts keep only the first three, so "1.2.3.4.5" prints as "1.2.3". Empty pieces are
        /// kept, so "2." has minor "".
        /// </summary>
        public SpcfVersionImpl(string ver) {
            string[] tokens = ver.Split('.');

            if (tokens.Length >= 2) {
                major = tokens[0];
                minor = tokens[1];
            }
            else {
                throw new SpcfIllegalArgumentException("ver is not an valid version string.");
            }
            if (tokens.Length >= 3) {
                release = tokens[2];
            }
            if (tokens.Length == 4) {
                patch = tokens[3];
            }
        }

        /// <summary>
        /// An instance from the parameterless constructor prints as "". Otherwise the output stops
        /// before the first null part.
        /// </summary>
        override public string ToString() {
            string ret = "";
            if (major != null) {
                ret += major;
                if (minor != null) {
                    ret += "." + minor;
                }
                else {
                    return ret;
                }
                if (release != null) {
                    ret += "." + release;
                }
                else {
                    return ret;
                }
                if (patch != null) {
                    ret += "." + patch;
                }
                else {
                    return ret;
                }
            }
            return ret;
        }
        public override string Major {
            get {
                return major;
            }
        }

        public override string Minor {
            get {
                return minor;
            }
        }

        /// <summary>
        /// No null check is made. For a parameterless instance, the null parts concatenate as empty
        /// strings, giving ".".
        /// </summary>
        public override string MajorAndMinor {
            get {
                return (major + "." + minor);
            }
        }

        public override string Release {
            get {
                return release;
            }
        }

        public override string Patch {
            get {
                return patch;
            }
        }

    }
}
