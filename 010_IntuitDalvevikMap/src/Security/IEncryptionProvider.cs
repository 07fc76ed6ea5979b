namespace Intuit.Dalvevik.Wte.Persistence
{
    /// <summary>
    /// Encrypts and decrypts whole byte arrays (AESEncryptionProvider).
    /// </summary>
    public interface IEncryptionProvider
    {
        byte[] Encrypt(byte[] data);

        byte[] Decrypt(byte[] data);
    }
}
