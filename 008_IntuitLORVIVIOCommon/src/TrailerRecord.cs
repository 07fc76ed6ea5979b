/*
 * Parses the TLR line into its record type and a six-wide record count.
 */
namespace Intuit.LORVIVIO.Common
{
    /// <summary>
    /// TLR line: the end of the file and its record count.
    /// </summary>
    public class TrailerRecord
    {
        private readonly EmvField[] _fields = {
                                      new EmvField { FieldType = typeof(string), ParsedLength = 3 },
                                      new EmvField { FieldType = typeof(int), ParsedLength = 6 },
                                  };

        public TrailerRecord(string rawHeaderString)
        {
            var parsedValues = EmvTokenizerHelpers.TokenizeEmvFields(rawHeaderString, _fields);
            RecordType = parsedValues[0].ConvertValue() as string;
            // The count is converted to int, so a blank or non-numeric count throws and the
            // trailer is not built.
            RecordCount = (int) parsedValues[1].ConvertValue();
        }

        public string RecordType { get; set; }
        public int RecordCount { get; set; }
    }
}
