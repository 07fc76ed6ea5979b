namespace Intuit.Dalvevik.Map.Security
{
    public class SignatureHandler
    {
        #region Constructor
        public SignatureHandler()
        {
        }
        #endregion

        #region Internal Methods
        /// <summary>
        /// Computes a keyed checksum of the byte data.
        /// </summary>
        /// <param name="fileData"></param>
        /// <returns></returns>
        internal int GenerateSignature(byte[] fileData, byte[] privateKey)
        {
            // Empty data gives 0; otherwise the sum starts at the data length. For data {1} and
            // key {2}: start at 1, xor is 3, add (1+2)*0+3 to get 4, subtract 1+1, result 2.
            int signature = 0;
            if (fileData.Length != 0)
            {
                signature = fileData.Length;
            }

            for (int i = 0; i < fileData.Length; i++)
            {
                // An empty key makes this modulo divide by zero whenever the data is non-empty.
                int keyIndex = i % privateKey.Length;

                // perform bit wise exclusive or
                // Bitwise exclusive OR operator (^) performs the Boolean exclusive OR operation 
                // on each bit of its integer arguments. Exclusive OR is 1 if and only if the bits differ.
                int xor = fileData[i] ^ privateKey[keyIndex];

                // add calculated stuffs
                // so that any change in file data would result in modified signature
                signature += ((fileData[i] + privateKey[keyIndex]) * i + xor);

                // remove one less length and other extra stuff added in the above
                // to avoid increasing the signature for complex-operations
                signature -= (fileData.Length + privateKey.Length);
            }

            // Large files can overflow int. In an unchecked context the value wraps, and
            // verification still matches because both sides compute it the same way.
            return signature;
        }

        /// <summary>
        /// Matches the input signature against file's signature
        /// </summary>
        /// <param name="fileData">file data</param>
        /// <param name="signature">privately assumed signature</param>
        /// <returns>true if valid, otherwise false</returns>
        internal bool IsSignatureValid(byte[] fileData, string signature, byte[] privateKey)
        {
            int calculatedSignature = GenerateSignature(fileData, privateKey);
            // Compares against the decimal text of the recomputed value.
            return signature.Equals(calculatedSignature.ToString());
        }
        #endregion
    }
}
