using System;
using System.Data;
using System.Xml.Serialization;
using System.Text;
using System.Resources;
using System.Reflection;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Utilities;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Security;

namespace Intuit.Jalrato.Map.Features.EntitlementClient.Common.PhoneTransaction
{
	/// <summary>
	/// Contains methods that help in computing Sync Code,
	/// Verifying Enablement Code and Sync Code.
	/// </summary>
	public class PhoneTransactionManager
	{
    /// <summary>
    /// The index hash is applied this many times in all: one pass on the input and 9,999 more on
    /// the result. The same count bounds the validation-code counter search, which runs from 0000
    /// to 9999.
    /// </summary>
    private const int NUM_HASH_ITERATIONS = 10000;
    /// <summary>
    /// Indices fall in 0..99,999, and at 20 bytes per entry the table must hold 2,000,000 bytes.
    /// </summary>
    private const int HASH_TABLE_SIZE = 100000;
    private const int NUM_OF_SECTIONS = 100;
    private const int UNKNOWN_LEN = -1;
    private const int LIC_LEN = 15;
    private const int EOC_LEN = 6;
    private const int RID_LEN = 4;
    private const int VC_LEN = 6;
    private const int INDEX_LEN = 5;
    private const int SHA1_BASE64_LEN = 28;
    private const int SHA1_BINARY_LEN = 20;

		/// <summary>
		/// Per-call state is kept in fields, so one instance must not be used by two validations at
		/// the same time.
		/// </summary>
		private int mTableIndex;
		private byte[] mHashValue;
		private string mRanNum;
		

		public PhoneTransactionManager()
		{
		}

		/// <summary>
		/// Checks if a given Enablement Code is valid.
		/// </summary>
		/// <param name="licNumber">License number</param>
		/// <param name="offeringCode">6 char offering code</param>
		/// <param name="resourceID">4 char resource id</param>
		/// <param name="validationCode">6 char validation code</param>
		/// <returns>True if valid. False, otherwise.</returns>
		public bool IsEnablementCodeValid (string licNumber, string offeringCode, string resourceID, string validationCode)
		{  
			bool retVal = false;

			// Compute the hash index.
			string input = licNumber + offeringCode;

			// If resourceID is null it is left out of the hash input, which then gives a different
			// index than an empty string would.
			if( null != resourceID)
				input += resourceID; // Resource ID might not be present for product with key restrictions.                
			this.mTableIndex = this.ComputeIndex(input);

			// Retrieve hash value.
			this.RetrieveHashValue();

			// Validate VC.
			retVal = this.ValidateVC(validationCode);
			return retVal;
		}
    
		/// <summary>
		/// Checks if a given Enablement Code for a 
		/// Multi Property Key is valid.
		/// </summary>
		/// <param name="customerNumber">Customer number</param>
		/// <param name="indexSetId">Index set id from FMA DB</param>
		/// <param name="userDataHashCode">Hash code for the properties that were specified as "requiring user data"</param>
		/// <param name="parsedResponse">Parsed enablement response holding the validation code and bit field</param>
		/// <returns>True if valid. False, otherwise.</returns>
		public bool IsMultiPropertyEnablementCodeValid (string customerNumber, string indexSetId, 
			string userDataHashCode, EnablementResponseParser parsedResponse)
		{  
			bool retVal = false;

			// Compute the hash index.
			string hashInput = customerNumber + indexSetId + userDataHashCode + parsedResponse.BitField_AsString;
			// The bit field must be the canonical string from the parser, or the index and the
			// result will differ.
			this.mTableIndex = this.ComputeIndex(hashInput);

			// Retrieve hash value.
			this.RetrieveHashValue();

			// Validate VC.
			retVal = this.ValidateVC(parsedResponse.ValidationCode);
			return retVal;
		}

		/// <summary>
		/// Checks if a given two-step (Sync) code is valid.
		/// </summary>
		/// <param name="licNumber">License number</param>
		/// <param name="offeringCode">6 char offering code</param>
		/// <param name="propertyTypeID">10 char property type id</param>
		/// <param name="validationCode">12 char validation code</param>
		/// <param name="propertyValue">N char property value</param>
		/// <returns>True if valid. False, otherwise.</returns>
		public bool IsSyncCodeValid (string licNumber, 
			string offeringCode, string propertyTypeID, 
			string validationCode, out string propertyValue)
		{  
			bool retVal = false;
      propertyValue = "";

      // Get property value from VC.
      propertyValue = validationCode.Substring(6, validationCode.Length - 6);
      // Normalize currently returns its input unchanged, so the length arguments have no effect.
      propertyValue = this.Normalize(propertyValue, UNKNOWN_LEN);

      // Now, get the real VC.
      validationCode = validationCode.Substring(0, 6);
      validationCode = this.Normalize(validationCode, 6);

      // Compute the hash index.
			string input = licNumber + offeringCode + propertyTypeID + propertyValue;
			this.mTableIndex = this.ComputeIndex(input);

      // Retrieve hash value.
      this.RetrieveHashValue();

      // Validate VC.
      retVal = this.ValidateVC(validationCode);

			return retVal;
		}
    
		/// <summary>
		/// Checks if a given two-step (Sync) code is valid.
		/// </summary>
		/// <param name="index">Hash table index.</param>
		/// <param name="validationCode">12 char validation code</param>
		/// <returns>True if valid. False, otherwise.</returns>
		public bool CheckHashTable (int index, string validationCode)
		{
			this.mTableIndex = index;
			this.RetrieveHashValue();
      return this.ValidateVC (validationCode);
		}        

		private string Normalize (string code, int length)
		{
			return code;
		}

		/// <summary>
		/// Computes an index in the hash table.
		/// </summary>
		/// <param name="plainText">Concatenation of License #, Offering Code, Resource ID, etc.</param>
		/// <returns>An index in the hash table.</returns>
    public int ComputeIndex (string plainText)
    {
			// Computes an array of bytes that represents the input string.
      UTF8Encoding aecUTF8 = new UTF8Encoding();
			byte[] input = aecUTF8.GetBytes(plainText);
      
      byte[] hashResult = null;
      using(HashProvider hasher = new HashProvider ("SHA1"))
      {
        hashResult = hasher.ComputeHash(input);
		  
        // The loop runs to NUM_HASH_ITERATIONS - 1 because the first hash was already taken above,
        // giving 10,000 rounds in total.
        for(int i = 0; i < NUM_HASH_ITERATIONS-1; i++)
        {
          hashResult = hasher.ComputeHash(hashResult);
        }
      }

      BigInteger result = new BigInteger(hashResult);
      // Reduce the 20-byte digest to a table slot. The index and validation must use this same
      // reduction.
      result = result % new BigInteger(HASH_TABLE_SIZE);

      return result.IntValue();
    }

		/// <summary>
		/// Retrieves a hash value based on the current hash index.
		/// </summary>
		private void RetrieveHashValue ()
		{            
      lock (this)
      {
        // The table is loaded from the embedded resource on every call; the resource and item
        // names must match the assembly exactly.
        ResourceManager resourceManager = new ResourceManager("Intuit.Spc.Map.Features.EntitlementClient.Common.hash", Assembly.GetExecutingAssembly());
        byte[] hashTable = (byte[])resourceManager.GetObject("Hash Table");
      
        this.mHashValue = new byte[SHA1_BINARY_LEN];
        // Each entry is a 20-byte SHA1 digest at offset index*20, so index 123 reads bytes 2460
        // through 2479.
        Array.Copy (hashTable,this.mTableIndex*SHA1_BINARY_LEN, this.mHashValue, 0, SHA1_BINARY_LEN);
      }
		}

		private bool ValidateVC (string validationCode)
		{
      bool match = false;
      BigInteger hashBigInteger = new BigInteger(this.mHashValue);
      // The index is padded to 5 digits, so 123 becomes "00123".
      string idxField = this.mTableIndex.ToString().PadLeft(INDEX_LEN,'0');
      UTF8Encoding aecUTF8 = new UTF8Encoding();
      using(HashProvider hasher = new HashProvider ("SHA1"))
      {
				for(int i = 0; i < NUM_HASH_ITERATIONS; i++) 
				{				
					// Compute VC, counter and IDX, the counter and IDX sizes are 4 and 5, respectively.
					string str = validationCode + i.ToString().PadLeft(4, '0') + idxField;
					byte[] input = aecUTF8.GetBytes(str);
          byte[] output = hasher.ComputeHash(input);
          BigInteger result = new BigInteger(output);

					// The digest is compared as a BigInteger built from the stored table bytes, so
					// both sides must be built the same way.
					match = hashBigInteger.Equals(result);

          if (match) 
					{
            // The code and counter of the first match are kept; the loop stops there.
            this.mRanNum = validationCode + i.ToString().PadLeft(4, '0');
            break;
          }
        }
      }
      return match;
		}
	}
}
