/*
 * Product codes taken from the first byte of both OS info replies.
 */
namespace GalleTec.Protocols.SepProtocol.Core.Common.Telegrams.Data
{
    public enum ProductType : int
    {
        SM4200 = 0x01,
        SM4500 = 0x02,
        SM6300 = 0x04,
        SM6310 = 0x05
    }
}
