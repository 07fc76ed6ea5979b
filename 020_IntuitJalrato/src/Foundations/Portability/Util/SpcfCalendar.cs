using System;

using Intuit.Jalrato.Foundations.Portability.Text;
using Intuit.Jalrato.Foundations.PortabilitySpecific;

namespace Intuit.Jalrato.Foundations.Portability.Util {
	/******************************************************************************/

	/// <summary> object represents a specific instance in time.
	/// 
	/// 
	/// *******************************************************************************
	/// An exercise in cafeteria style API design
	/// (this thought process will pertain to further methods):
	/// 
	/// Method: getMonth()
	/// vs.    getMonthOfYear()
	/// 
	/// java.util.Calendar is unclear about which option it has chosen.
	/// I have chosen to keep Java API consistent and use the longer version.
	/// This means that we do not have
	/// getYear() and getDay() methods etc..
	/// *******************************************************************************
	/// </summary>
	[Serializable]
	internal abstract class SpcfCalendar {

		private const long serialVersionUID = -3984644784731367972L;

		/// <summary>
		/// Day of week constants
		/// </summary>
		public const int Sunday = 1;
		public const int Monday = 2;
		public const int Tuesday = 3;
		public const int Wednesday = 4;
		public const int Thursday = 5;
		public const int Friday = 6;
		public const int Saturday = 7;

		/// <summary>
		/// Months are 1-based, from January = 1 to December = 12. ToISO8601 prints Month as is, so
		/// Month must be on this same scale for the output to be valid.
		/// </summary>
		public const int January = 1;
		public const int February = 2;
		public const int March = 3;
		public const int April = 4;
		public const int May = 5;
		public const int June = 6;
		public const int July = 7;
		public const int August = 8;
		public const int September = 9;
		public const int October = 10;
		public const int November = 11;
		public const int December = 12;

		/// <summary>
		/// Set by the static constructor from the platform calendar, not from a constant, so their
		/// values follow the factory's implementation.
		/// </summary>
		public static readonly SpcfCalendar MaxDate;
		/// <summary>
		/// Worked numbers: MaxMillisecond + 1 is 2932897 days of 86400000 ms after the epoch, and
		/// MinMillisecond is exactly 135140 days before it. That is 370 years, 90 of them leap
		/// years.
		/// </summary>
		public static readonly SpcfCalendar MinDate;
		/// <summary>
		/// 
		/// Date "9999-12-31 23:59:59.999 UTC"
		/// 
		/// The largest millisecond offset from midnight January the 1st, 1970 (UTC)
		/// this class is designed to represent.
		/// 
		/// </summary>
		public const long MaxMillisecond = 253402300799999L;
		/// <summary>
		/// 
		/// Date "1600-01-01 00:00:00.000 UTC"
		/// 
		/// Simply the other extremity of what this class is capable of
		/// representing and working with.
		/// 
		/// </summary>
		public const long MinMillisecond = -11676096000000L;

		public SpcfCalendar() {
		}

		/// <summary>
		/// Order matters here: sCalendar must exist before DoGetMaxDate and DoGetMinDate are called
		/// on it. This runs once, before any static member is used, so SpcfFactory.Instance must
		/// already be usable by then.
		/// </summary>
		static SpcfCalendar() {
			sCalendar = SpcfFactory.Instance.CreateCalendar();
			MaxDate = sCalendar.DoGetMaxDate();
			MinDate = sCalendar.DoGetMinDate();
		}
		
		/// <summary>
		/// This platform instance only dispatches the static Parse and Now calls and the max/min
		/// lookups. It is never returned to callers.
		/// </summary>
		protected static SpcfCalendar sCalendar;
		
		/// <summary>
		/// Pattern syntax and the handling of text that does not match both come from the
		/// platform's DoParse.
		/// </summary>
		public static SpcfCalendar Parse(string pattern, string dateString) {
			return sCalendar.DoParse(pattern, dateString);
		}
		
		protected abstract SpcfCalendar DoParse(string pattern, string dateString);

		/// <summary>
		/// Delegates to SpcfDateFormat with the Iso8601 kind, making it the reading counterpart of
		/// ToISO8601.
		/// </summary>
		public static SpcfCalendar FromISO8601(string date) {
			return Intuit.Jalrato.Foundations.Portability.Text.SpcfDateFormat.Parse(date, SpcfDateTimeEnum.Iso8601);
		}
		
		/// <summary>
		/// Builds year-month-dayThour:minute:second.millisecond text from the UTC form. Because of
		/// that, the trailing 'Z' is correct whatever zone this calendar uses.
		/// </summary>
		public virtual string ToISO8601() {
			SpcfStringBuilder buffer = SpcfStringBuilder.CreateInstance();
			// ToUtc returns a new calendar and leaves this instance unchanged.
			SpcfCalendar utc = ToUtc();
			buffer.Append(utc.Year);
			buffer.Append('-');
			
			// October equals 10, so this test pads one-digit values: month 3 is written "03",
			// while 11 stays "11". The same test pads day, hour, minute and second.
			if (utc.Month < October) { 
				buffer.Append('0'); }; 
			buffer.Append(utc.Month);
			buffer.Append('-');
			
			if (utc.Day < October) { 
				buffer.Append('0'); }; 
			buffer.Append(utc.Day);
			buffer.Append('T');
			
			if (utc.Hour < October) { 
				buffer.Append('0'); }; 
			buffer.Append(utc.Hour);
			buffer.Append(':');
			
			if (utc.Minute < October) { 
				buffer.Append('0'); }; 
			buffer.Append(utc.Minute);
			buffer.Append(':');
			
			if (utc.Second < October) { 
				buffer.Append('0'); }; 
			buffer.Append(utc.Second);
			buffer.Append('.');
			
			if (utc.Millisecond < 100) { 
				buffer.Append('0'); }; 
			if (utc.Millisecond < 10) { 
				buffer.Append('0'); }; 
			buffer.Append(utc.Millisecond);
			buffer.Append('Z');
			
			return buffer.ToString();
		}
		
		/// <summary> Converts the this SpcfCalendar to
		///  Coordinated Universal Time "UTC".
		/// name holder for java.util.Calendar.setTimeZone(SpcfTimeZone.Universal);
		/// 
		/// </summary>
		/// <returns> a UTC version of this SpcfCalendar
		/// </returns>
		public virtual SpcfCalendar ToUtc() {
			// Keeps the same instant (TimeInMilliseconds) in a new object built by the zone-less
			// factory overload. This instance is not changed.
			return CreateInstance(TimeInMilliseconds);
		}

		/// <summary> Converts the this SpcfCalendar to
		///  the local time zone.
		/// name holder for java.util.Calendar.setTimeZone(SpcfTimeZone.Default);
		/// 
		/// </summary>
		/// <returns> a local time zone version of this SpcfCalendar
		/// </returns>
		public virtual SpcfCalendar ToLocal() {
			// Keeps the same instant in a new object in SpcfTimeZone.LocalTimeZone, leaving this
			// one untouched.
			return CreateInstance(TimeInMilliseconds, SpcfTimeZone.LocalTimeZone);
		}

		/// <summary> Checks if this SpcfCalendar is UTC.
		/// 
		/// </summary>
		/// <returns> a boolean for the UTC check
		/// </returns>
		public abstract bool IsUTC();

		/// <summary> Checks if this SpcfCalendar is in the local time zone.
		/// 
		/// </summary>
		/// <returns> a boolean for the local time zone check
		/// </returns>
		public abstract bool IsLocal();

		/// <summary> 
		/// Adds or subtracts the specific amount of time to the given date.  For
		/// example, to subtract 5 days from the current time (this year,
		/// this month, this hour, etc), you can acheive this by calling:
		/// <code>
		/// SpcfCalendar c = SpcfCalendar.CreateInstance();
		/// c.AddDays(-5);
		/// </code>
		/// </summary>
		/// <param name="days"></param>
		public abstract void AddDays(int days);
		/// <summary>
		/// Written in terms of AddDays, so an override of AddDays changes weeks too. 7 * weeks
		/// leaves the int range beyond 306783378 weeks, far past the whole MinDate..MaxDate span of
		/// about 438291 weeks.
		/// </summary>
		public virtual void AddWeeks(int weeks) {
			AddDays(7 * weeks);
		}
		/// <summary> 
		/// Adds or subtracts the specific amount of time to the given date, as above.
		/// </summary>
		/// <param name="hours"></param>
		public abstract void AddHours(int hours);
		/// <summary> 
		/// Adds or subtracts the specific amount of time to the given date, as above.
		/// </summary>
		/// <param name="milliseconds"></param>
		public abstract void AddMilliseconds(int milliseconds);
		/// <summary> 
		/// Adds or subtracts the specific amount of time to the given date, as above.
		/// </summary>
		/// <param name="minutes"></param>
		public abstract void AddMinutes(int minutes);
		/// <summary> 
		/// Adds or subtracts the specific amount of time to the given date, as above.
		/// </summary>
		/// <param name="months"></param>
		public abstract void AddMonths(int months);
		/// <summary> 
		/// Adds or subtracts the specific amount of time to the given date, as above.
		/// </summary>
		/// <param name="seconds"></param>
		public abstract void AddSeconds(int seconds);
		/// <summary> 
		/// Adds or subtracts the specific amount of time to the given date, as above.
		/// </summary>
		/// <param name="years"></param>
		public abstract void AddYears(int years);

		/// <summary> 
		/// Returns a boolean indicating whether this object is after
		/// the parameter (SpcfCalendar.TimeInMilliseconds ()).
		/// </summary>
		/// <param name="calendar"></param>
		/// <returns>true or false</returns>
		public abstract bool After(SpcfCalendar calendar);
		/// <summary> 
		/// Returns a boolean indicating whether this object is before
		/// the parameter (SpcfCalendar.TimeInMilliseconds ()).
		/// </summary>
		/// <param name="calendar"></param>
		/// <returns>true or false</returns>
		public abstract bool Before(SpcfCalendar calendar);

		/// <summary> 
		/// See summary for Object.compareTo (Object).
		/// </summary>
		/// <param name="o"></param>
		/// <returns>value less than 0, 0, or a value greater than 0</returns>
		public abstract int CompareTo(object o);

		/// <summary>
		/// Provides a deep comparison of two SpcfCalendars.
		/// </summary>
		/// <param name="val"></param>
		/// <returns>true or false</returns>
		public abstract override bool Equals(object val);

		/// <summary>
		/// Formats this SpcfCalendar to the specified .
		/// </summary>
		/// <param name="pattern"></param>
		/// <returns>string representation of formatted SpcfCalendar</returns>
		public abstract string Format(string pattern);

		/// <summary>
		/// Provides a useful hashcode for SpcfCalendar.
		/// </summary>
		/// <returns>useful hashcode</returns>
		public abstract override int GetHashCode();

		/// <summary> 
		/// Sets the this SpcfCalendar 
		/// </summary>
		public abstract void SetValues(int year, int month, int day, int hour, int minute, int second, int millisecond);

		/// <summary> 
		/// Sets the this SpcfCalendar 
		/// </summary>
		public abstract void SetValues(int year, int month, int day);

		/// <summary> 
		/// Subtracts the calendar
		/// </summary>
		/// <param name="calendar"></param>
		/// <returns></returns>
		public abstract long Subtract(SpcfCalendar calendar);

		/// <summary>
		/// Returns a string representation of the SpcfCalendar;
		/// </summary>
		/// <returns>string representation of the SpcfCalendar</returns>
		public abstract override string ToString();
		
		/// <summary>
		/// Makes a deep copy of the SpcfCalendar;
		/// </summary>
		/// <returns>reference to the copied SpcfCalendar</returns>
		public abstract SpcfCalendar Copy();
		
		/// <summary> 
		/// Returns Int32 value representing day portion
		/// </summary>
		/// <returns></returns>
		public abstract int Day { get; }

		/// <summary> 
		/// Returns Int32 value representing hour portion
		/// </summary>
		/// <returns></returns>
		public abstract int Hour { get; }

		/// <summary> Returns Int32 value representing millisecond portion
		/// </summary>
		/// <returns>int value of millisecond
		/// </returns>
		public abstract int Millisecond { get; }

		/// <summary> Returns Int32 value representing minute portion
		/// </summary>
		/// <returns>int value of minute
		/// </returns>
		public abstract int Minute {get; }

		/// <summary> Returns Int32 value representing month portion
		/// </summary>
		/// <returns>int value of month
		/// </returns>
		public abstract int Month {get;}

		/// <summary> Returns Int32 value representing second portion
		/// </summary>
		/// <returns>int value of second
		/// </returns>
		public abstract int Second {get;}
		
		/// <summary> Returns Int64 value representing time, in milliseconds
		/// since midnight January 1st, 1970 GMT
		/// 
		/// 
		/// </summary>
		/// <returns> Int64 value of milliseconds
		/// </returns>
		public abstract long TimeInMilliseconds {get;}

		/// <summary> Returns Int32 value representing year portion
		/// 
		/// 
		/// </summary>
		/// <returns> int value of year
		/// </returns>
		public abstract int Year {get;}

		/// <summary> Equivalent to Calendar.DAY_OF_YEAR.
		/// 
		/// 
		/// </summary>
		/// <returns> number of days elapsed since the beginning of the year it was created
		/// </returns>
		public abstract int DayOfYear { get; }

		/// <summary> Equivalent to Calendar.DAY_OF_WEEK.
		/// 
		/// 
		/// </summary>
		/// <returns> the day of the week
		/// </returns>
		public abstract int DayOfWeek { get; }

		/// <summary> Equivalent to Calendar.GetActualMaximum (DAY_OF_MONTH).
		/// 
		/// 
		/// </summary>
		/// <returns> the maximum number of days in the month of creation
		/// </returns>
		public abstract int DaysInMonth {get;}
		
		/// <summary> Equivalent to Calendar.GetActualMaximum (DAY_OF_YEAR).
		/// 
		/// 
		/// </summary>
		/// <returns> the maximum number of days in the year of creation
		/// </returns>
		public abstract int DaysInYear { get; }

		/// <summary>
		/// Returns the current date and time.
		/// </summary>
		public static SpcfCalendar Now {
			// Each read asks the platform for a fresh calendar, so two reads can differ.
			get {
				return sCalendar.DoGetNow();
			}
		}
		
		protected abstract SpcfCalendar DoGetNow();
		
		protected abstract SpcfCalendar DoGetMaxDate();

		protected abstract SpcfCalendar DoGetMinDate();
		
		/// <summary> Creates a SpcfCalendar with the platform-specific implementation.
		/// 
		/// 
		/// </summary>
		/// <returns> a platform implementation of SpcfCalendar
		/// </returns>
		public static SpcfCalendar CreateInstance() {
			// Every CreateInstance overload returns a new object from SpcfFactory. Argument checks
			// and the default time zone are left to the factory.
			return SpcfFactory.Instance.CreateCalendar();
		}
		
		/// <summary> Creates a SpcfCalendar with the platform-specific implementation.
		/// 
		/// 
		/// </summary>
		/// <param name="zone">        the timezone
		/// 
		/// </param>
		/// <returns> a platform implementation of SpcfCalendar in the given time zone
		/// </returns>
		public static SpcfCalendar CreateInstance(SpcfTimeZone zone) {
			return SpcfFactory.Instance.CreateCalendar(zone);
		}
		
		/// <summary> Creates a SpcfCalendar with the platform-specific implementation.
		/// 
		/// 
		/// </summary>
		/// <param name="year">        the year
		/// 
		/// </param>
		/// <param name="month">       the month
		/// 
		/// </param>
		/// <param name="day">         the day
		/// 
		/// </param>
		/// <param name="hour">        the hour
		/// 
		/// </param>
		/// <param name="minute">      the minute
		/// 
		/// </param>
		/// <param name="second">      the second
		/// 
		/// </param>
		/// <param name="millisecond"> the millisecond
		/// 
		/// </param>
		/// <returns> a platform implementation of SpcfCalendar with the date and
		/// time set from the arguments
		/// </returns>
		public static SpcfCalendar CreateInstance(int year, int month, int day, int hour, int minute, int second, int millisecond) {
			return SpcfFactory.Instance.CreateCalendar(year, month, day, hour, minute, second, millisecond);
		}
		
		/// <summary> Creates a SpcfCalendar with the platform-specific implementation.
		/// 
		/// 
		/// </summary>
		/// <param name="year">        the year
		/// 
		/// </param>
		/// <param name="month">       the month
		/// 
		/// </param>
		/// <param name="day">         the day
		/// 
		/// </param>
		/// <param name="hour">        the hour
		/// 
		/// </param>
		/// <param name="minute">      the minute
		/// 
		/// </param>
		/// <param name="second">      the second
		/// 
		/// </param>
		/// <param name="millisecond"> the millisecond
		/// 
		/// </param>
		/// <param name="zone">        the time zone
		/// 
		/// </param>
		/// <returns> a platform implementation of SpcfCalendar with the date and
		/// time set from the arguments
		/// 
		/// </returns>
		public static SpcfCalendar CreateInstance(int year, int month, int day, int hour, int minute, int second, int millisecond, SpcfTimeZone zone) {
			return SpcfFactory.Instance.CreateCalendar(year, month, day, hour, minute, second, millisecond, zone);
		}
		
		/// <summary> 
		/// Gets a new instance of the platform-specific SpcfCalendar object.
		/// </summary>
		/// <param name="year">the year</param>
		/// <param name="month">the month</param>
		/// <param name="day">the day</param>
		/// <returns>a platform implementation of SpcfCalendar with the date set from the arguments</returns>
		public static SpcfCalendar CreateInstance(int year, int month, int day) {
			return SpcfFactory.Instance.CreateCalendar(year, month, day);
		}
		/// <summary> 
		/// Gets a new instance of the platform-specific SpcfCalendar object.
		/// </summary>
		/// <param name="year">the year</param>
		/// <param name="month">the month</param>
		/// <param name="day">the day</param>
		/// <param name="zone"></param>
		/// <returns>a platform implementation of SpcfCalendar with the date set from the arguments</returns>
		public static SpcfCalendar CreateInstance(int year, int month, int day, SpcfTimeZone zone) {
			return SpcfFactory.Instance.CreateCalendar(year, month, day, zone);
		}

		/// <summary> 
		/// Returns a new instance of the platform-specific SpcfCalendar object.
		/// </summary>
		/// <param name="milliseconds"></param>
		/// <returns></returns>
		public static SpcfCalendar CreateInstance(long milliseconds) {
			// milliseconds counts from midnight on 1 January 1970 UTC, the same origin
			// TimeInMilliseconds uses. The documented span runs from MinMillisecond to
			// MaxMillisecond.
			return SpcfFactory.Instance.CreateCalendar(milliseconds);
		}
		
		/// <summary> 
		/// Returns a new instance of the platform-specific SpcfCalendar object representing this
		/// time built off a particular SpcfTimeZone.
		/// </summary>
		/// <param name="milliseconds"></param>
		/// <param name="zone"></param>
		/// <returns></returns>
		public static SpcfCalendar CreateInstance(long milliseconds, SpcfTimeZone zone) {
			// Same instant as the overload above, with the field values expressed in zone.
			return SpcfFactory.Instance.CreateCalendar(milliseconds, zone);
		}
	}
}
