/*
 * Wraps a System.TimeZone, by default the machine's current one. It exposes the zone's standard
 * and daylight names and computes the UTC offset in milliseconds for a given date. GetOffset
 * builds a SpcfCalendar for the date in this zone, converts it to a DateTime with ToSpecific, and
 * asks the TimeZone for the offset at that DateTime. The result can therefore differ between dates
 * that fall in and out of daylight saving.
 */
using System;
using Intuit.Jalrato.Foundations.Portability.Util;
using Intuit.Jalrato.Foundations.Portability;

namespace Intuit.Jalrato.Foundations.PortabilitySpecific.Util {
    class SpcfTimeZoneImpl : SpcfTimeZone {
        private TimeZone mTimeZone;

        public SpcfTimeZoneImpl() {
            mTimeZone = TimeZone.CurrentTimeZone;
        }

        public SpcfTimeZoneImpl(TimeZone timeZone) {
            SpcfParamValidator.CheckIsNotNull(timeZone, "timeZone");
            mTimeZone = timeZone;
        }

        public override string StandardName {
            get {
                return mTimeZone.StandardName;
            }
        }

        public override string DaylightName {
            get {
                return mTimeZone.DaylightName;
            }
        }

        public override int GetOffset(long date) {
            // The cast assumes CreateInstance returns a SpcfCalendarImpl, because ToSpecific is
            // defined on that class.
            SpcfCalendarImpl c = (SpcfCalendarImpl)SpcfCalendar.CreateInstance(date, this);
            TimeSpan t = mTimeZone.GetUtcOffset(c.ToSpecific());
            // Example: an offset of -5 hours gives -18000000 milliseconds.
            return (int)t.TotalMilliseconds;
        }

        public TimeZone ToSpecific() {
            return mTimeZone;
        }

        public override string TimeZoneText {
            get {
                return "not implemented";
            }
            set {
                throw new Exception("The method or operation is not implemented.");
            }
        }
    }
}
