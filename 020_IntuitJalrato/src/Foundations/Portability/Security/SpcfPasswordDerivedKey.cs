namespace Intuit.Jalrato.Foundations.Portability.Security
{
	/// <summary>
	/// Derives a key from a password as a SpcfKeySpec describes it. A spec without a salt gets a
	/// fresh random one, which is handed back in the result so the key can be derived again.
	/// </summary>
	internal abstract class SpcfPasswordDerivedKey
	{
		public static SpcfPasswordDerivedKey CreateInstance()
		{
			return SpcfFactory.Instance.CreatePasswordDerivedKey();
		}

		public virtual SpcfKeyResult GenerateKey(SpcfKeySpec spec)
		{
			SpcfParamValidator.CheckIsNotNull(spec, "spec");
			SpcfParamValidator.CheckIsNotNullOrEmptyString(spec.Password, "spec.Password");
			byte[] salt = spec.Salt != null ? spec.Salt : GenerateSalt();
			int iterations = spec.IterationCount > 0 ? spec.IterationCount : DefaultIterationCount;
			// KeySize is given in bytes; GenerateKey takes bits.
			int keyBits = (spec.KeySize > 0 ? spec.KeySize : DefaultKeySize) * 8;
			SpcfKeyResult result = new SpcfKeyResult();
			result.Key = GenerateKey(spec.Password, salt, iterations, keyBits, spec.PseudoRandomFunction);
			result.Salt = salt;
			return result;
		}

		protected const int DefaultIterationCount = 1000;

		protected const int DefaultKeySize = 32;

		protected abstract byte[] GenerateSalt();

		protected abstract byte[] GenerateKey(string password, byte[] salt, int iterationCount, int keySize, string prf);
	}
}
