// Device stand-in: the wire helpers the peripheral and the component of the OssAccess peripheral
// stand-in share, written from the LoadPayload methods of the 018/019 responses they answer with.
using System.Text;
using GalleTec.Protocols.SepProtocol.Core.Common.Telegrams.Data;
using GalleTec.Protocols.Utility;
using GalleTec.Utility.Core.Converter;

namespace OssPeripheral;

/// <summary>One launch data record of a LEGIC reader: the stamp it may read and write.</summary>
public record LaunchStamp(LegicLaunchZone Zone, LegicLaunchRecordType RecordType, byte Length, string Stamp);

/// <summary>
/// The medium on the reader: its OSS stamps (24 hex digits each), its UID (20 hex digits) and the
/// DESFire applications (AIDs, 6 hex digits) it holds.
/// </summary>
public record Medium(List<string> Stamps, string Uid, List<string> Applications);

/// <summary>An update the reader took: its target and its frames, each a 3-byte address and the data.</summary>
public record SoftwareUpdate(UpdateTarget Target, List<byte[]> Frames);

internal static class Telegram
{
    public const byte ErrorMessage = 0xFF;

    public static byte[] Write(byte code, Action<CommandWriter> payload)
    {
        var writer = new CommandWriter();
        writer.Write(code, 8);
        payload(writer);
        return writer.GetBinaryData();
    }

    /// <summary>
    /// The error reply of both protocols: the failed command, the error, file hash and line (0 here)
    /// and ten data bytes, the first of them the sub-code.
    /// </summary>
    public static byte[] Error(byte failed, CommandError error, CommandErrorSubCode subCode) => Write(ErrorMessage, w =>
    {
        w.Write(failed, 8);
        w.Write((int)error, 8);
        w.Write(0, 16);
        w.Write(0, 16);
        w.Write((int)subCode, 8);
        w.Write(new byte[9]);
    });

    public static byte[] Hex(string hex, int length) => HexStringToByteArrayConverter.Convert(hex, length);

    public static string Hex(byte[] data) => Convert.ToHexString(data);

    /// <summary>UTF-8 text in a field of length bytes, NUL padded.</summary>
    public static byte[] Text(string text, int length)
    {
        var field = new byte[length];
        Encoding.UTF8.GetBytes(text ?? string.Empty).Take(length).ToArray().CopyTo(field, 0);
        return field;
    }

    public static string Text(byte[] field) => Encoding.UTF8.GetString(field).TrimEnd(' ', '\0');

    /// <summary>Six BCD bytes: year high, year low, month, day, hour, minute.</summary>
    public static byte[] Bcd(DateTime time) =>
        new[] { time.Year / 100, time.Year % 100, time.Month, time.Day, time.Hour, time.Minute }
            .Select(v => (byte)(v / 10 << 4 | v % 10)).ToArray();

    /// <summary>Zone, record type, stamp length and a 12-byte stamp; an empty slot is all zeros.</summary>
    public static void Write(CommandWriter writer, LaunchStamp stamp)
    {
        writer.Write((int)(stamp?.Zone ?? 0), 16);
        writer.Write((int)(stamp?.RecordType ?? LegicLaunchRecordType.NoValidLaunchDataRecord), 8);
        writer.Write(stamp?.Length ?? 0, 8);
        writer.Write(stamp == null ? new byte[12] : Hex(stamp.Stamp, 12));
    }

    /// <summary>The ten bytes of LEGIC OS info in the order ReadLegicOsInfo reads them.</summary>
    public static void Write(CommandWriter writer, LegicOSInfo info)
    {
        writer.Write((int)info.ProductType, 8);
        writer.Write((int)info.HardwareIdentification, 8);
        writer.Write((int)info.ApplicationCircuitVersion, 8);
        writer.Write(info.BootloaderVersionLSB, 8);
        writer.Write(info.BootloaderVersionMSB, 8);
        writer.Write((int)info.ApplicationType, 8);
        writer.Write(info.Firmware);
    }
}
