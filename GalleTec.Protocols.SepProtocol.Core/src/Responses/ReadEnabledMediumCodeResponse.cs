/*
 * Packs up to eight medium codes into three bytes each and unpacks them again. The protected
 * constructor lets derived responses reuse this layout under another response code.
 */
using GalleTec.Protocols.SepProtocol.Core.Telegrams.Data;
using GalleTec.Utility.Core.Converter;
using System;

namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Responses
{
    public class ReadEnabledMediumCodeResponse : DeviceResponse
    {
        protected ReadEnabledMediumCodeResponse(
          DeviceCommandResponseCode responseCode,
          byte[] data)
          : base(responseCode, data)
        {
        }

        public ReadEnabledMediumCodeResponse()
          : base(DeviceCommandResponseCode.ReadEnabledMediumCode, new byte[0])
        {
        }

        public ReadEnabledMediumCodeResponse(IntList mediumCodes)
          : base(DeviceCommandResponseCode.ReadEnabledMediumCode, new byte[3 * mediumCodes.Count])
        {
            // At most eight codes are allowed, which is 24 bytes.
            if (mediumCodes.Count > 8)
                throw new ArgumentOutOfRangeException(nameof(mediumCodes), "Can't have more than 8 medium codes");
            for (int index = 0; index < mediumCodes.Count; ++index)
                EndianBitConverter.Little.CopyBytes((uint)mediumCodes[index], 3, this.Data, index * 3);
        }

        public IntList MediumCode
        {
            get
            {
                IntList mediumCode = new IntList();
                // Decodes one code per three-byte step over whatever payload length the reply had.
                for (int index = 0; index < this.Data.Length; index += 3)
                    mediumCode.Add(EndianBitConverter.Little.ToInt32(this.Data, index, 3));
                return mediumCode;
            }
        }
    }
}
