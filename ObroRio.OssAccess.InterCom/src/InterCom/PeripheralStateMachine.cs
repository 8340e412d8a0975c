/*
 * Tracks the peripheral's connection state in a Stateless hierarchical machine and publishes each
 * entered state through a Prism event. NoConnection holds NoPeripheral and WaitForDisconnect;
 * NoMedium holds MediumRegistered, Connected and Ready, and Ready holds WithoutComponent and
 * WithComponent. Callers move the machine through the public methods, each firing a trigger under
 * one lock. The context set by SetContext supplies the medium and serial number and receives
 * UnregisterMedium calls. Losing the peripheral while Ready starts a 30-second wait in
 * WaitForDisconnect: a reconnect with the same serial number within it returns to Ready, otherwise
 * the timer unregisters the medium.
 */
using Prism.Events;
using ObroRio.OssAccess.Core.Events;
using ObroRio.OssAccess.Domain.Communication;
using ObroRio.OssAccess.Domain.Devices.Models;
using Stateless;
using System;
using System.Timers;

namespace ObroRio.OssAccess.InterCom.InterCom
{
    public sealed class PeripheralStateMachine : IPeripheralStateMachine, IDisposable
    {
        /// <summary>
        /// In milliseconds, so the wait after losing a Ready peripheral is 30 seconds.
        /// </summary>
        private const int TIMEOUT = 30_000;

        private readonly StateMachine<PeripheralState, Trigger> stateMachine;
        /// <summary>
        /// The bool is true when a medium is registered and false when it is unregistered.
        /// </summary>
        private readonly StateMachine<PeripheralState, Trigger>.TriggerWithParameters<bool> registerMediumTrigger;
        private readonly StateMachine<PeripheralState, Trigger>.TriggerWithParameters<bool> sendReceiveCommandTrigger;
        /// <summary>
        /// Carries the peripheral's serial number, which may be null.
        /// </summary>
        private readonly StateMachine<PeripheralState, Trigger>.TriggerWithParameters<string> connectTrigger;
        /// <summary>
        /// Fires come from caller threads and from the timer's thread-pool callback, so each one
        /// goes through this lock.
        /// </summary>
        private readonly object fireLockObj = new object();
        private readonly IEventAggregator eventAggregator;
        private readonly System.Timers.Timer unregisterMediumTimer;

        private IPeripheralStateMachineContext context;
        /// <summary>
        /// The context's serial number as saved on leaving NoConnection; the next connect is
        /// compared with it.
        /// </summary>
        private string prevSerialNumber;


        public PeripheralStateMachine(IEventAggregator eventAggregator)
        {
            this.eventAggregator = eventAggregator;

            unregisterMediumTimer = new System.Timers.Timer(TIMEOUT);
            unregisterMediumTimer.Elapsed += OnUnregisterMediumTimedEvent;


            stateMachine = new StateMachine<PeripheralState, Trigger>(PeripheralState.NoConnection);

            registerMediumTrigger = new StateMachine<PeripheralState, Trigger>.TriggerWithParameters<bool>(Trigger.RegisterMedium);
            sendReceiveCommandTrigger = new StateMachine<PeripheralState, Trigger>.TriggerWithParameters<bool>(Trigger.SendReceiveCommand);
            connectTrigger = new StateMachine<PeripheralState, Trigger>.TriggerWithParameters<string>(Trigger.Connected);

            stateMachine.Configure(PeripheralState.NoConnection)
                .OnEntry(() =>
                {
                    PublishState(PeripheralState.NoConnection);
                })
                .OnExit(() =>
                {
                    // The controller sets its serial number before firing the connect, so this
                    // saves the new one. The destination below is chosen before this exit action
                    // runs, so that choice still compares against the value saved last time.
                    prevSerialNumber = context?.SerialNumber;
                })
                .PermitDynamicIf(connectTrigger,
                param =>
                {
                    // With a medium and a saved serial "S1": connecting as "S1" goes to Ready,
                    // then WithoutComponent; connecting as "S2" unregisters the medium and goes to
                    // NoMedium. WaitForDisconnect inherits this trigger, so the same choice
                    // applies to a reconnect during the wait.
                    if (context?.StartupMedium == null)
                    {
                        return PeripheralState.NoMedium;
                    }
                    else if (prevSerialNumber == param)
                    {
                        return PeripheralState.Ready;
                    }
                    else
                    {
                        context?.UnregisterMedium();
                        return PeripheralState.NoMedium;
                    }
                })
                .PermitReentry(Trigger.Disconnected)
                .IgnoreIf(registerMediumTrigger, x => true);

            stateMachine.Configure(PeripheralState.NoPeripheral)
              .SubstateOf(PeripheralState.NoConnection)
              .OnEntry(() =>
              {
                  PublishState(PeripheralState.NoPeripheral);
              });

            stateMachine.Configure(PeripheralState.WaitForDisconnect)
                .SubstateOf(PeripheralState.NoConnection)
                .PermitDynamic(Trigger.UnregisterMediumWithTimeout, () =>
                {
                    context?.UnregisterMedium();
                    return PeripheralState.NoPeripheral;
                })
                .Ignore(Trigger.Disconnected)
                .Ignore(Trigger.ComponentDisconnected)
                .OnEntry(() =>
                {
                    // The timer starts on entry and stops on exit, so a reconnect within the 30
                    // seconds cancels the timeout.
                    unregisterMediumTimer.Start();
                    PublishState(PeripheralState.WaitForDisconnect);
                })
                .OnExit(() => unregisterMediumTimer.Stop());

            stateMachine.Configure(PeripheralState.NoMedium)
                .InitialTransition(PeripheralState.MediumRegistered)
                .OnEntry(() =>
                {
                    PublishState(PeripheralState.NoMedium);
                })
                .Permit(Trigger.Disconnected, PeripheralState.NoConnection)
                .PermitIf(registerMediumTrigger, PeripheralState.Ready, state => state)
                .IgnoreIf(registerMediumTrigger, state => !state)
                .PermitIf(sendReceiveCommandTrigger, PeripheralState.Connected, state => state)
                .IgnoreIf(sendReceiveCommandTrigger, state => !state)
                .IgnoreIf(connectTrigger, x => true);

            stateMachine.Configure(PeripheralState.MediumRegistered)
                .SubstateOf(PeripheralState.NoMedium)
                .OnEntry(() =>
                {
                    PublishState(PeripheralState.MediumRegistered);
                });

            stateMachine.Configure(PeripheralState.Ready)
                .SubstateOf(PeripheralState.NoMedium)
                .InitialTransition(PeripheralState.WithoutComponent)
                .OnEntry(() =>
                {
                    PublishState(PeripheralState.Ready);
                })
                .Permit(Trigger.Disconnected, PeripheralState.WaitForDisconnect)
                .PermitIf(registerMediumTrigger, PeripheralState.MediumRegistered, state => !state)
                .IgnoreIf(registerMediumTrigger, state => state);

            // Reached from NoMedium by a true send-receive trigger; a false one leaves for Ready
            // if the context has a medium, else for NoMedium.
            stateMachine.Configure(PeripheralState.Connected)
                .SubstateOf(PeripheralState.NoMedium)
                .Permit(Trigger.Disconnected, PeripheralState.NoConnection)
                .PermitDynamicIf(sendReceiveCommandTrigger, state =>
                {
                    if (context?.StartupMedium != null)
                    {
                        return PeripheralState.Ready;
                    }
                    else
                    {
                        return PeripheralState.NoMedium;
                    }
                }, state => !state)
                .IgnoreIf(sendReceiveCommandTrigger, state => state);

            stateMachine.Configure(PeripheralState.WithoutComponent)
                .SubstateOf(PeripheralState.Ready)
                .OnEntryFrom(Trigger.ComponentDisconnected, () =>
                {
                    PublishState(PeripheralState.WithoutComponent);
                })
                .Permit(Trigger.ComponentConnected, PeripheralState.WithComponent);

            stateMachine.Configure(PeripheralState.WithComponent)
               .SubstateOf(PeripheralState.Ready)
               .OnEntry(() =>
               {
                   PublishState(PeripheralState.WithComponent);
               })
               .Permit(Trigger.ComponentDisconnected, PeripheralState.WithoutComponent);

            stateMachine.Activate();

            // This first fire publishes the starting NoConnection state; no context is set yet, so
            // the saved serial number becomes null.
            FireTransition(Trigger.Disconnected);
        }

        public PeripheralState State => stateMachine.State;

        /// <summary>
        /// Only the timer is released here.
        /// </summary>
        public void Dispose()
        {
            DisposeTimer();
        }

        public bool IsInState(PeripheralState state)
        {
            return stateMachine.IsInState(state);
        }

        public void SetContext(IPeripheralStateMachineContext context)
        {
            this.context = context;
        }

        public void MediumRegistered()
        {
            FireTransition(registerMediumTrigger, true);
        }

        public void MediumUnregistered()
        {
            FireTransition(registerMediumTrigger, false);
        }

        public void PeripheralConnectionChanged(bool connected, string peripheralSerialNumber)
        {
            if (connected)
            {
                FireTransition(connectTrigger, peripheralSerialNumber);
            }
            else
            {
                FireTransition(Trigger.Disconnected);
            }
        }

        public void ComponentConnectionChanged(bool connected)
        {
            if (connected)
            {
                FireTransition(Trigger.ComponentConnected);
            }
            else
            {
                FireTransition(Trigger.ComponentDisconnected);
            }
        }

        private void PublishState(PeripheralState state)
        {
            // The IsInState delegate lets subscribers test superstates, such as Ready while in
            // WithComponent.
            eventAggregator.GetEvent<PeripheralStateEvent>().Publish(new PeripheralStateEventArgs(state, stateMachine.IsInState));
        }

        private void FireTransition(Trigger trigger)
        {
            lock (fireLockObj)
            {
                // Stateless throws for a trigger that has no permit, ignore or reentry in the
                // current state or its superstates, for example ComponentConnected outside
                // WithoutComponent.
                stateMachine.Fire(trigger);
            }
        }

        private void FireTransition<T>(StateMachine<PeripheralState, Trigger>.TriggerWithParameters<T> trigger, T parameter)
        {
            lock (fireLockObj)
            {
                stateMachine.Fire(trigger, parameter);
            }
        }

        private void DisposeTimer()
        {
            unregisterMediumTimer.Stop();
            unregisterMediumTimer.Dispose();
        }

        private void OnUnregisterMediumTimedEvent(Object source, ElapsedEventArgs e)
        {
            // The timer auto-resets by default, so it is stopped before firing to keep it from
            // elapsing again.
            unregisterMediumTimer.Stop();

            FireTransition(Trigger.UnregisterMediumWithTimeout);
        }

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
        }
    }
}
