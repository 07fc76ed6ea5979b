/*
 * Parses an LMT line by position: record type, interface letter and three amounts held as long.
 * HeaderRecord keeps only the records whose IsContactless matches the device's interface.
 */
namespace Intuit.LORVIVIO.Common
{
    /// <summary>
    /// LMT line: the amount limits, in cents, of one interface (C contact, L contactless) of the BIN above.
    /// </summary>
    public class LMTRecord
    {
        /// <summary>
        /// Each 12-wide amount goes through Convert.ChangeType to long, so a blank or non-numeric
        /// amount throws while the record is built.
        /// </summary>
        private readonly EmvField[] _fields = {
                                      new EmvField { FieldType = typeof(string), ParsedLength = 3 },
                                      new EmvField { FieldType = typeof(string), ParsedLength = 1 },
                                      new EmvField { FieldType = typeof(long), ParsedLength = 12 },
                                      new EmvField { FieldType = typeof(long), ParsedLength = 12 },
                                      new EmvField { FieldType = typeof(long), ParsedLength = 12 },
                                  };

        public LMTRecord(string rawHeaderString)
        {
            var parsedValues = EmvTokenizerHelpers.TokenizeEmvFields(rawHeaderString, _fields);
            RecordType = parsedValues[0].ConvertValue() as string;
            // Only an exact uppercase L counts as contactless. C, a blank or a lowercase l all
            // give false.
            IsContactless = (string) parsedValues[1].ConvertValue() == "L";
            // ConvertValue returns a boxed long for these fields, so the unboxing casts hold.
            FloorLimit = (long) parsedValues[2].ConvertValue();
            TransactionLimit = (long) parsedValues[3].ConvertValue();
            CVMLimit = (long) parsedValues[4].ConvertValue();
        }

        public string RecordType { get; set; }
        public bool IsContactless { get; set; }
        public long FloorLimit { get; set; }
        public long TransactionLimit { get; set; }
        public long CVMLimit { get; set; }
    }
}
