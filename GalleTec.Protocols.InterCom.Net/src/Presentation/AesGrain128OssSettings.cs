/*
 * Settings for the AesGrain128Oss mode, built from a stamp, a UID and a device key. The
 * constructor derives a 16-bit seed from the stamp and from the UID with CalculateCRC16; ToBytes
 * returns the UID followed by the stamp, and GetDeviceKey returns the key array itself. The three
 * arrays are kept by reference, so later changes to them alter ToBytes and GetDeviceKey output but
 * not the seeds.
 */
using System.Linq;

namespace GalleTec.Protocols.InterCom.Net.Presentation
{
    public class AesGrain128OssSettings : EncryptionSettings
    {
        private readonly byte[]
        encryptionStamp,
        encryptionUid;

        private const ushort PRESET_VALUE = 0xFFFF;
        private const ushort POLYNOMIAL = 0x8408;

        private const byte UNIQUE_EXT3 = 0x5A;

        private byte[] deviceKey;

        public AesGrain128OssSettings(byte[] encryptionStamp, 
            byte[] encryptionUid, 
            byte[] deviceKey)
            : base(EncryptionMode.AesGrain128Oss)
        {
            this.encryptionStamp = encryptionStamp;
            this.encryptionUid = encryptionUid;
            this.StampSeed = CalculateCRC16(encryptionStamp);
            this.UidSeed = CalculateCRC16(encryptionUid);
            this.deviceKey = deviceKey;
                }

        /// <summary>
        /// Bitwise CRC-16 taken least significant bit first, with preset 0xFFFF, polynomial 0x8408
        /// and no final inversion; an empty array returns 0xFFFF.
        /// </summary>
        private ushort CalculateCRC16(byte[] buf)
        {
            ushort i, j;
            int iEmpfangsCrcValue = PRESET_VALUE;
            for (i = 0; i < buf.Length; i++)
            {
                iEmpfangsCrcValue ^= buf[i];
                for (j = 0; j < 8; j++)
                {
                    if ((iEmpfangsCrcValue & 0x0001) == 0x0001)
                        iEmpfangsCrcValue = (iEmpfangsCrcValue >> 1) ^ (POLYNOMIAL);
                    else
                        iEmpfangsCrcValue >>= 1;
                }
            }
            return (ushort)iEmpfangsCrcValue;
        }

        public ushort StampSeed
        {
            get;
            private set;
        }

        public ushort UidSeed
        {
            get;
            private set;
        }

        #region Overrides of EncryptionSettings

        public override string ToString()
        {
            return string.Format("{0}", Mode);
        }

        public override byte[] ToBytes()
        {
            var bytes = encryptionUid.Concat(encryptionStamp);
            return bytes.ToArray();
        }

        #endregion

        public byte[] GetDeviceKey()
        {
            return deviceKey;
        }

    }

        }
