/*
 * Reads a 10-byte LEGIC OS version block and keeps it as 20 hex characters. Its first byte is the
 * product type, which picks which of two structures the block is decoded into.
 */
using System;
using GalleTec.Protocols.SepProtocol.Core.Common.Telegrams;
using GalleTec.Protocols.SepProtocol.Core.Common.Telegrams.Data;
using GalleTec.Protocols.SepProtocol.Core.Common.Telegrams.Responses;
using GalleTec.Protocols.Utility;

namespace GalleTec.Protocols.SepProtocol.Core.Oss.Telegrams.Responses
{
    public class ReadLegicOsVersionResponse : DeviceResponse
    {
        const int LegicOsVersionLength = 10;
        const int PidPosition = 0;

        /// <summary>
        /// Both constructors preset the response code and a 10-byte zero buffer in Data.
        /// </summary>
        public ReadLegicOsVersionResponse():base(DeviceCommandResponseCode.ReadLegicOsVersion, new byte[LegicOsVersionLength])
        {

        }
        public ReadLegicOsVersionResponse(DeviceCommandResponseCode readLegicOsVersion):base(readLegicOsVersion, new byte[LegicOsVersionLength])
        {

        }

        public string VersionInfo{ get; private set;}

        public ProductType ProductType{ get; private set; }

        public LegicOSInfo LegicOsInfo{ get; private set;}

        public LegicSM6xOSInfo LegicOs6xInfo { get; private set; }

        internal override void LoadPayload (CommandReader reader)
        {
            var data = reader.ReadBytes (LegicOsVersionLength);
            VersionInfo = BitConverter.ToString(data).Replace("-","");
            ProductType = (ProductType)data[PidPosition];
            // A fresh reader starts at byte 0 of the block, so the product byte is part of what
            // the version readers see.
            var versionReader = new CommandReader (data);

            switch (ProductType) {
                case ProductType.SM6310:
                case ProductType.SM6300:
                    LegicOs6xInfo = versionReader.ReadLegicSM6xOsInfo ();
                    break;
                // Any product other than SM6310 or SM6300 is decoded with the general layout, and
                // the other property is left unset.
                default:
                    LegicOsInfo = versionReader.ReadLegicOsInfo ();
                    break;
            }
        }

        protected override void SavePayload (CommandWriter writer)
        {
        }
    }
}
