/*
 * Record of one device found by discovery, with its network address, version number and firmware
 * text; the private setters leave the constructor as the only place they are set.
 */
namespace GalleTec.Protocols.InterCom.Net.Network
{
    public class DiscoveryResponse
    {
        public DiscoveryResponse(NetworkAddress address, int version, string firmware)
        {
            Address = address;
            Version = version;
            Firmware = firmware;
        }

        public NetworkAddress Address { get; private set; }
        public int Version { get; private set; }
        public string Firmware { get; private set; }
    }
}
