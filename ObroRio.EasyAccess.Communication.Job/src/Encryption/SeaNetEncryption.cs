/*
 * Scrambles and unscrambles byte ranges in place using a static key and a per-call key, and
 * computes an 8-bit additive checksum over a range. Encrypt XORs the variable key, rotates right
 * by 1, XORs the static key and rotates right by 4. Decrypt runs the inverse steps in reverse
 * order, so Decrypt with the same key and range restores what Encrypt produced. Both treat
 * endIndex as inclusive.
 */
using System;

namespace ObroRio.EasyAccess.Communication.Job.Encryption
{
    public static class SeaNetEncryption
    {
        public const byte UiuStaticEncryptionKey = 0x42;

        public static void Decrypt(byte[] data, byte variableKey, int startIndex, int endIndex)
        {
            for (int index = startIndex; index <= endIndex; index++)
            {
                byte current = data[index];
                current = LeftRotation(current, 4);
                current ^= UiuStaticEncryptionKey;
                current = LeftRotation(current, 1);
                current ^= variableKey;
                data[index] = current;
            }
        }

        public static void Encrypt(byte[] data, byte variableKey, int startIndex, int endIndex)
        {
            for (int index = startIndex; index <= endIndex; index++)
            {
                byte current = data[index];
                current ^= variableKey;
                current = RightRotation(current, 1);
                current ^= UiuStaticEncryptionKey;
                current = RightRotation(current, 4);
                data[index] = current;
            }
        }

        /// <summary>
        /// Rotates within 8 bits: each step moves the low bit to the top, e.g. 0x01 rotated right
        /// once gives 0x80.
        /// </summary>
        private static byte RightRotation(byte value, int steps)
        {
            for (int index = 0; index < steps; index++)
            {
                if ((value & 0x01) == 1)
                {
                    value = (byte)((value >> 1) | 0x80);
                }
                else
                {
                    value >>= 1;
                }
            }

            return value;
        }

        /// <summary>
        /// Mirror of RightRotation: each step carries the top bit into bit 0, so 0x80 rotated left
        /// once gives 0x01.
        /// </summary>
        private static byte LeftRotation(byte value, int steps)
        {
            for (int index = 0; index < steps; index++)
            {
                if ((value & 0x80) == 0x80)
                {
                    value = (byte)((value << 1) | 0x01);
                }
                else
                {
                    value <<= 1;
                }
            }

            return value;
        }

        public static byte CalculateCheckSum(byte[] dataArray, int startIndex, int endIndex)
        {
            // startIndex must be non-negative and not past endIndex, while an endIndex beyond the
            // array is clamped to the last element instead of throwing.
            if (startIndex < 0 || startIndex > endIndex)
            {
                throw new ArgumentOutOfRangeException(nameof(startIndex));
            }

            int sum = 0;
            endIndex = endIndex >= dataArray.Length ? dataArray.Length - 1 : endIndex;
            for (int index = startIndex; index <= endIndex; index++)
            {
                sum += dataArray[index];
                if (sum > 255)
                {
                    // Once the sum passes 255, it is reduced by subtracting one and taking it
                    // modulo 256, e.g. bytes 200 and 100 give 300, then 299 % 256 = 43.
                    sum = (sum - 1) % 0x100;
                }
            }
            return (byte)sum;
        }
    }
}
