/*
 * Builds a layered protocol stack over one data link and adapts it to the public service contract.
 * The constructor chains data link, network, transport, session and presentation layers, each
 * wrapping the one below. Start and Stop act on the presentation layer under a lock. Discovery
 * completions from the network layer are re-raised as this object's event, and routing-table
 * requests pass straight to it. Servers and outgoing sessions are wrapped in nested adapters that
 * turn session events into Closed, Connected, Disconnected and PacketReceived. Each server tracks
 * its accepted connections so that closing the server disconnects them.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Linq;
using NLog;
using GalleTec.Protocols.InterCom.Net;
using GalleTec.Protocols.InterCom.Net.DataLink;
using GalleTec.Protocols.InterCom.Net.Network;
using GalleTec.Protocols.InterCom.Net.Physical;
using GalleTec.Protocols.InterCom.Net.Presentation;
using GalleTec.Protocols.InterCom.Net.Session;
using GalleTec.Protocols.InterCom.Net.Transport;
using GalleTec.Protocols.InterCom.Stack;
using GalleTec.Utility.Logging;

#endregion

namespace GalleTec.Protocols.InterCom.Service
{
    public abstract class InterComServiceBase : IInterComService
    {
        #region Constants and Fields

        /// <summary>
        /// Obtained for the runtime type rather than this base class, so a derived service logs
        /// under its own type.
        /// </summary>
        protected readonly Logger Logger;
        /// <summary>
        /// Kept past construction only to serve Statistics; the network layer holds its own
        /// reference for traffic.
        /// </summary>
        private readonly IDataLinkLayer dll;
        private readonly INetworkLayer net;
        private readonly ITransportLayer trp;
        private readonly ISessionLayer ses;
        private readonly IPresentationLayer prs;

        /// <summary>
        /// Serializes Start and Stop so that IsRunning and the presentation layer's start and stop
        /// calls cannot interleave across threads.
        /// </summary>
        private readonly object locker = new object();

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Convenience overload that wraps the physical layer in a SerialDataLinkLayer before
        /// building the rest of the stack.
        /// </summary>
        protected InterComServiceBase(NetworkAddress address, string softwareVersion,
            IPhysicalLayer physicalLayer)
            : this(address, softwareVersion, new SerialDataLinkLayer(physicalLayer))
        {
        }

        protected InterComServiceBase(NetworkAddress address, string softwareVersion,
            IDataLinkLayer dataLinkLayer)
        {
            Logger = LogHelper.GetLogger(GetType());
            Logger.Info("Initializing InterCom with local address {0}", address);

            dll = dataLinkLayer;

            // The network layer receives a one-element array holding this data link, and gets its
            // address and software version before the upper layers are built on it.
            net = new NetworkLayer(new[] { dataLinkLayer })
            {
                LocalAddress = address,
                SoftwareVersion = softwareVersion
            };
            // Order matters: each layer takes the one below it, so transport needs the network
            // layer, session needs transport, and presentation needs session.
            trp = new TransportLayer(net);
            ses = new SessionLayer(trp);
            prs = new PresentationLayer(ses);
            net.DiscoveryCompleted += NetOnDiscoveryCompleted;
        }

        public IDataLinkLayerStatistics Statistics
        {
            // Calls GetStatistics on the data link on every read; nothing is cached here.
            get { return dll.GetStatistics(); }
        }

        #endregion

        #region Public Events

        public event EventHandler<DataEventArgs<DiscoveryResponse[]>> DiscoveryCompleted;

        #endregion

        #region Public Properties

        public NetworkAddress LocalAddress
        {
            get { return net.LocalAddress; }
        }

        public bool IsRunning { get; private set; }

        #endregion

        #region Public Methods

        public void Start()
        {
            lock (locker)
            {
                // A second Start while running returns without touching the stack.
                if (IsRunning)
                    return;

                IsRunning = true;

                Logger.Info("Starting");
                prs.Start();
                Logger.Debug("Started");
            }
        }

        public void Stop()
        {
            lock (locker)
            {
                // Stop before Start, or a second Stop, returns without touching the stack.
                if (!IsRunning)
                    return;

                IsRunning = false;

                Logger.Info("Stopping");
                prs.Stop();
                Logger.Debug("Stopped");
            }
        }

        public void Discover(TimeSpan timeout)
        {
            // Results are not returned here; they arrive through the network layer's
            // DiscoveryCompleted, which this object re-raises.
            net.Discover(timeout);
        }

        public IInterComServer CreateServer(InterComPort listenPort,
            params EncryptionSettings[] supportedEncryptions)
        {
            // The enum is passed as its numeric value, for example OssProtocol becomes 4. A
            // session that arrives before anyone subscribes to ClientConnected is still tracked
            // but not reported.
            var server = prs.RegisterServer((int)listenPort, supportedEncryptions);
            return new Server(server, this);
        }

        public IClientConnection CreateConnection(NetworkAddress destination, InterComPort port,
            EncryptionSettings encryption)
        {
            Logger.Info("Creating connection to {0} for {1} with {2}", destination, port, encryption);
            // The session gets the port's numeric value and a fixed 10-second TimeSpan. The
            // wrapper's Connect is what calls the session's Connect.
            var session = prs.CreateSession(destination, (int)port, TimeSpan.FromSeconds(10), encryption);
            return new ClientConnection(session);
        }

        public void SendRoutingTableRequest(NetworkAddress destination, Action<IRoutingTable> action, Action<Exception> exceptionHandler)
        {
            // Passed straight to the network layer, which invokes the callbacks; this class does
            // not.
            net.SendRoutingTableRequest(destination, action, exceptionHandler);
        }

        #endregion

        protected virtual void RaiseDiscoveryCompleted(DataEventArgs<DiscoveryResponse[]> e)
        {
            // Copying the delegate first means a subscriber removed between the null check and the
            // call cannot cause a NullReferenceException.
            var handler = DiscoveryCompleted;
            if (handler != null)
                handler(this, e);
        }

        /// <summary>
        /// Re-raises with this service as the sender, passing the network layer's event arguments
        /// on unchanged.
        /// </summary>
        private void NetOnDiscoveryCompleted(object sender, DataEventArgs<DiscoveryResponse[]> e)
        {
            RaiseDiscoveryCompleted(e);
        }

        #region Nested Types

        /// <summary>
        /// Adapter over a registered presentation-layer server. It wraps each new session in a
        /// Connection and keeps it in a list until the session disconnects. It reports the
        /// connection through ClientConnected.
        /// </summary>
        private class Server : IInterComServer
        {
            #region Constants and Fields

            private readonly IPresentationLayerServer server;

            private readonly InterComServiceBase owner;

            /// <summary>
            /// Guarded by locking the list itself, because additions come from session-connected
            /// callbacks and removals come from session-disconnected callbacks, which may run on
            /// other threads than Close.
            /// </summary>
            private readonly List<Connection> connections = new List<Connection>();

            #endregion

            #region Constructors and Destructors

            public Server(IPresentationLayerServer server, InterComServiceBase owner)
            {
                this.server = server;
                this.owner = owner;
                this.server.SessionConnected += ServerOnSessionConnected;
            }

            #endregion

            #region Public Events

            public event EventHandler<ClientConnectedEventArgs> ClientConnected;

            #endregion

            #region Public Properties

            public InterComPort Port
            {
                // Casts the presentation layer's integer port back to the enum; a value outside
                // the defined members still casts without error.
                get { return (InterComPort)server.Port; }
            }

            #endregion

            #region Public Methods

            public void Close()
            {
                // The server is unregistered first, and only then are its tracked connections
                // closed.
                owner.prs.UnregisterServer(server);

                // Each Close disconnects a session, whose Disconnected handler removes that entry
                // from this same list. The loop therefore walks a snapshot outside the lock,
                // because enumerating the live list would fail if a removal ran during it.
                Connection[] disconnect;
                lock (connections)
                {
                    disconnect = connections.ToArray();
                }

                foreach (var connection in disconnect)
                {
                    connection.Close();
                }
            }

            #endregion

            #region Methods

            private void ServerOnSessionConnected(object sender, DataEventArgs<IPresentationLayerSession> e)
            {
                // The removal handler is attached before the connection is added, and the
                // Connection constructor has already hooked the same session's events.
                var connection = new Connection(e.Data);
                e.Data.Disconnected += (s, ev) =>
                {
                    lock (connections)
                        connections.Remove(connection);
                };

                // Added before ClientConnected fires, so Server.Close also covers connections
                // whose subscribers are still handling the event.
                lock (connections)
                    connections.Add(connection);

                var handler = ClientConnected;
                if (handler != null)
                    handler(this, new ClientConnectedEventArgs(connection));
            }

            #endregion
        }

        /// <summary>
        /// Presents a presentation-layer session as an IConnection. Outgoing bytes are wrapped into
        /// packets, incoming packets are raised as PacketReceived, and the session's disconnection
        /// is raised as Closed.
        /// </summary>
        private class Connection : IConnection
        {
            #region Constants and Fields

            private readonly IPresentationLayerSession session;

            #endregion

            #region Constructors and Destructors

            public Connection(IPresentationLayerSession session)
            {
                this.session = session;
                this.session.DataReceived += SessionOnDataReceived;
                this.session.Disconnected += SessionOnDisconnected;
            }

            #endregion

            #region Properties

            public event EventHandler<PacketReceivedEventArgs> PacketReceived;

            public event EventHandler Closed;

            public NetworkAddress RemoteAddress
            {
                get { return session.RemoteAddress; }
            }

            #endregion

            #region Public Methods

            public void Send(byte[] buffer, int offset, int count)
            {
                // The count bytes starting at offset are wrapped into a PacketBuffer as
                // application data before the session writes them.
                session.WriteData(PacketBuffer.CreateFromAppData(buffer, offset, count));
            }

            public void Close()
            {
                // Closed is not raised here; it fires when the session later reports Disconnected.
                session.Disconnect();
            }

            private void SessionOnDataReceived(object sender, DataEventArgs<PacketBuffer> e)
            {
                // Each received PacketBuffer becomes a PacketReceivedEventArgs, whose Data slices
                // out the buffer's application bytes.
                var handler = PacketReceived;
                if (handler != null)
                    handler(this, new PacketReceivedEventArgs(e.Data));
            }

            #endregion

            #region Methods

            private void SessionOnDisconnected(object sender, EventArgs e)
            {
                var handler = Closed;
                if (handler != null)
                    handler(this, e);
            }

            #endregion
        }

        #region Nested Types

        /// <summary>
        /// Adapter for outgoing connections over a master session, adding Connect, Disconnect and
        /// their events. Both this class and the base subscribe to the session's Disconnected
        /// event, so one disconnection raises Disconnected here and Closed from the base.
        /// </summary>
        private class ClientConnection : Connection, IClientConnection
        {
            #region Constants and Fields

            /// <summary>
            /// The same session object the base holds, kept under the master-session type to reach
            /// Connect and the Connected event.
            /// </summary>
            private readonly IPresentationLayerMasterSession session;

            #endregion

            #region Constructors and Destructors

            public ClientConnection(IPresentationLayerMasterSession session)
                : base(session)
            {
                this.session = session;
                this.session.Connected += SessionOnConnected;
                // This private handler is separate from the base class's private handler of the
                // same name, so both run.
                this.session.Disconnected += SessionOnDisconnected;
            }

            #endregion

            #region Public Events

            public event EventHandler Connected;

            public event EventHandler Disconnected;

            #endregion

            #region Public Methods

            public void Connect()
            {
                session.Connect();
            }

            public void Disconnect()
            {
                // Makes the same call as the base Close; the two differ only in which interface
                // exposes them.
                session.Disconnect();
            }

            private void SessionOnConnected(object sender, EventArgs e)
            {
                var handler = Connected;
                if (handler != null)
                    handler(this, e);
            }

            private void SessionOnDisconnected(object sender, EventArgs e)
            {
                var handler = Disconnected;
                if (handler != null)
                    handler(this, e);
            }

            #endregion
        }

        #endregion

        #endregion
    }
}
