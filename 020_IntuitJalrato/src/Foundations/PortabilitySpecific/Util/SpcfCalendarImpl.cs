using System;
using System.Globalization;

using Intuit.Jalrato.Foundations.Portability;
using Intuit.Jalrato.Foundations.Portability.Text;
using Intuit.Jalrato.Foundations.Portability.Util;

namespace Intuit.Jalrato.Foundations.PortabilitySpecific.Util
{
	/// <summary>
	/// Intuit.Spc.Foundations.Portability.Util.SpcfCalendar implementation for portability layer.
	/// </summary>
	[Serializable()] 
	internal class SpcfCalendarImpl : SpcfCalendar
	{
		protected long mTicks = default(long);
		protected DateTimeKind mDateTimeKind = DateTimeKind.Utc;

		private static readonly DateTime MaxDateValue;
		private static readonly DateTime MinDateValue;
		private static readonly long MaxMillisecondValue = MaxMillisecond;
		private static readonly long MinMillisecondValue = MinMillisecond;
		private static readonly DateTime Epoch;

		/// <summary>
		/// static initializer
		/// </summary>
		static SpcfCalendarImpl()
		{
			GregorianCalendar sAdapter = new GregorianCalendar();

			// Accepted range is 1600-01-01 00:00:00.000 through 9999-12-31 23:59:59.999, both as
			// UTC instants. Epoch is the origin for every millisecond count.
			MaxDateValue = new DateTime(9999, 12, 31, 23, 59, 59, 999, sAdapter, DateTimeKind.Utc);
			MinDateValue = new DateTime(1600, 1, 1, 0, 0, 0, 0, sAdapter, DateTimeKind.Utc);
			Epoch = new DateTime(1970, 1, 1, 0, 0, 0, 0, sAdapter, DateTimeKind.Utc);
		}

		/// <summary>
		/// Default constructor, it creates a Calendar object that represents the current time.
		/// The UTC time zone is used.
		/// </summary>
		public SpcfCalendarImpl() 
		{
			// Splitting into parts drops precision below a millisecond, as every stored value
			// must.
			DateTime dateTime = DateTime.UtcNow;
			SetValues(dateTime.Year, dateTime.Month, dateTime.Day, dateTime.Hour, dateTime.Minute, dateTime.Second, dateTime.Millisecond, DateTimeKind.Utc);
		}

		/// <summary>
		/// Contructs a new SpcfCalendar object set to
		/// the current time in the given time zone. The default
		/// locale is used.
		/// </summary>
		/// <param name="zone">time zone.</param>
		public SpcfCalendarImpl(SpcfTimeZone zone)
		{
			AssertLocalTimeZone(zone);

			// The local wall-clock parts are stored with Local kind, so the instant is still
			// recoverable as UTC.
			DateTime dateTime = DateTime.Now;
			SetValues(dateTime.Year, dateTime.Month, dateTime.Day, dateTime.Hour, dateTime.Minute, dateTime.Second, dateTime.Millisecond, DateTimeKind.Local);
		}

		/// <summary>
		/// Constructs a SpcfCalendar object that contains the given date
		/// and time, but otherwise uses the default time zone and default
		/// locale.
		/// </summary>
		/// <param name="year">value of the year.</param>
		/// <param name="month">value of the month.</param>
		/// <param name="day">value of the day.</param>
		/// <param name="hour">value of the hour.</param>
		/// <param name="minute">value of the minute.</param>
		/// <param name="second">value of the second.</param>
		/// <param name="millisecond">value of the millisecond.</param>
		public SpcfCalendarImpl(int year, int month, int day, int hour, int minute, int second, int millisecond) 
		{
			// Field initialisers run before this body, so mDateTimeKind is still Utc here. The
			// parts are therefore taken as UTC.
			SetValues(year, month, day, hour, minute, second, millisecond);
		}

		/// <summary>
		/// Constructs a SpcfCalendar object that contains the given date
		/// and time in the given time zone, and uses the default locale.
		/// </summary>
		/// <param name="year">value of the year.</param>
		/// <param name="month">value of the month.</param>
		/// <param name="day">value of the day.</param>
		/// <param name="hour">value of the hour.</param>
		/// <param name="minute">value of the minute.</param>
		/// <param name="second">value of the second.</param>
		/// <param name="millisecond">value of the millisecond.</param>
		/// <param name="zone">time zone.</param>
		public SpcfCalendarImpl(int year, int month, int day, int hour, int minute, int second, int millisecond, SpcfTimeZone zone)
		{
			AssertLocalTimeZone(zone);
			SetValues(year, month, day, hour, minute, second, millisecond, DateTimeKind.Local);
		}

		/// <summary>
		/// Constructs a SpcfCalendar object that contains the given date
		/// and time in the default time zone, and uses the default locale.
		/// </summary>
		/// <param name="year">value of the year.</param>
		/// <param name="month">value of the month.</param>
		/// <param name="day">value of the day.</param>
		public SpcfCalendarImpl(int year, int month, int day)
		{
			SetValues(year, month, day);
		}

		/// <summary>
		/// Constructs a SpcfCalendar object that contains the given date
		/// and time in the given time zone, and uses the default locale.
		/// </summary>
		/// <param name="year">value of the year.</param>
		/// <param name="month">value of the month.</param>
		/// <param name="day">value of the day.</param>
		/// <param name="zone">time zone.</param>
		public SpcfCalendarImpl(int year, int month, int day, SpcfTimeZone zone) 
		{
			AssertLocalTimeZone(zone);
			SetValues(year, month, day, 0, 0, 0, 0, DateTimeKind.Local);
		}

		/// <summary>
		/// Contructs a new SpcfCalendar object given time in milliseconds
		/// from epoch.
		/// </summary>
		/// <param name="milliseconds">time in milliseconds from epoch.</param>
		public SpcfCalendarImpl(long milliseconds) 
		{
			SetValues(milliseconds, DateTimeKind.Utc);
		}

		/// <summary>
		/// Contructs a new SpcfCalendar object for the given TimeZone with
		/// the given time in milliseconds from epoch.
		/// </summary>
		/// <param name="milliseconds">time in milliseconds from epoch.</param>
		/// <param name="zone">time zone.</param>
		public SpcfCalendarImpl(long milliseconds, SpcfTimeZone zone)
		{
			AssertLocalTimeZone(zone);
			SetValues(milliseconds, DateTimeKind.Local);
		}

		/// <summary>
		/// Contructs a new SpcfCalendar object from persisted value.
		/// </summary>
		/// <param name="ticks">number of ticks to be encapsulated.</param>
		/// <param name="kind">kind of datetime.</param>
		private SpcfCalendarImpl(long ticks, DateTimeKind kind)
		{
			// The stored values are taken as given, without range or kind checks. Only Copy uses
			// this.
			mTicks = ticks;
			mDateTimeKind = kind;
		}

		/// <summary>
		/// Contructs a new Spcf DateTime object from supplied dotnet
		/// DateTime instance.
		/// </summary>
		/// <param name="dateTime">Dotnet instance of DateTime.</param>
		public SpcfCalendarImpl(DateTime dateTime)
		{
			// An Unspecified input is taken as UTC, matching SetValues. The value is relabelled,
			// not shifted.
			if (dateTime.Kind == DateTimeKind.Unspecified) {
				dateTime = DateTime.SpecifyKind(dateTime, DateTimeKind.Utc);
			}
			
			CheckDateRange(dateTime);

			// drop the precision below milliseconds
			DateTime truncatedDT = new DateTime(
			dateTime.Ticks - (dateTime.Ticks % TimeSpan.TicksPerMillisecond),
			dateTime.Kind);
			
			SetEncapsulatedDateTime(truncatedDT);
		}

		// get gregorian calendar instance
		private GregorianCalendar GetGregorianCalendarInstance()
		{
			return new GregorianCalendar();
		}

		public DateTime ToSpecific()
		{
			return GetEncapsulatedDateTime();
		}

		///<summary>
		/// check the dotnet DateTime instance of this range.
		///</summary>
		private void CheckDateRange(DateTime date)
		{
			// A Local value is converted with the machine's current zone rules and a Utc value is
			// unchanged. Callers turn Unspecified into Utc first, because ToUniversalTime would
			// read it as local.
			date = date.ToUniversalTime();
			if (date < MinDateValue || date > MaxDateValue) {
				throw new SpcfIllegalArgumentException();
			}
		}

		/// <summary>
		/// check year, month and day values of this instance for their range.
		/// </summary>
		private void CheckYearMonthDayValues(int year, int month, int day)
		{
			GregorianCalendar gCal = GetGregorianCalendarInstance();

			try {
				if (year > 9999 || year < 1600) {
					throw new SpcfIllegalArgumentException("year value out of range");
				}
				else if (month > 12 || month < 1) {
					throw new SpcfIllegalArgumentException("month value out of range");
				}
				else {
					int daysInMonth = gCal.GetDaysInMonth(year, month);
					if (daysInMonth > 31 || day < 1) {
						throw new SpcfIllegalArgumentException("day value out of range");
					}
				}
			}
			catch (ArgumentOutOfRangeException aoore) {
				throw new SpcfIndexOutOfBoundsException(aoore);
			}
		}

		/// <summary>
		/// check hour, minute, seconds and millisecond values of the calendar instance for
		/// its range.
		/// </summary>
		private void CheckHourMinuteSecondMillisecondValues(int hour,
			int minute, int seconds, int milliseconds)
		{
			if (hour > 23 || hour < 0) {
				throw new SpcfIllegalArgumentException("hour value out of range");
			}
			else if (minute > 59 || minute < 0) {
				throw new SpcfIllegalArgumentException("minute value out of range");
			}
			else if (seconds > 59 || seconds < 0) {
				throw new SpcfIllegalArgumentException("seconds value out of range");
			}
			else if (milliseconds > 999 || milliseconds < 0) {
				throw new SpcfIllegalArgumentException("milliseconds value out of range");
			}
		}

		/// <summary>
		/// do the parsing
		/// </summary>
		/// <param name="pattern">datetime format to parse the date.</param>
		/// <param name="dateString">text representing the datetime information.</param>
		/// <returns>converted calendar instance.</returns>
		protected override SpcfCalendar DoParse(string pattern, string dateString)
		{
			// SpcfDateFormat.Parse takes the text first and the pattern second, the reverse of
			// this method's parameters.
			return SpcfDateFormat.Parse(dateString, pattern);
		}

		/// <summary>
		/// do the actual work.
		/// </summary>
		/// <returns>SpcfCalendar instance representing max date.</returns>
		protected override SpcfCalendar DoGetMaxDate()
		{
			return new SpcfCalendarImpl(MaxDateValue);
		}

		/// <summary>
		/// do the actual work.
		/// </summary>
		/// <returns>SpcfCalendar instance representing min date.</returns>
		protected override SpcfCalendar DoGetMinDate()
		{
			return new SpcfCalendarImpl(MinDateValue);
		}

		/// <summary>
		/// do the actual work.
		/// </summary>
		/// <returns>SpcfCalendar instance representing the current time.</returns>
		protected override SpcfCalendar DoGetNow()
		{
			return new SpcfCalendarImpl(DateTime.UtcNow
				);
		}

		/// <summary>
		/// add given number of days to this instance.
		/// </summary>
		/// <param name="days">any signed integer value.</param>
		public override void AddDays(int days)
		{
			try {
				DateTime dateTime = GetGregorianCalendarInstance()
					.AddDays(GetEncapsulatedDateTime(), days);

				// The stored kind is reapplied whatever kind the calendar result carries. This
				// keeps UTC or local as it was and lets the range check read the value correctly.
				// Fields change only after the check passes, so a failed add leaves the instance
				// unchanged.
				dateTime = DateTime.SpecifyKind(dateTime, mDateTimeKind);

				CheckDateRange(dateTime);
				SetEncapsulatedDateTime(dateTime);
			}
			catch (ArgumentOutOfRangeException aore) {
				throw new SpcfIllegalArgumentException(aore);
			}
			catch (ArgumentException ae) {
				throw new SpcfIllegalArgumentException(ae);
			}
		}

		/// <summary>
		/// add hours to this instance.
		/// </summary>
		/// <param name="hours">any signed integer value.</param>
		public override void AddHours(int hours)
		{
			try {
				DateTime dateTime = GetGregorianCalendarInstance()
					.AddHours(GetEncapsulatedDateTime(), hours);

				dateTime = DateTime.SpecifyKind(dateTime, mDateTimeKind);

				CheckDateRange(dateTime);
				SetEncapsulatedDateTime(dateTime);
			}
			catch (ArgumentOutOfRangeException aore) {
				throw new SpcfIllegalArgumentException(aore);
			}
			catch (ArgumentException ae) {
				throw new SpcfIllegalArgumentException(ae);
			}
		}

		/// <summary>
		/// add given number of milliseconds to this instance.
		/// </summary>
		/// <param name="milliseconds">any signed integer value.</param>
		public override void AddMilliseconds(int milliseconds)
		{
			try {
				DateTime dateTime = GetGregorianCalendarInstance()
					.AddMilliseconds(GetEncapsulatedDateTime(), milliseconds);

				dateTime = DateTime.SpecifyKind(dateTime, mDateTimeKind);

				CheckDateRange(dateTime);
				SetEncapsulatedDateTime(dateTime);
			}
			catch (ArgumentOutOfRangeException aore) {
				throw new SpcfIllegalArgumentException(aore);
			}
			catch (ArgumentException ae) {
				throw new SpcfIllegalArgumentException(ae);
			}
		}

		/// <summary>
		/// adds given number of minutes to this instance.
		/// </summary>
		/// <param name="minutes">any signed integer value.</param>
		public override void AddMinutes(int minutes)
		{
			try {
				DateTime dateTime = GetGregorianCalendarInstance()
					.AddMinutes(GetEncapsulatedDateTime(), minutes);

				dateTime = DateTime.SpecifyKind(dateTime, mDateTimeKind);

				CheckDateRange(dateTime);
				SetEncapsulatedDateTime(dateTime);
			}
			catch (ArgumentOutOfRangeException aore) {
				throw new SpcfIllegalArgumentException(aore);
			}
			catch (ArgumentException ae) {
				throw new SpcfIllegalArgumentException(ae);
			}
		}

		/// <summary>
		/// adds given number of months to this instance.
		/// </summary>
		/// <param name="months">any signed integer value.</param>
		public override void AddMonths(int months)
		{
			try {
				// GregorianCalendar clamps to the last valid day, so 31 January plus one month
				// gives 28 or 29 February, not a date in March.
				DateTime dateTime = GetGregorianCalendarInstance()
					.AddMonths(GetEncapsulatedDateTime(), months);

				dateTime = DateTime.SpecifyKind(dateTime, mDateTimeKind);

				CheckDateRange(dateTime);
				SetEncapsulatedDateTime(dateTime);
			}
			catch (ArgumentOutOfRangeException aore) {
				throw new SpcfIllegalArgumentException(aore);
			}
		}

		/// <summary>
		/// adds given number of seconds to this instance.
		/// </summary>
		/// <param name="seconds">any signed integer value.</param>
		public override void AddSeconds(int seconds)
		{
			try {
				DateTime dateTime = GetGregorianCalendarInstance()
					.AddSeconds(GetEncapsulatedDateTime(), seconds);

				dateTime = DateTime.SpecifyKind(dateTime, mDateTimeKind);

				CheckDateRange(dateTime);
				SetEncapsulatedDateTime(dateTime);
			}
			catch (ArgumentOutOfRangeException aore) {
				throw new SpcfIllegalArgumentException(aore);
			}
			catch (ArgumentException ae) {
				throw new SpcfIllegalArgumentException(ae);
			}
		}

		/// <summary>
		/// adds given number of years to this instance.
		/// </summary>
		/// <param name="years">any signed integer value.</param>
		public override void AddYears(int years)
		{
			try {
				// A 29 February plus one year is clamped to 28 February.
				DateTime dateTime = GetGregorianCalendarInstance()
					.AddYears(GetEncapsulatedDateTime(), years);

				dateTime = DateTime.SpecifyKind(dateTime, mDateTimeKind);

				CheckDateRange(dateTime);
				SetEncapsulatedDateTime(dateTime);
			}
			catch (ArgumentOutOfRangeException aore) {
				throw new SpcfIllegalArgumentException(aore);
			}
		}

		/// <summary>
		/// tell if this instance represents a later point in time
		/// than the given calendar.
		/// </summary>
		/// <param name="calendar">SpcfCalendarImp instance to compare against.</param>
		/// <returns>true if this instance is later.</returns>
		public override bool After(SpcfCalendar calendar)
		{
			SpcfParamValidator.CheckIsNotNull(calendar, "calendar");

			if (calendar is SpcfCalendarImpl) {
				// passed valid instance, we can go further now.
				SpcfCalendarImpl calendarImpl = (SpcfCalendarImpl) calendar;

				// get members of both this and calendarImpl instance
				// to work upon.
				DateTime dt = calendarImpl.ToSpecific();

				return GetEncapsulatedDateTime().ToUniversalTime().CompareTo(dt.ToUniversalTime()) > 0;
			}
			throw new SpcfClassCastException();
		}

		/// <summary>
		/// tell if this instance represents an earlier point in time
		/// than the given calendar.
		/// </summary>
		/// <param name="calendar">SpcfCalendarImp instance to compare against.</param>
		/// <returns>true if this instance is earlier.</returns>
		public override bool Before(SpcfCalendar calendar)
		{
			SpcfParamValidator.CheckIsNotNull(calendar, "calendar");

			if (calendar is SpcfCalendarImpl) {
				// passed valid instance, we can go further now.
				SpcfCalendarImpl calendarImpl = (SpcfCalendarImpl) calendar;

				// get members of both this and calendarImpl instance
				// to work upon.
				DateTime dt = calendarImpl.ToSpecific();

				return GetEncapsulatedDateTime().ToUniversalTime().CompareTo(dt.ToUniversalTime()) < 0;
			}
			throw new SpcfClassCastException();
		}

		/// <summary>
		/// Compares two SpcfCalendar objects.
		/// </summary>
		/// <param name="o">calendar object.</param>
		/// <returns>0 if equal, -1 if this instance is earlier and 1 if this instance is later
		/// than the argument.</returns>
		public override int CompareTo(object o)
		{
			SpcfParamValidator.CheckIsNotNull(o, "o");

			if (o is SpcfCalendarImpl) {
				// passed valid instance, we can go further now.
				SpcfCalendarImpl calendarImpl = (SpcfCalendarImpl) o;

				// get members of both this and calendarImpl instance
				// to work upon.
				DateTime dt = calendarImpl.ToSpecific();
				DateTime me = GetEncapsulatedDateTime();

				// Both sides go to UTC so that a Local and a Utc instance of the same instant
				// compare as 0. Comparing raw ticks would be off by the zone offset.
				me = me.ToUniversalTime();

				return me.CompareTo(dt.ToUniversalTime());
			}
			throw new SpcfClassCastException();
		}

		/// <summary>
		/// Compares the time values (millisecond offsets from the Epoch) between the given Calendar object 
		/// and this Calendar object. <p> An example usage of this function is as follows. 
		/// (myCalendar.Equals((SpcfCalendarImpl)otherCalendar))
		/// </summary>
		/// <param name="value">the reference date to which this instance is compared</param>
		/// <returns>true if this Calendar object is the same as the Calendar argument; false otherwise.</returns>
		public override bool Equals(Object value)
		{
			if (value == null) {
				return false;
			}

			if (value is SpcfCalendarImpl) {
				SpcfCalendarImpl cImpl = (SpcfCalendarImpl) value;
				DateTime dt = cImpl.ToSpecific();

				return GetEncapsulatedDateTime().ToUniversalTime().Equals(dt.ToUniversalTime());
			}

			return false;
		}

		/// <summary>
		/// formats this date based on the supplied date format pattern.
		/// </summary>
		/// <param name="pattern">date format pattern supplied.</param>
		/// <returns>formatted date</returns>
		public override string Format(string pattern)
		{
			return SpcfDateFormat.Format(this, pattern);
		}

		/// <summary>
		/// Gets the day of the current month of this Calendar object.
		/// </summary>
		/// <returns>An integer value represents the day of the month.</returns>
		public override int Day
		{
			get
			{
				return GetGregorianCalendarInstance().GetDayOfMonth(GetEncapsulatedDateTime());
			}
		}

		/// <summary>
		/// get hashcode
		/// </summary>
		/// <returns>hash code of the encapsulated datetime.</returns>
		public override int GetHashCode()
		{
			DateTime dt = GetEncapsulatedDateTime();

			return dt.ToUniversalTime().GetHashCode();
		}

		/// <summary>
		/// Gets the hour of the Calendar instance.
		/// </summary>
		/// <returns>An integer value represents the hour.</returns>
		public override int Hour
		{
			get
			{
				return GetGregorianCalendarInstance().GetHour(GetEncapsulatedDateTime());
			}
		}

		/// <summary>
		/// Gets the millisecond of the Calendar instance.
		/// </summary>
		/// <returns>An integer value represents the millisecond.</returns>
		public override int Millisecond
		{
			get
			{
				// GetMilliseconds returns a double in 0 to 999, so the cast loses nothing.
				return (int) GetGregorianCalendarInstance().GetMilliseconds(GetEncapsulatedDateTime());
			}
		}

		/// <summary>
		/// Gets the minute of the Calendar instance.
		/// </summary>
		/// <returns>An integer value represents the minute.</returns>
		public override int Minute
		{
			get
			{
				return GetGregorianCalendarInstance().GetMinute(GetEncapsulatedDateTime());
			}
		}

		/// <summary>
		/// Gets the month of the Calendar instance.
		/// </summary>
		/// <returns>An integer value represents the month.</returns>
		public override int Month
		{
			get
			{
				return GetGregorianCalendarInstance().GetMonth(GetEncapsulatedDateTime());
			}
		}

		/// <summary>
		/// Gets the second of the Calendar instance.
		/// </summary>
		/// <returns>An integer value represents the second.</returns>
		public override int Second
		{
			get
			{
				return GetGregorianCalendarInstance().GetSecond(GetEncapsulatedDateTime());
			}
		}

		/// <summary>
		/// Gets the total time in milliseconds from epoch.
		/// </summary>
		/// <returns>An long value represents the milliseconds.</returns>
		public override long TimeInMilliseconds
		{
			get
			{
				DateTime dt = GetEncapsulatedDateTime().ToUniversalTime();

				// A tick is 100 ns, so there are 10,000 per millisecond. For example, 1970-01-01
				// 00:00:01 UTC is 10,000,000 ticks past Epoch, which gives 1,000. Stored values
				// are already whole milliseconds, so the division is exact on both sides of 1970.
				return (dt.Ticks - Epoch.Ticks) / TimeSpan.TicksPerMillisecond;
			}
		}

		/// <summary>
		/// Gets the year of the Calendar instance.
		/// </summary>
		/// <returns>An integer value represents the year.</returns>
		public override int Year
		{
			get
			{
				return GetGregorianCalendarInstance().GetYear(GetEncapsulatedDateTime());
			}
		}

		/// <summary>
		/// Gets the day of the year of the Calendar instance.
		/// </summary>
		/// <returns>An integer value represents the day of the year.</returns>
		public override int DayOfYear
		{
			get
			{
				return GetGregorianCalendarInstance().GetDayOfYear(GetEncapsulatedDateTime());
			}
		}

		/// <summary>
		/// Gets the day of the week of the Calendar instance.
		/// </summary>
		/// <returns>An integer value represents the day of the week.</returns>
		public override int DayOfWeek
		{
			get
			{
				// .NET numbers Sunday as 0 through Saturday as 6. The +1 below gives 1 for Sunday
				// through 7 for Saturday.
				int day = (int) GetGregorianCalendarInstance().GetDayOfWeek(GetEncapsulatedDateTime());
				// .NET actually starts with 0 instead of 1, thus we need to adjust it.
				return day + 1;
			}
		}

		/// <summary>
		/// Gets the number of days of the month of the Calendar instance.
		/// </summary>
		/// <returns>An integer value represents the number of days of the month.</returns>
		public override int DaysInMonth
		{
			get
			{
				DateTime dt = GetEncapsulatedDateTime();

				// Month and year come from the stored wall-clock value, so a local instance
				// reports its local month.
				return GetGregorianCalendarInstance().GetDaysInMonth(dt.Year, dt.Month); 
			}
		}

		/// <summary>
		/// Gets the number of days of the year of the Calendar instance.
		/// </summary>
		/// <returns>An integer value represents the number of days of the year.</returns>
		public override int DaysInYear
		{
			get
			{
				DateTime dt = GetEncapsulatedDateTime();

				return GetGregorianCalendarInstance().GetDaysInYear(dt.Year); 
			}
		}
		
		/// <summary>
		/// Set values for year, month, day, hour, minute, second and millisecond
		/// </summary>
		public override void SetValues(int year, int month, int day, int hour, int minute, int second, int millisecond)
		{
			// The instance's current kind is kept, so a local calendar stays local after new parts
			// are set.
			SetValues(year, month, day, hour, minute, second, millisecond, mDateTimeKind);
		}

		/// <summary>
		/// Set values for year, month, day.
		/// </summary>
		public override void SetValues(int year, int month, int day)
		{
			SetValues(year, month, day, 0, 0, 0, 0, mDateTimeKind);
		}


		/// <summary>
		/// subtracts the time between given calendar instance
		/// and time of this instance. Result is in milliseconds.
		/// </summary>
		/// <param name="calendar">calendar instance to be substracted.</param>
		/// <returns>the difference in milliseconds.</returns>
		public override long Subtract(SpcfCalendar calendar)
		{
			// Both sides are in UTC milliseconds, so calendars of different kinds subtract
			// correctly. A positive result means this instance is later.
			return this.TimeInMilliseconds - calendar.TimeInMilliseconds;
		}

		/// <summary>
		/// Generates a string representation of this calendar instance.
		/// </summary>
		/// <returns>String representation of DateTime.</returns>
		public override string ToString()
		{
			return SpcfDateFormat.Format(this, "yyyy/MM/dd HH:mm:ss.S");
		}

		/// <summary>
		/// copy this instance and return a new one of the object.
		/// mechanism similar to clone for now.
		/// </summary>
		/// <returns>copy of this instance.</returns>
		public override SpcfCalendar Copy()
		{
			// Ticks and kind are the whole state, and both are value types. The copy is therefore
			// independent and needs no range check.
			SpcfCalendarImpl impl = new SpcfCalendarImpl(mTicks, mDateTimeKind);
			return impl;
		}

		/// <summary>
		/// tell if the calendar instance is UTC or not. This information is important
		/// while saving the data.
		/// </summary>
		/// <returns>true if this calendar instance is UTC, false otherwise.</returns>
		public override bool IsUTC()
		{
			return mDateTimeKind == DateTimeKind.Utc;
		}

		/// <summary>
		/// tell if the calendar instance is LOCAL or not. This information is important
		/// while saving the data.
		/// </summary>
		/// <returns>true if this calendar instance is LOCAL, false otherwise.</returns>
		public override bool IsLocal()
		{
			return mDateTimeKind == DateTimeKind.Local;
		}

		/// <summary>
		/// set and get ISO8601 based date time information.
		/// </summary>
		public string ISO8601
		{
			get
			{
				return ToISO8601();
			}
			set
			{
				// Both ticks and kind are replaced by those of the parsed value.
				SetEncapsulatedDateTime(
					((SpcfCalendarImpl) SpcfCalendar.FromISO8601(value)).ToSpecific());
			}
		}

		/// <summary>
		/// quick assertion method 
		/// </summary>
		/// <param name="zone">time zone, only the local one is accepted.</param>
		private void AssertLocalTimeZone(SpcfTimeZone zone) 
		{
			SpcfParamValidator.CheckIsNotNull(zone, "zone");
			// Only null and LocalTimeZone are told apart here. Null is rejected first with its own
			// parameter name.
			if (zone != SpcfTimeZone.LocalTimeZone)
			{
				throw new SpcfIllegalArgumentException("Currently only local time-zone is supported.");
			}
		}
		
		/// <summary>
		/// Set values for year, month, day, hour, minute, second and millisecond
		/// </summary>
		private void SetValues(int year, int month, int day, int hour, int minute, int second, int millisecond, DateTimeKind dtKind)
		{
			// Order matters here: each part is range-checked first so that bad input gets a
			// specific message. A day past the month's end, such as 30 February, gets through
			// CheckYearMonthDayValues and is rejected by the DateTime constructor below, whose
			// ArgumentOutOfRangeException becomes SpcfIllegalArgumentException.
			try {
				CheckYearMonthDayValues(year, month, day);
				CheckHourMinuteSecondMillisecondValues
					(hour, minute, second, millisecond);

				// Unspecified is never stored by this path. It is taken as UTC, the same rule the
				// DateTime constructor uses.
				if (dtKind == DateTimeKind.Unspecified) {
					dtKind = DateTimeKind.Utc;
				}

				DateTime dateTimeInstance = new DateTime(year, month, day, hour,
					minute, second, millisecond, GetGregorianCalendarInstance(), dtKind);

				// check date range which is very important. Acceptable
				// range is -> Mon, 01 Jan 1600 00:00:00 GMT thru Tue, 31 Dec 9999 23:59:59 GMT
				CheckDateRange(dateTimeInstance);
				SetEncapsulatedDateTime(dateTimeInstance);
			}
			catch (ArgumentOutOfRangeException aore) {
				throw new SpcfIllegalArgumentException(aore);
			}
		}

		/// <summary>
		/// set values using milliseconds.
		/// </summary>
		/// <param name="milliseconds">time in milliseconds from epoch.</param>
		/// <param name="dtKind">kind of datetime.</param>
		private void SetValues(long milliseconds, DateTimeKind dtKind)
		{
			// This bounds check runs before the addition, so huge inputs are rejected here rather
			// than failing inside AddMilliseconds.
			if (milliseconds < MinMillisecondValue || milliseconds > MaxMillisecondValue) {
				throw new SpcfIllegalArgumentException();
			}

			DateTime dateTimeInstance = new DateTime(1970, 1, 1, 0, 0, 0, 0,
				GetGregorianCalendarInstance(), DateTimeKind.Utc);
			// The offset is applied from the 1970 UTC origin. For example, 86,400,000 ms gives
			// 1970-01-02 00:00:00 UTC and -1,000 ms gives 1969-12-31 23:59:59 UTC.
			dateTimeInstance = dateTimeInstance.AddMilliseconds(milliseconds);

			// The range is checked on the UTC instant before any switch to local time. The stored
			// ticks are then local wall-clock time while the instant stays the same.
			CheckDateRange(dateTimeInstance);

			if (dtKind == DateTimeKind.Local) {
				dateTimeInstance = dateTimeInstance.ToLocalTime();
			}

			SetEncapsulatedDateTime(dateTimeInstance);
		}

		/// <summary>
		/// get encapsulated datetime.
		/// </summary>
		/// <returns>encapsulated datetime.</returns>
		private DateTime GetEncapsulatedDateTime()
		{
			// Only ticks and kind are kept, which keeps serialized state to two primitive fields.
			// A DateTime is rebuilt on every read.
			return new DateTime(mTicks, mDateTimeKind);
		}

		/// <summary>
		/// set encapsulated datetime.
		/// </summary>
		/// <param name="dt">new instance of datetime.</param>
		private void SetEncapsulatedDateTime(DateTime dt)
		{
			// Kind and ticks are always written together, so the stored pair never mixes values
			// from two dates.
			mDateTimeKind = dt.Kind;
			mTicks = dt.Ticks;
		}
	}
}
