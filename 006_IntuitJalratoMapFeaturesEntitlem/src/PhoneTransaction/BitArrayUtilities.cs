using System;

using System.Collections;
using System.Text;

namespace Intuit.Jalrato.Map.Features.EntitlementClient.Common.PhoneTransaction
{
	/// <summary>
	/// Provides some convenient methods for dealing with BitArray instances.
	/// </summary>
	public class BitArrayUtilities
	{
        /// <summary>
        /// Converts the bit contents to an Int32.
        /// </summary>
        /// <param name="bits">The bits to convert.</param>
        /// <param name="index">The index in the bit array</param>
        /// <param name="length">The number of bits to take.</param>
        /// <returns>The Int32 value of the bits.</returns>
        public static int GetInt(BitArray bits, int index, int length)
        {
            // Check for problems

            if (bits == null)
            {
                throw new ArgumentNullException("bits must not be null");
            }

            // Only index is checked against the bounds. The range index..index+length-1 may run
            // past the end, and those bits read as 0.
            if (index < 0 || index >= bits.Length)
            {
                throw new ArgumentOutOfRangeException("index is out of range");
            }

            if (length < 0)
            {
                throw new ArgumentOutOfRangeException("length is out of range");
            }
            
            int value = 0;
            for (int i = 0; i < length; i++)
            {
                // The lowest index is the most significant bit. Bits 1,0,1,1 at index 0..3 with
                // length 4 give 8+0+2+1 = 11.
                int j = index + length - 1 - i;
                if (j < bits.Length && bits[j])
                {
                    // C# takes shift counts mod 32, so for length above 32 the higher bits fold
                    // back onto the low ones. Length 0 returns 0.
                    value |= 1 << i;
                }
            }
            return value;
        }

		/// <summary>
		/// Returns the binary string representation of the bit array.
		/// </summary>
		/// <param name="bits">The bits to convert to a string.</param>
		/// <returns>string representing the bit array.</returns>
		public static string ToBinaryString(BitArray bits)
		{
			return ToBinaryString(bits, false);
		}

		/// <summary>
		/// Returns the binary string representation of the bit array, and 
		/// even spaces it out for easy viewing if it is an action command.
		/// </summary>
		/// <param name="bits">The bits to convert to a string.</param>
		/// <param name="insertSpaces">true if you want to space out by 4.</param>
		/// <returns>string representing the bit array.</returns>
		public static string ToBinaryString(BitArray bits, bool insertSpaces)
		{
			StringBuilder builder = new StringBuilder();
			// A null array yields an empty string.
			if(bits != null)
			{
				for(int i=0; i<bits.Length; i++)
				{
					// Index 0 is written first. The default FromBinaryString reverses this order,
					// so only asBitStream true reads the string back into the same indexes.
					builder.Append(bits.Get(i)?'1':'0');

					// A space goes after every fourth bit but never at the end, so 8 bits read
					// "1010 0110".
					if(insertSpaces && i+1 < bits.Length && (i+1)%4 == 0)
					{
						builder.Append(' ');
					}
				}
			}
			return builder.ToString();
		}

		/// <summary>
		/// Takes a bit string and turns it into a BitArray.
		/// It assumes the least significant bit is first in the string, so 
		/// the last bit in the string gets put into array index 0.
		/// </summary>
		/// <param name="str">The bit string.</param>
		/// <returns>The BitArray.</returns>
		public static BitArray FromBinaryString(string str)
		{
            return FromBinaryString(str, false);
		}

        /// <summary>
		/// Takes a bit string and returns a BitArray.
		/// By default, if bits are not inserted encodes the least 
        /// significant bit first in the string, so  the last bit in the 
        /// string gets put into the first BitArray index.
		/// </summary>
		/// <param name="str">The bit string.</param>
        /// <param name="asBitStream">Inserted FALSE by default, indicates if 
        /// program is reading  a regular entitlement, or a bit stream.</param>
		/// <returns>The BitArray.</returns>
        public static BitArray FromBinaryString(string str, 
            bool asBitStream)
        {
            // A null str throws here. Characters other than '0' and '1' are skipped, so "10 11"
            // yields 4 bits.
            BitArray bits = new BitArray(str.Length);
            int j = 0;
            if (asBitStream) //then we have a bit stream and will act accordingly
            {
                for (int i = 0; i < str.Length; i++)
                {
                    if (str[i] == '1')
                        bits.Set(j++, true);
                    else if (str[i] == '0')
                        bits.Set(j++, false);
                }
            }
            else //we assume a regular entitlement, and decode LSB first
            {
                // The last character lands at index 0. "110" gives index 0 = 0, index 1 = 1, index
                // 2 = 1.
                for (int i = str.Length - 1; i >= 0; i--)
                {
                    if (str[i] == '1')
                        bits.Set(j++, true);
                    else if (str[i] == '0')
                        bits.Set(j++, false);
                }
            }
            //the size of the bits may be wrong because of this,
            //so we set the Length value instead.
            bits.Length = j;

            return bits;
        }
	}
}
