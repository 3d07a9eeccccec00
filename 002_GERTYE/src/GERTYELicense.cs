/*
 * Decrypts a license string whose leading characters encode a salt, deriving the AES key and IV
 * from a shared password.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using SYRONIX.Utils;

namespace GERTYE
{
    public class GERTYELicense
    {
        public static string SYRONIXDecrypt(string InputText)
        {
            // The character at index 11 is skipped; the ciphertext starts at index 12.
            var EncryptedBytes = Convert.FromBase64String(InputText.Substring(12));

            // Eleven characters plus "=" decode to an 8-byte salt.
            var Salt = Convert.FromBase64String(InputText.Substring(0, 11) + "=");

            var Secret = new PasswordDeriveBytes(SYRONIXLicense.Password, Salt);

            var myAlg = Aes.Create();

            myAlg.Key = Secret.GetBytes(32);

            // The IV is the 16 bytes after the key in the derived stream, so the key must be taken
            // first.
            var DecryptedBytes = myAlg.DecryptCbc(EncryptedBytes, Secret.GetBytes(16), PaddingMode.PKCS7);

            var DecryptedText = Encoding.Unicode.GetString(DecryptedBytes, 0, DecryptedBytes.Length);

            return DecryptedText;
        }


    }
}
