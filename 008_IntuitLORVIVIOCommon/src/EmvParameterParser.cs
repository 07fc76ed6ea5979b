/*
 * Reads a fixed-width parameter file line by line into a tree of records, then writes the text
 * built by the header record to a second file. ParseHeaderRecord dispatches on the first three
 * characters of each line. It attaches each record to the most recent parent: BIN to the header,
 * LMT and KEY00 to the last BIN, and other KEY lines to the last KEY00 record. Generate then asks
 * the header for the buffer for the chosen device type and DeviceName, and records the header's
 * creation date.
 */
using System;
using System.IO;
using System.Collections.Generic;

namespace Intuit.LORVIVIO.Common
{
    public class EMVParameterParser
    {
        public Dictionary<string, string> RIDFallBackIndicatorCollection { get; set; }

        public DateTime? FileCreationDate { get; set; }

        public string DeviceName { get; set; }

        public bool Generate(string chaseParameterFile, string emvParameterFile, bool isContactless = false)
        {
            try
            {
                var deviceType = (isContactless ? DeviceType.Contactless : DeviceType.Contact);
                var header = ParseHeaderRecord(chaseParameterFile);
                var emvParameters = header.GenerateEmvParametersBuffer(deviceType, DeviceName);
                FileCreationDate = header.FileCreationDate;
                File.WriteAllText(emvParameterFile, emvParameters);
            }
            catch (Exception)
            {
                // Any exception from reading, parsing, building or writing ends here and is
                // reported only as false. If the failure happens before FileCreationDate is
                // assigned, the property keeps its previous value.
                return false;
            }
            return true;
        }
        private HeaderRecord ParseHeaderRecord(string fileName)
        {
            HeaderRecord header = null;
            KeyRecord keyRecord = null;
            BinRecord binRecord = null;
            // This collection is rebuilt on every parse, so it reflects only the latest file.
            // Dictionary.Add throws on a repeated RID, and Generate turns that into false.
            RIDFallBackIndicatorCollection = new Dictionary<string, string>();
            foreach (var line in File.ReadAllLines(fileName))
            {
                // A line shorter than three characters makes Substring throw. A line whose type
                // matches no case falls through and is skipped.
                var recordType = line.Substring(0, 3);
                switch (recordType)
                {
                    case "HDR":
                        header = new HeaderRecord(line);
                        break;
                    case "BIN":
                        binRecord = new BinRecord(line);
                        RIDFallBackIndicatorCollection.Add(binRecord.RID, binRecord.FallBackIndicator);
                        header.AddBinRecord(binRecord);
                        break;
                    case "LMT":
                        {
                            var lmtRecord = new LMTRecord(line);
                            binRecord.AddLMTRecord(lmtRecord);
                        }
                        break;
                    case "KEY":
                        if (line.StartsWith("KEY00"))
                        {
                            keyRecord = new KeyRecord(line);
                            binRecord.AddKeyRecord(keyRecord);
                        }
                        else
                        {
                            var publicKeyRecord = new PublicKeyRecord(line);
                            keyRecord.AddPublicKeyRecord(publicKeyRecord);
                        }
                        break;
                    case "TLR":
                        var trailer = new TrailerRecord(line);
                        break;
                }
            }
            return header;
        }
    }
}
