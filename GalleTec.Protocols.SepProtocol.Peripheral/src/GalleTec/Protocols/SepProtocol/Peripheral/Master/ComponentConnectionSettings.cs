using GalleTec.Protocols.InterCom.Net.Network;

namespace GalleTec.Protocols.SepProtocol.Peripheral.Master
{
    /// <summary>
    /// Where a component connection goes: the component's InterCom address, as the peripheral's
    /// component search reports it.
    /// </summary>
    public class ComponentConnectionSettings
    {
        public NetworkAddress address;
    }
}
