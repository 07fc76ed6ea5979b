/*
 * Password material: the password as a SecureString, a read-only hashed form, an IV and a
 * random-number byte array.
 */
namespace Intuit.Dalvevik.Wte.Kernel.Security
{
   using System.Collections.Generic;
   using System.Diagnostics.CodeAnalysis;
   using System.Security;

	public interface IPasswordData
	{
      IList<byte> HashedPassword { get; }
      SecureString Password { get; set; }
      byte[] GetIV();
      void SetIV(byte[] tmpIV);
      /// <summary>
      /// The attribute silences the analysis rule against properties that return arrays.
      /// </summary>
      [SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays")]
      byte[] RandomNumberForPassword { get; set; }
   }
}
