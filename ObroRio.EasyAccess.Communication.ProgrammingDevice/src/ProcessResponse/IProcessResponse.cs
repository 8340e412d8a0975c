/*
 * Builds a received packet from the packet that was sent as the request and the XML element
 * returned for it.
 */
using ObroRio.EasyAccess.Communication.ProgrammingDevice.Packets;

using System.Xml.Linq;

namespace ObroRio.EasyAccess.Communication.ProgrammingDevice.ProcessResponse
{
    public interface IProcessResponse
    {
        PacketBaseRx Process(PacketBaseTx requestCall, XElement responseData);
    }
}
