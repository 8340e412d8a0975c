/*
 * Exposes data byte 1 as a TxpType value, cast on every access.
 */
using GalleTec.Protocols.SepProtocol.Core.Telegrams.Data;

namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Responses.Medium
{
    public sealed class ReadTxpTypeResponse : DeviceResponse
    {
        private const int _txpTypeIndex = 1;

        public TxpType TxpType => (TxpType)Data[_txpTypeIndex];

        public ReadTxpTypeResponse() : base()
        {
        }
    }
}
