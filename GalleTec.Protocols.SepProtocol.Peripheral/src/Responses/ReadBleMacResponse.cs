/*
 * Reply holding a 6-byte Bluetooth LE MAC address as text; MacAddress stays an empty string until
 * a payload is loaded.
 */
using GalleTec.Protocols.Utility;

namespace GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Responses
{
    public class ReadBleMacResponse : PeripheralResponseBase
    {
        private const int MacAddressLength = 6;

        public string MacAddress { get; set; } = "";
        
        public ReadBleMacResponse() :
            base(CommandCode.ReadBleMac, MacAddressLength)
        {
        }
        
        internal override void LoadPayload(CommandReader reader)
        {
            // Produces uppercase hex pairs joined by colons, so bytes 00 1A 2B 3C 4D 5E give
            // "00:1A:2B:3C:4D:5E".
            this.MacAddress = System.BitConverter.ToString(reader.ReadBytes(MacAddressLength)).Replace("-", ":");
        }

        protected override void SavePayload(CommandWriter writer)
        {
        }
    }
}
