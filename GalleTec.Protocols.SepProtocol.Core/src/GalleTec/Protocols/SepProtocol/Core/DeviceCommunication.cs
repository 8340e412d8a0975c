using System;
using System.IO;

using GalleTec.Protocols.SepProtocol.Core.States;
using GalleTec.Protocols.SepProtocol.Core.Telegrams.Commands;
using GalleTec.Protocols.SepProtocol.Core.Telegrams.Responses;
using GalleTec.Utility.Core;

namespace GalleTec.Protocols.SepProtocol.Core {
    /// <summary>
    /// The implementation of the existing finite-states-machine consisting of an interaction with the 
    /// classes <see cref="DeviceCommunicationState"/>, <see cref="ConnectedState"/> and <see cref="DisconnectedState"/>
    /// </summary>
    public sealed class DeviceCommunication : IDeviceCommunication, IDisposable, IDeviceCommunicationContext {
        /// <summary>
        /// This holds the enum's default until a state assigns it through
        /// IDeviceCommunicationContext.Status. Only that setter changes it and raises
        /// StatusChanged.
        /// </summary>
        private DeviceCommunicationStatus      _status;
        private DeviceCommunicationState       _currentState;

        /// <summary>
        /// Constructor the interface instance <see cref="DeviceCommunication"/>.
        /// Opens the stream in a disconnected mode.
        /// </summary> 
        /// <param name="stream"><see cref="Stream"/>-object.</param> 
        public DeviceCommunication(Stream stream) :
            this (stream,false)   // if stream is already opened use this ctor
        {
        }

        /// <summary>
        /// Constructor the interface instance <see cref="DeviceCommunication"/>.
        /// If the communication partners are connected (=sending EVA/recieving ACK), you can 
        /// start in a connect state.
        /// </summary>
        /// <param name="stream">Communication between reader and virtual object.</param>
        /// <param name="isConnected">True means that stream-communication has already done.</param>
        public DeviceCommunication(Stream stream, bool isConnected) {
            // This instance owns the stream from here on. Dispose closes it, so any other holder
            // of the same stream loses it too.
            Stream = stream;

            // open the state machine for sepsense-communication, either connected or disconnected
            _currentState = isConnected ? (DeviceCommunicationState)new ConnectedState(this) : new DisconnectedState(this);
        }
            
        /// <summary>
        /// The thrown event by the finite-state-machine if <see cref="Status"/> has been changed.
        /// </summary>
        public event EventHandler<DataEventArgs<DeviceCommunicationStatus>> StatusChanged;

        /// <summary>
        /// The current status depends on other instance parameters and states.
        /// </summary>
        public DeviceCommunicationStatus Status {
            get {
                return _status;
            }
        }

        /// <summary>
        /// Returns the interface to the communication-channel (write/read access)
        /// </summary>
        public Stream Stream { get; private set; } // its ok to split ctor and defining the Stream interface with the help of private set accessor

        #region IDeviceCommunicationContext implementation

        /// <summary>
        /// Via the interface <see cref="IDeviceCommunicationContext"/> it's allowed to modify <see cref="DeviceCommunicationStatus"/> by the state machine <see cref="DeviceCommunicationState"/>.
        /// In the cause of modyfing the event <see cref="StatusChanged"/> will be raised.
        /// </summary>
        /// <remarks>For inner class useging only.</remarks>
        DeviceCommunicationStatus IDeviceCommunicationContext.Status {
            set {
                // Assigning the current value again raises no event, so listeners see only real
                // transitions.
                if (_status != value) {
                    _status = value;
                    RaiseStatusChanged(_status);
                }
            }
            get {
                return _status;
            }
        }

        /// <summary>
        /// Allow the state machine <see cref="DeviceCommunicationState"/> to set the concrete class-instance of the actual state-class.
        /// </summary>
        DeviceCommunicationState IDeviceCommunicationContext.CurrentState {
            get {
                return _currentState;
            }
            set {
                // States replace themselves here during a transition. Every public call is routed
                // to the object stored last, so the same call behaves differently per state.
                _currentState = value;
            }
        }
        #endregion

        /// <summary>
        /// Signs up for the physically opened stream and send EVA/recieve ACK-bytes.
        /// </summary>
        public void Connect() {
            // What happens depends on the current state object, for example when already
            // connected.
            _currentState.Connect();
        }

        /// <summary>
        /// Disconnect from the communication stream, send EOT-byte (e.g. closes the physical connection), if the parameter argument defines so. 
        /// State-Machine: Transition connected to disconnected
        /// </summary>
        /// <param name="sentEOT">"Yes = true" will send the last EOT-signal. The speak of "No = false" is to say, than another communication instance has
        /// already closed the physical connection. Every instance and links to it must be released without more bytes are sent to the stream-communication-channel.
        /// </param>
        public void Disconnect(bool sentEOT) {
            // With false, no bytes are written, so an instance whose peer already closed the
            // channel can be released silently.
            _currentState.Disconnect(sentEOT);
        }

        /// <summary>
        /// Send a request to the microprocessor or simply creates the data-bytes object for further processing.
        /// </summary>
        /// <typeparam name="TResponse">A parameterless class that inherits from <see cref="DeviceResponse"/>.</typeparam>
        /// <param name="command">All command-tokens that inherits from <see cref="DeviceCommand"/>.</param>
        /// <returns>
        /// The response telegram-object.
        /// Is it not a request, then <see cref="TelegramResponseIsNotARequestException"/> exception will be raised.
        /// </returns>
        public TResponse Send<TResponse>(
            DeviceCommand command
        ) where TResponse : DeviceResponse, new() {
            // The outcome, including any exception, is decided by the current state.
            return _currentState.Send<TResponse>(command);
        }

        /// <summary>
        /// Receive from the microprocessor.
        /// </summary>
        /// <typeparam name="TResponse">A parameterless class that inherits from <see cref="DeviceResponse"/>.</typeparam>
        /// <returns>
        /// The response telegram-object.
        /// Is it not a request, then <see cref="TelegramResponseIsNotARequestException"/> exception will be raised.
        /// </returns>
        public TResponse Receive<TResponse>() where TResponse : DeviceResponse, new() {
            return _currentState.Receive<TResponse>();
        }

        /// <summary>
        /// Close and discard any system resources associated with the physical communication channel.
        /// </summary>
        public void Dispose() {
            // Closing the stream does not go through the state machine: no EOT is sent, the state
            // is not changed and StatusChanged is not raised. Call Disconnect(true) first if the
            // partner must be told.
            Stream.Close();
            Stream.Dispose();
        }

        #region Event handling

        /// <summary>
        /// Raises event <see cref="StatusChanged"/>
        /// </summary>
        /// <param name="e">Current varibale instance</param>
        private void RaiseStatusChanged(DeviceCommunicationStatus e) {
            // The handler is copied to a local so that an unsubscribe between the null check and
            // the call cannot cause a NullReferenceException. Handlers run synchronously inside
            // the state call that changed the status.
            EventHandler<DataEventArgs<DeviceCommunicationStatus>> handler = StatusChanged;
            if (handler != null) {
                handler(this, new DataEventArgs<DeviceCommunicationStatus>(e));
            }
        }
        #endregion
    }
}
