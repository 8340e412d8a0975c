// Device stand-in: the serial peripheral (the reader) of OssAccess. An InterCom node with two links,
// the serial port to the program and a line to the lock component behind it; it serves the peripheral
// port (AES/Grain-128, as PeripheralConnectionManager connects) and answers the 019 telegrams from what
// it holds: serial number, firmware, LEGIC OS, BLE MAC, its launch stamps and the medium on its reader.
// It takes a firmware or LEGIC OS update (UpdateSoftware Start, UpdateFlashErase, UpdateFrame..., UpdateSoftware
// End) into its update area: the frames in the order received, each its 3-byte address and data as the job gave
// them (a frame the program split arrives as two). Erase empties the area; a frame, erase or end with no update
// under way is an error. It flashes nothing: its firmware and LEGIC OS identity stay as they are; each update
// that ended is kept in Updates (target and frames) and logged with its frame and byte count.
using GalleTec.Protocols.InterCom.Net;
using GalleTec.Protocols.InterCom.Net.Network;
using GalleTec.Protocols.InterCom.Net.Presentation;
using GalleTec.Protocols.InterCom.Service;
using GalleTec.Protocols.InterCom.Stack;
using GalleTec.Protocols.SepProtocol.Core.Common.Telegrams.Data;
using GalleTec.Protocols.SepProtocol.Peripheral.Telegrams;
using GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Commands;
using GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Data;
using GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Responses;

namespace OssPeripheral;

public sealed class Peripheral : IDisposable
{
    private const int StampsPerSearch = 8;

    private readonly PresentationLayer presentation;
    private readonly object sync = new();
    private SoftwareUpdate update;

    /// <summary>Opens nothing yet: Start opens the serial port.</summary>
    public Peripheral(string port)
    {
        var (own, componentLine) = MemoryLine.Pair();
        presentation = new PresentationLayer(new SessionLayer(new TransportLayer(new NetworkLayer(
            new SerialDataLinkLayer(new SerialPortPhysicalLayer(port)), new SerialDataLinkLayer(own))
            {
                LocalAddress = Address,
                SoftwareVersion = FirmwareVersion,
            })));
        presentation.RegisterServer((int)InterComPort.PeripheralProtocol, EncryptionSettings.AesGrain128).SessionConnected += (_, e) =>
            e.Data.DataReceived += (_, d) =>
            {
                var reply = Answer(new PacketReceivedEventArgs(d.Data).Data.ToArray());
                e.Data.WriteData(PacketBuffer.CreateFromAppData(reply, 0, reply.Length));
            };
        Component = new LockComponent(componentLine);
        LaunchStamps[0] = new LaunchStamp(LegicLaunchZone.MasterTokenZoneA, LegicLaunchRecordType.PrimeZoneA, 6, Medium.Stamps[0]);
    }

    public string SerialNumber => "0000000000424242";

    public NetworkAddress Address => NetworkAddress.FromSerialNumber(SerialNumber);

    /// <summary>A type of three characters and a whole version number, as the program reads firmware names.</summary>
    public string FirmwareVersion => "JRV107";

    public LegicOSInfo LegicOs { get; } = new()
    {
        ProductType = ProductType.SM6300,
        HardwareIdentification = HardwareIdentification.HWVersion02,
        ApplicationCircuitVersion = LegicOSInfoCircuitVersion.StandardReader,
        BootloaderVersionLSB = 3,
        BootloaderVersionMSB = 1,
        ApplicationType = LegicOSType.LegicOS50ForSM6x,
        Firmware = new byte[] { 5, 1, 0, 3 },
    };

    public byte[] MinimumLegicOsVersion { get; } = { 5, 0, 0, 0 };

    public byte[] BleMac { get; } = { 0xC8, 0x2B, 0x96, 0x4A, 0x10, 0x7E };

    /// <summary>The reader's launch data: it reads and writes media of these stamps.</summary>
    public LaunchStamp[] LaunchStamps { get; } = new LaunchStamp[16];

    /// <summary>The medium on the reader, null when there is none.</summary>
    public Medium Medium { get; set; } = new(["D32551A1B2C3000000000000"], "04A1B2C3D4E5F6000000", []);

    public LockComponent Component { get; }

    /// <summary>The updates the reader took, in the order they ended.</summary>
    public List<SoftwareUpdate> Updates { get; } = new();

    public TextWriter Log { get; set; } = TextWriter.Null;

    public void Start()
    {
        presentation.Start();
        Component.Log = Log;
        Component.Start();
        // The component makes itself known on its link, so the peripheral can route to it.
        Component.Discover(TimeSpan.FromMilliseconds(100));
    }

    public void Dispose()
    {
        Component.Stop();
        presentation.Stop();
    }

    private byte[] Answer(byte[] telegram)
    {
        byte[] reply;
        PeripheralCommandBase command = null;
        try
        {
            command = PeripheralCommandFactory.Instance.CreateCommand(telegram);
            lock (sync)
                reply = Answer(command);
        }
        catch (ArgumentOutOfRangeException)
        {
            reply = null;
        }
        catch (Exception)
        {
            // a telegram of a known command that can't be read
            reply = Telegram.Error(telegram[0], CommandError.CmdExecFailed, CommandErrorSubCode.GeneralError);
        }

        reply ??= Telegram.Error(telegram[0], CommandError.CmdNotImplemented, CommandErrorSubCode.GeneralError);
        Log.WriteLine($"peripheral {command?.ToString() ?? $"0x{telegram[0]:X2}"} -> {(CommandCode)reply[0]}");
        return reply;
    }

    private byte[] Answer(PeripheralCommandBase command) => command switch
    {
        ReadSerialNumberCommand => new ReadSerialNumberResponse { SerialNumber = SerialNumber }.Save().GetBinaryData(),
        ReadIdentificationCommand => new ReadIdentificationResponse
        {
            FirmwareVersion = FirmwareVersion,
            LegicOsInfo = LegicOs,
            BuildRevision = "r4711",
            BuildType = "release",
            BuildDate = "2024-11-05 10:30",
        }.Save().GetBinaryData(),
        ReadLegicInfoCommand => Telegram.Write((byte)CommandCode.ReadLegicInfo, w =>
        {
            w.Write((int)LegicOs.ProductType, 8);
            w.Write((int)LegicOs.ApplicationType, 8);
            w.Write(LegicOs.Firmware);
            w.Write(MinimumLegicOsVersion);
            w.Write(new byte[6]);
        }),
        ReadBleMacCommand => Telegram.Write((byte)CommandCode.ReadBleMac, w => w.Write(BleMac)),
        GetLaunchStampCommand c => Telegram.Write((byte)CommandCode.GetLaunchStamp, w => Telegram.Write(w, LaunchStamps.ElementAtOrDefault(c.Index))),
        SearchOssStartupMediumCommand => SearchOssStartupMedium(),
        SearchDesStartupMediumCommand c => SearchDesStartupMedium(c),
        SearchOssComponentCommand c => SearchOssComponent(c),
        DisconnectComponentCommand => new DisconnectComponentResponse().Save().GetBinaryData(),
        UpdateSoftwareCommand c => UpdateSoftware(c),
        UpdateFlashEraseCommand when update != null => Erase(),
        UpdateFrameCommand c when update != null && c.Data.Length > 3 => Frame(c),
        UpdateFlashEraseCommand or UpdateFrameCommand => Telegram.Error((byte)command.CommandCode, CommandError.CmdExecFailed, CommandErrorSubCode.GeneralError),
        _ => null,
    };

    /// <summary>Start begins an update of a known target (again, should one be under way); End ends the one under way.</summary>
    private byte[] UpdateSoftware(UpdateSoftwareCommand command)
    {
        if (command.Status == UpdateStatus.Start && Enum.IsDefined(command.UpdateTarget))
        {
            update = new SoftwareUpdate(command.UpdateTarget, new List<byte[]>());
            Log.WriteLine($"peripheral update of {update.Target} started");
        }
        else if (command.Status == UpdateStatus.End && update?.Target == command.UpdateTarget)
        {
            Updates.Add(update);
            Log.WriteLine($"peripheral update of {update.Target} ended: {update.Frames.Count} frames, {update.Frames.Sum(f => f.Length - 3)} bytes");
            update = null;
        }
        else
        {
            return Telegram.Error((byte)CommandCode.UpdateSoftware, CommandError.ParameterNotValid, CommandErrorSubCode.GeneralError);
        }

        return new UpdateSoftwareResponse().Save().GetBinaryData();
    }

    private byte[] Erase()
    {
        update.Frames.Clear();
        return new UpdateFlashEraseResponse().Save().GetBinaryData();
    }

    private byte[] Frame(UpdateFrameCommand command)
    {
        update.Frames.Add(command.Data);
        return new UpdateFrameResponse().Save().GetBinaryData();
    }

    /// <summary>
    /// The stamps of the medium that the reader has launch data for, and the medium's UID. A medium
    /// with stamps the reader can't read has no signing key here.
    /// </summary>
    private byte[] SearchOssStartupMedium()
    {
        if (Medium == null)
            return Telegram.Error((byte)CommandCode.SearchOssStartupMedium, CommandError.ObjectNotFound, CommandErrorSubCode.EmptyRfidData);

        var readable = Medium.Stamps.Where(s => LaunchStamps.Any(l => l?.Stamp == s)).Take(StampsPerSearch).ToList();
        if (readable.Count == 0)
            return Telegram.Error((byte)CommandCode.SearchOssStartupMedium, CommandError.ObjectNotFound, CommandErrorSubCode.NoSigningKeyFound);

        return Telegram.Write((byte)CommandCode.SearchOssStartupMedium, w =>
        {
            for (var i = 0; i < StampsPerSearch; i++)
                w.Write(i < readable.Count ? Telegram.Hex(readable[i], 12) : new byte[12]);
            w.Write(Telegram.Hex(Medium.Uid, 10));
        });
    }

    /// <summary>The UID and, as bits, which of the asked applications the medium holds.</summary>
    private byte[] SearchDesStartupMedium(SearchDesStartupMediumCommand command)
    {
        if (Medium == null || Medium.Applications.Count == 0)
            return Telegram.Error((byte)CommandCode.SearchDesStartupMedium, CommandError.ObjectNotFound, CommandErrorSubCode.EmptyRfidData);

        var found = 0;
        for (var i = 0; i < command.Identities.Count && i < 16; i++)
        {
            if (Medium.Applications.Contains(command.Identities[i].Aid, StringComparer.OrdinalIgnoreCase))
                found |= 1 << i;
        }
        return Telegram.Write((byte)CommandCode.SearchDesStartupMedium, w =>
        {
            w.Write(Telegram.Hex(Medium.Uid, 10));
            w.Write(found, 16);
        });
    }

    /// <summary>
    /// Finds the component that takes the stamp and opens its OSS port keyed by that stamp, the
    /// credential UID and its device key; the reply gives its address and device key.
    /// </summary>
    private byte[] SearchOssComponent(SearchOssComponentCommand command)
    {
        if (!Component.Accepts(command.Identifier))
            return Telegram.Error((byte)CommandCode.SearchOssComponent, CommandError.ObjectNotFound, CommandErrorSubCode.NotFound);

        Component.Open(command.GetIdentifier(), command.GetCredentialUid());
        return Telegram.Write((byte)CommandCode.SearchOssComponent, w =>
        {
            w.Write((int)Component.LocalAddress.Value, 32);
            w.Write(Component.DeviceKey);
            w.Write((int)(command.SearchRadioInterface ? PhyToComponent.RADIO : PhyToComponent.SERIAL), 4);
        });
    }
}
