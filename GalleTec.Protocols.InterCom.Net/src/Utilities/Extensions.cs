/*
 * Swaps a session direction: MasterToSlave becomes SlaveToMaster, and any other value becomes
 * MasterToSlave.
 */
using GalleTec.Protocols.InterCom.Net.Session;

namespace GalleTec.Protocols.InterCom.Net.Utilities
{
    public static class Extensions
    {
        public static SessionDirection Invert(this SessionDirection direction)
        {
            return direction == SessionDirection.MasterToSlave ? SessionDirection.SlaveToMaster : SessionDirection.MasterToSlave;
        }
    }
}
