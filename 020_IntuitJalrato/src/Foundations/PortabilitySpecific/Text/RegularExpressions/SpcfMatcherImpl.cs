/*
 * Adapts a .NET Match to the SpcfMatcher style of calling Find and then querying the result. The
 * constructor runs the first match immediately, but the first Find only reports that result, and
 * later calls advance with NextMatch. mInitilized records whether Find has been called. Group,
 * Start and End throw SpcfIllegalStateException before the first Find or after a Find that failed.
 * Group numbers run from 0, which is the whole match, up to GroupCount.
 */
using System;
using Intuit.Jalrato.Foundations.Portability.Text.RegularExpressions;
using Intuit.Jalrato.Foundations.Portability;


namespace Intuit.Jalrato.Foundations.PortabilitySpecific.Text.RegularExpressions {
    internal class SpcfMatcherImpl : SpcfMatcher {
        private System.Text.RegularExpressions.Regex mRegex;
        private System.Text.RegularExpressions.Match mPlatformSpecific;
        /// <summary>
        /// False until the first Find. It is what lets the first Find reuse the match computed in
        /// the constructor.
        /// </summary>
        private bool mInitilized = false;
        private String mInput;

        public SpcfMatcherImpl(SpcfPatternImpl pattern, String input) :
            base(pattern) {
            SpcfParamValidator.CheckIsNotNull(input, "input");
            mRegex = pattern.ToSpecific();
            // The first match is computed here, not in Find.
            mPlatformSpecific = mRegex.Match(input);
            mInput = input;
        }

        /// <summary>
        /// Example: pattern "a" on input "aXa". The first call returns true for the match at index
        /// 0, the second moves to index 2 and returns true, and the third returns false.
        /// </summary>
        public override bool Find() {
            if (mInitilized) {
                mPlatformSpecific = mPlatformSpecific.NextMatch();
            }
            else {
                mInitilized = true;
            }
            return mPlatformSpecific.Success;
        }

        /// <summary>
        /// .NET counts the whole match as group 0, so one is subtracted to report only capturing
        /// groups. There is no state check, so this works before Find because the match already
        /// exists.
        /// </summary>
        public override int GroupCount() {
            int count = mPlatformSpecific.Groups.Count;
            if (count > 0) {
                count--;
            }
            return count;
        }

        public override string Group() {
            if (!mInitilized) {
                throw new SpcfIllegalStateException("Invalid state - no match has yet been attempted.");
            }

            if (!mPlatformSpecific.Success) {
                throw new SpcfIllegalStateException("Invalid state - the previous match operation failed.");
            }

            return mPlatformSpecific.Value;
        }

        public override string Group(int group) {
            if (!mInitilized) {
                throw new SpcfIllegalStateException("Invalid state - no match has yet been attempted.");
            }

            if (!mPlatformSpecific.Success) {
                throw new SpcfIllegalStateException("Invalid state - the previous match operation failed.");
            }

            // Valid group numbers are 0 through GroupCount, inclusive.
            if (((group < 0)) || group > GroupCount()) {
                throw new SpcfIndexOutOfBoundsException();
            }

            System.Text.RegularExpressions.Group groupObj = mPlatformSpecific.Groups[group];
            // A group that did not take part in the match gives null rather than the empty string
            // .NET reports for it.
            return (groupObj.Success ? groupObj.Value : null);
        }

        public override int Start() {
            if (!mInitilized) {
                throw new SpcfIllegalStateException("Invalid state - no match has yet been attempted.");
            }
            if (!mPlatformSpecific.Success) {
                throw new SpcfIllegalStateException("Invalid state - the previous match operation failed.");
            }

            return mPlatformSpecific.Index;
        }

        public override int Start(int group) {
            if (!mInitilized) {
                throw new SpcfIllegalStateException("Invalid state - no match has yet been attempted.");
            }
            if (!mPlatformSpecific.Success) {
                throw new SpcfIllegalStateException("Invalid state - the previous match operation failed.");
            }

            if (((group < 0)) || group > GroupCount()) {
                throw new SpcfIndexOutOfBoundsException();
            }

            // Stays -1 when the group did not take part in the match.
            int start = -1;
            if (mPlatformSpecific.Groups[group].Success) {
                start = mPlatformSpecific.Groups[group].Index;
            }
            return start;
        }

        public override int End(int group) {
            if (!mInitilized) {
                throw new SpcfIllegalStateException("Invalid state - no match has yet been attempted.");
            }
            if (!mPlatformSpecific.Success) {
                throw new SpcfIllegalStateException("Invalid state - the previous match operation failed.");
            }

            if ((group < 0) || group > GroupCount()) {
                throw new SpcfIndexOutOfBoundsException();
            }

            int end = -1;
            if (mPlatformSpecific.Groups[group].Success) {
                // The end is exclusive. Example: group text "bc" found at index 1 gives 3.
                end = mPlatformSpecific.Groups[group].Index + mPlatformSpecific.Groups[group].Length;
            }
            return end;
        }

        public override int End() {
            if (!mInitilized) {
                throw new SpcfIllegalStateException("Invalid state - no match has yet been attempted.");
            }
            if (!mPlatformSpecific.Success) {
                throw new SpcfIllegalStateException("Invalid state - the previous match operation failed.");
            }
            // Exclusive end of the whole match: its index plus its length.
            return (mPlatformSpecific.Index + mPlatformSpecific.Length);
        }
    }
}
