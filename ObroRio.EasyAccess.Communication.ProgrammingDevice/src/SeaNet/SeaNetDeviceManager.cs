/*
 * Keeps a TCP link to a SeaNet device and runs its synchronization cycle, while derived classes
 * supply the authorization, disconnection and job and transaction work. TryConnect and
 * TryDisconnect first claim a busy flag under a lock, then run the overridable Authorize or
 * Disconnect on a worker thread and update IsOnline. Derived code opens an auth socket and, for
 * VntDevice managers, a data socket, then exchanges ASCII commands through SendCommand, which
 * reads framed packets from a shared ReceiveBuffer. Synchronize sends device jobs, and only if
 * that returns true does it read transactions, send child-entity jobs and store the
 * synchronization time. Changes to IsOnline, IsSynchronizing and LastSynchronization post a
 * message whenever a messenger was supplied.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Messaging;
using ObroRio.EasyAccess.Communication.Job.CommandResponses;
using ObroRio.EasyAccess.Communication.Job.CommandResponses.Vnt;
using ObroRio.EasyAccess.Communication.Job.VntCommands;
using ObroRio.EasyAccess.Communication.ProgrammingDevice.Devices;
using ObroRio.EasyAccess.Communication.ProgrammingDevice.Helpers;
using ObroRio.EasyAccess.Communication.ProgrammingDevice.Logging;
using ObroRio.EasyAccess.Communication.ProgrammingDevice.SeaNet.Messaging;
using ObroRio.EasyAccess.Data.Model.Common;
using ObroRio.EasyAccess.Data.Model.GarbeRia;
using ObroRio.EasyAccess.Common.Services.SeaNet;
using Utility.Logging;

namespace ObroRio.EasyAccess.Communication.ProgrammingDevice.SeaNet
{    
    /// <summary>
    /// Base for per-device-type managers, where TDevice fixes which device model a subclass drives
    /// and which generic messages it publishes.
    /// </summary>
    public abstract class SeaNetDeviceManager<TDevice> : ISeaNetDeviceManager, IDisposable
        where TDevice : GarbeRiaDevice
    {
        #region Constants

        /// <summary>
        /// ConnectAuth uses this port only when Device's runtime type is exactly VntDevice, and
        /// every other device authenticates on DataPort.
        /// </summary>
        protected const int VntAuthPort = 2000;

        #endregion

        #region Fields

        private readonly ISeaNetMessenger seaNetMessenger;
        private readonly IJobTransactionScope scopeResolver;
        private readonly ISynchronizationManager synchronizationManager;

        /// <summary>
        /// Holds a private copy built by SetIpAddress, so the manager never shares the IpAddress
        /// instance it was given.
        /// </summary>
        private IpAddress ipAddress;

        /// <summary>
        /// Read and written only under the semaphore lock through SetIsWorking and SetIsNotWorking,
        /// so connects and disconnects cannot overlap.
        /// </summary>
        private bool isWorking;
        private bool isOnline;
        private bool isSynchronizing;
        private DateTime lastSynchronizationDate;

        /// <summary>
        /// Either socket may be null. SendCommand and LocalEndPoint prefer dataSocket and fall back
        /// to authSocket.
        /// </summary>
        private Socket authSocket;
        private Socket dataSocket;
        /// <summary>
        /// Replaced on every ConnectAuth or ConnectData and sized at twice that socket's receive
        /// buffer size.
        /// </summary>
        private ReceiveBuffer rcvBuffer;

        protected readonly ILogger Logger;

        #endregion

        #region Properties

        public abstract string Name { get; }

        public string DefaultGateway { get; protected set; }
        public string SoftwareVersion { get; protected set; }
        public string SubnetMask { get; protected set; }

        protected ISynchronizationLogger SyncLogger { get; }
        protected Socket DataSocket => dataSocket;

        protected ReceiveBuffer ReceiveBuffer => rcvBuffer;
        /// <summary>
        /// Needs at least one open socket, because when both are null the member access throws.
        /// </summary>
        protected IPAddress LocalEndPoint => ((IPEndPoint)(dataSocket ?? authSocket).LocalEndPoint).Address;
        protected IJobTransactionScope ScopeResolver => scopeResolver;

        public int Id { get; private set; }
        public int Code { get; private set; }
        public int FunctionalStatusId { get; private set; }

        public string IpAddress => ipAddress.Ip;
        
        public int DataPort => ipAddress.Port;

        /// <summary>
        /// The setter sends a message on every assignment, even when the value does not change.
        /// </summary>
        public bool IsOnline
        {
            get => isOnline;
            private set
            {
                isOnline = value;
                SendIsOnlineMessage();
            }
        }
        
        public bool IsSynchronizing
        {
            get => isSynchronizing;
            protected set
            {
                isSynchronizing = value;
                SendIsSynchronizingMessage();
            }
        }
        
        public bool IsWorking => isWorking;

        public DateTime LastSynchronization
        {
            get => lastSynchronizationDate;
            protected set
            {
                lastSynchronizationDate = value;
                SendLastSynchronizationTimeMessage();
            }
        }

        protected TDevice Device { get; private set; }

        #endregion

        #region Methods

        /// <summary>
        /// Device stays null until a subclass calls SetDeviceInfo, so that call must come before
        /// ConnectAuth, which reads Device.GetType().
        /// </summary>
        protected SeaNetDeviceManager(
            ISeaNetMessenger seaNetMessenger,
            int id,
            IpAddress ipAddress,
            IJobTransactionScope scopeResolver,
            ISynchronizationManager synchronizationManager,
            ISynchronizationLogger syncLogger,
            ILogger logger)
        {
            this.seaNetMessenger = seaNetMessenger;
            this.scopeResolver = scopeResolver;
            this.synchronizationManager = synchronizationManager;

            Logger = logger;

            SyncLogger = syncLogger;

            Id = id;
            SetIpAddress(ipAddress);
        }

        public abstract void Reload();

        /// <summary>
        /// Overwrites the address given to the constructor with the device's own address, again as
        /// a private copy.
        /// </summary>
        protected void SetDeviceInfo(TDevice device)
        {
            Device = device;
            Code = device.Code;
            SetIpAddress(device.IpAddress);
            FunctionalStatusId = device.FunctionalStatusId;
        }

        private void SetIpAddress(IpAddress newIpAddress)
        {
            ipAddress = new IpAddress
            {
                DefaultGateway = newIpAddress.DefaultGateway,
                Ip = newIpAddress.Ip,
                PcInterface = newIpAddress.PcInterface,
                Port = newIpAddress.Port,
                SubnetMask = newIpAddress.SubnetMask
            };
        }

        /// <summary>
        /// Returns false without touching IsOnline while another connect or disconnect holds the
        /// busy flag. Otherwise Authorize runs on the thread pool and its result becomes IsOnline.
        /// </summary>
        public async Task<bool> TryConnect()
        {
            SyncLogger.Debug("{0}: Try Connect.", Name);

            if (!SetIsWorking())
            {
                SyncLogger.Debug("{0}: Try connect cancelled. Reason: Device is already working.", Name);
                return false;
            }

            Logger.Debug("{0}: Connecting", Name);

            var connected = await Task.Run(Authorize);

            Logger.Debug("{0}: connected: {1}", this.Name, connected);

            IsOnline = connected;

            SetIsNotWorking();
            
            SyncLogger.Debug("{0}: Connection result {1}.", Name, connected);

            return connected;
        }

        /// <summary>
        /// The default only sleeps 5 ms and reports success. Subclasses override it to open sockets
        /// and perform the real handshake.
        /// </summary>
        protected virtual bool Authorize()
        {
            Thread.Sleep(5);

            return true;
        }

        protected void ConnectAuth()
        {
            authSocket = new Socket(SocketType.Stream, ProtocolType.Tcp);

            // The check is on the exact runtime type, so a subclass of VntDevice would use
            // DataPort.
            int port = (Device.GetType() == typeof(VntDevice)) ? VntAuthPort : DataPort;

            this.SyncLogger.Debug($"{Name}: Opening connection to: {ipAddress.Ip}:{port}.");
            // Connect using a timeout (3 seconds)

            IAsyncResult result = authSocket.BeginConnect(ipAddress.Ip, port,
                ar => { (ar.AsyncState as Socket)?.EndConnect(ar); }, null);

            // Waits up to 3000 ms for the connect to finish. A timeout and a refused connection
            // are both handled by the check below.
            bool success = result.AsyncWaitHandle.WaitOne(3000, true);

            // Closing and clearing authSocket before throwing leaves no half-open socket for
            // SendCommand or Disconnect to pick up.
            if (!success || !authSocket.Connected)
            {
                // NOTE, MUST CLOSE THE SOCKET

                authSocket.Close();
                authSocket = null;
                throw new DeviceConnectorException("Cannot connect to SeaNet device.");
            }

            rcvBuffer = new ReceiveBuffer(authSocket.ReceiveBufferSize * 2);
        }

        protected void ConnectData()
        {
            // Unlike ConnectAuth, this checks the generic type argument, so only managers declared
            // for VntDevice may open a data socket.
            if (typeof(TDevice) != typeof(VntDevice))
                throw new InvalidOperationException();
                
            dataSocket = new Socket(SocketType.Stream, ProtocolType.Tcp);
            // Turns off Nagle batching so short ASCII commands go out at once instead of waiting
            // to be combined.
            dataSocket.NoDelay = true;

            this.SyncLogger.Debug($"{Name}: Opening connection to: {ipAddress.Ip}:{ipAddress.Port}.");
            // A blocking connect with no timeout, unlike the 3-second limit in ConnectAuth.
            dataSocket.Connect(ipAddress.Ip, ipAddress.Port);
            rcvBuffer = new ReceiveBuffer(dataSocket.ReceiveBufferSize * 2);
        }

        /// <summary>
        /// Sends one ASCII command, then reads until a packet with the same operation name arrives.
        /// CLC packets are ignored, special packets go to HandleSpecialOperation, and any other
        /// name throws InvalidDataException. Returns Unknown with a null response if the peer
        /// closes or nothing matches.
        /// </summary>
        protected VntErrorCode SendCommand(VntCommand command, out VntCommandResponse response)
        {
            var socket = dataSocket ?? authSocket;

            byte[] bytes = Encoding.ASCII.GetBytes(command.Data);

            this.SyncLogger.Debug($"{Name}: Sending message to device: {command.Data}.");

            socket.Send(bytes);

            // Counts receive rounds rather than packets, and the loop gives up after 256 rounds
            // without a matching reply.
            var endOfAttempt = 0;

            do
            {
                // A zero-byte receive means the remote end closed the connection, so waiting
                // longer cannot produce a reply.
                if (rcvBuffer.ReceiveData(socket) == 0)
                {
                    this.SyncLogger.Debug($"{Name}: Connection closed on remote end.");
                    response = null;
                    return VntErrorCode.Unknown;
                }

                string rcvDataPacket;
                VntCommandResponse expectedResponse = null;

                // Drains every complete packet in the buffer before the next receive, so several
                // packets can be handled in one round.
                while ((rcvDataPacket = rcvBuffer.FindDataPacket()) != null)
                {
                    response = VntCommandResponse.Parse(rcvDataPacket);

                    switch (response.OperationName)
                    {
                        case "CLC":
                            this.SyncLogger.Debug($"{Name}: CLC received from device.");
                            break;

                        default:
                        {
                            var specialResponse = HandleSpecialOperation(response);

                            if (specialResponse != null)
                            {
                                this.SyncLogger.Debug($"{Name}: Received special message from device: {response.DataString}.");

                                // DummyCommand marks a special packet that was handled but needs
                                // no reply, so nothing is sent back.
                                if (specialResponse != VntCommand.DummyCommand)
                                {
                                    socket.Send(specialResponse.BinaryData);
                                    this.SyncLogger.Debug($"{Name}: Sending message to device: {specialResponse.Data}.");
                                }
                            }
                            else
                            {
                                if (response.OperationName != command.OperationName)
                                {
                                    this.SyncLogger.Debug($"{Name}: Unexpected message from device: {response.DataString}.");
                                    // Any unrecognized packet aborts the whole exchange with an
                                    // exception instead of being skipped.
                                    throw new InvalidDataException();
                                }

                                // If several matching packets arrive in one round, the last one
                                // parsed is returned.
                                expectedResponse = response;
                            }
                        }
                        break;
                    }
                }

                if (expectedResponse != null)
                {
                    response = expectedResponse;
                    // Lets the subclass inspect or adjust the response before its ErrorCode is
                    // read and returned.
                    EvaluateResponseErrorCode(response);
                    return response.ErrorCode;
                }

                ++endOfAttempt;
                // Called only after a round that produced no match, before the next receive.
                rcvBuffer.ShiftBuffer();
            }
            while (endOfAttempt < 256);

            response = null;
            this.SyncLogger.Debug($"{Name}: Device did not respond to {command.OperationName} message.");
            return VntErrorCode.Unknown;
        }
     

        /// <summary>
        /// Copies dataSize bytes from the start of sourceBuffer to destinationOffset and grows the
        /// destination to exactly the size needed. For example, with length 10, offset 8 and size
        /// 5, a 13-byte array gets the old 10 bytes, the 5 new bytes land at index 8, and the
        /// offset becomes 13.
        /// </summary>
        protected void AppendBufferData(byte[] sourceBuffer, ref byte[] destinationBuffer, ref int destinationOffset,
            int dataSize)
        {
            if (destinationOffset + dataSize > destinationBuffer.Length)
            {
                var newBuffer = new byte[destinationOffset + dataSize];
                Array.Copy(destinationBuffer, newBuffer, destinationBuffer.Length);
                destinationBuffer = newBuffer;
            }

            Array.Copy(sourceBuffer, 0, destinationBuffer, destinationOffset, dataSize);
            destinationOffset += dataSize;
        }

        protected virtual VntCommand HandleSpecialOperation(VntCommandResponse commandResponse)
        {
            return null;
        }

        /// <summary>
        /// Returns the index of the first '#' in the range from startIndex up to but not including
        /// lastIndex, or -1. For example, for "AB#C" with range 0 to 4 it returns 2.
        /// </summary>
        protected int FindEndOfDataPacket(byte[] data, int startIndex, int lastIndex)
        {
            for (int i = startIndex; i < lastIndex; ++i)
            {
                if (data[i] == '#')
                {
                    return i;
                }
            }

            return -1;
        }

        protected abstract void EvaluateResponseErrorCode(VntCommandResponse response);

        /// <summary>
        /// Returns quietly when the manager is busy. Otherwise it runs Disconnect on the thread
        /// pool and then marks the device offline.
        /// </summary>
        public async Task TryDisconnect()
        {
            if (!SetIsWorking())
            {
                return;
            }

            Logger.Debug("Device {0}: disconnecting", this.Name);

            await Task.Run(Disconnect);

            Logger.Debug("Device {0}: disconnected", this.Name);

            IsOnline = false;

            SetIsNotWorking();
        }

        /// <summary>
        /// The default only sleeps. Subclasses override it and call DisconnectAuth or
        /// DisconnectData for the sockets they opened.
        /// </summary>
        protected virtual void Disconnect()
        {
            Thread.Sleep(5);
        }

        protected void DisconnectAuth()
        {
            Disconnect(ref authSocket);
        }

        protected void DisconnectData()
        {
            Disconnect(ref dataSocket);
        }

        /// <summary>
        /// Clears the field before closing, so a repeated call finds null and only logs instead of
        /// closing the same socket twice.
        /// </summary>
        private void Disconnect(ref Socket socket)
        {
            if (socket != null)
            {
                var oldSocket = socket;
                socket = null;

                // The remote endpoint is read before Close, while the socket still reports it, and
                // is used only for log text.
                var endPoint = oldSocket.RemoteEndPoint as IPEndPoint;

                this.SyncLogger.Debug(
                    endPoint == null ? $"{Name}: Closing connection." : $"{Name}: Closing connection to {FormatIPAddress(endPoint.Address)}:{endPoint.Port}");

                // Close with a timeout allows up to 500 ms for queued outgoing data to be sent.
                oldSocket.Close(500);

                this.SyncLogger.Debug(
                    endPoint == null ? $"{Name}: Connection closed." : $"{Name}: Connection to {FormatIPAddress(endPoint.Address)}:{endPoint.Port} closed.");
            }
            else
            {
                this.SyncLogger.Debug(
                    $"{Name}: Connection already closed / Connection closing was already initialized.");
            }
        }

        private string FormatIPAddress(IPAddress address)
        {
            if (address.IsIPv4MappedToIPv6)
            {
                var bytes = address.GetAddressBytes();

                if (bytes.Length == 16)
                {
                    return $"{bytes[12]}.{bytes[13]}.{bytes[14]}.{bytes[15]}";
                }
            }

            return address.ToString();
        }

        /// <summary>
        /// IsSynchronizing is reset in the finally block, so it clears even on exception. The token
        /// passed to Task.Run only stops SynchronizeDeviceJobs from starting and does not interrupt
        /// it once running.
        /// </summary>
        public async Task<bool> SendDeviceJobs(CancellationToken cancellationToken)
        {
            Logger.Debug("Device {0}: device jobs sending", Name);

            IsSynchronizing = true;

            bool result;

            try
            {
                result = await Task.Run(SynchronizeDeviceJobs, cancellationToken);
            }
            finally
            {
                IsSynchronizing = false;
            }

            Logger.Debug("Device {0}: device jobs sent", Name);

            return result;
        }

        protected abstract bool SynchronizeDeviceJobs();

        /// <summary>
        /// Same IsSynchronizing bracketing as SendDeviceJobs, and the bool from
        /// SynchronizeTransactions is discarded.
        /// </summary>
        private async Task ReadTransactions(CancellationToken cancellationToken)
        {
            Logger.Debug("{0}: transactions reading", this.Name);

            IsSynchronizing = true;

            try
            {
                await Task.Run(SynchronizeTransactions, cancellationToken);
            }
            finally
            {
                IsSynchronizing = false;
            }

            Logger.Debug("{0}: transactions read", this.Name);
        }

        protected abstract bool SynchronizeTransactions();

        /// <summary>
        /// Returns the ids reported by SynchronizeChildEntityJobs, and Synchronize passes them back
        /// to its caller.
        /// </summary>
        private async Task<IEnumerable<int>> SendChildEntityJobs(CancellationToken cancellationToken)
        {
            Logger.Debug("{0}: entities jobs sending", Name);

            IsSynchronizing = true;

            IEnumerable<int> result;

            try
            {
                result = await Task.Run(SynchronizeChildEntityJobs, cancellationToken);
            }
            finally
            {
                IsSynchronizing = false;
            }

            Logger.Debug("{0}: entities jobs sent", Name);

            return result;
        }

        protected abstract IEnumerable<int> SynchronizeChildEntityJobs();

        /// <summary>
        /// The start time is taken before any work, so the saved date marks when the cycle began.
        /// If SendDeviceJobs returns false, the result is empty and no date is saved. Exceptions
        /// from any step propagate and also skip the save.
        /// </summary>
        public async Task<IEnumerable<int>> Synchronize(CancellationToken cancellationToken)
        {
            var affectedObjects = Enumerable.Empty<int>();
            var dt = DateTime.Now;
            if (await SendDeviceJobs(cancellationToken))
            {
                await ReadTransactions(cancellationToken);

                affectedObjects = await SendChildEntityJobs(cancellationToken);
                SaveDeviceLastSynchronizationDate(dt);
            }

            return affectedObjects;
        }

        private void SendIsOnlineMessage()
        {
            SendMessage(new SeaNetDeviceOnlineMessage<TDevice>(Id, IsOnline));
        }

        private void SendIsSynchronizingMessage()
        {
            SendMessage(new SeaNetDeviceSynchronizingMessage<TDevice>(Id, IsSynchronizing));
        }

        private void SendLastSynchronizationTimeMessage()
        {
            SendMessage(new SeaNetDeviceSynchronizationTimeMessage<TDevice>(Id, LastSynchronization));
        }

        /// <summary>
        /// Without a messenger, state changes are still stored but nobody is notified.
        /// </summary>
        private void SendMessage<TMessage>(TMessage message)
        {
            if (seaNetMessenger == null)
            {
                return;
            }

            seaNetMessenger.Send(message);
        }

        /// <summary>
        /// Closes and clears both sockets when called through Dispose(). The class has no
        /// finalizer, and the false path does nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (authSocket != null)
                {
                    authSocket.Close();
                    authSocket.Dispose();
                    authSocket = null;
                }

                if (dataSocket != null)
                {
                    dataSocket.Close();
                    dataSocket.Dispose();
                    dataSocket = null;
                }
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Test-and-set under the lock. Only the first caller gets true, and later callers get
        /// false until SetIsNotWorking runs.
        /// </summary>
        protected bool SetIsWorking()
        {
            lock (semaphore)
            {
                if (isWorking)
                {
                    return false;
                }

                isWorking = true;
            }

            return true;
        }

        /// <summary>
        /// Returns false when the flag was already clear, otherwise clears it so the next connect
        /// or disconnect can proceed.
        /// </summary>
        protected bool SetIsNotWorking()
        {
            lock (semaphore)
            {
                if (!isWorking)
                {
                    return false;
                }

                isWorking = false;
            }

            return true;
        }

        /// <summary>
        /// Saves the date and the current SoftwareVersion through the synchronization manager
        /// first, then sets LastSynchronization, which sends the time message.
        /// </summary>
        private void SaveDeviceLastSynchronizationDate(DateTime lastSynchronization)
        {
            this.synchronizationManager.SaveDeviceSynchronizationData(Id, lastSynchronization, SoftwareVersion);
            LastSynchronization = lastSynchronization;
        }

        /// <summary>
        /// A plain lock object shared by SetIsWorking and SetIsNotWorking, despite its name.
        /// </summary>
        private object semaphore = new object();

        #endregion
    }
}
