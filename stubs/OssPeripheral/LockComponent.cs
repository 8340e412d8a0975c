// Device stand-in: the one lock component behind the OssAccess peripheral stand-in. An InterCom node on
// the peripheral's second link that serves the OSS port, once the peripheral's component search has
// opened it, and answers the 018 telegrams from what it holds: identity and setup, door id and name,
// unlock times, clock, door groups, counters, events and blacklist. Writes change what later reads return.
using GalleTec.Protocols.InterCom.Net.Network;
using GalleTec.Protocols.InterCom.Net.Physical;
using GalleTec.Protocols.InterCom.Net.Presentation;
using GalleTec.Protocols.InterCom.Service;
using GalleTec.Protocols.SepProtocol.Core.Common.Telegrams.Data;
using GalleTec.Protocols.SepProtocol.Core.Oss.Telegrams;
using GalleTec.Protocols.SepProtocol.Core.Oss.Telegrams.Commands;
using GalleTec.Protocols.SepProtocol.Core.Oss.Telegrams.Data;
using GalleTec.Protocols.Utility;

namespace OssPeripheral;

/// <summary>One entry of the component's event list.</summary>
public record Event(DateTime Time, string CredentialId, EventTransactionType Type, byte Info);

/// <summary>A credential the component refuses, with the time it was put on the list.</summary>
public record BlacklistEntry(string CredentialId, DateTime Time);

public sealed class LockComponent : InterComServiceBase
{
    private const string Serial = "0000000001234567";
    private const string FirmwareVersion = "OLK110";
    private const int EntriesPerBlock = 13;
    private const int DoorGroupsPerBlock = 50;

    private readonly object sync = new();
    private IInterComServer server;
    private TimeSpan clockOffset;

    public LockComponent(IPhysicalLayer line)
        : base(NetworkAddress.FromSerialNumber(Serial), FirmwareVersion, line)
    {
    }

    public string SerialNumber => Serial;

    public string Firmware => FirmwareVersion;

    public byte[] DeviceKey { get; } = Enumerable.Range(0x40, 16).Select(b => (byte)b).ToArray();

    public LegicOSInfo LegicOs { get; } = new()
    {
        ProductType = ProductType.SM4500,
        HardwareIdentification = HardwareIdentification.HWVersion03,
        ApplicationCircuitVersion = LegicOSInfoCircuitVersion.BatteryPoweredReader,
        BootloaderVersionLSB = 2,
        BootloaderVersionMSB = 1,
        ApplicationType = LegicOSType.LegicOS4000ForSM4500,
        Firmware = new byte[] { 4, 2, 0, 9 },
    };

    public SetupState SetupState { get; set; } = SetupState.Initialized;

    public Technology Technology { get; set; } = Technology.Legic;

    /// <summary>The stamp (24 hex digits) the component was initialised with, zeros when neutral.</summary>
    public string Stamp { get; set; } = "D32551A1B2C3000000000000";

    public byte StampLength { get; set; } = 6;

    public int SiteId { get; set; } = 1;

    public int DoorId { get; set; } = 101;

    public string DoorName { get; set; } = "Main entrance";

    public int ManufacturerId => 26;

    public BatteryState Battery { get; set; } = BatteryState.BatteryGood;

    public int UnlockSeconds { get; set; } = 5;

    public int ExtendedSeconds { get; set; } = 15;

    public bool DaylightSaving { get; set; } = true;

    public DateTime Now => DateTime.Now + clockOffset;

    public List<int> DoorGroups { get; } = [1, 2];

    /// <summary>
    /// Wakeup, medium, medium error, door open, door close, CPU reset, programming detected, battery
    /// warning and initialised, in the order ReadCounters sends them.
    /// </summary>
    public int[] Counters { get; } = [1520, 312, 4, 296, 296, 2, 1, 0, 1];

    public DateTime LastInitialized { get; set; } = new(2024, 11, 5, 10, 42, 0);

    public DateTime LastManualReset { get; set; } = new(2024, 11, 5, 10, 40, 0);

    public List<Event> Events { get; } =
    [
        new(new DateTime(2025, 3, 3, 8, 15, 0), "04A1B2C3D4E5F6000000", EventTransactionType.AccessGranted, 0),
        new(new DateTime(2025, 3, 3, 9, 40, 0), "0455AA12BC34DE560000", EventTransactionType.AccessDenied, 0),
        new(new DateTime(2025, 3, 4, 7, 2, 0), "0102030405060708090A", EventTransactionType.BlacklistedCredentialDetected, 0),
        new(new DateTime(2025, 3, 5, 18, 30, 0), "00000000000000000000", EventTransactionType.BatteryLow, 0),
    ];

    public List<BlacklistEntry> Blacklist { get; } = [new("0102030405060708090A", new DateTime(2025, 2, 28, 16, 30, 0))];

    public TextWriter Log { get; set; } = TextWriter.Null;

    /// <summary>A neutral component takes any stamp; an initialised one only its own.</summary>
    public bool Accepts(string stamp)
    {
        lock (sync)
            return SetupState == SetupState.Neutral || string.Equals(stamp, Stamp, StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>(Re)opens the OSS port with the keys of this search; earlier sessions are closed.</summary>
    public void Open(byte[] stamp, byte[] uid)
    {
        lock (sync)
        {
            server?.Close();
            server = CreateServer(InterComPort.OssProtocol, new AesGrain128OssSettings(stamp, uid, DeviceKey));
            server.ClientConnected += (_, e) => e.Connection.PacketReceived += (_, p) =>
            {
                var reply = Answer(p.Data.ToArray());
                e.Connection.Send(reply, 0, reply.Length);
            };
        }
    }

    private byte[] Answer(byte[] telegram)
    {
        byte[] reply;
        DeviceCommand command = null;
        try
        {
            command = DeviceCommandFactory.Instance.CreateCommand((DeviceCommandResponseCode)telegram[0], telegram[1..], 0);
            lock (sync)
                reply = Answer(command);
        }
        catch (Exception e) when (e is KeyNotFoundException or ArgumentNullException)
        {
            reply = null;
        }
        catch (Exception)
        {
            // a telegram of a known command that can't be read
            reply = Telegram.Error(telegram[0], CommandError.CmdExecFailed, CommandErrorSubCode.GeneralError);
        }

        reply ??= Telegram.Error(telegram[0], CommandError.CmdNotImplemented, CommandErrorSubCode.GeneralError);
        Log.WriteLine($"component  {command?.ToString() ?? $"0x{telegram[0]:X2}"} -> {(DeviceCommandResponseCode)reply[0]}");
        return reply;
    }

    private byte[] Answer(DeviceCommand command) => command switch
    {
        ReadIdentificationCommand => Reply(command, w =>
        {
            w.Write(SiteId, 16);
            w.Write(DoorId, 16);
            w.Write(StampLength, 8);
            w.Write(Telegram.Hex(Stamp, 12));
            w.Write(Firmware, 6);
            w.Write((int)SetupState, 4);
            w.Write((int)Technology, 4);
            w.Write(Telegram.Text(DoorName, 200));
            w.Write(ManufacturerId, 8);
        }),
        ReadSerialNumberCommand => Reply(command, w =>
        {
            var serialNumber = new byte[16];
            SerialNumberSepFormat.SetSerialNumber(SerialNumber, serialNumber, 0);
            w.Write(serialNumber);
        }),
        ReadBootloaderInfoCommand => Reply(command, w =>
        {
            w.Write(LegicOs.BootloaderVersionMSB, 8);
            w.Write(LegicOs.BootloaderVersionLSB, 8);
            w.Write("BLO", 3);
        }),
        ReadLegicOsVersionCommand => Reply(command, w => Telegram.Write(w, LegicOs)),
        ReadBatteryStateCommand => Reply(command, w => w.Write((int)Battery, 8)),
        ReadUnlockTimeCommand => Reply(command, w =>
        {
            w.Write(UnlockSeconds, 8);
            w.Write(ExtendedSeconds, 8);
        }),
        WriteUnlockTimeCommand c => Ack(command, () => (UnlockSeconds, ExtendedSeconds) = (c.DefaultSeconds, c.ExtendedSeconds)),
        ReadTimeDateCommand => Reply(command, w =>
        {
            var now = Now;
            foreach (var value in new[] { now.Second, now.Minute, now.Hour, now.Day, now.Month, now.Year % 100, GetDateTimeSepFormat.GetCurrentDayOfTheWeek(now), 1 })
                w.Write(value, 8);
        }),
        WriteTimeDateCommand c => Ack(command, () => clockOffset = Convert.ToDateTime(c.Date).Date + Convert.ToDateTime(c.Time).TimeOfDay - DateTime.Now),
        ReadDaylightSavingStatusCommand => Reply(command, w => w.Write(DaylightSaving, 8)),
        WriteDaylightSavingStatusCommand c => Ack(command, () => DaylightSaving = c.Status),
        ReadDoorGroupIdListCommand c => Reply(command, w =>
        {
            w.Write(c.Blocknummer, 8);
            var block = new byte[DoorGroupsPerBlock * 2];
            foreach (var (id, i) in DoorGroups.Skip(c.Blocknummer * DoorGroupsPerBlock).Take(DoorGroupsPerBlock).Select((id, i) => (id, i)))
                BitConverter.GetBytes((ushort)id).CopyTo(block, i * 2);
            w.Write(block);
        }),
        EnableDoorGroupIdCommand c => Ack(command, () =>
        {
            if (!DoorGroups.Contains(c.DoorGroupId))
                DoorGroups.Add(c.DoorGroupId);
        }),
        DisableDoorGroupIdCommand c => Ack(command, () => DoorGroups.Remove(c.DoorGroupId)),
        ReadCountersCommand => Reply(command, w =>
        {
            foreach (var counter in Counters)
                w.Write(counter, 32);
            w.Write(Telegram.Bcd(LastInitialized));
            w.Write(Telegram.Bcd(LastManualReset));
        }),
        ReadTransactionEntryListCommand c => Reply(command, w =>
        {
            w.Write(c.Blocknummer, 8);
            foreach (var entry in Block(Events, c.Blocknummer))
            {
                w.Write(entry == null ? new byte[6] : Telegram.Bcd(entry.Time));
                w.Write(entry == null ? new byte[10] : Telegram.Hex(entry.CredentialId, 10));
                w.Write((int)(entry?.Type ?? 0), 8);
                w.Write(entry?.Info ?? 0, 8);
            }
        }),
        ReadBlacklistEntryListCommand c => Reply(command, w =>
        {
            w.Write(c.Blocknummer, 8);
            foreach (var entry in Block(Blacklist, c.Blocknummer))
            {
                w.Write(entry == null ? new byte[10] : Telegram.Hex(entry.CredentialId, 10));
                w.Write(entry == null ? new byte[6] : Telegram.Bcd(entry.Time));
            }
        }),
        InitCommand c => Ack(command, () => Initialize(Technology.Legic, c.SiteId, c.DoorId, c.StampLength, Telegram.Hex(c.Data[5..17]), c.Data[17..])),
        InitDesfireCommand c => Ack(command, () => Initialize(Technology.Desfire, c.SiteId, c.DoorId, 3, Telegram.Hex(c.Data[4..7]).PadRight(24, '0'), c.Data[23..])),
        EraseInitPatternCommand => Ack(command, () =>
        {
            (SetupState, Technology, Stamp, StampLength, SiteId, DoorId, DoorName) = (SetupState.Neutral, Technology.Legic, new string('0', 24), 0, 0, 0, string.Empty);
            DoorGroups.Clear();
        }),
        WriteDoorDescriptionCommand c => Ack(command, () => DoorName = Telegram.Text(c.Data)),
        GetLaunchStampCommand c => Reply(command, w => Telegram.Write(w, c.Index == 0 && SetupState != SetupState.Neutral && Technology == Technology.Legic
            ? new LaunchStamp(LegicLaunchZone.MasterTokenZoneA, LegicLaunchRecordType.PrimeZoneA, StampLength, Stamp)
            : null)),
        EmergencyOpenCommand => Ack(command, () => Counters[3]++),
        EmergencyCloseCommand => Ack(command, () => Counters[4]++),
        ServiceFunctionCommand c => Ack(command, () =>
        {
            if (c.BatteryChange)
            {
                Battery = BatteryState.BatteryGood;
                Events.Add(new Event(Now, new string('0', 20), EventTransactionType.BatteryReplaced, 0));
            }
        }),
        _ => null,
    };

    private void Initialize(Technology technology, int siteId, int doorId, byte stampLength, string stamp, byte[] description)
    {
        (SetupState, Technology, SiteId, DoorId, StampLength, Stamp, DoorName) = (SetupState.Initialized, technology, siteId, doorId, stampLength, stamp, Telegram.Text(description));
        Counters[8]++;
        LastInitialized = Now;
    }

    /// <summary>One block of a list: its entries from block * 13 on, padded with nulls to 13.</summary>
    private static IEnumerable<T> Block<T>(List<T> list, int block) where T : class =>
        list.Skip(block * EntriesPerBlock).Take(EntriesPerBlock).Concat(Enumerable.Repeat<T>(null, EntriesPerBlock)).Take(EntriesPerBlock);

    private static byte[] Reply(DeviceCommand command, Action<CommandWriter> payload) => Telegram.Write(command.Command, payload);

    /// <summary>A write is answered with its own code and no payload once it is done.</summary>
    private static byte[] Ack(DeviceCommand command, Action write)
    {
        write();
        return new[] { command.Command };
    }
}
