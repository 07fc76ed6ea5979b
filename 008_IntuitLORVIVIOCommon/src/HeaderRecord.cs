/*
 * Parses the HDR line and collects the BIN records added after it, in order. Each BIN holds its
 * own limit and key records. GenerateEmvParametersBuffer walks this tree and renders it as
 * INI-style text for one device and interface.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Intuit.LORVIVIO.Common
{
    /// <summary>
    /// HDR line of the processor's parameter file: the file's date; holds the BIN records that follow.
    /// </summary>
    public class HeaderRecord
    {
        /// <summary>
        /// Widths 3, 8 and 4. The date field goes through ConvertValue's yyyyMMdd parse, which
        /// gives null for a blank field and throws on malformed text.
        /// </summary>
        private readonly EmvField[] _fields = {
                                      new EmvField { FieldType = typeof(string), ParsedLength = 3 },
                                      new EmvField { FieldType = typeof(DateTime), ParsedLength = 8 },
                                      new EmvField { FieldType = typeof(string), ParsedLength = 4 },
                                  };
        /// <summary>
        /// Only AddBinRecord writes to this list, and it keeps file order.
        /// </summary>
        private readonly List<BinRecord> _binRecords = new List<BinRecord>();

        public HeaderRecord(string rawHeaderString)
        {
            var parsedValues = EmvTokenizerHelpers.TokenizeEmvFields(rawHeaderString, _fields);
            RecordType = parsedValues[0].ConvertValue() as string;
            // The as cast keeps a parsed date and leaves null for a blank field.
            FileCreationDate = parsedValues[1].ConvertValue() as DateTime?;
            FileVersion = parsedValues[2].ConvertValue() as string;
        }

        public string RecordType { get; set; }
        public DateTime? FileCreationDate { get; set; }
        public string FileVersion { get; set; }

        public void AddBinRecord(BinRecord binRecord)
        {
            _binRecords.Add(binRecord);
        }

        /// <summary>
        /// Writes the device's parameter file, INI style: a Header section, one AID section per BIN
        /// with the limits of the device's interface, and one CAPK section per public key.
        /// </summary>
        public string GenerateEmvParametersBuffer(DeviceType deviceType, string deviceName)
        {
            var buffer = new StringBuilder();
            buffer.AppendLine("[Header]");
            buffer.AppendLine("DeviceName=" + deviceName);
            // The enum's name is written, for example Contactless.
            buffer.AppendLine("Interface=" + deviceType);
            // With no date the key is still written, with an empty value.
            buffer.AppendLine("FileCreationDate=" + (FileCreationDate.HasValue ? FileCreationDate.Value.ToString("yyyyMMdd") : ""));
            buffer.AppendLine("FileVersion=" + FileVersion);
            foreach (var bin in _binRecords)
            {
                buffer.AppendLine("[AID " + bin.AID + "]");
                buffer.AppendLine("RID=" + bin.RID);
                buffer.AppendLine("FallBack=" + bin.FallBackIndicator);
                buffer.AppendLine("ApplicationVersion=" + bin.ApplicationVersion);
                foreach (var limit in bin.LMTRecords)
                {
                    // Keeps only the limits of the requested interface. A Contactless device keeps
                    // the L records, and any other device type keeps every other record. A BIN
                    // with two matching records writes both sets of keys into one section.
                    if (limit.IsContactless != (deviceType == DeviceType.Contactless))
                        continue;
                    buffer.AppendLine("FloorLimit=" + limit.FloorLimit);
                    buffer.AppendLine("TransactionLimit=" + limit.TransactionLimit);
                    buffer.AppendLine("CVMLimit=" + limit.CVMLimit);
                }
            }
            // A second pass, so that all AID sections come before any CAPK section. Keys are
            // grouped by BIN order, then by arrival order.
            foreach (var bin in _binRecords)
            {
                foreach (var key in bin.KeyRecords)
                {
                    // For example, RID R1 with index 05 gives the section [CAPK R1 05]. The same
                    // RID and index under two BINs gives two sections with the same name.
                    buffer.AppendLine("[CAPK " + key.RID + " " + key.KeyIndex + "]");
                    buffer.AppendLine("Exponent=" + key.Exponent);
                    buffer.AppendLine("ExpirationDate=" + (key.ExpirationDate.HasValue ? key.ExpirationDate.Value.ToString("yyyyMMdd") : ""));
                    buffer.AppendLine("Modulus=" + key.Modulus);
                }
            }
            return buffer.ToString();
        }
    }
}
