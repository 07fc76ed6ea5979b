using System.Collections;

namespace Intuit.Jalrato.Map.Features.EntitlementClient.Common.PhoneTransaction
{
    /// <summary>
    /// Summary description for RunLengthDecoder.
    /// </summary>
    public class RunLengthDecoder
    {
        /// <summary>
        /// Run length decodes BitArray according to the compressionFactor and puts into a BitArray list many multiples of the compressionFactor
        /// </summary>
        /// <param name="bits">The BitArray to run length decode</param>
        /// <param name="compressionFactor">The amount to multiply the BitArray bits.</param>
        /// <returns>Returns an IList of <see cref="System.Collections.BitArray" /> objects.</returns>
        public static IList Decode(BitArray bits, int compressionFactor) 
        {
            ArrayList decodedBits = new ArrayList();

            // Each record is one symbol bit followed by a count of compressionFactor bits, so
            // records are compressionFactor + 1 bits long. With a factor of 4, bit 0 is the
            // symbol, bits 1 to 4 are the count, and the next record starts at bit 5.
            for (int i = 0; i < bits.Length; i += compressionFactor) 
            {
                bool symbol = bits.Get(i++);
                int count = BitArrayUtilities.GetInt(bits, i, compressionFactor);

                // A count of zero adds nothing. The result is a flat list of bool values, not
                // BitArrays.
                for (int j = 0; j < count; j++) 
                {
                    decodedBits.Add(symbol);
                }
            }

            return decodedBits;
        }
    }
}
