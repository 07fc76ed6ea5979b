/*
 * Cuts a fixed-width record into trimmed fields by walking the caller's width list from left to
 * right.
 */
using System;

namespace Intuit.LORVIVIO.Common
{
    public class EmvTokenizerHelpers
    {
        public static EmvField[] TokenizeEmvFields(string rawHeaderString, EmvField[] fieldsWidths)
        {
            var startIndex = 0;
            var parsedValues = new EmvField[fieldsWidths.Length];
            for (var fieldsIndex = 0; fieldsIndex < fieldsWidths.Length; fieldsIndex++)
            {
                parsedValues[fieldsIndex] = new EmvField();
                parsedValues[fieldsIndex].FieldType = fieldsWidths[fieldsIndex].FieldType;
                // Each field starts where the previous one ended. For example, widths 3 and 2 on
                // "ABC12" give "ABC" and "12". Substring throws if the string is shorter than the
                // sum of the widths.
                parsedValues[fieldsIndex].ParsedValue = rawHeaderString.Substring(startIndex, fieldsWidths[fieldsIndex].ParsedLength).Trim();
                parsedValues[fieldsIndex].ParsedLength = fieldsWidths[fieldsIndex].ParsedLength;
                startIndex += fieldsWidths[fieldsIndex].ParsedLength;
            }
            return parsedValues;
           
        }
    }
}
