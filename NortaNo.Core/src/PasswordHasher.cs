using System;
using System.Security.Cryptography;
using System.Text;

namespace NortaNo.Core
{
    /// <summary>
    /// Stored hashes are PBKDF2 with HMAC-SHA256 over 100,000 iterations, keyed by the salt's UTF-8
    /// bytes, in Base64; changing any of these makes every existing user fail verification.
    /// </summary>
    public static class PasswordHasher
    {
        /// <summary>
        /// Returns 16 random bytes as Base64, a 24-character string.
        /// </summary>
        public static string GenerarSalt()
        {
            byte[] bytes = new byte[16];
            using (var rng = new RNGCryptoServiceProvider())
                rng.GetBytes(bytes);
            return Convert.ToBase64String(bytes);
        }

        public static string Hash(string clave, string salt)
        {
            using (var kdf = new Rfc2898DeriveBytes(clave, Encoding.UTF8.GetBytes(salt), 100000, HashAlgorithmName.SHA256))
            {
                return Convert.ToBase64String(kdf.GetBytes(32));
            }
        }

        public static bool Verificar(string clave, string salt, string hashEsperado)
        {
            return Hash(clave, salt) == hashEsperado;
        }
    }
}
