/*
 * Leaves the offset for an instant to subclasses. The date overload builds a calendar for that day
 * in this zone and passes its milliseconds to that method. SpcfFactory creates one shared local
 * zone at type initialization.
 */
namespace Intuit.Jalrato.Foundations.Portability.Util
{
    internal abstract class SpcfTimeZone
    {
        private static SpcfTimeZone sLocalTimeZone = SpcfFactory.Instance.CreateLocalTimeZone();

        public abstract int GetOffset(long date);

        public virtual int GetOffset(int year, int month, int day)
        {
            SpcfCalendar cal = SpcfCalendar.CreateInstance(year, month, day, this);
            return GetOffset(cal.TimeInMilliseconds);
        }

        public override string ToString()
        {
            return StandardName;
        }

        public abstract string StandardName { get; }

        public abstract string DaylightName { get; }

        public static SpcfTimeZone LocalTimeZone
        {
            get
            {
                return sLocalTimeZone;
            }
        }

        public abstract string TimeZoneText { get; set; }
    }
}
