/*
 * One routing table row: a node address with byte-sized hop count, age and version.
 */
namespace GalleTec.Protocols.InterCom.Net.Network
{
    public interface IRoutingTableEntry
    {
        NetworkAddress Address { get; }
        byte Hops { get; }
        byte Age { get; }
        byte Version { get; }
    }
}
