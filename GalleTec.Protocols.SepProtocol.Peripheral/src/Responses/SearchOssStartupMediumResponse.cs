/*
 * Decodes eight 12-byte stamps followed by a 10-byte UID, keeping as hex text only the stamps that
 * do not start with zero. It then saves the first kept stamp and the UID to the application
 * settings. Saving writes nothing.
 */
using GalleTec.Protocols.InterCom.Net.Network;
using GalleTec.Protocols.SepProtocol.Peripheral.Properties;
using GalleTec.Protocols.Utility;
using System;
using System.Collections.Generic;

namespace GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Responses
{
    public class SearchOssStartupMediumResponse : PeripheralResponseBase
    {
        private const int OSS_STAMP_LIST_SIZE = 8;

        /// <summary>
        /// The list is created once and LoadPayload only appends to it, so loading the same
        /// instance twice accumulates stamps.
        /// </summary>
        public List<String> OssStampList { get; set; } = new List<string>();

        public SearchOssStartupMediumResponse()
            : base(CommandCode.SearchOssStartupMedium, 107)
        {
        }

        public string TransponderUid { get; private set; }

        internal override void LoadPayload(CommandReader reader)
        {
            for(int i = 0;i<OSS_STAMP_LIST_SIZE; i++)
            {
                string ossStamp = GetStringFromBytes(reader.ReadBytes(12)).Replace("-", "");
                // A stamp whose first byte is 00 counts as empty and is dropped.
                if(!ossStamp.StartsWith("00"))
                {
                    OssStampList.Add(ossStamp);
                }
            }
            TransponderUid = GetStringFromBytes(reader.ReadBytes(10)).Replace("-", "");
            if(OssStampList.Count == 0)
            {
                // With no stamps kept, the setting gets 24 zero digits, the hex length of one
                // 12-byte stamp.
                Settings.Default.OssStamp = "000000000000000000000000";
            }else
            {
                Settings.Default.OssStamp = OssStampList[0];
            }
            Settings.Default.CredentialUid = TransponderUid;
            Settings.Default.Save();
        }

        protected override void SavePayload(CommandWriter writer)
        {
        }

        private static String GetStringFromBytes(byte[] data)
        {
            return BitConverter.ToString(data);
        }
    }
}
