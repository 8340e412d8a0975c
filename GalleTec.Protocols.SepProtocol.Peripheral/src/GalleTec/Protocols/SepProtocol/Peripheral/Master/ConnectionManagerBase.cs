/*
 * Runs one command-and-reply exchange at a time over an InterCom client connection, leaving the
 * byte format to subclasses through SerializeCommand and DeserializeResponse. BeginSendReceive
 * stores a pending operation in currentOperation and sends the command bytes. The next packet that
 * arrives takes that operation, clears the slot and completes it through the deserializer.
 * Disconnect clears the connection and fails any pending operation with an IOException.
 * IsConnected follows the connection's own events, and the Task methods wrap the Begin/End pair.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using GalleTec.Protocols.InterCom.Net.Network;
using GalleTec.Protocols.InterCom.Net.Presentation;
using GalleTec.Protocols.InterCom.Service;
using GalleTec.Utility.Core.Async;
using GalleTec.Utility.Logging;
using NLog;

namespace GalleTec.Protocols.SepProtocol.Peripheral.Master
{
    public abstract class ConnectionManagerBase<TCommandBase, TResponseBase>
        : IConnectionManager<TCommandBase, TResponseBase>
        where TCommandBase : class
        where TResponseBase : class
    {
        protected readonly Logger Logger;

        private IClientConnection connection;
        private bool isConnected;
        /// <summary>
        /// Holds at most one pending exchange. It is set by BeginSendReceive and cleared when a
        /// packet arrives, when the send fails or when Disconnect runs. While it is set, a further
        /// BeginSendReceive throws NotSupportedException.
        /// </summary>
        private IOperation currentOperation;

        protected ConnectionManagerBase(IInterComService interCom)
        {
            InterCom = interCom;

            Logger = LogHelper.GetLogger(GetType());
        }

        public event EventHandler Connected;
        public event EventHandler Disconnected;

        public bool IsConnected
        {
            get { return isConnected; }

            private set
            {
                // Events fire only on a change, so setting true twice raises Connected once and
                // never raises Disconnected in between.
                if (isConnected == value)
                {
                    return;
                }

                isConnected = value;

                // The delegate is copied to a local so an unsubscribe on another thread between
                // the null check and the call cannot cause a null invocation.
                var handler = value ? Connected : Disconnected;

                if (handler != null)
                {
                    handler(this, EventArgs.Empty);
                }
            }
        }

        public NetworkAddress RemoteAddress { get; protected set; }

        protected IInterComService InterCom { get; private set; }

        public IAsyncResult BeginSendReceive<TResponse>(TCommandBase command, AsyncCallback callback, object state)
            where TResponse : TResponseBase, new()
        {
            if (currentOperation != null)
            {
                throw new NotSupportedException("Can't send a command before the previous response was received");
            }

            var networkConnection = connection;

            if (networkConnection == null)
            {
                throw new NotSupportedException("Can't send a command when not connected");
            }

            Logger.Debug("Sending {0}", command);

            var data = SerializeCommand(command);

            var asyncResult = new SimpleAsyncResult<TResponse>(callback, state);

            // The operation is stored before Send so that a reply arriving straight away on the
            // receive path finds it; set afterwards, such a packet would see null and be dropped.
            currentOperation = new Operation<TResponse>(asyncResult, DeserializeResponse<TResponse>);

            try
            {
                networkConnection.Send(data.Array, data.Offset, data.Count);
            }
            catch (Exception exception)
            {
                // The async result is faulted and the slot freed so the next command can be sent,
                // then the original exception still reaches the caller.
                currentOperation.CompleteException(exception);
                currentOperation = null;
                throw;
            }

            return asyncResult;
        }

        public TResponse EndSendReceive<TResponse>(IAsyncResult ar) where TResponse : TResponseBase, new()
        {
            // The cast only succeeds when TResponse matches the type given to BeginSendReceive; a
            // SimpleAsyncResult of another response type comes out null and is rejected.
            var asyncResult = ar as SimpleAsyncResult<TResponse>;

            if (asyncResult is null)
            {
                throw new ArgumentException("Expected async result from BeginSendReceive<T>()", "ar");
            }

            return asyncResult.Value;
        }

        /// <summary>
        /// BeginSendReceive and EndSendReceive as one task; a send that fails at once throws here,
        /// and a failure after that, such as an error reply or a lost connection, faults the task.
        /// </summary>
        public Task<TResponse> SendReceiveAsync<TResponse>(TCommandBase command) where TResponse : TResponseBase, new()
        {
            return Task.Factory.FromAsync(
                (callback, state) => BeginSendReceive<TResponse>(command, callback, state),
                EndSendReceive<TResponse>,
                null);
        }

        /// <summary>
        /// The same as SendReceiveAsync, under the name the older callers use.
        /// </summary>
        public Task<TResponse> SendReceive<TResponse>(TCommandBase command) where TResponse : TResponseBase, new()
        {
            return SendReceiveAsync<TResponse>(command);
        }

        protected abstract ArraySegment<byte> SerializeCommand(TCommandBase command);

        protected abstract TResponse DeserializeResponse<TResponse>(ArraySegment<byte> data)
            where TResponse : TResponseBase, new();

        protected void Connect(NetworkAddress address, InterComPort port, EncryptionSettings encryptionSettings)
        {
            // Kept in a local: a disconnect on another thread may clear the field while Connect runs.
            var networkConnection = connection = InterCom.CreateConnection(address, port, encryptionSettings);

            // Connected and PacketReceived are detached again in Disconnect, but Disconnected
            // stays attached, so the event raised by the closing connection can still reset
            // IsConnected.
            networkConnection.Connected += ConnectionOnConnected;
            networkConnection.PacketReceived += ConnectionOnPacketReceived;
            networkConnection.Disconnected += ConnectionOnDisconnected;

            networkConnection.Connect();

            // Read after Connect() returns, from the connection object rather than the requested
            // address.
            RemoteAddress = networkConnection.RemoteAddress;
        }

        protected void Disconnect()
        {
            if (connection is null)
            {
                return;
            }

            var networkConnection = connection;

            // The field is cleared before anything else so BeginSendReceive rejects new commands
            // from this point on.
            connection = null;

            var operation = currentOperation;

            currentOperation = null;

            if (operation != null)
            {
                // The failure is completed on the thread pool, so the caller's callback or task
                // continuation does not run on the thread calling Disconnect.
                ThreadPool.QueueUserWorkItem(s => { operation.CompleteException(new IOException("Connection lost")); });
            }

            networkConnection.Connected -= ConnectionOnConnected;
            networkConnection.PacketReceived -= ConnectionOnPacketReceived;
            networkConnection.Disconnect();
        }

        protected virtual void ConnectionOnConnected(object sender, EventArgs eventArgs)
        {
            IsConnected = true;
        }

        protected virtual void ConnectionOnDisconnected(object sender, EventArgs eventArgs)
        {
            IsConnected = false;
        }

        protected virtual void ConnectionOnPacketReceived(object sender, PacketReceivedEventArgs e)
        {
            // Take-and-clear: each packet completes at most one operation, and a packet arriving
            // with nothing pending is ignored.
            var operation = currentOperation;

            currentOperation = null;

            if (operation is null)
            {
                return;
            }

            operation.Complete(e.Data);
        }

        /// <summary>
        /// Pairs a typed async result with its deserializer so the manager can keep the pending
        /// exchange behind the non-generic IOperation.
        /// </summary>
        private class Operation<TResponse> : IOperation where TResponse : TResponseBase
        {
            private readonly SimpleAsyncResult<TResponse> result;
            private readonly Func<ArraySegment<byte>, TResponse> factory;

            public Operation(SimpleAsyncResult<TResponse> result, Func<ArraySegment<byte>, TResponse> factory)
            {
                this.result = result;
                this.factory = factory;
            }

            public void Complete(ArraySegment<byte> data)
            {
                try
                {
                    var instance = factory(data);

                    // If the deserializer throws, the catch turns that into a faulted result
                    // instead of letting it escape into the connection's receive handler.
                    result.Complete(instance, false);
                }
                catch (Exception exception)
                {
                    CompleteException(exception);
                }
            }

            public void CompleteException(Exception exception)
            {
                result.TryCompleteException(exception, false);
            }
        }

        private interface IOperation
        {
            void Complete(ArraySegment<byte> data);
            void CompleteException(Exception exception);
        }
    }
}
