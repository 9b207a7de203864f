using System;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// AES (CBC, PKCS7) with a fixed key and IV, so the same text always gives the same Base64 text.
/// Decrypt("") gives "", as a missing PlayerPrefs key reads as "".
/// </summary>
public class AESKrypto {

    private static readonly byte[] key = Encoding.UTF8.GetBytes("k7Qe2Lr9Vx4Nc8Tz1Hb6Wm3Jf5Sg0Pd2");
    private static readonly byte[] iv = Encoding.UTF8.GetBytes("R4nd0mIv16Bytes!");

    public string Encrypt(string plain) {
        using (Aes aes = Create()) {
            return Convert.ToBase64String(aes.EncryptCbc(Encoding.UTF8.GetBytes(plain), iv));
        }
    }

    public string Decrypt(string cipher) {
        if (cipher.Length == 0) {
            return string.Empty;
        }
        using (Aes aes = Create()) {
            return Encoding.UTF8.GetString(aes.DecryptCbc(Convert.FromBase64String(cipher), iv));
        }
    }

    private static Aes Create() {
        Aes aes = Aes.Create();
        aes.Key = key;
        return aes;
    }
}
