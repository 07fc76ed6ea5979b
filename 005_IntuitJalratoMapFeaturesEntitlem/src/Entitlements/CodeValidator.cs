using System;
using System.Globalization;

namespace Intuit.Jalrato.Map.Features.EntitlementClient.Api.Entitlements
{
    /// <summary>
    /// Validator that calculates a checksum (Xi % 7) over a numeric string, and extracts, from the same numeric string, a random number 
    /// and a checksum. 
    /// checksum is is the final n bits of the numeric string 
    /// random number is the numeric string minus the checksum
    /// It then calculates a checksum over the random number and compares it to the extracted checksum
    /// </summary>
    internal class CodeValidator
    {
        /// <summary>
        /// Bit count at the low end of the code that holds the checksum. The rest of the code,
        /// shifted down by this many bits, is the random number.
        /// </summary>
        private int mChecksumBits; // number of bits that make up the checksum
        public CodeValidator( int checksumBits )
        {
            mChecksumBits = checksumBits;
        }


        /// <remarks>Disallow default constructor</remarks>
        private CodeValidator()
        {
        }

        /// <summary>
        /// Determines whether a code is valid or not
        /// </summary>
        /// <param name="code">The code to test</param>
        /// <returns>Code is valid</returns>
        public bool ValidateCode( string code )
        {
            // extract the checksum and randomx
            string checksum = ExtractChecksum( code, mChecksumBits );
            // Example with 3 checksum bits: code 103 is binary 1100111, so the checksum is 7 and
            // the random number is 103 >> 3 = 12. The checksum of "12" is also 7, so 103 is valid.
            string randomStr = ExtractRandomNumber( code, mChecksumBits );

            // calculate the checksum on the random number and compare
            if ( !CalculateChecksum( randomStr, mChecksumBits ).Equals( checksum ) )
                return false;

            return true;
        }

        /// <summary>
        /// Caclulate the checksum on a given numeric string
        /// </summary>
        /// <param name="randomStr">numeric string on which to calculate checksum</param>
        /// <param name="nBits">Number of bits that make up the checksum</param>
        /// <returns>The calculated checksum</returns>
        private string CalculateChecksum( string randomStr, int nBits )
        {
            char charDigit;
            // Digits are folded in from the last to the first, multiplying by 7 at each step. So
            // "12" gives 2 * 7 + 1 = 15, and 15 % 8 = 7 with 3 bits.
            long sum = 0;

            long modMask = 1 << nBits;

            // iterate from the least significant digit
            // to the most significant digit
            for ( int i = randomStr.Length - 1; i >= 0; i-- )
            {
                charDigit = randomStr.ToCharArray()[i];
            
                // multipy by 7
                sum *= 7;
                // This is called only with the output of ExtractRandomNumber, which has at most 19
                // digits, so the sum stays below long.MaxValue.
                sum += long.Parse(charDigit.ToString(), NumberFormatInfo.InvariantInfo);
            }

            // return the sum as a string
            sum %= modMask;
            // This uses the same long.ToString as the extracted checksum, so the string comparison
            // in ValidateCode matches equal values.
            return sum.ToString();
        }

        /// <summary>
        /// Extracts the checksum from the code
        /// </summary>
        /// <param name="str">Code presumably holding the checksum</param>
        /// <param name="nBits">Number of bits in the checksum</param>
        /// <returns></returns>
        private string ExtractChecksum( string str, int nBits )
        {
            // A null or non-numeric code makes long.Parse throw. ValidateCode does not catch it,
            // so callers see the exception instead of false.
            long longCode = long.Parse(str, NumberFormatInfo.InvariantInfo);
            // Mask of the low nBits bits, for example 7 for 3 bits.
            long mask = ( 1 << nBits ) - 1;
            longCode &= mask;
            return longCode.ToString();
        }

        /// <summary>
        /// Extracts the random number from the code
        /// </summary>
        /// <param name="str">Code holding random number</param>
        /// <param name="nBits">Number of bits in the checksum</param>
        /// <returns>the random number</returns>
        /// <remarks>
        /// For us it's really just a number that causes unique codes to generate for
        /// therefore eliminating Hackers from generating codes which all have the
        /// same bitChecksums
        /// </remarks>
        private string ExtractRandomNumber( string str, int nBits )
        {
            long longCode = long.Parse(str, NumberFormatInfo.InvariantInfo);
            longCode >>= nBits;
            return longCode.ToString();
        }
    }
}
