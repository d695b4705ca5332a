using System;
using System.Security.Cryptography;
using System.Text;

namespace NortaNo.Core
{
    /// <summary>
    /// Stored hashes depend on the exact salt-then-password order and the SHA-256 plus Base64
    /// encoding; changing either makes every existing user fail verification.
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
            using (var sha = SHA256.Create())
            {
                byte[] input = Encoding.UTF8.GetBytes(salt + clave);
                return Convert.ToBase64String(sha.ComputeHash(input));
            }
        }

        public static bool Verificar(string clave, string salt, string hashEsperado)
        {
            return Hash(clave, salt) == hashEsperado;
        }
    }
}
