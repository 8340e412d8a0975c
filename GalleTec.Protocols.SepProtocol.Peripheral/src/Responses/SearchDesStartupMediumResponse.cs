/*
 * Decodes a search result that holds a 10-byte UID followed by a 2-byte bitmap of found indexes.
 * Loading also stores the UID in the application settings and saves them. SavePayload writes
 * nothing, so serialising this response yields no payload bytes.
 */
using GalleTec.Protocols.SepProtocol.Peripheral.Properties;
using GalleTec.Protocols.Utility;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Responses
{
    public class SearchDesStartupMediumResponse : PeripheralResponseBase
    {
        public SearchDesStartupMediumResponse()
            : base(CommandCode.SearchDesStartupMedium, 19)
        {
        }

        public string TransponderUid { get; private set; }

        public List<int> FoundIndexes { get; private set; }

        internal override void LoadPayload(CommandReader reader)
        {
            // BitConverter.ToString gives hex pairs separated by hyphens. Removing the hyphens
            // leaves 20 hex digits for the 10 bytes; for example, bytes 0A 1B become "0A1B".
            TransponderUid = GetStringFromBytes(reader.ReadBytes(10)).Replace("-", "");
            Settings.Default.CredentialUid = TransponderUid;
            Settings.Default.Save();

            byte[] edsList = reader.ReadBytes(2);

            FoundIndexes = GetSetBitsPositions(edsList).ToList();
        }

        protected override void SavePayload(CommandWriter writer)
        {
        }

        private static String GetStringFromBytes(byte[] data)
        {
            return BitConverter.ToString(data);
        }

        /// <summary>
        /// Bits are numbered from the lowest bit of the first byte upward and continue across
        /// bytes. Example: bytes 0x05, 0x01 give positions 0, 2 and 8.
        /// </summary>
        private static IEnumerable<int> GetSetBitsPositions(byte[] bytes)
        {
            int bitPosition = 0;

            foreach (var byt in bytes)
            {
                for (int i = 0; i < 8; i++)
                {
                    if ((byt & (1 << i)) != 0)
                    {
                        yield return bitPosition;
                    }
                    bitPosition++;
                }
            }
        }
    }
}
