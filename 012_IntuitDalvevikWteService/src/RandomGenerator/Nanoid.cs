using System;
using System.Text;

namespace Intuit.Dalvevik.Wte.Service.RandomGenerator
{
    /// <summary>
    /// Short random ids: each character drawn, with the cryptographic generator, from the given alphabet.
    /// </summary>
    public static class Nanoid
    {
        public static string Generate(string alphabet, int size)
        {
            Random random = new CryptoRandom();
            StringBuilder id = new StringBuilder(size);
            for (int i = 0; i < size; i++)
            {
                id.Append(alphabet[random.Next(alphabet.Length)]);
            }

            return id.ToString();
        }
    }
}
