/*
 * Decodes a component search result: a 32-bit address wrapped in NetworkAddress, then a 16-byte
 * device key held privately, then a 4-bit Phy value. Saving writes nothing.
 */
using GalleTec.Protocols.InterCom.Net.Network;
using GalleTec.Protocols.SepProtocol.Core.Telegrams.Data;
using GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Data;
using GalleTec.Protocols.Utility;
using System;

namespace GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Responses
{
    public class SearchOssComponentResponse : PeripheralResponseBase
    {
        public SearchOssComponentResponse()
            : base(CommandCode.SearchOssComponent, 244)
        {
        }

        public NetworkAddress InterComAddress { get; set; }

        public PhyToComponent Phy { get; set; }

        private byte[] deviceKey;
        internal override void LoadPayload(CommandReader reader)
        {
            UInt32 intercomAddress = (UInt32)reader.ReadInt(32);
            InterComAddress = new NetworkAddress(intercomAddress);

            deviceKey = reader.ReadBytes(16);

            try
            {
                // Any exception while reading this value sets Phy to RADIO instead of failing the
                // load; the address and key are already set by then.
                Phy = (PhyToComponent)reader.ReadInt(4);
            }
            catch
            {
                Phy = PhyToComponent.RADIO;
            }
        }

        protected override void SavePayload(CommandWriter writer)
        {

        }

        public byte[] GetDeviceKey()
        {
            // Returns the array itself, so callers share it; it is null until a payload has been
            // loaded.
            return deviceKey;
        }
    }
}
