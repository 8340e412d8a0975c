/*
 * Names the two session directions, whose values differ only in bit 3 (0x08).
 */
namespace GalleTec.Protocols.InterCom.Net.Session
{
    public enum SessionDirection
    {
        SlaveToMaster = 0x00,
        MasterToSlave = 0x08,
    }
}
