/*
 * Parses one BIN line by position into five text fields and starts empty LMT and KEY lists for the
 * records that follow it in the file. HeaderRecord.GenerateEmvParametersBuffer later reads these
 * fields and lists to write the AID and CAPK sections.
 */
using System.Collections.Generic;

namespace Intuit.LORVIVIO.Common
{
    /// <summary>
    /// BIN line: one card application (RID and AID) and whether it may fall back to the magnetic
    /// stripe; holds its LMT and KEY records.
    /// </summary>
    public class BinRecord
    {
        /// <summary>
        /// Widths 3, 10, 32, 1 and 4, in line order. All five fields are strings, so ConvertValue
        /// never fails on their content.
        /// </summary>
        private readonly EmvField[] _fields = {
                                      new EmvField { FieldType = typeof(string), ParsedLength = 3 },
                                      new EmvField { FieldType = typeof(string), ParsedLength = 10 },
                                      new EmvField { FieldType = typeof(string), ParsedLength = 32 },
                                      new EmvField { FieldType = typeof(string), ParsedLength = 1 },
                                      new EmvField { FieldType = typeof(string), ParsedLength = 4 },
                                  };

        public BinRecord(string rawHeaderString)
        {
            // The indices follow the order of _fields, so reordering or inserting a field means
            // moving these assignments too.
            var parsedValues = EmvTokenizerHelpers.TokenizeEmvFields(rawHeaderString, _fields);
            RecordType = parsedValues[0].ConvertValue() as string;
            RID = parsedValues[1].ConvertValue() as string;
            AID = parsedValues[2].ConvertValue() as string;
            FallBackIndicator = parsedValues[3].ConvertValue() as string;
            ApplicationVersion = parsedValues[4].ConvertValue() as string;
            LMTRecords = new List<LMTRecord>();
            KeyRecords = new List<KeyRecord>();
        }

        public string RecordType { get; set; }
        public string RID { get; set; }
        public string AID { get; set; }
        public string FallBackIndicator { get; set; }
        public string ApplicationVersion { get; set; }
        /// <summary>
        /// Both lists are created in the constructor and so are never null. The Add methods append
        /// in arrival order, which is the order they are written out.
        /// </summary>
        public List<LMTRecord> LMTRecords { get; private set; }
        public List<KeyRecord> KeyRecords { get; private set; }

        public void AddLMTRecord(LMTRecord lmtRecord)
        {
            LMTRecords.Add(lmtRecord);
        }

        public void AddKeyRecord(KeyRecord keyRecord)
        {
            KeyRecords.Add(keyRecord);
        }
    }
}
