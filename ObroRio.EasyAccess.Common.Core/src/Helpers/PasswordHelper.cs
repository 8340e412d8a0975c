namespace ObroRio.EasyAccess.Common.Core.Helpers
{
    using System;
    using System.Security.Cryptography;
    using System.Text;
    using ObroRio.EasyAccess.Data.Model.Security;

    /// <summary>
    /// Keeps a user's password as a salted SHA-256 hash: <see cref="User.Salt"/> holds 16 random
    /// bytes and <see cref="User.Password"/> the hash of salt and password, both Base64.
    /// </summary>
    public static class PasswordHelper
    {
        private const int SaltLength = 16;

        /// <summary>
        /// Gives the user a new salt and stores the hash of <paramref name="password"/>.
        /// </summary>
        public static void EncryptPassword(User user, string password)
        {
            var salt = new byte[SaltLength];
            using (var random = RandomNumberGenerator.Create())
            {
                random.GetBytes(salt);
            }

            user.Salt = Convert.ToBase64String(salt);
            user.Password = Hash(user.Salt, password);
        }

        /// <summary>
        /// True when <paramref name="password"/> hashes to the stored hash.
        /// </summary>
        public static bool ValidatePassword(User user, string password)
        {
            if (user == null || string.IsNullOrEmpty(user.Password) || string.IsNullOrEmpty(user.Salt))
            {
                return false;
            }

            return string.Equals(user.Password, Hash(user.Salt, password ?? string.Empty), StringComparison.Ordinal);
        }

        private static string Hash(string salt, string password)
        {
            using (var sha = SHA256.Create())
            {
                return Convert.ToBase64String(sha.ComputeHash(Encoding.UTF8.GetBytes(salt + password)));
            }
        }
    }
}
