using System;
using System.Collections;

namespace Intuit.Jalrato.Map.Features.EntitlementClient.Common.PhoneTransaction
{
	/// <summary>
	/// This class performs the work of decompressing the bit fields received from ECMap service response.
	/// </summary>
	public class Decompression
	{
		// Code Version Values			
		private const int NO_COMPRESSION=0;
		private const int SVC=1;
		private const int RLE_3=3;
		private const int RLE_4=4;
		private const int RLE_5=5;
		private const int RLE_6=6;
		private const int RLE_7=7;
		private const int RLE_8=8;
		/// <summary>
		/// The SVC scheme uses this many leading bits as a count of zeros to prepend.
		/// </summary>
		private const int LEADING_ZEROS_BIT_LENGTH=10;

		/// <summary>
		/// Constructor, empty body.
		/// </summary>
		public Decompression()
		{
		}

		/// <summary>
		/// Decompress the bit field using the compression factor taken from the parsed enablement response.
		/// </summary>
		/// <param name="parsedResponse"> An object containing the parsed response from the ECMapService. </param>
		/// <returns>IList instance containing the decompressed list of boolean values</returns>
		public static IList DecompressBitField(EnablementResponseParser parsedResponse)
		{
			// A non-numeric factor makes int.Parse throw FormatException, the same type thrown for
			// an unknown factor.
			int compressionFactor = int.Parse(parsedResponse.CompressionFactor);
			BitArray bitField = parsedResponse.BitField_AsBitArray;
			int bitFieldLength = bitField.Count;
			IList decompressedField = new ArrayList();			
			switch(compressionFactor)
			{
				case RLE_3:
				case RLE_4:
				case RLE_5:
				case RLE_6:
				case RLE_7:
				case RLE_8:
					decompressedField = RunLengthDecoder.Decode(bitField,compressionFactor);
					break;
				case NO_COMPRESSION:
					//Do not need the 10 leading zeros bits here.
					for (int j=0;j<bitFieldLength; j++)
					{
						if(bitField[j])
						{
							decompressedField.Add(true);
						}
						else
						{
							decompressedField.Add(false);
						}
					}
					break;
				case SVC:
					//Need to remove the 10 leading zeros bits that are part of the SVC encoded scheme to retrieve the actual zeros needed to be added.
					int numberOfZeros = BitArrayUtilities.GetInt(bitField,0,LEADING_ZEROS_BIT_LENGTH);
					for(int i=0;i<numberOfZeros;i++)
					{
						decompressedField.Add(false);
					}
					// Starts after the count bits so they are not copied into the output.
					for (int j=LEADING_ZEROS_BIT_LENGTH;j<bitFieldLength; j++)
					{
						if(bitField[j])
						{
							decompressedField.Add(true);
						}
						else
						{
							decompressedField.Add(false);
						}
					}
					break;
				// Factor 2 and anything above 8 are rejected.
				default:
					throw new FormatException("Enablement response contains an invalid compression factor");
			}
			return decompressedField;
		}
	}
}
