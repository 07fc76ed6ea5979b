using System;

namespace Intuit.Jalrato.Foundations.PortabilitySpecific.Io.Zip.ThirdParty.Checksums
{
	/// <summary>
	/// Computes Adler32 checksum for a stream of data. An Adler32
	/// checksum is not as reliable as a CRC32 checksum, but a lot faster to
	/// compute.
	/// 
	/// The specification for Adler32 may be found in RFC 1950.
	/// ZLIB Compressed Data Format Specification version 3.3)
	/// 
	/// 
	/// From that document:
	/// 
	///      "ADLER32 (Adler-32 checksum)
	///       This contains a checksum value of the uncompressed data
	///       (excluding any dictionary data) computed according to Adler-32
	///       algorithm. This algorithm is a 32-bit extension and improvement
	///       of the Fletcher algorithm, used in the ITU-T X.224 / ISO 8073
	///       standard.
	/// 
	///       Adler-32 is composed of two sums accumulated per byte: s1 is
	///       the sum of all bytes, s2 is the sum of all s1 values. Both sums
	///       are done modulo 65521. s1 is initialized to 1, s2 to zero.  The
	///       Adler-32 checksum is stored as s2*65536 + s1 in most-
	///       significant-byte first (network) order."
	///       
	///  "8.2. The Adler-32 algorithm
	///  
	///  The Adler-32 algorithm is much faster than the CRC32 algorithm yet
	///  still provides an extremely low probability of undetected errors.
	///  
	///  The modulo on unsigned long accumulators can be delayed for 5552
	///  bytes, so the modulo operation time is negligible.  If the bytes
	///  are a, b, c, the second sum is 3a + 2b + c + 3, and so is a good
	///  checksum in its own right."
	/// </summary>

	internal sealed class Adler32 : IChecksum
	{

#region Standard members and initializers

		/// The BASE is the largest prime number smaller than 65536.
		private static readonly uint BASE = 65521;

		/// <summary>
		/// Packs s2 in the high 16 bits and s1 in the low 16 bits; both halves stay below BASE
		/// between calls.
		/// </summary>
		private uint checksum;

		public long Value
		{
			get
			{
				return (long) checksum;
			}

		}

		public Adler32() 
		{
			Reset();
		}

#endregion

		public void Reset() 
		{
			// s1 starts at 1 and s2 at 0, so the checksum of no data is 1.
			checksum = 0x0001;
		}

	  /// <summary>
	  /// Updates the checksum with the byte b.
	  /// </summary>
	  /// <param name="bval">the data value to add. The high byte of the int is ignored.</param>
	  public void Update(int bval)
	  {
		  // The running value is unpacked, updated and repacked on every call. For the byte 0x61
		  // after Reset, s1 = 98 and s2 = 98, giving 0x00620062.
		  uint s1 = checksum & 0xFFFF;
		  uint s2 = checksum >> 16;
      
		  // Only the low 8 bits of bval count. Both sums stay below 65521, so adding them cannot
		  // overflow a uint.
		  s1 = (uint) (s1 + (bval & 0xFF)) % BASE;
		  s2 = (uint) (s1 + s2) % BASE;

		  checksum = (s2 << 16) + s1;
	  } 
  

      /// <summary>
      /// Updates the checksum with the bytes taken from the array.
      /// </summary>
      /// <param name="buffer">an array of bytes</param>
	  public void Update(byte[] buffer)
	  {
		  Update(buffer, 0, buffer.Length);
	  }
  

	  /// <summary>
	  /// Adds the byte array to the data checksum.
	  /// </summary>
	  /// <param name="buf">
	  /// The buffer which contains the data
	  /// </param>
	  /// <param name="off">
	  /// The offset in the buffer where the data starts
	  /// </param>
	  /// <param name="len">
	  /// the length of the data
	  /// </param>

	  public void Update(byte[] buf, int off, int len)
	  {

		  if (buf == null)
		  {
			  throw new System.ArgumentNullException("buf");
		  }

		  // Negative offsets or lengths, or a range past the end of the array, throw before the
		  // checksum changes.
		  if (off < 0 || len < 0 || off + len > buf.Length)
		  {
			  throw new System.ArgumentOutOfRangeException();
		  }


		  uint s1 = checksum & 0xFFFF;
		  uint s2 = checksum >> 16;
      
		  while (len > 0)
		  {
      
			  /*
			  * We can defer the modulo operation:
			  *
			  * He first k for which 255 + 2 * (k + 1) * (k + 2) / 2 > 2^32 - 1
			  * which gives sufficient cushion for this calculation.
			  */

			  int n = 3800;

			  if (n > len)
			  {
				  n = len;
			  }

			  len -= n;

			  while (--n >= 0)
			  {
				  s1 = s1 + (uint) (buf[off++] & 0xFF);
				  s2 = s2 + s1;
			  }

			  // Reducing both sums after each chunk keeps the next chunk within that bound.
			  s1 %= BASE;
			  s2 %= BASE;
		  }
      
		  // s1 is below 65536 here, so OR and addition give the same packed value.
		  checksum = (s2 << 16) | s1;
	  } // Update
  
  } // Adler32
}
