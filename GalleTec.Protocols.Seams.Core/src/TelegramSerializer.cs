/*
 * Frames telegrams on a stream as one command-code byte, a two-byte little-endian payload length,
 * and the payload bytes. Serialize first writes the payload into a reusable memory buffer to learn
 * its length, then emits the header and copies the buffer out. Deserialize reads the header and
 * payload, builds an empty telegram for the code, and has it parse the payload from a separate
 * stream. It then requires that every payload byte was consumed.
 */
using System;
using System.IO;
using System.Text;
using GalleTec.Protocols.Seams.Core.Command;
using GalleTec.Protocols.Seams.Core.Data;
using GalleTec.Protocols.Seams.Core.Response;

namespace GalleTec.Protocols.Seams.Core
{
    public class TelegramSerializer
    {
        /// <summary>
        /// Shared by every Serialize call on this instance, so calls must not overlap.
        /// </summary>
        private readonly MemoryStream _memory = new MemoryStream();

        public void Serialize(Stream output, TelegramBase telegram)
        {
            // Resetting the length discards the previous payload; otherwise old bytes would trail
            // a shorter new one.
            _memory.SetLength(0);
            var writer = new BinaryWriter(_memory, Encoding.UTF8);

            telegram.SerializePayload(writer);
            writer.Flush();

            // The length field is two bytes, so payloads over 65535 bytes cannot be framed and are
            // rejected before anything reaches the output.
            if (_memory.Length > ushort.MaxValue)
            {
                throw new IOException("Oversized payload doesn't fit into telegram!");
            }

            writer = new BinaryWriter(output);
            // For example, a three-byte payload goes out as the code byte, 0x03, 0x00, then the
            // three payload bytes.
            writer.Write((byte) telegram.CommandCode);
            writer.Write((ushort) _memory.Length);
            _memory.WriteTo(output);
            output.Flush();
        }

        public TelegramBase Deserialize(Stream input)
        {
            var reader = new BinaryReader(input);

            CommandCode commandCode;
            try
            {
                commandCode = (CommandCode) reader.ReadByte();
            }
            catch (Exception e)
            {
                // A failure on the first byte, such as a stream that has ended, becomes an
                // IOException; later read failures are not wrapped.
                throw new IOException("No data could be read from the Connection!", e);
            }

            var dataLength = reader.ReadUInt16();

            // The payload is read before the code is checked, so an unknown code still consumes
            // its bytes and the stream stays aligned on the next telegram.
            var payload = dataLength == 0 ? new byte[0] : reader.ReadBytes(dataLength);

            var telegram = CreateTelegram(commandCode);

            // Unknown command codes yield null instead of throwing, so callers must check for it.
            if (telegram == null)
                return null;

            // A stream bounded to this payload lets telegrams that read to the end, such as events
            // or job transfer blocks, stop at the payload boundary.
            var payloadStream = new MemoryStream(payload, false);

            telegram.DeserializePayload(new BinaryReader(payloadStream, Encoding.UTF8));

            // Leftover bytes mean the telegram's reader expected less data than was sent, so the
            // telegram is rejected.
            if (payloadStream.Position != payloadStream.Length)
            {
                throw new IOException("Telegram didn't consume the entire payload!");
            }

            return telegram;
        }

        private static TelegramBase CreateTelegram(CommandCode commandCode)
        {
            switch (commandCode)
            {
                case CommandCode.StatusCommand:
                    return new StatusCommand();
                case CommandCode.StatusResponse:
                    return new StatusResponse();
                case CommandCode.UpdateStatusCommand:
                    return new UpdateStatusCommand();
                case CommandCode.UpdateStatusResponse:
                    return new UpdateStatusResponse();
                case CommandCode.ResetCommand:
                    return new ResetCommand();
                case CommandCode.ResetResponse:
                    return new ResetResponse();
                case CommandCode.NeutralizeCommand:
                    return new NeutralizeCommand();
                case CommandCode.NeutralizeResponse:
                    return new NeutralizeResponse();
                case CommandCode.AnnounceCommand:
                    return new AnnounceCommand();
                case CommandCode.AnnounceResponse:
                    return new AnnounceResponse();
                case CommandCode.JobTransferCommand:
                    return new JobTransferCommand();
                case CommandCode.JobTransferResponse:
                    return new JobTransferResponse();
                case CommandCode.DeleteJobCommand:
                    return new DeleteJobCommand();
                case CommandCode.DeleteJobResponse:
                    return new DeleteJobResponse();
                case CommandCode.KillMediaCommand:
                    return new KillMediaCommand();
                case CommandCode.KillMediaResponse:
                    return new KillMediaResponse();
                case CommandCode.JobDoneCommand:
                    return new JobDoneCommand();
                case CommandCode.JobDoneResponse:
                    return new JobDoneResponse();
                case CommandCode.EventsCommand:
                    return new EventsCommand();
                case CommandCode.EventsResponse:
                    return new EventsResponse();
                case CommandCode.ValidationDateCommand:
                    return new ValidationDateCommand();
                case CommandCode.ValidationDateResponse:
                    return new ValidationDateResponse();
                default:
                    return null;
            }
        }
    }
}
