/*
 * Builds the legacy lock-code list request and converts between its payload and a list of
 * lock-code numbers. The payload is treated as a bitmap in which each set bit stands for one code,
 * numbered eight per byte.
 */
using GalleTec.Protocols.SepProtocol.Core.Framing;
using GalleTec.Protocols.SepProtocol.Core.Telegrams;
using GalleTec.Protocols.SepProtocol.Core.Telegrams.Data;
using GalleTec.Utility.Core.Converter;

namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Commands.Medium.Legacy
{
    public sealed class ReadLockCodeListCommand : DeviceCommand
    {
        #region Private Fields

        /// <summary>
        /// This is the number of bits per payload byte, used both to number codes and to locate
        /// them.
        /// </summary>
        private const int _byteSize = 8;

        #endregion Private Fields

        #region Public Methods

        public ReadLockCodeListCommand()
        {
            Command = (byte)DeviceCommandResponseCode.ReadLockCodeList;
        }

        #endregion Public Methods

        #region Public Properties

        public IntList LockCodeList
        {
            get
            {
                int bitIndex = 0;
                IntList result = new IntList();
                foreach (byte b in Data)
                {
                    // A zero byte holds no codes, so its bit scan is skipped. bitIndex still
                    // advances below, so later bytes keep their positions.
                    if (b != 0x00)
                    {
                        for (int i = 0; i < _byteSize; i++)
                        {
                            if (BitCopy.GetBitToBoolean(b, i))
                                result.Add(bitIndex + i);
                        }
                    }
                    bitIndex += _byteSize;
                }

                return result;
            }

            set
            {
                foreach (int lockcode in value)
                {
                    // For example, code 10 falls in byte 1 (10 / 8) with shift 2 (10 % 8), which
                    // gives the mask 0x04.
                    int index = lockcode / _byteSize;
                    int shift = lockcode % _byteSize;

                    byte bit = (byte)(1 << shift);

                    // Bits are only ORed in, so codes that are already set stay set; assigning a
                    // list adds to the bitmap instead of replacing it.
                    Data[index] = (byte)(Data[index] | bit);
                }
            }
        }

        #endregion Public Properties
    }
}
