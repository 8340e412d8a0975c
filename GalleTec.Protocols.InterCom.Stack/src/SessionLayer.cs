/*
 * Runs the session layer on top of a transport that sends one PDU at a time. CreateSession builds
 * an unregistered master session, and its Connect goes through Open, which registers it and queues
 * the Connect PDU. SendNext hands one queued Outgoing to the transport. PduSent completes it and
 * starts the next. PduReceived finds the session by key, opens slave sessions on a received
 * Connect and dispatches everything else. The session table, the send queue and the in-flight slot
 * are shared and changed only under locker. Events are raised outside it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using NLog;
using GalleTec.Protocols.InterCom.Net;
using GalleTec.Protocols.InterCom.Net.Network;
using GalleTec.Protocols.InterCom.Net.Session;
using GalleTec.Protocols.InterCom.Net.Transport;
using GalleTec.Protocols.InterCom.Net.Utilities;
using GalleTec.Utility.Logging;

namespace GalleTec.Protocols.InterCom.Stack
{
    /// <summary>
    /// Sessions over the transport layer. A session is known by remote address, port and direction;
    /// the master opens it with a Connect PDU that carries the presentation layer's connect PDU,
    /// and it is connected once the transport layer has the Connect acknowledged. The PDUs of all
    /// sessions wait in one send queue, because the transport layer sends one PDU at a time. Each
    /// session numbers its PDUs in the frame counter, so a PDU that was sent again is dropped.
    /// The master sends a keep-alive when the session was idle for half its keep-alive timeout, so
    /// the line is never quiet for the whole timeout; a PDU that no retry gets through ends the
    /// session.
    /// </summary>
    public class SessionLayer : ISessionLayer, ISessionLayerStatistics
    {
        /// <summary>
        /// Passed on every SendPdu call. A PDU that still fails after these retries comes back as
        /// false in PduSent and closes its session.
        /// </summary>
        private const int RetryCount = 3;

        private static readonly Logger Logger = LogHelper.GetLogger<SessionLayer>();

        private readonly ITransportLayer transportLayer;
        private readonly object locker = new object();
        /// <summary>
        /// Keyed by remote address value, port and local direction. The same peer and port can hold
        /// one master session and one slave session, but never two of the same direction.
        /// </summary>
        private readonly Dictionary<(ulong, int, SessionDirection), Session> sessions = new Dictionary<(ulong, int, SessionDirection), Session>();
        /// <summary>
        /// Not readonly, because Close replaces it with a copy that leaves out a failed session's
        /// PDUs.
        /// </summary>
        private Queue<Outgoing> sendQueue = new Queue<Outgoing>();
        /// <summary>
        /// The one PDU handed to the transport and not yet reported by PduSent. It is null when the
        /// transport is idle, which is the only state in which SendNext starts another PDU.
        /// </summary>
        private Outgoing inFlight;

        public SessionLayer(ITransportLayer transportLayer)
        {
            this.transportLayer = transportLayer;
            this.transportLayer.PduReceived += TransportLayerOnPduReceived;
            this.transportLayer.PduSent += TransportLayerOnPduSent;
        }

        public event EventHandler<SessionConnectedEventArgs> SessionConnected;

        /// <summary>
        /// Statistics counters, exposed through GetStatistics, which returns this layer itself.
        /// </summary>
        public int PdusSent { get; private set; }
        public int UnexpectedAcks { get; private set; }
        public int BadPdus { get; private set; }
        public int SessionsReceieved { get; private set; }
        public int DataPdusReceived { get; private set; }
        public int DuplicatesReceived { get; private set; }
        public int DisconnectsReceived { get; private set; }
        public int UnknownPdus { get; private set; }
        public int SessionErrors { get; private set; }
        public int KeepAlivesSent { get; private set; }
        public int KeepAliveTimeouts { get; private set; }
        public int SessionsOpened { get; private set; }
        public int SessionsClosed { get; private set; }
        /// <summary>
        /// These two are read under locker because other threads change the queue and the table
        /// under it.
        /// </summary>
        public int SendQueueSize { get { lock (locker) return sendQueue.Count; } }
        public int SessionCount { get { lock (locker) return sessions.Count; } }

        public void Start()
        {
            transportLayer.Start();
        }

        /// <summary>
        /// Open sessions end locally (Disconnected is raised) without telling the remote side.
        /// </summary>
        public void Stop()
        {
            Session[] open;
            lock (locker)
            {
                // Done under the lock, so no further PDU is started. The closing itself happens
                // outside the lock, because Close takes the lock again and raises Disconnected.
                open = sessions.Values.ToArray();
                sendQueue.Clear();
                // A PduSent that still arrives for the dropped PDU then finds no in-flight PDU and
                // counts as an unexpected ack.
                inFlight = null;
            }

            foreach (var session in open)
                Close(session, false);

            transportLayer.Stop();
        }

        public ISessionLayerMasterSession CreateSession(NetworkAddress destination, int port, TimeSpan keepAliveTimeout)
        {
            // The session stays unregistered and without a timer until its Connect calls Open.
            // Only sessions made here are master sessions with a keep-alive timeout.
            return new Session(this, destination, port, SessionDirection.MasterToSlave, keepAliveTimeout);
        }

        public ISessionLayerStatistics GetStatistics()
        {
            return this;
        }

        public void Dispose()
        {
            // Dispose only unsubscribes and stops timers. Sessions stay marked open, and
            // Disconnected is not raised.
            transportLayer.PduReceived -= TransportLayerOnPduReceived;
            transportLayer.PduSent -= TransportLayerOnPduSent;

            lock (locker)
            {
                // Stopping the timers keeps keep-alive callbacks from writing after disposal.
                foreach (var session in sessions.Values)
                    session.StopKeepAlive();
            }
        }

        protected virtual void RaiseSessionConnected(SessionConnectedEventArgs e)
        {
            // Copying the delegate first keeps an unsubscribe on another thread from nulling it
            // between the test and the call.
            var handler = SessionConnected;
            if (handler != null)
                handler(this, e);
        }

        private void Open(Session session, PacketBuffer connectPdu)
        {
            Session replaced;
            lock (locker)
            {
                // A Session object can be open only once at a time.
                if (session.IsOpen)
                    throw new InvalidOperationException("Session is already connected");

                // An older session registered under the same key is remembered, and this one then
                // takes its place in the table.
                sessions.TryGetValue(session.Key, out replaced);
                session.IsOpen = true;
                sessions[session.Key] = session;
                // Queued under the same lock as the registration, so the first Connect of a
                // Session object takes frame counter 0.
                Enqueue(session, connectPdu, SessionPduType.Connect);
            }

            // A session that a second connect to the same port and destination replaces ends here.
            if (replaced != null)
                Close(replaced, false);

            // SendNext does nothing while another PDU is in flight, so the Connect waits its turn
            // in the queue.
            SendNext();
        }

        private void Write(Session session, PacketBuffer data, SessionPduType type)
        {
            lock (locker)
            {
                // The keep-alive timer relies on this exception once the session has closed.
                if (!session.IsOpen)
                    throw new InvalidOperationException("Session is not connected");

                // A keep-alive is not needed while other PDUs of the session are on their way.
                if (type == SessionPduType.KeepAlive)
                {
                    // Because && binds tighter than ||, the keep-alive is skipped when this
                    // session has a PDU in flight or any PDU queued. Enqueuing those PDUs already
                    // restarted the timer.
                    if (inFlight != null && inFlight.Session == session || sendQueue.Any(o => o.Session == session))
                        return;
                    // Counted only when the keep-alive is actually queued.
                    KeepAlivesSent++;
                }

                Enqueue(session, data, type);
            }

            SendNext();
        }

        /// <summary>
        /// A local disconnect still sends the PDUs queued before it, then the Disconnect PDU; a
        /// failed or remote-closed session drops what it had queued.
        /// </summary>
        private void Close(Session session, bool local)
        {
            lock (locker)
            {
                // A second close is a no-op, for example a remote Disconnect that arrives after a
                // local one.
                if (!session.IsOpen)
                    return;

                session.IsOpen = false;
                Session registered;
                // The entry is removed only if the key still maps to this object. When Open or a
                // received Connect has already registered a replacement, closing the old session
                // must leave the new entry in place.
                if (sessions.TryGetValue(session.Key, out registered) && registered == session)
                    sessions.Remove(session.Key);

                if (local)
                {
                    SessionsClosed++;
                    // Enqueue does not check IsOpen, so the Disconnect is queued behind the
                    // session's earlier PDUs and takes the next frame counter.
                    Enqueue(session, new PacketBuffer { SesDataLength = PacketBuffer.SesHeaderLength }, SessionPduType.Disconnect);
                }
                else
                {
                    // A PDU of this session that is already in flight stays with the transport.
                    // PduSent then ignores its result, because the session is no longer open.
                    sendQueue = new Queue<Outgoing>(sendQueue.Where(o => o.Session != session));
                }
            }

            // Runs outside the lock, so Disconnected handlers never run while locker is held.
            session.StopKeepAlive();
            session.RaiseDisconnected();

            // Only a local close has queued a new PDU.
            if (local)
                SendNext();
        }

        // Called under locker.
        private void Enqueue(Session session, PacketBuffer buffer, SessionPduType type)
        {
            buffer.Destination = session.RemoteAddress;
            buffer.Direction = session.Direction;
            buffer.Port = session.Port;
            // Counters are taken in queue order, so consecutive PDUs of one session carry
            // consecutive counters modulo 16.
            buffer.FrameCounter = session.NextFrameCounter();
            buffer.SessionDataType = (int)type;
            // Idle time is counted from queuing, not from sending. Before StartKeepAlive there is
            // no timer, and this does nothing.
            session.RestartKeepAlive();

            sendQueue.Enqueue(new Outgoing(session, buffer, type));
        }

        private void SendNext()
        {
            Outgoing next;
            lock (locker)
            {
                // This keeps one PDU at a time at the transport.
                if (inFlight != null || sendQueue.Count == 0)
                    return;

                // Dequeued and marked in flight in one step, so two threads calling SendNext can't
                // both send.
                next = inFlight = sendQueue.Dequeue();
                PdusSent++;
            }

            // Called outside the lock. The result comes back through TransportLayerOnPduSent.
            transportLayer.SendPdu(next.Buffer, RetryCount);
        }

        private void TransportLayerOnPduSent(object sender, DataEventArgs<bool> e)
        {
            Outgoing done;
            lock (locker)
            {
                // Whatever PduSent reports belongs to the one PDU in flight, and taking it frees
                // the slot for the next.
                done = inFlight;
                inFlight = null;
            }

            if (done == null)
            {
                // This happens, for example, after Stop has cleared the in-flight PDU.
                UnexpectedAcks++;
                return;
            }

            var session = done.Session;
            // The session is null for an orphan Disconnect. A session closed in the meantime needs
            // no handling, and only the queue moves on.
            if (session != null && session.IsOpen)
            {
                if (!e.Data)
                {
                    Logger.Warn("Couldn't send {0} to {1} on port {2}, closing session", done.Type, session.RemoteAddress, session.Port);
                    // A failed keep-alive counts as a timeout, and any other failure counts as a
                    // session error.
                    if (done.Type == SessionPduType.KeepAlive)
                        KeepAliveTimeouts++;
                    else
                        SessionErrors++;
                    // A non-local close drops the session's queued PDUs and sends no Disconnect.
                    Close(session, false);
                }
                else if (done.Type == SessionPduType.Connect)
                {
                    // The master is connected only once its Connect is acknowledged, so
                    // keep-alives never precede the Connect.
                    SessionsOpened++;
                    session.StartKeepAlive();
                    session.RaiseConnected();
                }
            }

            // The queue moves on after success and after failure alike.
            SendNext();
        }

        private void TransportLayerOnPduReceived(object sender, DataEventArgs<PacketBuffer> e)
        {
            var pdu = e.Data;
            // The PDU is too short to hold a session header.
            if (pdu.SesDataLength < PacketBuffer.SesHeaderLength)
            {
                BadPdus++;
                return;
            }

            var type = (SessionPduType)pdu.SessionDataType;
            // The remote side sends in the direction opposite to that of its local counterpart.
            var direction = pdu.Direction.Invert();
            Session session, replaced = null;
            var created = false;

            lock (locker)
            {
                // Assuming Invert swaps the two directions, a PDU the remote master sends
                // MasterToSlave is looked up under SlaveToMaster, the direction of the local
                // session that receives it.
                sessions.TryGetValue((pdu.Source.Value, pdu.Port, direction), out session);

                // Only the last counter is compared. With the last counter 5, an incoming 5 is
                // dropped, while an incoming 4 passes. The initial -1 lets the first PDU through.
                if (session != null && session.LastReceivedFrame == pdu.FrameCounter)
                {
                    DuplicatesReceived++;
                    return;
                }

                if (type == SessionPduType.Connect)
                {
                    // Only a remote master opens sessions, so a Connect must arrive on the local
                    // slave side.
                    if (direction != SessionDirection.SlaveToMaster)
                    {
                        BadPdus++;
                        return;
                    }

                    // A new Connect on a known session means the master started over.
                    replaced = session;
                    // The timeout is zero, so this slave-side session never runs a keep-alive
                    // timer.
                    session = new Session(this, pdu.Source, pdu.Port, direction, TimeSpan.Zero) { IsOpen = true };
                    sessions[session.Key] = session;
                    SessionsReceieved++;
                    created = true;
                }

                // The frame is recorded for existing sessions and for a newly created one, so a
                // repeated Connect is caught as a duplicate.
                if (session != null)
                    session.LastReceivedFrame = pdu.FrameCounter;
            }

            if (replaced != null)
                Close(replaced, false);

            if (created)
            {
                // The Connect PDU is handed over with the new session, so the upper layer can read
                // the connect data it carries.
                RaiseSessionConnected(new SessionConnectedEventArgs(session, pdu));
                return;
            }

            if (session == null)
            {
                SessionErrors++;
                Logger.Warn("Got session PDU {0} for unknown session with {1} on port {2}", type, pdu.Source, pdu.Port);
                // The remote side learns that its session is gone here.
                if (type != SessionPduType.Disconnect)
                    SendOrphanDisconnect(pdu.Source, pdu.Port, direction);
                return;
            }

            switch (type)
            {
                case SessionPduType.Data:
                    DataPdusReceived++;
                    // Data is passed on with the same event args the transport raised.
                    session.RaiseDataReceived(e);
                    break;

                case SessionPduType.KeepAlive:
                    // A keep-alive only updates LastReceivedFrame above.
                    break;

                case SessionPduType.Disconnect:
                    DisconnectsReceived++;
                    // A remote close drops the queued PDUs and sends no Disconnect back.
                    Close(session, false);
                    break;

                default:
                    UnknownPdus++;
                    // An unknown type is counted and logged, and the session stays open.
                    Logger.Warn("Got unknown session PDU {0:X2} from {1}", pdu.SessionDataType, pdu.Source);
                    break;
            }
        }

        private void SendOrphanDisconnect(NetworkAddress destination, int port, SessionDirection direction)
        {
            // This bypasses Enqueue: there is no session, so no frame counter is assigned and no
            // timer is touched.
            var buffer = new PacketBuffer
            {
                SesDataLength = PacketBuffer.SesHeaderLength,
                Destination = destination,
                Direction = direction,
                Port = port,
                SessionDataType = (int)SessionPduType.Disconnect,
            };

            lock (locker)
                sendQueue.Enqueue(new Outgoing(null, buffer, SessionPduType.Disconnect));

            SendNext();
        }

        /// <summary>
        /// One queued PDU. Its session is null for an orphan Disconnect, and its type tells PduSent
        /// what success or failure means.
        /// </summary>
        private sealed class Outgoing
        {
            public Outgoing(Session session, PacketBuffer buffer, SessionPduType type)
            {
                Session = session;
                Buffer = buffer;
                Type = type;
            }

            public Session Session { get; private set; }
            public PacketBuffer Buffer { get; private set; }
            public SessionPduType Type { get; private set; }
        }

        /// <summary>
        /// Per-session state: the key parts, the send frame counter, the last received frame and
        /// the keep-alive timer. IsOpen is set only under the layer's locker.
        /// </summary>
        private sealed class Session : ISessionLayerMasterSession
        {
            private readonly SessionLayer layer;
            private readonly TimeSpan keepAliveTimeout;
            /// <summary>
            /// Cycles through 0 to 15, a 4-bit counter.
            /// </summary>
            private int frameCounter;
            /// <summary>
            /// Null for slave sessions, for zero or infinite timeouts, and after StopKeepAlive.
            /// </summary>
            private Timer keepAliveTimer;

            public Session(SessionLayer layer, NetworkAddress remoteAddress, int port, SessionDirection direction, TimeSpan keepAliveTimeout)
            {
                this.layer = layer;
                this.keepAliveTimeout = keepAliveTimeout;
                RemoteAddress = remoteAddress;
                Port = port;
                Direction = direction;
                // -1 never equals a counter from 0 to 15, so the first received PDU is never taken
                // for a duplicate.
                LastReceivedFrame = -1;
            }

            public event EventHandler Connected;
            public event EventHandler Disconnected;
            public event EventHandler<DataEventArgs<PacketBuffer>> DataReceived;

            public NetworkAddress RemoteAddress { get; private set; }
            public int Port { get; private set; }
            public SessionDirection Direction { get; private set; }

            /// <summary>
            /// Must match the key shape of the layer's sessions dictionary.
            /// </summary>
            public (ulong, int, SessionDirection) Key { get { return (RemoteAddress.Value, Port, Direction); } }

            public bool IsOpen { get; set; }
            public int LastReceivedFrame { get; set; }

            public void Connect(PacketBuffer buffer)
            {
                layer.Open(this, buffer);
            }

            public void WriteData(PacketBuffer data)
            {
                layer.Write(this, data, SessionPduType.Data);
            }

            public void Disconnect()
            {
                layer.Close(this, true);
            }

            public int NextFrameCounter()
            {
                var current = frameCounter;
                // For example, 15 is returned and the counter wraps to 0.
                frameCounter = (frameCounter + 1) & 0xF;
                return current;
            }

            public void StartKeepAlive()
            {
                // This Timer constructor does not fire until Change sets a due time in
                // RestartKeepAlive.
                if (keepAliveTimeout > TimeSpan.Zero && keepAliveTimeout != Timeout.InfiniteTimeSpan)
                    keepAliveTimer = new Timer(OnKeepAliveTimer);
                RestartKeepAlive();
            }

            // Each PDU the session sends starts the idle time again.
            public void RestartKeepAlive()
            {
                // A 30 s timeout fires after 15 s idle, then every 15 s while the session stays
                // idle.
                var half = TimeSpan.FromTicks(keepAliveTimeout.Ticks / 2);
                // With no timer this does nothing.
                keepAliveTimer?.Change(half, half);
            }

            public void StopKeepAlive()
            {
                // The field is cleared before disposal, so later RestartKeepAlive calls find null.
                var timer = keepAliveTimer;
                keepAliveTimer = null;
                if (timer != null)
                    timer.Dispose();
            }

            public void RaiseConnected()
            {
                var handler = Connected;
                if (handler != null)
                    handler(this, EventArgs.Empty);
            }

            public void RaiseDisconnected()
            {
                var handler = Disconnected;
                if (handler != null)
                    handler(this, EventArgs.Empty);
            }

            public void RaiseDataReceived(DataEventArgs<PacketBuffer> e)
            {
                var handler = DataReceived;
                if (handler != null)
                    handler(this, e);
            }

            private void OnKeepAliveTimer(object state)
            {
                try
                {
                    // A header-only PDU. It goes through Write, so it is skipped while the session
                    // has other PDUs pending.
                    layer.Write(this, new PacketBuffer { SesDataLength = PacketBuffer.SesHeaderLength }, SessionPduType.KeepAlive);
                }
                catch (InvalidOperationException)
                {
                    // closed in the meantime
                }
            }
        }
    }
}
