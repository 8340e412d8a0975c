/*
 * Plaintext mode: packets carry only a CRC-8 check byte, set by Encode and verified by Decode. Any
 * key request or response is refused, and the connect PDU just announces NoCrypto.
 */
namespace GalleTec.Protocols.InterCom.Stack.Crypto
{
    using System;

    using NLog;

    using GalleTec.Protocols.InterCom.Net;
    using GalleTec.Protocols.InterCom.Net.Presentation;
    using GalleTec.Utility.Logging;

    internal class NoCryptography : SessionCryptographyBase
    {
        private static readonly Logger Logger = LogHelper.GetLogger<NoCryptography>();

        public NoCryptography(EncryptionSettings settings)
            : base(settings)
        {
        }

        public override PacketBuffer CreateConnectPdu()
        {
            return new PacketBuffer { PrsDataLength = 1, PresentationDataType = (byte)PresentationPduType.NoCrypto };
        }

        public override PacketBuffer HandleKeyRequest(PacketBuffer data)
        {
            Logger.Warn("Got unsupported key request");
            // Null tells the caller there is no key response to send.
            return null;
        }

        public override Boolean HandleKeyResponse(PacketBuffer data)
        {
            // No key response is expected in this mode.
            return false;
        }

        public override PresentationPduType Encode(PacketBuffer data)
        {
            data.PrsCheckByte = PresentationLayer.ComputeCheckByte(data);
            return PresentationPduType.NoCrypto;
        }

        public override Boolean Decode(PacketBuffer data)
        {
            // The check byte is recomputed over the received packet and compared with the one it
            // carries.
            if (data.PrsCheckByte != PresentationLayer.ComputeCheckByte(data))
            {
                Logger.Warn("Got bad Check Byte (CRC-8)");
                return false;
            }
            return true;
        }
    }
}
