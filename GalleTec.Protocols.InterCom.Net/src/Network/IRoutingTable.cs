using System.Collections.Generic;

namespace GalleTec.Protocols.InterCom.Net.Network
{
    /// <summary>
    /// The routes a node knows, one entry per reachable address.
    /// </summary>
    public interface IRoutingTable : IEnumerable<IRoutingTableEntry>
    {
    }
}
