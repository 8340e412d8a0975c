/*
 * Holds two Grain-128 stream cipher implementations. Grain128 keeps each 128-bit register as four
 * 32-bit words, where bit k of word w is register bit 32w + k, and makes 32 keystream bits per
 * step; Grain128Reference keeps BitArrays and clocks one bit at a time. The word version's taps
 * line up with the bit indices in Grain128Reference.Keystream, both load bytes least significant
 * bit first, pad the IV with ones and run 256 initialisation clocks, so a 16-byte key and 12-byte
 * IV give the same keystream in both.
 */
using System;

namespace GalleTec.Protocols.InterCom.Net.Utilities
{
    /// <summary>
    /// Needs a 12-byte IV and reads key bytes 0 to 15, so the key must have at least 16 bytes; an
    /// instance keeps its keystream position between Transform calls.
    /// </summary>
    public class Grain128
    {
        private const int StateSize = 4;

        /// <summary>
        /// Each array holds four words; Shift drops word 0 and appends a new word 3, which advances
        /// the register by 32 clocks at once.
        /// </summary>
        private uint[] _lfsr, _nfsr;

        private readonly byte[] _outArray;
        /// <summary>
        /// Starts at StateSize so the first GetKeyStream call generates a word rather than
        /// returning the empty _outArray.
        /// </summary>
        private byte _index = StateSize;

        public Grain128(byte[] key, byte[] iv)
        {
            if (iv == null || iv.Length != 12)
            {   // Grain128 requires exactly 96 bits of IV.
                throw new ArgumentException("Grain-128 requires exactly 12 bytes of IV");
            }

            // Sized from the key so the 16-byte load below can read it; bytes 12 to 15 become
            // 0xFF, the all-ones IV tail.
            var ivLong = new byte[key.Length];

            _lfsr = new uint[StateSize];
            _nfsr = new uint[StateSize];
            _outArray = new byte[StateSize];

            Array.Copy(iv, 0, ivLong, 0, iv.Length);
            ivLong[12] = 0xFF;
            ivLong[13] = 0xFF;
            ivLong[14] = 0xFF;
            ivLong[15] = 0xFF;

            var j = 0;
            for (var i = 0; i < _nfsr.Length; i++)
            {
                // Packs four bytes little-endian, so key byte 0 becomes bits 0 to 7 of _nfsr[0].
                _nfsr[i] = ((uint)key[j + 3] << 24) |
                          ((uint)key[j + 2] << 16) & 0xFF0000U |
                          ((uint)key[j + 1] << 8)  & 0xFF00U |
                          (uint)key[j] & 0xFF;
                _lfsr[i] = ((uint)ivLong[j + 3] << 24) |
                          ((uint)ivLong[j + 2] << 16) & 0xFF0000U |
                          ((uint)ivLong[j + 1] << 8)  & 0xFF00U |
                          (uint)ivLong[j] & 0xFF;
                j += 4;
            }

            // Eight steps of 32 clocks make the 256 initialisation clocks; the output word z is
            // XORed into both feedbacks and no keystream is kept.
            for (var k = 0; k < 8; k++)
            {
                var z = GetOutput();
                // The NFSR feedback also takes _lfsr[0], so it must be computed before _lfsr is
                // shifted on the next line.
                _nfsr = Shift(_nfsr, GetOutputNfsr() ^ _lfsr[0] ^ z);
                _lfsr = Shift(_lfsr, GetOutputLfsr() ^ z);
            }
        }

        /// <summary>
        /// XORs each byte with the next keystream byte, so a new instance with the same key and IV
        /// applied to the result restores the input.
        /// </summary>
        public void Transform(byte[] data, int offset, int length)
        {
            for (var i = 0; i < length; i++)
            {
                data[offset + i] = (byte)(data[offset + i] ^ GetKeyStream());
            }
        }

        /// <summary>
        /// Changes the array in place and returns the same array; the incoming value becomes the
        /// newest 32 register bits.
        /// </summary>
        private static uint[] Shift(uint[] array, uint val)
        {
            array[0] = array[1];
            array[1] = array[2];
            array[2] = array[3];
            array[3] = val;
            return array;
        }

        /// <summary>
        /// Computes the next 32 NFSR feedback bits, without the _lfsr[0] term; each variable
        /// gathers 32 consecutive bits starting at one tap, e.g. b holds bits 3 to 34.
        /// </summary>
        private uint GetOutputNfsr()
        {
            var a = _nfsr[StateSize - 4];

            var b = (_nfsr[StateSize - 4] >> 3) | (_nfsr[StateSize - 3] << 29);
            var c = (_nfsr[StateSize - 4] >> 11) | (_nfsr[StateSize - 3] << 21);
            var d = (_nfsr[StateSize - 4] >> 13) | (_nfsr[StateSize - 3] << 19);
            var e = (_nfsr[StateSize - 4] >> 17) | (_nfsr[StateSize - 3] << 15);
            var f = (_nfsr[StateSize - 4] >> 18) | (_nfsr[StateSize - 3] << 14);
            var g = (_nfsr[StateSize - 4] >> 26) | (_nfsr[StateSize - 3] << 6);
            var h = (_nfsr[StateSize - 4] >> 27) | (_nfsr[StateSize - 3] << 5);

            var i = (_nfsr[StateSize - 3] >> 8) | (_nfsr[StateSize - 2] << 24);
            var j = (_nfsr[StateSize - 3] >> 16) | (_nfsr[StateSize - 2] << 16);
            var k = (_nfsr[StateSize - 3] >> 24) | (_nfsr[StateSize - 2] << 8);
            var l = (_nfsr[StateSize - 3] >> 27) | (_nfsr[StateSize - 2] << 5);
            var m = (_nfsr[StateSize - 3] >> 29) | (_nfsr[StateSize - 2] << 3);

            var n = (_nfsr[StateSize - 2] >> 1) | (_nfsr[StateSize - 1] << 31);
            var o = (_nfsr[StateSize - 2] >> 3) | (_nfsr[StateSize - 1] << 29);
            var p = (_nfsr[StateSize - 2] >> 4) | (_nfsr[StateSize - 1] << 28);
            var q = (_nfsr[StateSize - 2] >> 20) | (_nfsr[StateSize - 1] << 12);
            var r = (_nfsr[StateSize - 2] >> 27) | (_nfsr[StateSize - 1] << 5);

            return a ^ g ^ k ^ r ^ _nfsr[StateSize - 1] ^

                (b & o) ^
                (c & d) ^ 
                (e & f) ^ 
                (h & l) ^ 
                (i & j) ^ 
                (m & n) ^ 
                (p & q);
        }

        /// <summary>
        /// Same scheme for the LFSR feedback, from taps 0, 7, 38, 70, 81 and 96.
        /// </summary>
        private uint GetOutputLfsr()
        {
            var a = _lfsr[0];

            var b = (_lfsr[0] >> 7) | (_lfsr[1] << 25);
            var c = (_lfsr[1] >> 6) | (_lfsr[2] << 26);
            var d = (_lfsr[2] >> 6) | (_lfsr[3] << 26);
            var e = (_lfsr[2] >> 17) | (_lfsr[3] << 15);

            return a ^ b ^ c ^ d ^ e ^ _lfsr[3];
        }

        /// <summary>
        /// Computes 32 output bits; a to i take NFSR taps 2, 12, 15, 36, 45, 64, 73, 89 and 95, j
        /// to q take LFSR taps 8, 13, 20, 42, 60, 79, 93 and 95, and bit 0 of the result is the
        /// next bit the reference would output.
        /// </summary>
        private uint GetOutput()
        {
            var a = (_nfsr[0] >> 2) | (_nfsr[1] << 30);
            var b = (_nfsr[0] >> 12) | (_nfsr[1] << 20);
            var c = (_nfsr[0] >> 15) | (_nfsr[1] << 17);
            var d = (_nfsr[1] >> 4) | (_nfsr[2] << 28);
            var e = (_nfsr[1] >> 13) | (_nfsr[2] << 19);
            var f = _nfsr[2];
            var g = (_nfsr[2] >> 9) | (_nfsr[3] << 23);
            var h = (_nfsr[2] >> 25) | (_nfsr[3] << 7);
            var i = (_nfsr[2] >> 31) | (_nfsr[3] << 1);

            var j = (_lfsr[0] >> 8) | (_lfsr[1] << 24);
            var k = (_lfsr[0] >> 13) | (_lfsr[1] << 19);
            var l = (_lfsr[0] >> 20) | (_lfsr[1] << 12);
            var m = (_lfsr[1] >> 10) | (_lfsr[2] << 22);
            var n = (_lfsr[1] >> 28) | (_lfsr[2] << 4);
            var o = (_lfsr[2] >> 15) | (_lfsr[3] << 17);
            var p = (_lfsr[2] >> 29) | (_lfsr[3] << 3);
            var q = (_lfsr[2] >> 31) | (_lfsr[3] << 1);

            return 
                (b & j) ^             
                (k & l) ^             
                (i & m) ^ 
                (n & o) ^  
                (b & i & q) ^ 
                (p ^ a ^ c ^ d ^ e ^ f ^ g ^ h);
        }

        /// <summary>
        /// Hands out one output word's four bytes least significant first, then advances both
        /// registers by 32 clocks without feeding the output back.
        /// </summary>
        private byte GetKeyStream()
        {
            if (_index > 3)
            {   // Index is 4 or higher, we need to generate a new 4 byte keystream
                var keystream = GetOutput();
                _outArray[0] = (byte)keystream;
                _outArray[1] = (byte)(keystream >> 8);
                _outArray[2] = (byte)(keystream >> 16);
                _outArray[3] = (byte)(keystream >> 24);
                _nfsr = Shift(_nfsr, GetOutputNfsr() ^ _lfsr[0]); // Left Shift
                _lfsr = Shift(_lfsr, GetOutputLfsr()); // Left Shift
                _index = 0;
            }

            return _outArray[_index++];
        }
    }

    /// <summary>
    /// Grain-128 Stream Cipher.
    /// </summary>
    [Obsolete("Don't use this class, it is very inefficient")]
    public class Grain128Reference
    {
        /// <summary>
        /// Bit 0 is the oldest; each clock moves every bit down one place and writes the feedback
        /// at index 127.
        /// </summary>
        private const int KeySize = 128;
        private readonly System.Collections.BitArray NFSR = new System.Collections.BitArray(KeySize);
        private readonly System.Collections.BitArray LFSR = new System.Collections.BitArray(KeySize);

        /// <summary>
        /// Needs a 16-byte key and an IV of at most 16 bytes; IV bit j of byte i goes to LFSR bit
        /// 8i + j, and LFSR bytes beyond the IV are set to ones.
        /// </summary>
        public Grain128Reference(byte[] key, byte[] iv)
        {
            if (key.Length != 16)
            {   // Grain128 allows only 128 bit key.
                throw new ArgumentException("Expected key of 128 bit");
            }

            if (iv.Length > key.Length)
            {
                throw new ArgumentException("IV is larger than key");
            }

            for (var i = 0; i < iv.Length; i++)
            {   // Copy each byte to the two internal buffers.
                for (var j = 0; j < 8; j++)
                {
                    NFSR[i * 8 + j] = ((key[i] >> j) & 1) != 0;
                    LFSR[i * 8 + j] = ((iv[i] >> j) & 1) != 0;
                }
            }

            for (var i = iv.Length; i < key.Length; i++)
            {   // NFSR keeps original value, but LFSR is extended with ones.
                for (var j = 0; j < 8; j++)
                {
                    NFSR[i * 8 + j] = ((key[i] >> j) & 1) != 0;
                    LFSR[i * 8 + j] = true;
                }
            }

            // During these clocks the output bit is XORed into the newest bit of both registers
            // instead of being used as keystream.
            for (var i = 0; i < 256; i++)
            {   // Perform 256 key initialization rounds
                var bit = Keystream(); // discard the keystream bit
                LFSR[KeySize - 1] ^= bit;
                NFSR[KeySize - 1] ^= bit;
            }
        }

        /// <summary>
        /// Collects eight clocks per byte, the first into bit 0, and XORs that byte into the data.
        /// </summary>
        public void Transform(byte[] data, int offset, int length)
        {
            for (var i = 0; i < length; i++)
            {
                byte b = 0;
                for (var j = 0; j < 8; j++)
                {
                    b |= (byte)(Keystream() ? (1 << j) : 0);
                }

                data[offset + i] ^= b;
            }
        }

        /// <summary>
        /// The output and both feedback bits are computed from the current state first, because the
        /// shift loop overwrites the bits they read.
        /// </summary>
        private bool Keystream()
        {
            var bit = NFSR[2] ^ NFSR[15] ^ NFSR[36] ^ NFSR[45] ^ NFSR[64] ^ NFSR[73] ^ NFSR[89] ^ LFSR[93]
                      ^ (NFSR[12] & LFSR[8])
                      ^ (LFSR[13] & LFSR[20])
                      ^ (NFSR[95] & LFSR[42])
                      ^ (LFSR[60] & LFSR[79])
                      ^ (NFSR[12] & NFSR[95] & LFSR[95]);

            var xf = LFSR[0] ^ NFSR[0] ^ NFSR[26] ^ NFSR[56] ^ NFSR[91] ^ NFSR[96]
                     ^ (NFSR[3] & NFSR[67])
                     ^ (NFSR[11] & NFSR[13])
                     ^ (NFSR[17] & NFSR[18])
                     ^ (NFSR[27] & NFSR[59])
                     ^ (NFSR[40] & NFSR[48])
                     ^ (NFSR[61] & NFSR[65])
                     ^ (NFSR[68] & NFSR[84]);

            var gx = LFSR[0] ^ LFSR[7] ^ LFSR[38] ^ LFSR[70] ^ LFSR[81] ^ LFSR[96];

            for (var i = 1; i < KeySize; i++)
            {
                NFSR[i - 1] = NFSR[i];
                LFSR[i - 1] = LFSR[i];
            }

            NFSR[KeySize - 1] = xf;
            LFSR[KeySize - 1] = gx;

            return bit;
        }
    }
}
