/*
 * Builds the read-summer/winter-time-status telegram, where a missing year is shown as empty data.
 */
namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Commands
{
    public sealed class ReadSummerWinterTimeStatusCommand : DeviceCommand
    {
        private const int _yearIndex = 0;

        public byte? Year
        {
            get { return Data.Length < 1 ? (byte?)null : Data[_yearIndex]; }
            // Null replaces Data with an empty array, so no year is sent; any other value replaces
            // Data with that single byte.
            set { Data = value == null ? new byte[0] : new[] {(byte) value}; }
        }

        public ReadSummerWinterTimeStatusCommand()
        {
            Command = (byte)SepCommandCode.ReadSummerWtStatus;
        }
    }
}
