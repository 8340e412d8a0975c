/*
 * RC4 stream cipher: the constructor runs the key schedule over a 256-byte permutation, and
 * Transform XORs data with the keystream in place, so the same call encrypts and decrypts.
 */
namespace GalleTec.Protocols.InterCom.Net.Utilities
{
    public class Rc4
    {
        private byte _i, _j;
        private readonly byte[] _s = new byte[256];

        public Rc4(byte[] key)
        {
            int j;

            for (var i = 0; i < 256; ++i)
            {
                _s[i] = (byte)i;
            }

            j = 0;
            for (var i = 0; i < 256; ++i)
            {
                // An empty key makes i % key.Length divide by zero.
                j = (key[i % key.Length] + _s[i] + j) % 256;

                // Swap s[i] and s[j]
                var tmp = _s[i];
                _s[i] = _s[j];
                _s[j] = tmp;
            }
        }

        /// <summary>
        /// _i and _j persist between calls, so one instance must process a stream's bytes in order;
        /// their byte arithmetic wraps at 256.
        /// </summary>
        public void Transform(byte[] buffer, int offset, int length)
        {
            for (int i = offset, end = offset + length; i < end; ++i)
            {
                _i++;
                _j = (byte)(_s[_i] + _j);

                // Swap s[i] and s[j]
                var tmp = _s[_i];
                _s[_i] = _s[_j];
                _s[_j] = tmp;

                // Encrypt byte
                buffer[i] = (byte)(buffer[i] ^ _s[(_s[_i] + _s[_j]) % 256]);
            }
        }
    }
}
