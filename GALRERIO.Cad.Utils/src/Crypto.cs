/*
 * Encrypts strings with a password. The constructor derives an AES key and a separate HMAC-SHA256
 * key from the password, and both instance methods reuse them. EncryptString writes Base64 of a
 * 16-byte IV, then the ciphertext, then a 32-byte tag over IV and ciphertext. DecryptString splits
 * that layout, checks the tag and only then decrypts. The static overloads build a new Crypto on
 * every call, so each call repeats the key derivation.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace GALRERIO.Cad.Utils
{
    /// <summary>
    /// Encrypts text with a password: AES with a key derived from the password, a random IV and an
    /// HMAC over the result, written as Base64. Decrypting with another password throws a
    /// CryptographicException.
    /// </summary>
    public class Crypto
    {
        private static readonly byte[] Salt = Encoding.UTF8.GetBytes("GALRERIO.Cad.Utils.Crypto");
        private readonly byte[] key;
        private readonly byte[] macKey;

        public Crypto(string password)
        {
            // A null password derives the same keys as the empty string. The two GetBytes calls
            // read consecutive bytes of one derivation, so their order decides which key is which.
            using (var derive = new Rfc2898DeriveBytes(password ?? string.Empty, Salt, 1000))
            {
                key = derive.GetBytes(32);
                macKey = derive.GetBytes(32);
            }
        }

        public static string EncryptString(string text, string password) => new Crypto(password).EncryptString(text);

        public static string DecryptString(string text, string password) => new Crypto(password).DecryptString(text);

        public string EncryptString(string text)
        {
            using (var aes = Aes.Create())
            {
                aes.Key = key;
                // A fresh random IV on each call makes two encryptions of the same text differ.
                aes.GenerateIV();
                var plain = Encoding.UTF8.GetBytes(text);
                byte[] cipher;
                using (var enc = aes.CreateEncryptor())
                    cipher = enc.TransformFinalBlock(plain, 0, plain.Length);
                // For "abc", 3 bytes pad to one 16-byte block, so 16 + 16 + 32 = 64 bytes, or 88
                // Base64 characters.
                var data = aes.IV.Concat(cipher).ToArray();
                using (var hmac = new HMACSHA256(macKey))
                    return Convert.ToBase64String(data.Concat(hmac.ComputeHash(data)).ToArray());
            }
        }

        public string DecryptString(string text)
        {
            var all = Convert.FromBase64String(text);
            // 48 bytes is just the IV plus the tag, with no ciphertext at all.
            if (all.Length < 16 + 32)
                throw new CryptographicException("Not an encrypted string.");
            var data = all.Take(all.Length - 32).ToArray();
            // The tag is checked before decrypting, so a wrong password or altered data fails here
            // rather than in the padding.
            using (var hmac = new HMACSHA256(macKey))
                if (!hmac.ComputeHash(data).SequenceEqual(all.Skip(data.Length)))
                    throw new CryptographicException("Wrong password.");
            using (var aes = Aes.Create())
            {
                aes.Key = key;
                aes.IV = data.Take(16).ToArray();
                using (var dec = aes.CreateDecryptor())
                    return Encoding.UTF8.GetString(dec.TransformFinalBlock(data, 16, data.Length - 16));
            }
        }
    }
}
