/*
 * Generates a ten-character password from a cryptographic random source. It draws five letters,
 * three digits and two symbols, then shuffles them so the character kinds don't sit in fixed
 * positions. Each index comes from SecureRandom, which throws away out-of-range 32-bit values so
 * every index in the range is equally likely.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace ObroRio.EasyAccess.Bootstrapper.Application
{
    public class PasswordGenerator
    {
        private string alphabet = "abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ";
        private string numeric = "0123456789";
        private string special = @"~!@#$%^&*()_+-[]{}:,./<>?";

        public string Generate()
        {
            var rand = new SecureRandom();
            var result = new StringBuilder();

            result.Append(alphabet[rand.Next(alphabet.Length)]);
            result.Append(alphabet[rand.Next(alphabet.Length)]);
            result.Append(alphabet[rand.Next(alphabet.Length)]);
            result.Append(alphabet[rand.Next(alphabet.Length)]);
            result.Append(alphabet[rand.Next(alphabet.Length)]);
            result.Append(numeric[rand.Next(numeric.Length)]);
            result.Append(numeric[rand.Next(numeric.Length)]);
            result.Append(numeric[rand.Next(numeric.Length)]);
            result.Append(special[rand.Next(special.Length)]);
            result.Append(special[rand.Next(special.Length)]);

            return RandomizeString(result.ToString());
        }

        /// <summary>
        /// Repeatedly picks a random remaining character, appends it and removes it from the input
        /// until none are left. Every character of the input appears exactly once in the result, in
        /// random order.
        /// </summary>
        private string RandomizeString(string s)
        {
            var rand = new SecureRandom();
            var result = new StringBuilder();
            var p = 0;
            while (s.Length > 0)
            {
                p = rand.Next(s.Length);
                result.Append(s[p]);
                s = s.Remove(p, 1);
            }
            return result.ToString();
        }

        private sealed class SecureRandom
        {
            private readonly RandomNumberGenerator generator = RandomNumberGenerator.Create();

            public int Next(int maxValue)
            {
                // A range of one or less returns 0 without drawing any bytes.
                if (maxValue <= 1)
                    return 0;

                var range = (uint)maxValue;
                // limit is the largest multiple of range that is not above uint.MaxValue. For
                // range 10 it is 4294967290, so drawn values from 4294967290 to 4294967295 are
                // redrawn, and value % 10 then gives each digit equally often.
                var limit = (uint.MaxValue / range) * range;
                var buffer = new byte[4];
                uint value;
                do
                {
                    generator.GetBytes(buffer);
                    value = BitConverter.ToUInt32(buffer, 0);
                }
                while (value >= limit);

                return (int)(value % range);
            }
        }
    }
}
