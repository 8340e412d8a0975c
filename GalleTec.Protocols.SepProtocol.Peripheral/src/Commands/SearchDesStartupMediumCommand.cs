using System;
using System.Collections.Generic;
using GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Data;
using GalleTec.Protocols.Utility;
using GalleTec.Utility.Core.Converter;

namespace GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Commands
{
    /// <summary>
    /// Asks whether the DESFire medium in the field holds any of the given applications. The count
    /// comes first, then each application's 3-byte AID and 16-byte key; the response marks the
    /// ones found by their index in this list.
    /// </summary>
    public class SearchDesStartupMediumCommand : PeripheralCommandBase
    {
        private const int AidLength = 3;
        private const int KeyLength = 16;

        public SearchDesStartupMediumCommand() : base(CommandCode.SearchDesStartupMedium, 2)
        {
            Identities = new List<DesfireIdentifier>();
        }

        public List<DesfireIdentifier> Identities { get; set; }

        internal override void LoadPayload(CommandReader reader)
        {
            var count = reader.ReadByte();
            Identities = new List<DesfireIdentifier>(count);
            for (int i = 0; i < count; i++)
            {
                Identities.Add(new DesfireIdentifier
                {
                    Aid = BitConverter.ToString(reader.ReadBytes(AidLength)).Replace("-", ""),
                    Key = BitConverter.ToString(reader.ReadBytes(KeyLength)).Replace("-", ""),
                });
            }
        }

        protected override void SavePayload(CommandWriter writer)
        {
            writer.Write(Identities.Count, 8);
            foreach (var identity in Identities)
            {
                writer.Write(HexStringToByteArrayConverter.Convert(identity.Aid, AidLength));
                writer.Write(HexStringToByteArrayConverter.Convert(identity.Key, KeyLength));
            }
        }
    }
}
