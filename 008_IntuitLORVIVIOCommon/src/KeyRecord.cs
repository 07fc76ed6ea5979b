/*
 * Parses a KEY00 line by position and gathers the PublicKeyRecord pieces added after it. Modulus
 * joins the pieces' CryptogramData on each read. HeaderRecord writes one CAPK section per
 * KeyRecord from these values.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Intuit.LORVIVIO.Common
{
    /// <summary>
    /// KEY00 line: a certification authority public key (RID, index, exponent, expiry); the KEY
    /// lines after it carry the key's modulus in pieces.
    /// </summary>
    public class KeyRecord
    {
        /// <summary>
        /// Widths 3, 2, 10, 2, 6 and 8. The last field is a yyyyMMdd date, blank gives null, and
        /// the exponent stays text.
        /// </summary>
        private readonly EmvField[] _fields = {
                                      new EmvField { FieldType = typeof(string), ParsedLength = 3 },
                                      new EmvField { FieldType = typeof(string), ParsedLength = 2 },
                                      new EmvField { FieldType = typeof(string), ParsedLength = 10 },
                                      new EmvField { FieldType = typeof(string), ParsedLength = 2 },
                                      new EmvField { FieldType = typeof(string), ParsedLength = 6 },
                                      new EmvField { FieldType = typeof(DateTime), ParsedLength = 8 },
                                  };
        /// <summary>
        /// The pieces must be added in file order, since Modulus joins them in list order.
        /// </summary>
        private readonly List<PublicKeyRecord> _publicKeyRecords = new List<PublicKeyRecord>();

        public KeyRecord(string rawHeaderString)
        {
            var parsedValues = EmvTokenizerHelpers.TokenizeEmvFields(rawHeaderString, _fields);
            RecordType = parsedValues[0].ConvertValue() as string;
            SequenceNumber = parsedValues[1].ConvertValue() as string;
            RID = parsedValues[2].ConvertValue() as string;
            KeyIndex = parsedValues[3].ConvertValue() as string;
            Exponent = parsedValues[4].ConvertValue() as string;
            ExpirationDate = parsedValues[5].ConvertValue() as DateTime?;
        }

        public string RecordType { get; set; }
        public string SequenceNumber { get; set; }
        public string RID { get; set; }
        public string KeyIndex { get; set; }
        public string Exponent { get; set; }
        public DateTime? ExpirationDate { get; set; }

        /// <summary>
        /// The modulus: the pieces joined in the order they came.
        /// </summary>
        public string Modulus
        {
            // Recomputed on each read. No pieces give an empty string, and pieces AB12 and CD34
            // give AB12CD34.
            get { return string.Concat(_publicKeyRecords.Select(r => r.CryptogramData)); }
        }

        public void AddPublicKeyRecord(PublicKeyRecord publicKeyRecord)
        {
            _publicKeyRecords.Add(publicKeyRecord);
        }
    }
}
