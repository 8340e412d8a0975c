/*
 * Contract for objects that return an IRoutingTable on request.
 */
namespace GalleTec.Protocols.InterCom.Net.Network
{
    public interface IRoutingTableProvider
    {
        IRoutingTable GetRoutingTable();
    }
}
