/*
 * Runs the OSS test device on one end of a socat pty pair against the program's client side on the
 * other. The fixture starts the device, the InterCom service and the peripheral connection
 * manager, then waits for the manager's Connected. Peripheral commands go through that manager.
 * Component commands go through an OSS component connection manager opened with the medium's stamp
 * and uid and the address and device key found by the component search. The tests compare the
 * answers with the device's own data and check the error replies for a missing medium and for
 * commands neither device serves.
 */
using GalleTec.Protocols.InterCom.Service;
using GalleTec.Protocols.SepProtocol.Core.Common.Telegrams.Data;
using GalleTec.Protocols.SepProtocol.Peripheral.Master;
using GalleTec.Protocols.SepProtocol.Peripheral.Telegrams;
using GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Commands;
using GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Responses;
using GalleTec.Tests.Connector;
using GalleTec.Tests.InterCom;
using Xunit;
using Device = OssPeripheral.Peripheral;
using Oss = GalleTec.Protocols.SepProtocol.Core.Oss.Telegrams;

namespace GalleTec.Tests.OssPeripheral;

/// <summary>
/// The peripheral stand-in on one end of a socat pty pair; on the other end the program's client side:
/// an InterCom stack over the serial port, the peripheral connection manager and, for the component
/// behind the peripheral, the OSS component connection manager. Run on their own, as the connector tests.
/// </summary>
[CollectionDefinition(nameof(OssPeripheralTests), DisableParallelization = true)]
[Collection(nameof(OssPeripheralTests))]
public sealed class OssPeripheralTests : IAsyncLifetime
{
    /// <summary>
    /// Each awaited reply or signal gets this long before WaitAsync throws a TimeoutException.
    /// </summary>
    private static readonly TimeSpan Wait = TimeSpan.FromSeconds(15);

    /// <summary>
    /// The pty is created first, so the constructor can give one end to the device and the other to
    /// the client service.
    /// </summary>
    private readonly PtyPair pty = new();
    private readonly Device device;
    private readonly TestInterComService app;
    private readonly PeripheralConnectionManager manager;

    public OssPeripheralTests()
    {
        // The device serves on end B, and the client stack talks over end A.
        device = new Device(pty.B);
        app = new TestInterComService(0x7000A, new SerialPortPhysicalLayer(pty.A));
        manager = new PeripheralConnectionManager(app);
    }

    private static TaskCompletionSource<T> Signal<T>() => new(TaskCreationOptions.RunContinuationsAsynchronously);

    /// <summary>
    /// Starts the device, the service and the manager in that order, then waits for Connected so
    /// each test begins with a working peripheral link.
    /// </summary>
    public async Task InitializeAsync()
    {
        device.Start();
        app.Start();
        var connected = Signal<bool>();
        manager.Connected += (_, _) => connected.TrySetResult(true);
        manager.Start();
        await connected.Task.WaitAsync(Wait);
    }

    /// <summary>
    /// Tears down in reverse, stopping the manager before its service and the device before the pty
    /// it reads.
    /// </summary>
    public Task DisposeAsync()
    {
        manager.Dispose();
        app.Stop();
        device.Dispose();
        pty.Dispose();
        return Task.CompletedTask;
    }

    /// <summary>Searches the medium, then the component that takes its stamp, and opens the OSS session with what both answered.</summary>
    private async Task<ComponentConnectionManagerOss> ConnectComponentAsync()
    {
        // The medium's answer supplies the stamp and uid that both the component search and the
        // OSS session need.
        var medium = await manager.SendReceiveAsync<SearchOssStartupMediumResponse>(new SearchOssStartupMediumCommand()).WaitAsync(Wait);
        // Searches over the radio interface by the medium's first stamp and gets back the
        // component's InterCom address and device key.
        var search = await manager.SendReceiveAsync<SearchOssComponentResponse>(new SearchOssComponentCommand
        {
            SearchRadioInterface = true,
            Identifier = medium.OssStampList[0],
            CredentialUid = medium.TransponderUid,
        }).WaitAsync(Wait);
        var component = new ComponentConnectionManagerOss(app);
        var connected = Signal<bool>();
        component.Connected += (_, _) => connected.TrySetResult(true);
        // Stamp and uid arrive as hex strings and are turned into bytes for the session settings.
        component.Connect(new ComponentConnectionSettingsOss
        {
            address = search.InterComAddress,
            stamp = Convert.FromHexString(medium.OssStampList[0]),
            uid = Convert.FromHexString(medium.TransponderUid),
            deviceKey = search.GetDeviceKey(),
        });
        await connected.Task.WaitAsync(Wait);
        return component;
    }

    [Fact]
    public async Task Peripheral_AnswersItsSerialNumber_AndTheStampsAndUidOfTheMediumOnItsReader()
    {
        var serialNumber = await manager.SendReceiveAsync<ReadSerialNumberResponse>(new ReadSerialNumberCommand()).WaitAsync(Wait);
        var medium = await manager.SendReceiveAsync<SearchOssStartupMediumResponse>(new SearchOssStartupMediumCommand()).WaitAsync(Wait);

        Assert.Equal(device.SerialNumber, serialNumber.SerialNumber);
        Assert.Equal(device.Medium.Stamps, medium.OssStampList);
        Assert.Equal(device.Medium.Uid, medium.TransponderUid);

        // Taken off the reader, the medium is no longer found: the medium search's "no medium" case.
        device.Medium = null;
        // Without a medium the search fails with ObjectNotFound and the empty-RFID sub-code,
        // raised as ErrorMessageException.
        var error = await Assert.ThrowsAsync<ErrorMessageException>(() =>
            manager.SendReceiveAsync<SearchOssStartupMediumResponse>(new SearchOssStartupMediumCommand()).WaitAsync(Wait));
        Assert.Equal(CommandError.ObjectNotFound, error.Error);
        Assert.Equal(CommandErrorSubCode.EmptyRfidData, error.Response.SubCode);
    }

    [Fact]
    public async Task Component_FoundByTheMediumsStamp_IsReachedThroughThePeripheral_AndKeepsAWrittenDoorName()
    {
        var component = await ConnectComponentAsync();

        // Reading the identification before and after the write shows that the component keeps the
        // name set by WriteDoorDescription.
        var before = await component.SendReceive<Oss.Responses.ReadIdentificationResponse>(new Oss.Commands.ReadIdentificationCommand()).WaitAsync(Wait);
        await component.SendReceive<Oss.Responses.DeviceResponse>(new Oss.Commands.WriteDoorDescriptionCommand { Description = "Store room" }).WaitAsync(Wait);
        var after = await component.SendReceive<Oss.Responses.ReadIdentificationResponse>(new Oss.Commands.ReadIdentificationCommand()).WaitAsync(Wait);

        Assert.Equal(device.Component.DoorId, before.DoorId);
        Assert.Equal(device.Medium.Stamps[0], before.OssStamp);
        // "Main entrance" is the device's initial door name.
        Assert.Equal("Main entrance", before.DoorName);
        Assert.Equal("Store room", after.DoorName);
        component.Disconnect();
    }

    [Fact]
    public async Task Component_EventsAndBlacklist_AreReadInBlocks_EndingAtTheFirstEmptyEntry()
    {
        var component = await ConnectComponentAsync();

        // Reads block 0 of events, block 0 of the blacklist, and then block 1 of events.
        var events = await component.SendReceive<Oss.Responses.ReadTransactionEntryListResponse>(
            new Oss.Commands.DeviceCommand(Oss.DeviceCommandResponseCode.ReadTransactionEntryList, 0)).WaitAsync(Wait);
        var blacklist = await component.SendReceive<Oss.Responses.ReadBlacklistEntryListResponse>(
            new Oss.Commands.DeviceCommand(Oss.DeviceCommandResponseCode.ReadBlacklistEntryList, 0)).WaitAsync(Wait);
        var nextBlock = await component.SendReceive<Oss.Responses.ReadTransactionEntryListResponse>(
            new Oss.Commands.DeviceCommand(Oss.DeviceCommandResponseCode.ReadTransactionEntryList, 1)).WaitAsync(Wait);

        // A block is padded with empty entries, so only the entries before the first empty one are
        // compared with the device's data.
        var read = events.TransactionList.Value.Entries.TakeWhile(e => !e.isEmpty()).ToList();
        Assert.Equal(device.Component.Events.Select(e => (e.Time, e.CredentialId, e.Type)),
            read.Select(e => (e.FormatedDateTime, e.FormatedCredentialId, e.EventId)));
        // Exactly one blocked credential comes before the first empty entry.
        var blocked = Assert.Single(blacklist.BlackList.Value.Entries.TakeWhile(e => !e.isEmpty()));
        Assert.Equal((device.Component.Blacklist[0].CredentialId, device.Component.Blacklist[0].Time), (blocked.FormatedCredentialId, blocked.FormatedDateTime));
        // Block 1 holds no events, so the response carries no list.
        Assert.Null(nextBlock.TransactionList);
        component.Disconnect();
    }

    [Fact]
    public async Task CommandsTheDevicesDontServe_GetTheErrorReplyOfTheirProtocol()
    {
        var component = await ConnectComponentAsync();

        // Neither device serves ReadFatalHistory. Each replies with its own protocol's error
        // telegram, so the two exceptions differ in type.
        var peripheralError = await Assert.ThrowsAsync<ErrorMessageException>(() =>
            manager.SendReceiveAsync<ReadFatalHistoryResponse>(new ReadFatalHistoryCommand()).WaitAsync(Wait));
        var componentError = await Assert.ThrowsAsync<Oss.ErrorMessageException>(() =>
            component.SendReceive<Oss.Responses.ReadFatalHistoryResponse>(new Oss.Commands.ReadFatalHistoryCommand()).WaitAsync(Wait));

        // Both errors name the failed command and CmdNotImplemented.
        Assert.Equal((CommandCode.ReadFatalHistory, CommandError.CmdNotImplemented), (peripheralError.Response.FailedCommand, peripheralError.Error));
        Assert.Equal((Oss.DeviceCommandResponseCode.ReadFatalHistory, CommandError.CmdNotImplemented), (componentError.Response.FailedCommand, componentError.Error));
        // The peripheral still serves what follows.
        Assert.Equal(device.SerialNumber, (await manager.SendReceiveAsync<ReadSerialNumberResponse>(new ReadSerialNumberCommand()).WaitAsync(Wait)).SerialNumber);
        component.Disconnect();
    }
}
