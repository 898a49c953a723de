using System;
using System.Security.Cryptography;

namespace Welletec.Pilot.Common.DataProtection
{
    public static class PasswordEx
    {
        private const int SaltSize = 16;
        private const int HashSize = 32;
        private const int Iterations = 100000;

        /// <summary>
        /// Salted PBKDF2 (SHA-256) hash of the password, as "PBKDF2$SHA256$iterations$salt$hash"
        /// with salt and hash in Base64.
        /// </summary>
        public static string CreateHash(string password)
        {
            var salt = RandomNumberGenerator.GetBytes(SaltSize);
            var hash = Rfc2898DeriveBytes.Pbkdf2(password, salt, Iterations, HashAlgorithmName.SHA256, HashSize);
            return $"PBKDF2$SHA256${Iterations}${Convert.ToBase64String(salt)}${Convert.ToBase64String(hash)}";
        }
    }
}
