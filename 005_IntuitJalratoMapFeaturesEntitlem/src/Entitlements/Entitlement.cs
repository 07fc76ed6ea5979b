/*
 * Static helpers that entitlement types share for time accounting, use-count accounting and
 * property checks. Int32.MinValue and DateTime.MinValue mark a value as absent, and the IsPresent
 * overloads test for them; -1 marks an unlimited maximum, which the time and start calculators
 * pass through or skip. The time helpers measure the time elapsed from a start date up to
 * DateTime.UtcNow. The count helpers saturate or clamp rather than wrap or go negative. The
 * constructor is protected, so instances exist only through subclasses.
 */
using System;
using System.Runtime.InteropServices;
using Intuit.Jalrato.Map.Features.EntitlementClient.Api.Common;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.ExceptionHandling;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Logging;

namespace Intuit.Jalrato.Map.Features.EntitlementClient.Api.Entitlements
{
    /// <summary>
    /// Provides an Entitlement implementation.
    /// </summary>
    // COM+ Documenation begin
    [
    ClassInterface( ClassInterfaceType.None ),
    ComVisible( false ),
    System.ComponentModel.EditorBrowsable( System.ComponentModel.EditorBrowsableState.Never )
    ]
    // COM+ Documenation end
    public class Entitlement : IEntitlement
    {
        // Entitlement specific data
        internal static readonly int InfiniteStateUsage = -1;
        /// <summary>
        /// These sentinels mean "not set"; the IsPresent overloads compare against them.
        /// </summary>
        internal static readonly int nullInt = Int32.MinValue;
        internal static readonly DateTime nullDateTime = DateTime.MinValue;
        /// <summary>
        /// Upper bound that ValidatePropertyIntegerRange enforces on every checked property.
        /// </summary>
        protected static readonly int MaxPropertyIntValue = 20000000;

        protected Entitlement()
        {
        }

        internal static void CalculateTimeConsumed( DateTime dateTimeStart, int useTimeMinutesMax,
            out int daysConsumed, out int hoursConsumed, out int minutesConsumed )
        {
            // All three parts stay zero when no start date is set.
            daysConsumed = 0;
            hoursConsumed = 0;
            minutesConsumed = 0;

            if ( IsPresent( dateTimeStart ) )
            {
                TimeSpan consumedTime = DateTime.UtcNow - dateTimeStart;
                // Elapsed time is clamped to the maximum unless the maximum is -1. With a
                // 60-minute maximum and a start three days ago, the result is 0 days, 1 hour, 0
                // minutes.
                if ( InfiniteStateUsage != useTimeMinutesMax
                     && consumedTime.CompareTo( TimeSpan.FromMinutes( useTimeMinutesMax ) ) > 0 )
                {
                    consumedTime = TimeSpan.FromMinutes( useTimeMinutesMax );
                }
                // if you're over max, don't account for minutes, etc over max
                daysConsumed = consumedTime.Days;
                hoursConsumed = consumedTime.Hours;
                minutesConsumed = consumedTime.Minutes;
            }
        }

        internal static bool CalculateTimeRemaining( DateTime dateTimeStart, int useTimeMinutesMax,
            out int daysRemaining, out int hoursRemaining, out int minutesRemaining )
        {
            bool bReturnTimeRemaining = false;
            daysRemaining = 0;
            hoursRemaining = 0;
            minutesRemaining = 0;

            // An unlimited maximum yields -1 in every part and returns true.
            if ( InfiniteStateUsage == useTimeMinutesMax )
            {
                daysRemaining = InfiniteStateUsage;
                hoursRemaining = InfiniteStateUsage;
                minutesRemaining = InfiniteStateUsage;
                bReturnTimeRemaining = true;
            }
            else
            {
                TimeSpan usedTimeSpan = TimeSpan.FromMinutes( useTimeMinutesMax );

                // Without a start date the whole maximum remains; otherwise the elapsed time is
                // subtracted. For example, a 90-minute maximum with 30 minutes used leaves 0 days,
                // 1 hour, 0 minutes.
                if ( IsPresent( dateTimeStart ) )
                {
                    TimeSpan consumedTimeSpan = DateTime.UtcNow - dateTimeStart;

                    usedTimeSpan = usedTimeSpan.Subtract( consumedTimeSpan );
                }
                // Once the time is used up, the parts stay zero and the method returns false.
                if ( usedTimeSpan > TimeSpan.Zero )
                {
                    daysRemaining = usedTimeSpan.Days;
                    hoursRemaining = usedTimeSpan.Hours;
                    minutesRemaining = usedTimeSpan.Minutes;
                    bReturnTimeRemaining = true;
                }
            }

            return bReturnTimeRemaining;
        }

        internal static bool CalculateTimeRemainingEx( DateTime dateTimeStart, int useTimeMinutesMax,
            out int daysRemaining, out int hoursRemaining, out int minutesRemaining )
        {
            bool bReturnTimeRemaining = false;
            daysRemaining = 0;
            hoursRemaining = 0;
            minutesRemaining = 0;

            if ( InfiniteStateUsage == useTimeMinutesMax )
            {
                daysRemaining = InfiniteStateUsage;
                hoursRemaining = InfiniteStateUsage;
                minutesRemaining = InfiniteStateUsage;
                bReturnTimeRemaining = true;
            }
            else
            {
                TimeSpan usedTimeSpan = TimeSpan.FromMinutes( useTimeMinutesMax );

                if ( IsPresent( dateTimeStart ) )
                {
                    TimeSpan consumedTimeSpan = DateTime.UtcNow - dateTimeStart;

                    usedTimeSpan = usedTimeSpan.Subtract( consumedTimeSpan );
                }

                // Unlike CalculateTimeRemaining, the parts are set even when the span is zero or
                // negative, so overdue time shows as negative values and the result is always
                // true.
                daysRemaining = usedTimeSpan.Days;
                hoursRemaining = usedTimeSpan.Hours;
                minutesRemaining = usedTimeSpan.Minutes;
                bReturnTimeRemaining = true;
            }

            return bReturnTimeRemaining;
        }

        internal static bool IsPresent( DateTime dt )
        {
            return !dt.Equals( nullDateTime );
        }

        internal static bool IsPresent( String s )
        {
            return s != null && s.Length > 0;
        }

        internal static bool IsPresent( int i )
        {
            // Zero counts as absent, as does Int32.MinValue.
            return !i.Equals( nullInt ) && ( i != 0 );
        }

        internal static bool IsPresent( bool b )
        {
            return true;  // Always
        }

        internal static void ValidatePropertyIntegerRange( int propertyValue, String propertyName,
            bool canBeInfiniteStateUsage )
        {
            // Accepts 0 through 20000000, plus -1 only when canBeInfiniteStateUsage is true; any
            // other value throws InvalidPropertiesException naming the property.
            if ( propertyValue < 0 )
            {
                if ( !canBeInfiniteStateUsage || propertyValue != InfiniteStateUsage )
                {
                    throw new InvalidPropertiesException( "Cannot have negative " + propertyName + ", except " +
                                                          InfiniteStateUsage );
                }
            }
            if ( propertyValue > MaxPropertyIntValue )
            {
                throw new InvalidPropertiesException( "Cannot have property " + propertyName + " bigger than " +
                                                      MaxPropertyIntValue );
            }
        }

        internal static bool WasClockBackRewind( DateTime now, DateTime lastUsage )
        {
            // True only when lastUsage lies more than 24 hours after now, so smaller clock
            // differences are tolerated.
            now = now.Add( TimeSpan.FromHours( 24 ) );

            return now.CompareTo( lastUsage ) < 0;
        }

        protected static bool DateExceeded( DateTime dt1, DateTime dt2 )
        {
            // True when both dates are set and dt1 is on or before dt2; an absent date never
            // counts as exceeded.
            return IsPresent( dt1 ) && IsPresent( dt2 ) && !( DateTime.Compare( dt1, dt2 ) > 0 );
        }

        internal static bool UsageHoursExceeded( int numHours, DateTime start, DateTime now )
        {
            if ( IsPresent( start ) )
            {
                TimeSpan usedTimeSpan = TimeSpan.FromHours( numHours );
                TimeSpan consumedTimeSpan = now - start;
                usedTimeSpan = usedTimeSpan.Subtract( consumedTimeSpan );
                // Exceeded only when elapsed time is strictly longer than numHours. With 2 hours
                // allowed and 3 used, the span is -60 minutes, so the result is true; exactly 2
                // hours used gives false.
                return usedTimeSpan.TotalMinutes < 0;
            }
            return false;
        }

        internal static int IncrementUsageCount( int useCount )
        {
            int UseCountNew = useCount;

            // Saturates at Int32.MaxValue instead of wrapping to a negative value.
            if ( useCount < Int32.MaxValue )
            {
                UseCountNew++;
            }

            return UseCountNew;
        }

        internal static int CalculateOfferingStartsConsumed( int usesMax, int usesCount, int usesCountOtherStates )
        {
            int offeringStarsConsumed = 0;

            // No uses in this state means nothing is consumed, whatever the other states hold.
            if ( 0 != usesCount )
            {
                // Overflow guard: the sum is capped at Int32.MaxValue, then at usesMax unless that
                // is -1. For example, 8 uses plus 5 elsewhere with a maximum of 10 gives 10.
                if ( usesCount >= ( Int32.MaxValue - usesCountOtherStates ) )
                {
                    offeringStarsConsumed = Int32.MaxValue;
                }
                else
                {
                    offeringStarsConsumed = usesCount + usesCountOtherStates;
                }

                if ( ( InfiniteStateUsage != usesMax ) && ( offeringStarsConsumed > usesMax ) )
                {
                    offeringStarsConsumed = usesMax;
                }
            }

            return offeringStarsConsumed;
        }

        internal static int CalculateOfferingStartsRemaining( int usesMax, int usesCount, int usesCountOtherStates )
        {
            int offeringStarsRemaining = 0;

            if ( InfiniteStateUsage == usesMax )
            {
                offeringStarsRemaining = InfiniteStateUsage;
            }
            else
            {
                // The test keeps the result from going negative. A maximum of 10 with 4 used and 3
                // elsewhere gives 3; a maximum of 10 with 8 used and 5 elsewhere gives 0.
                if ( ( usesMax - usesCount ) < usesCountOtherStates )
                {
                    offeringStarsRemaining = 0;
                }
                else
                {
                    offeringStarsRemaining = usesMax - usesCount - usesCountOtherStates;
                }
            }

            return offeringStarsRemaining;
        }
    }
}
