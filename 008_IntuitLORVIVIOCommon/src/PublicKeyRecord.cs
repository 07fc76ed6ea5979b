/*
 * Builds one public-key line from the parameter file into typed properties. The constructor passes
 * the raw line and a fixed table of eight field widths to TokenizeEmvFields. It then converts each
 * trimmed piece through EmvField.ConvertValue and assigns the pieces by position. ToString lists
 * every public instance property for logging or inspection.
 */
using System;

namespace Intuit.LORVIVIO.Common
{
    public class PublicKeyRecord
    {
        /// <summary>
        /// The widths sum to 235 characters (3+2+8+8+2+10+2+200). A shorter line makes the
        /// tokenizer throw, and the order of this table fixes the index used for each property
        /// below.
        /// </summary>
        private readonly EmvField[] _fields = {
                                      new EmvField { FieldType = typeof(string), ParsedLength = 3 },
                                      new EmvField { FieldType = typeof(string), ParsedLength = 2 },
                                      new EmvField { FieldType = typeof(DateTime), ParsedLength = 8 },
                                      new EmvField { FieldType = typeof(DateTime), ParsedLength = 8 },
                                      new EmvField { FieldType = typeof(string), ParsedLength = 2 },
                                      new EmvField { FieldType = typeof(string), ParsedLength = 10 },
                                      new EmvField { FieldType = typeof(string), ParsedLength = 2 },
                                      new EmvField { FieldType = typeof(string), ParsedLength = 200 },
                                  };
        public PublicKeyRecord(string rawHeaderString)
         {
            var parsedValues = EmvTokenizerHelpers.TokenizeEmvFields(rawHeaderString, _fields);
            // An "as" cast yields null whenever the converted object is not of the target type.
            // Such a mismatch leaves the property null rather than throwing.
            RecordType =  parsedValues[0].ConvertValue() as string;
            SequenceNumber = parsedValues[1].ConvertValue() as string;
            DateAdded = parsedValues[2].ConvertValue() as DateTime?;
            DateLastModified = parsedValues[3].ConvertValue() as DateTime?;
            CardAssociationId  = parsedValues[4].ConvertValue() as string;
            RID  = parsedValues[5].ConvertValue() as string;
            KeyIndex  = parsedValues[6].ConvertValue() as string;
            CryptogramData  = parsedValues[7].ConvertValue() as string;
        }
         
         public string RecordType { get; set; }
         public string SequenceNumber { get; set; }
         public DateTime? DateAdded { get; set; }
         public DateTime? DateLastModified { get; set; }
         public string CardAssociationId { get; set; }
         public string RID { get; set; }
         public string KeyIndex { get; set; }
         public string CryptogramData { get; set; }
         public override string ToString()
         {
             var retVal = "+PublicKeyRecord";
             // Reflection picks up every public instance property, each written on its own
             // tab-indented line as Name=Value. Properties added later are included automatically.
             foreach (var prop in GetType().GetProperties(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance))
             {
                 retVal += string.Format("\r\n\t{0}={1}", prop.Name, prop.GetValue(this, null));
             }
             return retVal;
         }
        
    }
}
