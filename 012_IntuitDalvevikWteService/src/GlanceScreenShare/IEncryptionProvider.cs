namespace Intuit.Dalvevik.Wte.Persistence
{
    /// <summary>
    /// Encrypts and decrypts whole byte arrays (the AES provider of Intuit.Dalvevik.Map is one).
    /// </summary>
    public interface IEncryptionProvider
    {
        byte[] Encrypt(byte[] data);

        byte[] Decrypt(byte[] data);
    }
}
