using System;
using System.Security.Cryptography;
using System.Text;

namespace JALDATIX.Standard.Helpers
{
  public static class EncryptionHelper
  {
    // The application's own passphrase and salt: text encrypted on one installation decrypts on
    // every other. Changing either makes every stored value unreadable.
    private const string Passphrase = "JALDATIX.Standard/EncryptionHelper: settings secrets, 2024";
    private static readonly byte[] Salt = Encoding.UTF8.GetBytes("JALDATIX.Standard.EncryptionHelper.Salt.v1");
    private const int Iterations = 20000;
    private const int KeySize = 32;
    private const int BlockSize = 16;

    // Derived once: the 32 bytes AES-256 key.
    private static readonly Lazy<byte[]> Key = new Lazy<byte[]>(() =>
    {
      using (var derive = new Rfc2898DeriveBytes(Passphrase, Salt, Iterations, HashAlgorithmName.SHA256))
      {
        return derive.GetBytes(KeySize);
      }
    });

    /// <summary>
    /// Encrypts the text with AES-256 (CBC, PKCS7) under the application key and returns Base64 of
    /// random IV + cipher text. The IV is new on every call, so the same text
    /// gives a different result each time; only <see cref="DecryptString"/> reads it back. Null
    /// gives null.
    /// </summary>
    public static string EncryptString(string plainText)
    {
      if (plainText == null)
      {
        return null;
      }

      using (Aes aes = CreateAes())
      {
        aes.GenerateIV();
        byte[] plain = Encoding.UTF8.GetBytes(plainText);
        byte[] cipher;
        using (ICryptoTransform encryptor = aes.CreateEncryptor())
        {
          cipher = encryptor.TransformFinalBlock(plain, 0, plain.Length);
        }

        byte[] result = new byte[BlockSize + cipher.Length];
        Buffer.BlockCopy(aes.IV, 0, result, 0, BlockSize);
        Buffer.BlockCopy(cipher, 0, result, BlockSize, cipher.Length);
        return Convert.ToBase64String(result);
      }
    }

    /// <summary>
    /// Reverses <see cref="EncryptString"/>. Null gives null; text that is not Base64 throws a
    /// FormatException, and text that was not made by EncryptString mostly throws a
    /// CryptographicException (nothing checks for altered text).
    /// </summary>
    public static string DecryptString(string encryptedText)
    {
      if (encryptedText == null)
      {
        return null;
      }

      byte[] data = Convert.FromBase64String(encryptedText);
      int cipherLength = data.Length - BlockSize;
      if (cipherLength <= 0 || cipherLength % BlockSize != 0)
      {
        throw new CryptographicException("The text is no value made by EncryptString.");
      }

      using (Aes aes = CreateAes())
      {
        byte[] iv = new byte[BlockSize];
        Buffer.BlockCopy(data, 0, iv, 0, BlockSize);
        aes.IV = iv;
        using (ICryptoTransform decryptor = aes.CreateDecryptor())
        {
          return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(data, BlockSize, cipherLength));
        }
      }
    }

    private static Aes CreateAes()
    {
      Aes aes = Aes.Create();
      aes.Mode = CipherMode.CBC;
      aes.Padding = PaddingMode.PKCS7;
      aes.Key = Key.Value;
      return aes;
    }
  }
}
