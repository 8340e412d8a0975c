/*
 * Adds a presentation step, meaning encryption negotiation plus per-PDU encoding and decoding, on
 * top of a session layer. Outgoing sessions come from CreateSession and send a connect PDU built
 * by their cryptography object. Incoming connections raised by the session layer are routed by
 * port to a registered Server. The Server wraps each one in a Session, which picks a mode from the
 * first PDU. After that, each Session encodes writes and decodes received Crypto or NoCrypto PDUs,
 * and disconnects on a bad check byte, an unsupported mode or an unknown type. All sessions update
 * one set of counters on the layer, which are exposed through the statistics interface.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NLog;
using GalleTec.Protocols.InterCom.Net;
using GalleTec.Protocols.InterCom.Net.Network;
using GalleTec.Protocols.InterCom.Net.Presentation;
using GalleTec.Protocols.InterCom.Net.Session;
using GalleTec.Protocols.InterCom.Net.Utilities;
using GalleTec.Protocols.InterCom.Stack.Crypto;
using GalleTec.Utility.Logging;

namespace GalleTec.Protocols.InterCom.Stack
{
    public class PresentationLayer : IPresentationLayer, IPresentationLayerStatistics
    {
        private static readonly Logger Logger = LogHelper.GetLogger<PresentationLayer>();
        private readonly ISessionLayer sessionLayer;
        /// <summary>
        /// Keyed by port. A second RegisterServer on the same port makes Dictionary.Add throw, and
        /// each incoming connection is matched against this map by its session's port.
        /// </summary>
        private readonly Dictionary<int, Server> servers = new Dictionary<int, Server>();

        public PresentationLayer(ISessionLayer sessionLayer)
        {
            this.sessionLayer = sessionLayer;
            // Dispose removes this same handler, so incoming connections stop being routed after
            // Dispose.
            this.sessionLayer.SessionConnected += SessionLayerOnSessionConnected;
        }

        /// <summary>
        /// These counters are shared by every Session created by this layer; the sessions increment
        /// them directly.
        /// </summary>
        public int DataPdusReceived { get; private set; }
        public int MissingCryptos { get; private set; }
        public int UnexpectedTypes { get; private set; }
        public int BadCheckBytes { get; private set; }
        public int PdusSent { get; private set; }

        public void Start()
        {
            sessionLayer.Start();
        }

        public void Stop()
        {
            sessionLayer.Stop();
        }

        /// <summary>
        /// The returned session is not connected yet; the caller must call Connect to send the
        /// connect PDU.
        /// </summary>
        public IPresentationLayerMasterSession CreateSession(NetworkAddress destination, int port, TimeSpan keepAliveTimeout, EncryptionSettings settings)
        {
            return new Session(sessionLayer.CreateSession(destination, port, keepAliveTimeout), settings, this);
        }

        public IPresentationLayerServer RegisterServer(int port, params EncryptionSettings[] supportedEncryptions)
        {
            var server = new Server(port, supportedEncryptions);

            servers.Add(port, server);
            return server;
        }

        public void UnregisterServer(IPresentationLayerServer server)
        {
            // The cast only succeeds for a server returned by this layer's RegisterServer.
            // Removing a port that is not registered does nothing.
            servers.Remove(((Server)server).Port);
        }

        public IPresentationLayerStatistics GetStatistics()
        {
            // Returns the layer itself, so the caller reads live counters rather than a snapshot.
            return this;
        }

        public void Dispose()
        {
            sessionLayer.SessionConnected -= SessionLayerOnSessionConnected;
        }

        internal static byte ComputeCheckByte(PacketBuffer data)
        {
            // The CRC-8 covers AppDataLength bytes starting at raw offset 13. Key requests and
            // responses compare it with PrsCheckByte.
            return Crc8.Compute(data.RawData, 13, data.AppDataLength);
        }

        private void SessionLayerOnSessionConnected(object sender, SessionConnectedEventArgs e)
        {
            Server server;

            // An incoming connection on a port with no registered server is logged and dropped
            // without touching any counter.
            if (!servers.TryGetValue(e.Session.Port, out server))
            {
                Logger.Warn("No server found for port {0}", e.Session.Port);
                e.Session.Disconnect();
                return;
            }

            server.HandleConnect(e, this);
        }

        private class Server : IPresentationLayerServer
        {
            private readonly EncryptionSettings[] supportedEncryptions;

            public Server(int port, EncryptionSettings[] supportedEncryptions)
            {
                Port = port;
                this.supportedEncryptions = supportedEncryptions;
            }

            public event EventHandler<DataEventArgs<IPresentationLayerSession>> SessionConnected;

            public int Port { get; private set; }

            public void HandleConnect(SessionConnectedEventArgs evnt, PresentationLayer layer)
            {
                // Connected is subscribed before HandleConnect runs, because HandleConnect raises
                // Connected synchronously on success; subscribing afterwards would lose the
                // Server's SessionConnected event.
                var session = new Session(evnt.Session, layer);

                session.Connected += (s, ev) =>
                    {
                        RaiseSessionConnected(new DataEventArgs<IPresentationLayerSession>(session));
                    };

                session.HandleConnect(supportedEncryptions, evnt.Buffer);
            }

            private void RaiseSessionConnected(DataEventArgs<IPresentationLayerSession> e)
            {
                var handler = SessionConnected;
                if (handler != null) handler(this, e);
            }
        }
        
        /// <summary>
        /// Used for both directions. masterSession is set only by the outgoing constructor, so
        /// Connect works only on sessions returned by CreateSession.
        /// </summary>
        private sealed class Session : IPresentationLayerMasterSession
        {
            private readonly ISessionLayerSession session;
            private readonly PresentationLayer layer;
            private readonly ISessionLayerMasterSession masterSession;

            /// <summary>
            /// On accepted sessions this stays null until HandleConnect picks a mode, so
            /// EncryptionSettings and WriteData need a completed negotiation.
            /// </summary>
            private SessionCryptographyBase cryptography;

            public Session(ISessionLayerMasterSession masterSession, EncryptionSettings settings, PresentationLayer layer)
                : this(masterSession, layer)
            {
                this.masterSession = masterSession;
                this.cryptography = SessionCryptographyBase.Create(settings);

                // UnderlyingOnConnected reports the connection only for mode None. Encrypted
                // master sessions are reported connected only after a valid Key Response.
                this.masterSession.Connected += UnderlyingOnConnected;
            }

            public Session(ISessionLayerSession session, PresentationLayer layer)
            {
                this.session = session;
                this.layer = layer;

                // NOTE: Don't wait for layer Connected event since the physical layer might not offer that event
                this.session.Disconnected += UnderlyingOnDisconnected;
                this.session.DataReceived += UnderlyingOnDataReceived;
            }


            public event EventHandler Connected;
            public event EventHandler Disconnected;
            public event EventHandler<DataEventArgs<PacketBuffer>> DataReceived;

            public EncryptionSettings EncryptionSettings { get { return cryptography.Settings; } }

            public NetworkAddress RemoteAddress { get { return session.RemoteAddress; } }
            public int Port { get { return session.Port; } }
            public SessionDirection Direction { get { return session.Direction; } }

            public void Connect()
            {
                // The cryptography object supplies the connect PDU that the session layer carries
                // with its connect.
                masterSession.Connect(cryptography.CreateConnectPdu());
            }

            public void WriteData(PacketBuffer data)
            {
                // Encoding and sending happen under one lock. With concurrent writers, each PDU
                // therefore reaches the session layer in the order it was encoded.
                lock (cryptography)
                {
                    var pduType = cryptography.Encode(data);

                    layer.PdusSent++;

                    Send(pduType, data);
                }
            }

            public void Disconnect()
            {
                session.Disconnect();
            }

            /// <summary>
            /// The first PDU of an accepted session decides its mode. NoCrypto is accepted only if
            /// some supported setting has mode None. KeyRequest selects the first supported setting
            /// whose mode matches the requested one.
            /// </summary>
            public void HandleConnect(EncryptionSettings[] supportedEncryptions, PacketBuffer data)
            {
                var pduType = (PresentationPduType)data.PresentationDataType;

                switch (pduType)
                {
                    case PresentationPduType.NoCrypto:
                        // All returns true on an empty array, so a server registered with no
                        // encryption settings rejects NoCrypto as well.
                        if (supportedEncryptions.All(e => e.Mode != EncryptionMode.None))
                        {
                            Logger.Warn("Received unsupported crypto mode None for port {0}", Port);
                            layer.MissingCryptos++;
                            Disconnect();
                            return;
                        }
                        // The session uses the shared None settings, not the instance registered
                        // with the server.
                        this.cryptography = SessionCryptographyBase.Create(EncryptionSettings.None);
                        RaiseConnected();
                        break;

                    case PresentationPduType.KeyRequest:
                        // The requested mode is the first byte after the header, at
                        // HeaderDataOffset.
                        var mode = (EncryptionMode) data.RawData[PacketBuffer.HeaderDataOffset];
                        var encryptionSettings = supportedEncryptions.FirstOrDefault(e => e.Mode == mode);
                        if (encryptionSettings == null)
                        {
                            Logger.Warn("Received unsupported crypto mode {0} for port {1}", mode, Port);
                            layer.MissingCryptos++;
                            Disconnect();
                            return;
                        }
                        // Assigning here makes EncryptionSettings.Mode readable for the log lines
                        // below, including when validation fails.
                        this.cryptography = SessionCryptographyBase.Create(encryptionSettings);

                        if (data.PrsCheckByte != ComputeCheckByte(data))
                        {
                            layer.BadCheckBytes++;

                            Logger.Warn("Got bad check byte in Key Request");
                            Disconnect();
                            return;
                        }

                        // A null response means the cryptography object rejected the request.
                        var response = cryptography.HandleKeyRequest(data);
                        if (response == null)
                        {
                            Logger.Warn("Received bad Key Request in {0}", EncryptionSettings.Mode);
                            layer.MissingCryptos++;
                            Disconnect();
                            return;
                        }
                        Logger.Debug("Received Key Request in {0}", EncryptionSettings.Mode);
                        // The Key Response is sent before Connected is raised, so it goes out
                        // before any server handler can write data on the session.
                        Send(PresentationPduType.KeyResponse, response);

                        RaiseConnected();
                        break;

                    default:
                        // Any other first PDU, such as Crypto, ends the connection.
                        layer.UnexpectedTypes++;
                        Logger.Warn("Got unsupported presentation session connect PDU: {0:X2}", data.PresentationDataType);
                        Disconnect();
                        return;
                }
            }

            private void RaiseConnected()
            {
                var handler = Connected;
                if (handler != null) handler(this, EventArgs.Empty);
            }

            private void RaiseDisconnected()
            {
                var handler = Disconnected;
                if (handler != null) handler(this, EventArgs.Empty);
            }

            private void RaiseDataReceived(DataEventArgs<PacketBuffer> e)
            {
                var handler = DataReceived;
                if (handler != null) handler(this, e);
            }

            private void Send(PresentationPduType pduType, PacketBuffer data)
            {
                // This overwrites the type field in the caller's buffer, which is then handed on
                // to the session layer.
                data.PresentationDataType = (int) pduType;

                session.WriteData(data);
            }

            private void UnderlyingOnConnected(object sender, EventArgs e)
            {
                // Fires only for master sessions, since only their constructor subscribes to
                // masterSession.Connected.
                if (EncryptionSettings.Mode == EncryptionMode.None)
                {
                    RaiseConnected();
                }
            }

            private void UnderlyingOnDisconnected(object sender, EventArgs e)
            {
                RaiseDisconnected();

                // NOTE: never reconnect
            }

            private void UnderlyingOnDataReceived(object sender, DataEventArgs<PacketBuffer> e)
            {
                // Only the low 8 bits of PresentationDataType are mapped to the enum; for example,
                // 0x1AB is treated as 0xAB.
                var pduType = (PresentationPduType) (byte) e.Data.PresentationDataType;

                switch (pduType)
                {
                    case PresentationPduType.KeyResponse:
                        // A Key Response is processed only after its check byte matches.
                        // HandleKeyResponse returning true completes an encrypted connect and
                        // raises Connected.
                        if (e.Data.PrsCheckByte != ComputeCheckByte(e.Data))
                        {
                            layer.BadCheckBytes++;
                            Logger.Warn("Got bad check byte in Key Response");
                            Disconnect();
                            return;
                        }
                        if (cryptography.HandleKeyResponse(e.Data))
                        {
                            Logger.Debug("Handled Key Response in {0}", EncryptionSettings.Mode);
                            RaiseConnected();
                            return;
                        }
                        else
                        {
                            layer.MissingCryptos++;
                            Logger.Warn("Got unexpected Key Response in {0}", EncryptionSettings.Mode);
                            Disconnect();
                            return;
                        }

                    case PresentationPduType.NoCrypto:
                    case PresentationPduType.Crypto:
                        // NoCrypto and Crypto both go through Decode, so any mismatch between the
                        // PDU type and the negotiated mode is left to the cryptography object. A
                        // decode failure is counted as a bad check byte.
                        if (!cryptography.Decode(e.Data))
                        {
                            layer.BadCheckBytes++;
                            Disconnect();
                            return;
                        }

                        Logger.Trace("Decoded PDU in {0}", EncryptionSettings.Mode);

                        layer.DataPdusReceived++;

                        // The same event args are forwarded, so listeners see the buffer as Decode
                        // left it.
                        RaiseDataReceived(e);
                        break;

                    default:
                        layer.UnexpectedTypes++;
                        Logger.Warn("Got unsupported presentation PDU: {0:X2}", e.Data.PresentationDataType);
                        Disconnect();
                        break;
                }
            }
        }
    }
}
