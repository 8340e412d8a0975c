using System.Text;
using System.Threading;
using GalleTec.Protocols.Utility;
using ObroRio.EasyAccess.Communication.Job.ComponentCommands;
using ObroRio.EasyAccess.Communication.Job.Encryption;
using ObroRio.EasyAccess.Communication.Job.UiuCommands;

namespace ObroRio.EasyAccess.Communication.Job.VntCommands
{
    /// <summary>
    /// Carries a <see cref="UiuCommand"/> to the lock interface unit as a hex encoded frame, in the
    /// layout <see cref="CommandResponses.Vnt.UiuContainerCommandResponse"/> reads back: body type,
    /// source, destination (the key of this frame), reserved, next, length of the body, device
    /// code, the extension code and the command code, the payload, then the checksum of all bytes
    /// before it and a reserved byte. The bytes from the device code up to the checksum are
    /// encrypted with the frame key.
    /// </summary>
    public class UiuContainerCommand : VntCommand
    {
        private const int BodyType = 0x01;
        private const int HeaderSize = 8;
        private const int TrailerSize = 2;

        private static int lastKey;

        public UiuContainerCommand(UiuCommand command)
            : this(command, (byte)Interlocked.Increment(ref lastKey))
        {
        }

        public UiuContainerCommand(UiuCommand command, byte key)
            : base("UIC", ToHex(CreateFrame(command, key)))
        {
            Command = command;
        }

        /// <summary>
        /// The command carried.
        /// </summary>
        public UiuCommand Command { get; }

        private static byte[] CreateFrame(UiuCommand command, byte key)
        {
            byte[] payload = command.BinaryData;
            int bodyLength = 4 + payload.Length;

            var writer = new CommandWriter();
            writer.Write(BodyType, 8);
            writer.Write(0, 16);
            writer.Write(key, 8);
            writer.Write(0, 16);
            writer.Write(0, 8);
            writer.Write(bodyLength, 8);
            writer.Write(0, 16);
            writer.Write((int)ComponentCommandCodes.UiuExtensionCommands, 8);
            writer.Write((int)command.CommandCode, 8);
            writer.Write(payload);
            writer.Write(0, 16);

            byte[] frame = writer.GetBinaryData();
            frame[frame.Length - TrailerSize] = SeaNetEncryption.CalculateCheckSum(frame, 0, HeaderSize + bodyLength - 1);
            SeaNetEncryption.Encrypt(frame, key, HeaderSize, frame.Length - TrailerSize - 1);
            return frame;
        }

        private static string ToHex(byte[] frame)
        {
            var hex = new StringBuilder(frame.Length * 2);
            foreach (byte value in frame)
            {
                hex.Append(value.ToString("X2"));
            }

            return hex.ToString();
        }
    }
}
