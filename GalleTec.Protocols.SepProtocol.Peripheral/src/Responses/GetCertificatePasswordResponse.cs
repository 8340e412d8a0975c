/*
 * Reply carrying a 32-byte certificate password as text. BitConverter renders the bytes as
 * uppercase hex and the dashes are removed, so bytes 0x0A, 0xFF give "0AFF" and the full Password
 * has 64 characters.
 */
using System;
using GalleTec.Protocols.SepProtocol.Core.Common.Telegrams;
using GalleTec.Protocols.Utility;

namespace GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Responses
{
    public class GetCertificatePasswordResponse : PeripheralResponseBase
    {
        public string Password { get; private set; }

        public GetCertificatePasswordResponse() :
            base(CommandCode.GetCertificatePassword, 32)
        {
        }
        
        protected override void SavePayload(CommandWriter writer)
        {
        }

        internal override void LoadPayload(CommandReader reader)
        {
            var rawPassword = reader.ReadBytes(32);
            this.Password = BitConverter.ToString(rawPassword).Replace("-", "");
        }
    }
}
