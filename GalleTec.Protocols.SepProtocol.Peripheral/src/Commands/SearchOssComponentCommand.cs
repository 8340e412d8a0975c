/*
 * Request whose payload holds three flags (serial search, radio search, emergency power), then a
 * 12-byte identifier and a 10-byte credential UID, written and read in that order. Identifier and
 * CredentialUid are kept as hex strings and turned into bytes only when saving. Loading turns the
 * received bytes back into undashed hex strings.
 */
using System;
using NLog;
using GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Data;
using GalleTec.Protocols.SepProtocol.Core.Common.Telegrams.Data;
using GalleTec.Protocols.Utility;
using GalleTec.Utility.Core.Converter;
using GalleTec.Utility.Logging;

namespace GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Commands
{
    public class SearchOssComponentCommand : PeripheralCommandBase
    {
        protected static readonly Logger Logger = LogHelper.GetLogger<SearchOssComponentCommand>();

        public const int IdentifierLength = 12;
        public const int UidLength = 10;

        private string identifier;


        public bool SearchSerialInterface { get; set; }

        public bool SearchRadioInterface { get; set; }

        public bool EnableEmergencyPower { get; set; }

        public string Identifier
        {
            get { return identifier; }
            // Pads to 24 hex digits, twice IdentifierLength, so "AB12" gains twenty '0'
            // characters. Longer strings are not shortened, and a null value throws.
            set { identifier = value.PadRight(24, '0'); }
        }

        public string CredentialUid { get; set; }

        public SearchOssComponentCommand() : base(CommandCode.SearchOssComponent, 26)
        { }


        public byte[] GetIdentifier()
        {
            return HexStringToByteArrayConverter.Convert(Identifier, IdentifierLength);
        }

        public byte[] GetCredentialUid()
        {
            // CredentialUid is not padded the way Identifier is.
            return HexStringToByteArrayConverter.Convert(CredentialUid, UidLength);
        }

        protected override void SavePayload(CommandWriter writer)
        {
            writer.Write(SearchSerialInterface);
            writer.Write(SearchRadioInterface);
            writer.Write(EnableEmergencyPower);
            writer.Write(GetIdentifier());
            writer.Write(GetCredentialUid());
        }

        /// <summary>
        /// Each flag occupies 8 bits. Received identifiers already have 24 digits, so the setter's
        /// padding changes nothing here.
        /// </summary>
        internal override void LoadPayload(CommandReader reader)
        {
            SearchSerialInterface = reader.ReadBool(8);
            SearchRadioInterface = reader.ReadBool(8);
            EnableEmergencyPower = reader.ReadBool(8);
            Identifier = BitConverter.ToString(reader.ReadBytes(IdentifierLength)).Replace("-", "");
            CredentialUid = BitConverter.ToString(reader.ReadBytes(UidLength)).Replace("-", "");
        }

    }
}
