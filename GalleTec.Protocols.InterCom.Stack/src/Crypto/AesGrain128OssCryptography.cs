/*
 * Builds a fixed 16-byte AES key for the AES/Grain-128 base class from the settings' device key
 * and two 16-bit seeds, and makes a short connect PDU of presentation data type 1. PrivateAesKey
 * hands the base class the array made once in the constructor.
 */
namespace GalleTec.Protocols.InterCom.Stack.Crypto
{
    using System;

    using GalleTec.Protocols.InterCom.Net;
    using GalleTec.Protocols.InterCom.Net.Presentation;

    internal class AesGrain128OssCryptography : AesGrain128CryptographyBase
    {
        private readonly byte[] privateAesKey;

        public AesGrain128OssCryptography(AesGrain128OssSettings settings)
            : base(settings)
        {
            this.privateAesKey = new byte[16];
            // GetDeviceKey must return at least 16 bytes, or Array.Copy throws.
            Array.Copy(settings.GetDeviceKey(), 0, this.privateAesKey, 0, this.privateAesKey.Length);
            // Four key bytes are overwritten with seed halves: a StampSeed of 0x1234 puts 0x12 in
            // byte 4 and 0x34 in byte 9, and UidSeed fills bytes 13 (high) and 2 (low) the same
            // way.
            this.privateAesKey[4] = (byte)((settings.StampSeed & 0xFF00) >> 8);
            this.privateAesKey[9] = (byte)(settings.StampSeed & 0xFF);
            this.privateAesKey[13] = (byte)((settings.UidSeed & 0xFF00) >> 8);
            this.privateAesKey[2] = (byte)(settings.UidSeed & 0xFF);
        }

        protected override byte[] PrivateAesKey
        {
            get { return this.privateAesKey; }
        }

        public override PacketBuffer CreateConnectPdu()
        {
            var pdu = new PacketBuffer { AppDataLength = 4, PresentationDataType = 1 };
            // Application data starts right after the serialized header.
            var pos = PacketBuffer.HeaderSerializedLength;
            pdu.RawData[pos++] = 4;
            pdu.PrsCheckByte = PresentationLayer.ComputeCheckByte(pdu);
            return pdu;
        }
    }
}
