/*
 * Computes a one-byte checksum by adding bytes and folding the running sum back below 256 whenever
 * it reaches 256.
 */
using System;
using System.Collections.Generic;

namespace GalleTec.Protocols.SepProtocol.Core
{
    public static class Checksum
    {
        public static byte CalculateChecksum(IEnumerable<byte> input)
        {
            if (input == null)
                throw new ArgumentNullException("input");
            int sum = 0;
            foreach (byte value in input)
            {
                sum += (int)value;
                // Example: a running sum of 200 plus 100 gives 300, which becomes 299 % 256 = 43.
                // Empty input yields 0.
                if (sum >= 256)
                    sum = (sum - 1) % 256;
            }
            return (byte)sum;
        }
    }
}
