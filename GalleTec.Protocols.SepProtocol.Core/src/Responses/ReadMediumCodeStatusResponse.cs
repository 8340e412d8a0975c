/*
 * Maps a one-byte medium code status to a list-membership flag with inverted sense.
 */
using GalleTec.Utility.Core.Converter;

namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Responses {
    public class ReadMediumCodeStatusResponse : DeviceResponse {
        private const int IsInListIndex = 0;

        public ReadMediumCodeStatusResponse() : base(DeviceCommandResponseCode.ReadMediumCodeStatus, new byte[IsInListIndex + 1]) {
        }

        public bool IsInList {
            get {
                // The flag is the negation of the byte's boolean value, so a byte that reads as
                // false means the code is in the list.
                return !EndianBitConverter.Little.ToBoolean(Data, IsInListIndex);
            }
            // Unlike most setters here, this replaces the Data array itself with the converted
            // bytes of the negated value.
            set { Data = EndianBitConverter.Little.GetBytes(!value); }
        }
    }
}
