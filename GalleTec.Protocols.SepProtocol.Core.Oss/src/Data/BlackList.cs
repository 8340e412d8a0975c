/*
 * Holds blacklist entries; marshalling lays them out as an inline array of 13 elements.
 */
using System.Runtime.InteropServices;

namespace GalleTec.Protocols.SepProtocol.Core.Oss.Telegrams.Data
{
    public struct BlackList
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 13)]
        public BlackListEntry[] Entries;
    }
}
