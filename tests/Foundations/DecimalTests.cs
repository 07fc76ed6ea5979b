using Intuit.Jalrato.Foundations.Portability.Text;
using Intuit.Jalrato.Foundations.Portability.Util;
using Xunit;

namespace Tests.Foundations
{
    public class DecimalTests
    {
        // Each rounding mode on a tie and a negative value, and the scale a division is cut to.
        [Fact]
        public void DecimalsRoundAndDivideByTheRequestedMode()
        {
            SpcfDecimal minus25 = SpcfDecimal.CreateInstance("-2.5");
            Assert.Equal("-3", minus25.SetScale(0, SpcfDecimal.SpcfRoundingType.HalfUp).ToString());
            Assert.Equal("-2", minus25.SetScale(0, SpcfDecimal.SpcfRoundingType.HalfEven).ToString());
            Assert.Equal("-2", minus25.SetScale(0, SpcfDecimal.SpcfRoundingType.HalfDown).ToString());
            Assert.Equal("-3", minus25.SetScale(0, SpcfDecimal.SpcfRoundingType.Floor).ToString());
            Assert.Equal("-2", minus25.SetScale(0, SpcfDecimal.SpcfRoundingType.Ceiling).ToString());

            SpcfDecimal third = SpcfDecimal.CreateInstance(1L).Divide(SpcfDecimal.CreateInstance(3L), 4, SpcfDecimal.SpcfRoundingType.HalfUp);
            Assert.Equal("0.3333", third.ToString());
            Assert.Equal(0, SpcfDecimal.CreateInstance("1.10").CompareTo(SpcfDecimal.CreateInstance("1.1")));
            Assert.Equal("0.1", SpcfDecimal.CreateInstance(0.1).SetScale(1).ToString());
        }

        // The bytes of a decimal read back as the same value, also when its twentieth of 21
        // digits is a zero.
        [Fact]
        public void ADecimalReadsBackFromItsBytes()
        {
            foreach (string value in new[] { "1234567890123.12345678", "1234567890123.12345607", "123456789012.12345607", "-9999999999999.99999999" })
            {
                Assert.Equal(value, SpcfDecimal.CreateInstance(SpcfDecimal.CreateInstance(value).ToBytes()).ToString());
            }
        }

        // Milliseconds are written with three digits, so 5 ms is not read as 500 ms.
        [Fact]
        public void AnIso8601TimeWritesItsMillisecondsWithThreeDigits()
        {
            SpcfCalendar time = SpcfCalendar.CreateInstance(2020, 3, 4, 5, 6, 7, 5);
            Assert.EndsWith(":07.005Z", time.ToISO8601());
        }

        // An ISO time parsed by a formatter is written back by the same one with its three
        // millisecond digits and its Z; a one-digit fraction is tenths of a second.
        [Fact]
        public void AnIsoFormatWritesBackTheTimeItParsed()
        {
            SpcfDateFormat iso = SpcfDateFormat.CreateInstance();
            iso.SetPattern(SpcfDateTimeEnum.Iso8601);
            SpcfCalendar parsed = iso.Parse("2020-03-04T05:06:07.089Z");
            Assert.Equal("2020-03-04T05:06:07.089Z", iso.Format(parsed));
            Assert.Equal(500, iso.Parse("2020-03-04T05:06:07.5Z").Millisecond);
        }

        // The pattern's ',' and '.' are the invariant placeholders whatever the locale's separators.
        [Fact]
        public void AGroupedPatternIsTakenInAFrenchLocale()
        {
            SpcfNumberFormat french = SpcfNumberFormat.CreateInstance(SpcfLocaleInfo.French);
            french.SetPattern("#,##0.00");
            Assert.Matches(@"^1\s234,50$", french.Format(1234.5));
        }
    }
}
