/*
 * Bridges service clients to the DDCP protocol through one DdcpServer that is started in the
 * constructor and stopped in Dispose. Client calls build request datagrams and send them through
 * the server. Responses arrive through the server's ResponseReceived event, are sorted by datagram
 * type, copied into response objects and pushed to every registered callback channel. The listener
 * list is shared by EnableCallbacks and InvokeCallbacks, so each touches it only under a lock on
 * the list. Network address or availability changes make the server rescan its networks.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.NetworkInformation;
using System.ServiceModel;
using NLog;
using GalleTec.Protocols.Ddcp;
using GalleTec.Protocols.Ddcp.Fields;
using ObroRio.DdcpService.Common;
using DatagramType = GalleTec.Protocols.Ddcp.Datagram.DatagramType;

namespace ObroRio.DdcpService.Core
{
    /// <summary>
    /// A single instance serves every client, so all clients share one server and one listener
    /// list.
    /// </summary>
    [ServiceBehavior(
        InstanceContextMode = InstanceContextMode.Single)]
    internal class DdcpServiceImpl : IDdcpService, IDisposable
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        private readonly DdcpServer server = new DdcpServer();

        /// <summary>
        /// Callback channels of clients that opted in; it is read and written both from service
        /// calls and from the server's response event, always under a lock on the list itself.
        /// </summary>
        private readonly List<IDdcpServiceCallback> listeners = new List<IDdcpServiceCallback>();

        public DdcpServiceImpl()
        {
            // The handler is attached before Start, so a response that arrives right after the
            // server starts still reaches the listeners.
            server.ResponseReceived += ServerOnResponseReceived;
            server.Start();

            NetworkChange.NetworkAddressChanged += NetworkChangeOnNetworkAddressChanged;
            NetworkChange.NetworkAvailabilityChanged += NetworkChangeOnNetworkAvailabilityChanged;
        }

        public string GetServiceVersion()
        {
            return DdcpServiceInfo.ServiceVersion;
        }

        public void EnableCallbacks(bool enabled)
        {
            // This is the channel of the calling client, so each client can only add or remove
            // itself.
            IDdcpServiceCallback current = OperationContext.Current.GetCallbackChannel<IDdcpServiceCallback>();

            if (current == null)
            {
                return;
            }

            lock (listeners)
            {
                // Removing a channel that is absent does nothing, and the Contains check keeps
                // duplicates out, so each client gets each response once.
                if (!enabled)
                {
                    listeners.Remove(current);
                }
                else
                {
                    if (!listeners.Contains(current))
                    {
                        listeners.Add(current);
                    }
                }
            }
        }

        public void BroadcastGetInformation()
        {
            DdcpRequest request = new DdcpRequest(DatagramType.Get, DdcpAddress.BroadcastAddress);

            server.SendDatagram(request);
        }

        public void SendGetInformation(string address)
        {
            DdcpRequest request = new DdcpRequest(DatagramType.Get, DdcpAddress.Parse(address));

            server.SendDatagram(request);
        }

        public void SendSetConfiguration(SetConfigurationRequest request)
        {
            DdcpRequest datagram = new DdcpRequest(DatagramType.Set, DdcpAddress.Parse(request.Address));

            // With DHCP on, only the flag is sent; with it off, the address and mask are required
            // and the gateway is added only when it is given. IPAddress.Parse throws on bad text
            // before anything is sent.
            if (request.DhcpEnabled)
            {
                datagram.Fields.Add(new DhcpEnabledField(true));
            }
            else
            {
                datagram.Fields.Add(new DhcpEnabledField(false));
                datagram.Fields.Add(new IpAddressField(IPAddress.Parse(request.IpAddress)));
                datagram.Fields.Add(new NetworkMaskField(IPAddress.Parse(request.NetworkMask)));
                if (!string.IsNullOrEmpty(request.Gateway))
                {
                    datagram.Fields.Add(new GatewayField(IPAddress.Parse(request.Gateway)));
                }
            }

            server.SendDatagram(datagram);
        }

        public void SendAnnounce(string address)
        {
            DdcpRequest request = new DdcpRequest(DatagramType.Announce, DdcpAddress.Parse(address));

            server.SendDatagram(request);
        }

        public void Dispose()
        {
            server.Stop();
        }

        /// <summary>
        /// If a field is absent, ErrorCode keeps its default and ErrorMessage stays null.
        /// </summary>
        private static void FillCommonFields(DdcpResponseBase resp, DdcpDatagram datagram)
        {
            resp.Address = datagram.Header.Address.ToString();

            ErrorCodeField field = datagram.GetField<ErrorCodeField>();
            if (field != null)
            {
                resp.ErrorCode = (int)field.ErrorCode;
            }

            resp.ErrorMessage = datagram.GetField<ErrorMessageField>()?.Value;
        }

        private void HandleGetInformationResponse(DdcpResponse response)
        {
            GetInformationResponse resp = new GetInformationResponse();

            FillCommonFields(resp, response);

            resp.SerialNumber = response.GetField<SerialNumberField>()?.Value;

            resp.SoftwareVersion = response.GetField<SoftwareVersionField>()?.Value;

            // When the field is missing, the null-conditional makes the whole expression null
            // instead of calling ToString on nothing.
            resp.IpAddress = response.GetField<IpAddressField>()?.Value.ToString();

            resp.NetworkMask = response.GetField<NetworkMaskField>()?.Value.ToString();

            resp.Gateway = response.GetField<GatewayField>()?.Value.ToString();

            DhcpEnabledField field = response.GetField<DhcpEnabledField>();
            if (field != null)
            {
                resp.DhcpEnabled = field.Value;
            }

            InvokeCallbacks(c => c.GetInformationResponseReceived(resp));
        }

        private void HandleSetConfigurationResponse(DdcpResponse response)
        {
            SetConfigurationResponse resp = new SetConfigurationResponse();

            FillCommonFields(resp, response);

            InvokeCallbacks(c => c.SetConfigurationResponseReceived(resp));
        }

        private void HandleAnnounceResponse(DdcpResponse response)
        {
            AnnounceResponse resp = new AnnounceResponse();

            FillCommonFields(resp, response);

            InvokeCallbacks(c => c.AnnounceResponseReceived(resp));
        }

        /// <summary>
        /// The snapshot lets callbacks run outside the lock, so a slow client does not block
        /// EnableCallbacks. The loop runs backwards so RemoveAt does not skip entries. Example:
        /// with listeners A, B and C where B throws, C and A are removed from the copy, the copy
        /// ends as [B], and only B is removed from listeners.
        /// </summary>
        private void InvokeCallbacks(Action<IDdcpServiceCallback> callback)
        {
            List<IDdcpServiceCallback> dead;
            lock (listeners)
            {
                dead = new List<IDdcpServiceCallback>(listeners);
            }

            // drop those on which we successfully invoked the callback, they're alive
            for (int i = dead.Count - 1; i >= 0; i--)
            {
                try
                {
                    callback(dead[i]);
                    dead.RemoveAt(i);
                }
                catch (Exception ex)
                {
                    Logger.Warn(ex, "Couldn't invoke callback, removing listener");
                }
            }

            // remove those on which we didn't successfuly invoke the callback
            if (dead.Count != 0)
            {
                lock (listeners)
                {
                    dead.ForEach(l => listeners.Remove(l));
                }
            }
        }

        /// <summary>
        /// Response types other than Get, Set and Announce fall through the switch and are ignored.
        /// </summary>
        private void ServerOnResponseReceived(
            object sender, DdcpDatagramEventArgs<DdcpResponse> e)
        {
            switch (e.Datagram.Header.Type)
            {
                case DatagramType.Get:
                    this.HandleGetInformationResponse(e.Datagram);
                    break;

                case DatagramType.Set:
                    this.HandleSetConfigurationResponse(e.Datagram);
                    break;

                case DatagramType.Announce:
                    this.HandleAnnounceResponse(e.Datagram);
                    break;
            }
        }
        
        /// <summary>
        /// Both network events rescan, so the server follows interfaces that appear, vanish or
        /// change address.
        /// </summary>
        private void NetworkChangeOnNetworkAvailabilityChanged(object sender, NetworkAvailabilityEventArgs networkAvailabilityEventArgs)
        {
            server.RescanAvailableNetworks();
        }

        private void NetworkChangeOnNetworkAddressChanged(object sender, EventArgs eventArgs)
        {
            server.RescanAvailableNetworks();
        }
    }
}
