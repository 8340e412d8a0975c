/*
 * Runs the peripheral controller against a test peripheral node on a socat pty pair, with the
 * controller resolved from the same Autofac modules the program joins. Publishing a
 * serial-device-added event on the shared event aggregator starts auto-connect. The tests then
 * check the controller's state, its serial number and the password handed to the auto-connect
 * callback. One test adds a component behind the peripheral on an in-memory line and reaches it
 * over OSS. The others cover a port that can't be opened and a peripheral that refuses every
 * command.
 */
using System.Text.Json;
using Autofac;
using Autofac.Extensions.DependencyInjection;
using GalleTec.Peripheries.Connector.Abstractions;
using GalleTec.Peripheries.Connector.Controller;
using GalleTec.Peripheries.Connector.Serial;
using GalleTec.Platforms.Abstractions.Events;
using GalleTec.Protocols.InterCom.Net.Presentation;
using GalleTec.Protocols.InterCom.Service;
using GalleTec.Protocols.SepProtocol.Core.Common.Telegrams.Data;
using GalleTec.Protocols.SepProtocol.Peripheral.Master;
using GalleTec.Protocols.SepProtocol.Peripheral.Telegrams;
using GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Commands;
using GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Responses;
using GalleTec.Tests.InterCom;
using GalleTec.Tests.Peripheral;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using Prism.Events;
using Xunit;

namespace GalleTec.Tests.Connector;

/// <summary>Run on their own: the stacks log through NLog's global configuration, which other tests replace.</summary>
[CollectionDefinition(nameof(PeripheralControllerTests), DisableParallelization = true)]
[Collection(nameof(PeripheralControllerTests))]
public class PeripheralControllerTests
{
    /// <summary>
    /// Each awaited signal gets this long before WaitAsync throws a TimeoutException and the test
    /// fails.
    /// </summary>
    private static readonly TimeSpan Wait = TimeSpan.FromSeconds(15);
    /// <summary>
    /// The test peripheral returns this value, and the first test expects it back from the
    /// controller's context.
    /// </summary>
    private const string SerialNumber = "0000000000424242";

    /// <summary>
    /// Continuations run asynchronously, so completing a signal inside a stack's event handler
    /// doesn't run the awaiting test code on that handler's thread.
    /// </summary>
    private static TaskCompletionSource<T> Signal<T>() => new(TaskCreationOptions.RunContinuationsAsynchronously);

    /// <summary>The controller and the serial setup, joined by their modules as the program joins them.</summary>
    private static IContainer Container()
    {
        var builder = new ContainerBuilder();
        builder.RegisterModule<PeripheralCommunicationModule>();
        builder.RegisterModule<PeripheralSerialModule>();
        // This is a single instance, so the events the tests publish and the controller's
        // subscriptions go through the same aggregator.
        builder.RegisterType<EventAggregator>().As<IEventAggregator>().SingleInstance();
        // The open generic registration gives every ILogger<T> a null logger.
        builder.RegisterGeneric(typeof(NullLogger<>)).As(typeof(ILogger<>));
        // IServiceProvider resolves from the current Autofac lifetime scope.
        builder.Register(c => new AutofacServiceProvider(c.Resolve<ILifetimeScope>())).As<IServiceProvider>();
        return builder.Build();
    }

    /// <summary>
    /// These are the peripheral's replies: the serial number telegram, the password command's code
    /// followed by 32 bytes of 0xAB, and an empty reply to anything else.
    /// </summary>
    private static byte[] Answer(PeripheralCommandBase command) => command switch
    {
        ReadSerialNumberCommand => new ReadSerialNumberResponse { SerialNumber = SerialNumber }.Save().GetBinaryData(),
        GetCertificatePasswordCommand => new[] { (byte)CommandCode.GetCertificatePassword }.Concat(Enumerable.Repeat((byte)0xAB, 32)).ToArray(),
        _ => Array.Empty<byte>(),
    };

    /// <summary>
    /// An empty startup medium, needed only as the argument to RegisterMedium.
    /// </summary>
    private sealed class Medium : IStartupMedium
    {
    }

    [Fact]
    public async Task AutoConnect_OverTheSerialSetup_ReadsTheSerialNumber_HandsOnThePassword_AndCountsTheHopsToAComponent()
    {
        using var pty = new PtyPair();
        using var peripheral = new PeripheralNode(pty.B, Answer);
        var component = new TestInterComService(0x3000C, peripheral.ComponentLine);
        component.Start();
        // The stamp is 1..12, the uid 0x20..0x29 and the key 0x40..0x4F. The component's OSS
        // server below is built from the same three arrays, so the controller's session with these
        // settings can succeed.
        var settings = new ComponentConnectionSettingsOss
        {
            address = component.LocalAddress,
            stamp = Enumerable.Range(1, 12).Select(b => (byte)b).ToArray(),
            uid = Enumerable.Range(0x20, 10).Select(b => (byte)b).ToArray(),
            deviceKey = Enumerable.Range(0x40, 16).Select(b => (byte)b).ToArray(),
        };
        component.CreateServer(InterComPort.OssProtocol, new AesGrain128OssSettings(settings.stamp, settings.uid, settings.deviceKey));
        // The component makes itself known to the peripheral, as a node on its link.
        var discovered = Signal<bool>();
        component.DiscoveryCompleted += (_, _) => discovered.TrySetResult(true);
        component.Discover(TimeSpan.FromMilliseconds(300));
        await discovered.Task.WaitAsync(Wait);

        using var container = Container();
        var controller = container.Resolve<IPeripheralController>();
        var secret = Signal<string>();
        // The callback completes the signal with the password the controller hands on.
        container.Resolve<IAutoConnectService>().Start(s => Task.FromResult(secret.TrySetResult(s)));
        // Publishing the pty's A end as an added serial device starts the auto-connect.
        container.Resolve<IEventAggregator>().GetEvent<SerialDeviceAddedEvent>()
            .Publish(new SerialDeviceAddedEventArgs(pty.A, "jarvis", ConnectionTypes.SERIAL_UDP.ToString()));

        try
        {
            // Each 0xAB byte shows as "AB", so the expected text is the 32 password bytes in hex.
            Assert.Equal(string.Concat(Enumerable.Repeat("AB", 32)), await secret.Task.WaitAsync(Wait));
            Assert.Equal(SerialNumber, ((IPeripheralStateMachineContext)controller).SerialNumber);
            Assert.Equal(ConnectionTypes.Serial, controller.ConnectionType);
            // Until a medium is registered, the controller stays in the state for an unregistered
            // medium.
            Assert.True(controller.IsInState(PeripheralState.OperateOnUnregisteredMedium));

            // Registering a medium moves the controller to Operational, and connecting the
            // component moves it to OperateAllConnected.
            controller.RegisterMedium(new Medium());
            Assert.True(controller.IsInState(PeripheralState.Operational));
            Assert.True(await controller.ConnectComponentAsync(settings).WaitAsync(Wait));
            Assert.True(controller.IsInState(PeripheralState.OperateAllConnected));

            // The component is the peripheral's direct neighbour: one hop.
            Assert.Equal(1, await controller.GetNumberOfHopsAsync().AsTask().WaitAsync(Wait));
        }
        finally
        {
            // These calls sit in finally, so a failed assertion still stops the controller and the
            // component before the using declarations dispose the node and the pty.
            controller.Disconnect();
            component.Stop();
        }
    }

    [Fact]
    public async Task AutoConnect_ToAPortThatCantBeOpened_PublishesTheFailure_AndStaysBusPowered()
    {
        using var container = Container();
        var controller = container.Resolve<IPeripheralController>();
        var events = container.Resolve<IEventAggregator>();
        var failed = Signal<bool>();
        events.GetEvent<SerialDeviceConnectionFailedEvent>().Subscribe(() => failed.TrySetResult(true));
        // There is no callback here; the test only watches the failure event.
        container.Resolve<IAutoConnectService>().Start(null);

        // No port exists at this path, so opening it fails.
        events.GetEvent<SerialDeviceAddedEvent>().Publish(new SerialDeviceAddedEventArgs("/dev/ttyJARVIS404", "jarvis", ConnectionTypes.SERIAL_UDP.ToString()));

        await failed.Task.WaitAsync(Wait);
        // The exact state is ConnectingOff, yet IsInState also holds for BusPowered, so IsInState
        // takes in an enclosing state.
        Assert.Equal(PeripheralState.ConnectingOff, controller.State);
        Assert.True(controller.IsInState(PeripheralState.BusPowered));
    }

    [Fact]
    public async Task SerialNumberRefused_IsReportedAsALinkWithoutSerialNumber()
    {
        using var pty = new PtyPair();
        // This peripheral answers every command with an execution-failed error carrying the
        // timeout sub-code.
        using var peripheral = new PeripheralNode(pty.B, command =>
            PeripheralTelegramTests.ErrorReply(command.CommandCode, CommandError.CmdExecFailed, CommandErrorSubCode.Timeout));
        using var container = Container();
        var controller = container.Resolve<IPeripheralController>();

        try
        {
            // ThrowsAsync matches the exact type, so the controller raises a plain Exception that
            // carries the peripheral's error as its inner exception.
            var error = await Assert.ThrowsAsync<Exception>(() =>
                controller.ConnectAsync(ConnectionTypes.Serial, JsonSerializer.Serialize(new ProtocolConnectionSettingsUsb(false, pty.A))).WaitAsync(Wait));

            Assert.IsType<ErrorMessageException>(error.InnerException);
            // After the refusal no serial number is stored, and the controller stays in
            // JumpSupplyActive.
            Assert.Null(((IPeripheralStateMachineContext)controller).SerialNumber);
            Assert.True(controller.IsInState(PeripheralState.JumpSupplyActive));
        }
        finally
        {
            controller.Disconnect();
        }
    }
}
