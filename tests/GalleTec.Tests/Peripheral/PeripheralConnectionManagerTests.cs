using GalleTec.Protocols.InterCom.Net.Presentation;
using GalleTec.Protocols.InterCom.Service;
using GalleTec.Protocols.SepProtocol.Core.Common.Telegrams.Data;
using GalleTec.Protocols.SepProtocol.Peripheral.Master;
using GalleTec.Protocols.SepProtocol.Peripheral.Telegrams;
using GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Commands;
using GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Data;
using GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Indications;
using GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Responses;
using GalleTec.Tests.InterCom;
using Xunit;

namespace GalleTec.Tests.Peripheral;

public class PeripheralConnectionManagerTests
{
    private static readonly TimeSpan Wait = TimeSpan.FromSeconds(10);

    private static TaskCompletionSource<T> Signal<T>() => new(TaskCreationOptions.RunContinuationsAsynchronously);

    /// <summary>
    /// Stack A plays the peripheral: it serves the peripheral port and answers each command it decodes
    /// with the telegram classes. Stack B runs the manager, which finds A by discovery.
    /// </summary>
    private static async Task<PeripheralConnectionManager> ConnectAsync(LinkedServices link, Func<PeripheralCommandBase, byte[][]> peripheral)
    {
        var server = link.A.CreateServer(InterComPort.PeripheralProtocol, EncryptionSettings.AesGrain128);
        server.ClientConnected += (_, e) => e.Connection.PacketReceived += (_, p) =>
        {
            // Every packet is decoded as a command. Each reply the handler returns goes out as its
            // own packet, in order, and an empty array sends nothing.
            foreach (var reply in peripheral(PeripheralCommandFactory.Instance.CreateCommand(p.Data.ToArray())))
                e.Connection.Send(reply, 0, reply.Length);
        };

        var manager = new PeripheralConnectionManager(link.B);
        var connected = Signal<bool>();
        manager.Connected += (_, _) => connected.TrySetResult(true);
        // Start begins discovery, and the test waits until the manager reports Connected.
        manager.Start();
        await connected.Task.WaitAsync(Wait);
        return manager;
    }

    [Fact]
    public async Task Request_IsAnsweredOverTheDiscoveredPeripheral_AndAnIndicationOnTheWayIsRaised()
    {
        using var link = new LinkedServices();
        // The indication goes out before the response to the same command. The manager must raise
        // it and still match the response to its request.
        var manager = await ConnectAsync(link, command => command is ReadSerialNumberCommand
            ? new[]
            {
                new LegicLaunchDoneIndication { Success = true }.Save().GetBinaryData(),
                new ReadSerialNumberResponse { SerialNumber = "0000000000424242" }.Save().GetBinaryData(),
            }
            : Array.Empty<byte[]>());
        var indication = Signal<PeripheralIndicationBase>();
        manager.IndicationReceived += (_, e) => indication.TrySetResult(e.Data);
        var disconnected = Signal<bool>();
        manager.Disconnected += (_, _) => disconnected.TrySetResult(true);

        var response = await manager.SendReceiveAsync<ReadSerialNumberResponse>(new ReadSerialNumberCommand()).WaitAsync(Wait);

        Assert.Equal("0000000000424242", response.SerialNumber);
        Assert.True(Assert.IsType<LegicLaunchDoneIndication>(await indication.Task.WaitAsync(Wait)).Success);
        // The manager found this address by discovery; it was never given one.
        Assert.Equal(link.A.LocalAddress, manager.RemoteAddress);

        // Dispose must raise Disconnected and leave the manager unconnected.
        manager.Dispose();
        await disconnected.Task.WaitAsync(Wait);
        Assert.False(manager.IsConnected);
    }

    [Fact]
    public async Task ErrorReply_FaultsTheRequestWithItsCode_AndTheNextRequestIsServed()
    {
        using var link = new LinkedServices();
        // Each command gets exactly one reply: an error for the search and a serial number for
        // anything else.
        var manager = await ConnectAsync(link, command => new[]
        {
            command is SearchDesStartupMediumCommand
                ? PeripheralTelegramTests.ErrorReply(command.CommandCode, CommandError.ObjectNotFound, CommandErrorSubCode.NoSigningKeyFound)
                : new ReadSerialNumberResponse { SerialNumber = "0000000000000007" }.Save().GetBinaryData(),
        });
        var search = new SearchDesStartupMediumCommand { Identities = { new DesfireIdentifier { Aid = "F51234", Key = new string('0', 32) } } };

        var error = await Assert.ThrowsAsync<ErrorMessageException>(() => manager.SendReceive<SearchDesStartupMediumResponse>(search).WaitAsync(Wait));

        Assert.Equal(CommandError.ObjectNotFound, error.Error);
        Assert.Equal(CommandErrorSubCode.NoSigningKeyFound, error.Response.SubCode);
        // After the error reply, the manager still accepts and answers the next request.
        var next = await manager.SendReceiveAsync<ReadSerialNumberResponse>(new ReadSerialNumberCommand()).WaitAsync(Wait);
        Assert.Equal("0000000000000007", next.SerialNumber);
        manager.Dispose();
    }
}
