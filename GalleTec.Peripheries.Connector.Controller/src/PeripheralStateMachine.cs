/*
 * Tracks the lifecycle of one connected peripheral with a Stateless hierarchical state machine,
 * turning reports of medium registration, device connect and disconnect, and component connect and
 * disconnect into triggers fired under one lock. Entry actions publish the new state through the
 * Prism event aggregator, together with the source of the transition and a lock-guarded IsInState
 * callback. A context given through SetContext supplies the startup medium and serial number and
 * can release the medium; the machine reads it when it picks destinations. When a device on a
 * registered medium disconnects, a timer decides whether the medium waits for the same device or
 * is released.
 */
using Prism.Events;
using GalleTec.Peripheries.Connector.Abstractions;
using GalleTec.Platforms.Abstractions;
using GalleTec.Utility.IoC.Abstractions;
using Stateless;

namespace GalleTec.Peripheries.Connector.Controller;

/// <summary>
/// Lifecycle of one connected device, driven by medium, connection and component events; every
/// entered state is published through the event aggregator.
/// </summary>
public interface IPeripheralStateMachine
{
    PeripheralState                                                State { get; }
    bool                                                           IsInState(PeripheralState state);
    void                                                           SetContext(IPeripheralStateMachineContext context);
    void                                                           MediumRegistered();
    void                                                           MediumUnregistered();
    /// <summary>
    /// A null serial number is accepted and is compared as null, so it matches a null
    /// prevSerialNumber.
    /// </summary>
    void                                                           PeripheralConnectionChanged(bool connected, string? peripheralSerialNumber = null);
    void                                                           ComponentConnectionChanged(bool connected);
}

/// <summary>
/// Read and called from inside transition code, so its members run while the fire lock is held.
/// </summary>
public interface IPeripheralStateMachineContext
{
    IStartupMedium?                                                StartupMedium { get; }
    string?                                                        SerialNumber { get; }
    void                                                           UnregisterMedium();
}

/// <summary>
/// All triggers are fired under fireLockObj, so transitions from callers and from the timer thread
/// never interleave.
/// </summary>
public sealed class PeripheralStateMachine : 
    IPeripheralStateMachine, 
    IDisposable
{
    private readonly StateMachine<PeripheralState, Trigger> stateMachine;
    private readonly StateMachine<PeripheralState, Trigger>.TriggerWithParameters<bool> registerMediumTrigger;
    private readonly StateMachine<PeripheralState, Trigger>.TriggerWithParameters<bool> sendReceiveCommandTrigger;
    private readonly StateMachine<PeripheralState, Trigger>.TriggerWithParameters<string> connectTrigger;
    private readonly IEventAggregator eventAggregator;
    /// <summary>
    /// Runs only while ReconnectingWaitingForMediumUnregister is active: entry starts it and exit
    /// stops it.
    /// </summary>
    private readonly System.Timers.Timer unregisterMediumTimer;

    /// <summary>
    /// Until SetContext is called this is null, and a connect then always leads to OperateOffline.
    /// </summary>
    private IPeripheralStateMachineContext? context;
    /// <summary>
    /// Set on every exit from ConnectingOff, including exits from its substates, and compared with
    /// the next connect's serial number. For example, after device "A" is recorded, a reconnect of
    /// "A" returns to OperateOnRegisteredMedium, while "B" releases the medium.
    /// </summary>
    private string? prevSerialNumber;
    /// <summary>
    /// Read by PublishState inside entry actions, so each event reports the source of the
    /// transition that is running.
    /// </summary>
    private PeripheralState previousState;
    private readonly object fireLockObj = new();

    /// <summary>
    /// Milliseconds: a reconnect waits 30 s for the medium before it is released.
    /// </summary>
    private const int Timeout = 30000;

    public PeripheralStateMachine(IEventAggregator eventAggregator)
    {
        this.eventAggregator = eventAggregator;
        unregisterMediumTimer = new System.Timers.Timer(Timeout);
        unregisterMediumTimer.Elapsed += OnUnregisterMediumTimedEvent;

        stateMachine = new StateMachine<PeripheralState, Trigger>(PeripheralState.ConnectingOff);
        // Recorded before entry actions run so each published state carries where it came from.
        stateMachine.OnTransitioned(a => previousState = a.Source);

        // Typed triggers let one trigger value carry its argument into guards and dynamic
        // destinations.
        registerMediumTrigger = new StateMachine<PeripheralState, Trigger>.TriggerWithParameters<bool>(Trigger.RegisterMedium);
        sendReceiveCommandTrigger = new StateMachine<PeripheralState, Trigger>.TriggerWithParameters<bool>(Trigger.SendReceiveCommand);
        connectTrigger = new StateMachine<PeripheralState, Trigger>.TriggerWithParameters<string>(Trigger.Connected);

        stateMachine.Configure(PeripheralState.ConnectingOff)
            .OnEntry(() => PublishState(PeripheralState.ConnectingOff))
            .OnExit(() => prevSerialNumber = context?.SerialNumber)
            .PermitDynamicIf(connectTrigger, param =>
            {
                // Without a medium there is nothing to keep, so the device always starts offline.
                if (context?.StartupMedium is null)
                    return PeripheralState.OperateOffline;
                // Same device as before: the medium stays registered and operation resumes on it.
                if (prevSerialNumber == param)
                    return PeripheralState.OperateOnRegisteredMedium;
                // A different device connected, so the old medium is released before operating
                // offline.
                context?.UnregisterMedium();
                return PeripheralState.OperateOffline;
            })
            .PermitReentry(Trigger.Disconnected)
            .IgnoreIf(registerMediumTrigger);

        // Reached only when the unregister timeout fires. As a substate it inherits
        // ConnectingOff's connect and disconnect handling.
        stateMachine.Configure(PeripheralState.Connect)
            .SubstateOf(PeripheralState.ConnectingOff)
            .OnEntry(() => PublishState(PeripheralState.Connect));

        // The Disconnected and ComponentDisconnected ignores keep ConnectingOff's reentry from
        // firing, which would leave this substate, stop the timer and drop the pending wait. A
        // connect within the timeout is handled by the parent's dynamic destination.
        stateMachine.Configure(PeripheralState.ReconnectingWaitingForMediumUnregister)
            .SubstateOf(PeripheralState.ConnectingOff)
            .PermitDynamic(Trigger.UnregisterMediumWithTimeout, (Func<PeripheralState>) (() =>
            {
                context?.UnregisterMedium();
                return PeripheralState.Connect;
            }))
            .Ignore(Trigger.Disconnected)
            .Ignore(Trigger.ComponentDisconnected)
            .OnEntry(() => { unregisterMediumTimer.Start(); PublishState(PeripheralState.ReconnectingWaitingForMediumUnregister); })
            .OnExit(unregisterMediumTimer.Stop);

        // Entering OperateOffline directly descends into OperateOnUnregisteredMedium.
        stateMachine.Configure(PeripheralState.OperateOffline)
            .InitialTransition(PeripheralState.OperateOnUnregisteredMedium)
            .OnEntry(() => PublishState(PeripheralState.OperateOffline))
            .Permit(Trigger.Disconnected, PeripheralState.ConnectingOff)
            .PermitIf(registerMediumTrigger, PeripheralState.OperateOnRegisteredMedium, state => state)
            .IgnoreIf(registerMediumTrigger, state => !state)
            .PermitIf(sendReceiveCommandTrigger, PeripheralState.OperateOnline, state => state)
            .IgnoreIf(sendReceiveCommandTrigger, state => !state)
            .IgnoreIf(connectTrigger);

        stateMachine.Configure(PeripheralState.OperateOnUnregisteredMedium)
            .SubstateOf(PeripheralState.OperateOffline)
            .OnEntry(() => PublishState(PeripheralState.OperateOnUnregisteredMedium));

        // Entering this state descends into PartiallyConnected until a component reports
        // connected.
        stateMachine.Configure(PeripheralState.OperateOnRegisteredMedium)
            .SubstateOf(PeripheralState.OperateOffline)
            .InitialTransition(PeripheralState.PartiallyConnected)
            .OnEntry(() => PublishState(PeripheralState.OperateOnRegisteredMedium))
            .Permit(Trigger.Disconnected, PeripheralState.ReconnectingWaitingForMediumUnregister)
            .PermitIf(registerMediumTrigger, PeripheralState.OperateOnUnregisteredMedium, state => !state)
            .IgnoreIf(registerMediumTrigger, state => state);

        // Publishes only when entered from ComponentDisconnected. Reaching it through
        // OperateOnRegisteredMedium's initial transition publishes only the parent's state.
        stateMachine.Configure(PeripheralState.PartiallyConnected)
            .SubstateOf(PeripheralState.OperateOnRegisteredMedium)
            .OnEntryFrom(Trigger.ComponentDisconnected, () => PublishState(PeripheralState.PartiallyConnected))
            .Permit(Trigger.ComponentConnected, PeripheralState.OperateAllConnected);

        // When the command trigger goes false, the state falls back to OperateOnRegisteredMedium
        // if a startup medium exists. Otherwise it falls back to OperateOffline, which descends to
        // OperateOnUnregisteredMedium.
        stateMachine.Configure(PeripheralState.OperateOnline)
            .SubstateOf(PeripheralState.OperateOffline)
            .Permit(Trigger.Disconnected, PeripheralState.ConnectingOff)
            .PermitDynamicIf(sendReceiveCommandTrigger, state => context?.StartupMedium is not null ? PeripheralState.OperateOnRegisteredMedium : PeripheralState.OperateOffline,
                state => !state)
            .IgnoreIf(sendReceiveCommandTrigger, state => state);

        stateMachine.Configure(PeripheralState.OperateAllConnected)
            .SubstateOf(PeripheralState.OperateOnRegisteredMedium)
            .OnEntry(() => PublishState(PeripheralState.OperateAllConnected))
            .Permit(Trigger.ComponentDisconnected, PeripheralState.PartiallyConnected);

        // Activate runs before the first Fire so the initial state's activation happens first.
        stateMachine.Activate();
        // Re-enters ConnectingOff so its entry publishes the starting state.
        FireTransition(Trigger.Disconnected);
    }

    /// <summary>
    /// Read without taking the lock, so it can observe a value while a transition is in progress.
    /// </summary>
    public PeripheralState State => stateMachine.State;

    public void Dispose()
    {
        // The state machine holds no other resources. Only the timer is released, so no further
        // timeout can fire.
        DisposeTimer();
    }
    public bool IsInState(PeripheralState state)
    {
        // C# locks are reentrant, so a subscriber called from PublishState on the firing thread
        // can query here without deadlock. Other threads wait until the transition finishes.
        lock (fireLockObj)
            return stateMachine.IsInState(state);
    }

    public void SetContext(IPeripheralStateMachineContext context) => this.context = context;

    /// <summary>
    /// From OperateOffline or OperateOnUnregisteredMedium this moves to OperateOnRegisteredMedium.
    /// It is ignored while in ConnectingOff or already on a registered medium.
    /// </summary>
    public void MediumRegistered() => FireTransition(registerMediumTrigger, true);

    /// <summary>
    /// Only OperateOnRegisteredMedium and its substates react, by moving to
    /// OperateOnUnregisteredMedium.
    /// </summary>
    public void MediumUnregistered() => FireTransition(registerMediumTrigger, false);

    public void PeripheralConnectionChanged(bool connected, string? peripheralSerialNumber = null)
    {
        if (connected)
            FireTransition(connectTrigger, peripheralSerialNumber);
        else
            FireTransition(Trigger.Disconnected);
    }

    public void ComponentConnectionChanged(bool connected)
    {
        // Only OperateOnRegisteredMedium's substates handle these triggers. By Stateless default,
        // firing one in a state without a matching permit or ignore throws.
        if (connected)
            FireTransition(Trigger.ComponentConnected);
        else
            FireTransition(Trigger.ComponentDisconnected);
    }

    private void PublishState(PeripheralState state)
    {
        // IsInState is passed so subscribers can query the hierarchy under the same lock.
        eventAggregator.GetEvent<PeripheralStateEvent>().Publish(new PeripheralStateEventArgs(state, previousState, IsInState));
    }

    /// <summary>
    /// Entry and exit actions, the context calls and publishing all run inside this lock on the
    /// calling thread.
    /// </summary>
    private void FireTransition(Trigger trigger)
    {
        lock (fireLockObj)
            stateMachine.Fire(trigger);
    }
    private void FireTransition<T>(StateMachine<PeripheralState, Trigger>.TriggerWithParameters<T> trigger, T parameter)
    {
        lock (fireLockObj)
            stateMachine.Fire(trigger, parameter);
    }
    private void DisposeTimer()
    {
        unregisterMediumTimer.Stop();
        unregisterMediumTimer.Dispose();
    }
    /// <summary>
    /// Runs on a thread-pool thread and competes with callers for the same fire lock.
    /// </summary>
    private void OnUnregisterMediumTimedEvent(object source, System.Timers.ElapsedEventArgs e)
    {
        // Stopped first so a slow transition cannot be overlapped by another Elapsed callback.
        unregisterMediumTimer.Stop();
        // Handled only by ReconnectingWaitingForMediumUnregister. It releases the medium and moves
        // to Connect.
        FireTransition(Trigger.UnregisterMediumWithTimeout);
    }

    /// <summary>
    /// Only the values used in Configure take part in transitions; the others have no
    /// configuration.
    /// </summary>
    private enum Trigger
    {
        Connected,
        Disconnected,
        UnregisterMediumWithTimeout,
        RegisterMedium,
        UnregisterMedium,
        MediumRegistered,
        SendReceiveCommand,
        ComponentConnected,
        ComponentDisconnected
    };
}
