/*
 * Encrypts and decrypts strings with AES in CBC mode with PKCS7 padding under one fixed key,
 * turning text into bytes with the given encoding or UTF-8. Each EncryptString call makes a new
 * random IV and stores it beside the ciphertext, and DecryptString reads it back from Salt. Both
 * calls must use the same key and encoding.
 */
using System.Security.Cryptography;
using System.Text;

namespace TORDALOR.DMOManagement.Operations;

internal class Encryption
{
    private readonly byte[] _Key;
    private readonly Encoding _Encoding;
    
    public Encryption(byte[] key, Encoding? encoding=null)
    {
        _Key = key;
        _Encoding = encoding ?? _DefaultEncoding;
    }
    
    public EncryptedStringStorage EncryptString(string clearText)
    {
        using Aes aes = Aes.Create();
        aes.Key = _Key;
        aes.GenerateIV();
        return new EncryptedStringStorage(aes.EncryptCbc(_Encoding.GetBytes(clearText), aes.IV, PaddingMode.PKCS7), aes.IV);
    }

    public string DecryptString(EncryptedStringStorage encryptedStringStorage)
    {
        using Aes aes = Aes.Create();
        aes.Key = _Key;
        aes.IV = encryptedStringStorage.Salt;
        byte[] clearTextBytes = aes.DecryptCbc(encryptedStringStorage.EncryptedBytes, encryptedStringStorage.Salt, PaddingMode.PKCS7);
        return _Encoding.GetString(clearTextBytes);
    }

    /// <summary>
    /// Passing false means no UTF-8 byte order mark is emitted as a preamble.
    /// </summary>
    private static readonly Encoding _DefaultEncoding = new UTF8Encoding(false);
}
