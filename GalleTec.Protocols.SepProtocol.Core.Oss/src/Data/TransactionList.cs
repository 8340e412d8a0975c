/*
 * Holds transaction entries; marshalling lays them out as an inline array of 13 elements.
 */
using System.Runtime.InteropServices;

namespace GalleTec.Protocols.SepProtocol.Core.Oss.Telegrams.Data
{
    public struct TransactionList
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 13)]
        public Transaction[] Entries;
    }
}
