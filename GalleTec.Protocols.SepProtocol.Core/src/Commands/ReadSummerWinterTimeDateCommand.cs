/*
 * Builds the read-summer/winter-time-date telegram, whose data is an optional single year byte.
 */
namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Commands
{
    public sealed class ReadSummerWinterTimeDateCommand : DeviceCommand
    {
        private const int _yearIndex = 0;
        private const int _empty = 0;

        public byte Year
        {
            // Reading an empty Data gives 0 instead of an index error.
            get { return Data.Length > _empty ? Data[_yearIndex] : (byte) 0; }
            set {
                if (Data.Length > _empty) {
                    Data[_yearIndex] = value;
                } else {
                    // When Data is empty, the year is stored by replacing Data with a new one-byte
                    // array rather than writing past its end.
                    Data = new[] {value};
                }
            }
        }

        public ReadSummerWinterTimeDateCommand()
        {
            Command = (byte)SepCommandCode.ReadSummerWtDate;
        }
    }
}
