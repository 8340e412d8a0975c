/*
 * Hardware revision codes 1 to 5, where the names 09 and 10 stand for 0x04 and 0x05.
 */
namespace GalleTec.Protocols.SepProtocol.Core.Common.Telegrams.Data
{
    public enum HardwareIdentification
    {
        HWVersion01 = 0x01,
        HWVersion02 = 0x02,
        HWVersion03 = 0x03,
        HWVersion09 = 0x04,
        HWVersion10 = 0x05,
    }
}
