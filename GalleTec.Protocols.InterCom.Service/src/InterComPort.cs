/*
 * Port numbers that select which protocol a server or connection serves.
 */
namespace GalleTec.Protocols.InterCom.Service
{
    public enum InterComPort
    {
        PeripheralProtocol = 0x0001,
        SepProtocol = 0x0002,
        EliasProtocol = 0x0003,
        OssProtocol = 0x0004,
    }
}
