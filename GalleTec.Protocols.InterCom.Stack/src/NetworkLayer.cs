/*
 * Routes packets between the local node and one or more data link layers. SendPdu sends outgoing
 * PDUs on every link, on a link chosen by index, or on the link the routing table names. Each
 * link's PacketReceived event feeds DataLinkLayerOnPacketReceived, which learns direct neighbours
 * into the shared routing table, answers discovery and routing-table requests, collects their
 * responses, raises PduReceived for local traffic and forwards the rest. Delayed work such as the
 * discovery deadline, randomised discovery replies and routing-table timeouts runs on DoDelayed's
 * one-shot timers. Counters updated along the way are exposed by returning the layer itself as its
 * statistics.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using NLog;
using GalleTec.Protocols.InterCom.Net;
using GalleTec.Protocols.InterCom.Net.DataLink;
using GalleTec.Protocols.InterCom.Net.Network;
using GalleTec.Utility.Logging;

namespace GalleTec.Protocols.InterCom.Stack
{
	public class NetworkLayer : INetworkLayer, ILayer, IDisposable, IStatisticsProvider<INetworkLayerStatistics>, INetworkLayerStatistics, IRoutingTableProvider
	{
		/// <summary>
		/// Size of the firmware version field in a discovery response; it also sets the
		/// NetDataLength of discovery requests (8 + 2 = 10) and responses (8 + 10 = 18).
		/// </summary>
		private const int DiscoveryResponseFirmwareLength = 8;

		private readonly List<IDataLinkLayer> dataLinkLayers;
		private readonly Random random = new Random();
		/// <summary>
		/// Discovery responses gathered since the last Discover call, one per source address; a
		/// repeat response from the same source replaces the earlier one.
		/// </summary>
		private readonly Dictionary<NetworkAddress, DiscoveryResponse> discovered = new Dictionary<NetworkAddress, DiscoveryResponse>();
		private readonly RoutingTable routingTable = new RoutingTable();
		/// <summary>
		/// Callbacks waiting for routing-table responses, keyed by the address asked; a response
		/// removes its entry, and a second request to the same address replaces the first callback.
		/// </summary>
		private readonly IDictionary<NetworkAddress, Action<IRoutingTable>> routingTableResponseHandlers = new Dictionary<NetworkAddress, Action<IRoutingTable>>();
		/// <summary>
		/// Most recently started delayed-action timer, which Stop and Dispose cancel.
		/// </summary>
		private Timer lastTimer;
		/// <summary>
		/// Keeps each scheduled timer referenced until its callback has run, since an unreferenced
		/// System.Threading.Timer can be collected before it fires.
		/// </summary>
		private readonly HashSet<Timer> pendingTimers = new HashSet<Timer>();

		public event EventHandler<DataEventArgs<PacketBuffer>> PduReceived;
		public event EventHandler<DataEventArgs<DiscoveryResponse[]>> DiscoveryCompleted;

		public NetworkAddress LocalAddress { get; set; }
		public string SoftwareVersion { get; set; }

		/// <summary>
		/// The argument order sets the index SendPdu uses for local-link destinations.
		/// </summary>
		public NetworkLayer(params IDataLinkLayer[] dataLinkLayers)
		{
			this.dataLinkLayers = dataLinkLayers.ToList();
			this.dataLinkLayers.ForEach(dll => { dll.PacketReceived += DataLinkLayerOnPacketReceived; });
			SoftwareVersion = String.Empty;
		}

		#region INetworkLayerStatistics Members

		public int PdusSent { get; private set; }
		public int PdusForwarded { get; private set; }
		public int PdusNoForwarding { get; private set; }
		public int DiscoveryRequestsSent { get; private set; }
		public int DiscoveryRequestsReceived { get; private set; }
		public int PdusReceived { get; private set; }
		public int PduErrors { get; private set; }

		#endregion

		public void Start()
		{
			dataLinkLayers.ForEach(dll => { dll.Start(); });
		}

		/// <summary>
		/// Cancels the latest pending timer before stopping the links and forgets all discovery
		/// results.
		/// </summary>
		public void Stop()
		{
			if (lastTimer != null)
			{
				lastTimer.Dispose();
				lastTimer = null;
			}

			dataLinkLayers.ForEach(dll => { dll.Stop(); });
			discovered.Clear();
		}

		/// <summary>
		/// When IsCobsed is set, source and version are left as they are; otherwise the local
		/// address is stamped as source.
		/// </summary>
		public void SendPdu(PacketBuffer buffer)
		{
			if (!buffer.IsCobsed)
				buffer.Source = LocalAddress;

			// Broadcast and discovery requests go out once on every link.
			if (buffer.Destination.Equals(NetworkAddress.Broadcast) || buffer.Destination.Equals(NetworkAddress.DiscoveryRequest))
			{
				foreach (var dataLinkLayer in dataLinkLayers)
					SendToDataLinkLayer(buffer, dataLinkLayer);
				return;
			}

			// For a local-link destination the low four bits of the address pick the link: a value
			// ending in 0x2 goes to the third link given to the constructor, and is dropped with a
			// warning if fewer than three exist.
			if (buffer.Destination.IsLocalLink)
			{
				var localLinkIndex = (int)(buffer.Destination.Value & 0xFUL);

				if (localLinkIndex >= dataLinkLayers.Count)
				{
					Logger.Warn("Couldn't find Data Link Layer for local link {0}", buffer.Destination);
					return;
				}

				SendToDataLinkLayer(buffer, dataLinkLayers[localLinkIndex]);
				return;
			}

			// Otherwise the routing table chooses the link and the entry's protocol version; with
			// no entry, a single-link layer falls back to its only link, while several links leave
			// the packet unsent.
			var entry = routingTable.GetEntryFor(buffer.Destination);
			IDataLinkLayer target;

			if (entry != null)
			{
				if (!buffer.IsCobsed)
					buffer.Version = entry.Version;
				target = entry.DataLinkLayer;
			}
			else if (dataLinkLayers.Count == 1)
			{
				target = dataLinkLayers[0];
			}
			else
			{
				Logger.Warn("Couldn't find Data Link Layer for {0}", buffer.Destination);
				return;
			}

			SendToDataLinkLayer(buffer, target);
		}

		/// <summary>
		/// Starts a fresh discovery round: results are cleared, a timer is armed to raise
		/// DiscoveryCompleted with whatever responses arrived meanwhile, then the request is
		/// broadcast. A zero or negative timeout makes DoDelayed raise the event at once, before
		/// the request is sent, so it reports an empty array.
		/// </summary>
		public void Discover(TimeSpan timeout)
		{
			discovered.Clear();

			DoDelayed(timeout, () => RaiseDiscoveryCompleted(new DataEventArgs<DiscoveryResponse[]>(discovered.Values.ToArray())));

			DiscoveryRequestsSent++;
				
			SendPdu(new PacketBuffer
				{
					NetDataLength = DiscoveryResponseFirmwareLength + 2,
					Destination = NetworkAddress.DiscoveryRequest,
				});
		}

		public void SendRoutingTableRequest(NetworkAddress destination, Action<IRoutingTable> action)
		{
			SendRoutingTableRequest(destination, action, null);
		}

		/// <summary>
		/// The wrapped handler lets action run once even if several responses arrive, checking the
		/// flag under lock. A destination absent from the routing table fails at once through
		/// exceptionHandler with a TimeoutException. Otherwise the request, marked by
		/// RoutingTableRequest as source, goes out on the entry's link, and a two-second timer
		/// reports a TimeoutException if no response has run the handler.
		/// </summary>
		public void SendRoutingTableRequest(NetworkAddress destination, Action<IRoutingTable> action, Action<Exception> exceptionHandler)
		{
			var received = false;
			Action<IRoutingTable> handler = rt =>
			{
				lock (this)
				{
					if (received)
						return;
					received = true;
				}

				action(rt);
			};

			var entry = routingTable.GetEntryFor(destination);

			if (entry == null)
			{
				Logger.Warn("Couldn't find Data Link Layer for {0}", destination);

				if (exceptionHandler != null)
					exceptionHandler(new TimeoutException(String.Format("Couldn't find Data Link Layer for {0}", destination.ToString())));
				return;
			}

			// Registered before sending so that a quick response finds its handler.
			routingTableResponseHandlers[destination] = handler;

			SendToDataLinkLayer(new PacketBuffer
				{
					NetDataLength = 10,
					Destination = destination,
					Source = NetworkAddress.RoutingTableRequest, 
				}, entry.DataLinkLayer);

			DoDelayed(TimeSpan.FromSeconds(2), () =>
				{
					if (received)
						return;

					if (exceptionHandler != null)
						exceptionHandler(new TimeoutException(String.Format("No routing table response from: {0}", destination.ToString())));
				});
		}

		public INetworkLayerStatistics GetStatistics()
		{
			return this;
		}

		public IRoutingTable GetRoutingTable()
		{
			return routingTable;
		}

		/// <summary>
		/// Detaches from every link so no further packets reach this layer, then disposes the
		/// latest timer.
		/// </summary>
		public void Dispose()
		{
			dataLinkLayers.ForEach(dll => { dll.PacketReceived -= DataLinkLayerOnPacketReceived; });

			if (lastTimer != null)
				lastTimer.Dispose();
		}

		protected virtual void RaisePduReceived(DataEventArgs<PacketBuffer> e)
		{
			EventHandler<DataEventArgs<PacketBuffer>> handler = PduReceived;
			if (handler != null)
				handler(this, e);
		}

		protected virtual void RaiseDiscoveryCompleted(DataEventArgs<DiscoveryResponse[]> e)
		{
			EventHandler<DataEventArgs<DiscoveryResponse[]>> handler = DiscoveryCompleted;
			if (handler != null)
				handler(this, e);
		}

		/// <summary>
		/// Runs action on a thread-pool timer after timeout; a zero or negative timeout runs it
		/// synchronously on the caller's thread instead. Exceptions from the action are logged, not
		/// rethrown, and the timer leaves pendingTimers when its callback ends.
		/// </summary>
		private void DoDelayed(TimeSpan timeout, Action action)
		{
			if (timeout <= TimeSpan.Zero)
			{
				action();
				return;
			}

			// Created disarmed (Timeout.Infinite) so the timer is recorded in pendingTimers and
			// lastTimer before it can fire and remove itself; Change then arms it once with no
			// repeat.
			Timer timer = null;
			timer = new Timer(s =>
				{
					try
					{
						action();
					}
					catch (Exception ex)
					{
						Logger.Error(ex, "Error on DoDelayed");
					}
					finally
					{
						lock (pendingTimers)
							pendingTimers.Remove(timer);
					}
				}, null, Timeout.Infinite, -1);

			lock (pendingTimers)
				pendingTimers.Add(timer);

			lastTimer = timer;
			timer.Change((int)timeout.TotalMilliseconds, -1);
		}

		/// <summary>
		/// Every send through here counts in PdusSent, including one per link for broadcasts and
		/// the locally generated replies.
		/// </summary>
		private void SendToDataLinkLayer(PacketBuffer buffer, IDataLinkLayer dataLinkLayer)
		{
			PdusSent++;
			dataLinkLayer.SendPacket(buffer);
		}

		/// <summary>
		/// Reads the version string from RawData index 11 when the packet is longer than a bare
		/// request. With NetDataLength 18 that is 18 - 10 - 1 = 7 bytes, with trailing spaces and
		/// NUL characters trimmed. Shorter packets give a null version.
		/// </summary>
		private DiscoveryResponse ParseDiscoveryResponse(PacketBuffer buffer)
		{
			var start = 11;
			string version = null;

			if (buffer.NetDataLength > (DiscoveryResponseFirmwareLength + 2))
				version = ASCIIEncoding.ASCII.GetString(buffer.RawData, start, buffer.NetDataLength - (DiscoveryResponseFirmwareLength + 2) - 1).TrimEnd(' ', '\0');

			return new DiscoveryResponse(buffer.Source, buffer.Version, version);
		}


		/// <summary>
		/// Checks run in this order: length, neighbour learning, discovery requests (answered
		/// before the version check), version, discovery responses, routing-table requests and
		/// responses, local delivery, and finally forwarding.
		/// </summary>
		private void DataLinkLayerOnPacketReceived(object sender, DataEventArgs<PacketBuffer> e)
		{
			if (e.Data.NetDataLength < 10)
			{
				PduErrors++;
				Logger.Warn("Bad packet received: only {0} bytes", e.Data.NetDataLength);
				return;
			}

			var source = e.Data.Source;
			var destination = e.Data.Destination;
			var incomingDll = (IDataLinkLayer)sender;

			// Special addresses are never learnt; the stored version is capped at CurrentVersion,
			// so a newer peer is recorded as CurrentVersion.
			if (!source.IsSpecialAddress)
				routingTable.AddDirectNeighbor(source, Math.Min(e.Data.Version, PacketBuffer.CurrentVersion), e.Data.HopCount, incomingDll);

			if (destination.Equals(NetworkAddress.DiscoveryRequest))
			{
				Logger.Debug("Received Discovery Request from {0}", source);
				DiscoveryRequestsReceived++;
				var response = new PacketBuffer
					{
						NetDataLength = DiscoveryResponseFirmwareLength + 10,
						Source = LocalAddress,
						Destination = NetworkAddress.DiscoveryResponse,
					};
				var start = 11;

				// Copies at most eight characters of SoftwareVersion into the response at index
				// 11; longer strings are cut.
				Encoding.ASCII.GetBytes(SoftwareVersion, 0, Math.Min(SoftwareVersion.Length, DiscoveryResponseFirmwareLength),
				                        response.RawData, start);

				// The reply goes back on the link the request arrived on after a random delay of 2
				// to 199 ms, so nodes answering one broadcast spread out their replies.
				DoDelayed(TimeSpan.FromMilliseconds(random.Next(2, 200)), () => SendToDataLinkLayer(response, incomingDll));
				return;
			}

			if (e.Data.Version > PacketBuffer.CurrentVersion)
			{
				PduErrors++;
				Logger.Warn("Bad packet receieved: version {0} > {1}", e.Data.Version, PacketBuffer.CurrentVersion);
				return;
			}

			if (destination.Equals(NetworkAddress.DiscoveryResponse))
			{
				Logger.Debug("Received Discovery Response from {0}", source);

				var response = ParseDiscoveryResponse(e.Data);

				discovered[source] = response;
				return;
			}

			// A routing-table request is recognised by its source address, not its destination.
			// The reply lists only entries reached through links other than the one the request
			// came in on.
			if (source.Equals(NetworkAddress.RoutingTableRequest))
			{
				Logger.Debug("Received Routing Table Request");

				var response = new RoutingTableResponse();

				foreach (var routingEntry in routingTable.GetEntriesFromOtherDlls(incomingDll))
					response.Add(routingEntry);

				var packet = response.Serialize();

				packet.Source = LocalAddress;
				packet.Destination = NetworkAddress.RoutingTableResponse;
				SendToDataLinkLayer(packet, incomingDll);
				return;
			}

			if (destination.Equals(NetworkAddress.RoutingTableResponse))
			{
				Logger.Debug("Received Routing Table Response from {0}", source);

				RoutingTableResponse response;

				try
				{
					response = new RoutingTableResponse(e.Data);
				}
				catch (Exception ex)
				{
					Logger.Error(ex, "Received bad Routing Table Response");
					return;
				}

				Action<IRoutingTable> handler;

				// A response nobody asked for, or one arriving after its handler was already used,
				// is logged and dropped.
				if (!routingTableResponseHandlers.TryGetValue(source, out handler))
				{
					Logger.Debug("Couldn't find a Routing Table Response handler for {0}", source);
					return;
				}

				routingTableResponseHandlers.Remove(source);

				handler(response);
				return;
			}

			// Local-link packets are delivered locally whatever their low bits.
			if (destination.Equals(LocalAddress) ||
				destination.Equals(NetworkAddress.Broadcast) ||
				destination.IsLocalLink)
			{
				PdusReceived++;
				RaisePduReceived(new DataEventArgs<PacketBuffer>(e.Data));
				return;
			}

			// Forwarding needs a route whose link differs from the arrival link; the hop count is
			// bumped and the packet is sent directly on that link.
			var entry = routingTable.GetEntryFor(destination);

			if (entry != null && entry.DataLinkLayer != null && entry.DataLinkLayer != sender)
			{
				PdusForwarded++;
				e.Data.HopCount++;
				entry.DataLinkLayer.SendPacket(e.Data);
				return;
			}

			PdusNoForwarding++;
		}

		/// <summary>
		/// Routing-table payload codec. Starting at RawData index 11 comes one count byte, then for
		/// each entry a four-byte address, a byte with hops in the low nibble and version in the
		/// high nibble, and an age byte.
		/// </summary>
		class RoutingTableResponse : List<IRoutingTableEntry>, IRoutingTable
		{
			public RoutingTableResponse()
			{
			}

			public RoutingTableResponse(PacketBuffer buffer)
			{
				var offset = 11;
				var count = buffer.RawData[offset++];

				for (var i = 0; i < count; i++)
				{
					var address = PacketBuffer.GetAddress(buffer.RawData, offset);
					offset += 4;
					var hopsAndVersion = buffer.RawData[offset++];
					// Example: byte 0x23 gives hops 3 and version 2.
					var hops = (byte)(hopsAndVersion & 0xF);
					var version = (byte)(hopsAndVersion >> 4);
					var age = buffer.RawData[offset++];

					Add(new RoutingEntry(address, hops, version, age));
				}
			}

			/// <summary>
			/// Example: two entries fill indexes 11 to 23 (1 + 2 × 6 bytes), offset ends at 24 and
			/// NetDataLength becomes 23.
			/// </summary>
			public PacketBuffer Serialize()
			{
				var ret = new PacketBuffer();
				var offset = 11;

				ret.RawData[offset++] = (byte)Count;

				foreach (var entry in this)
				{
					PacketBuffer.SetAddress(entry.Address, ret.RawData, offset);
					offset += 4;
					ret.RawData[offset++] = (byte)(entry.Hops | (entry.Version << 4));
					ret.RawData[offset++] = entry.Age;
				}

				ret.NetDataLength = offset - 1;
				return ret;
			}
		}

		/// <summary>
		/// Shared by the receive path and callers on other threads; every access locks the entry
		/// list, and enumeration returns a snapshot copy so callers can iterate while entries
		/// change.
		/// </summary>
		class RoutingTable : IRoutingTable
		{
			private readonly List<RoutingEntry> entries = new List<RoutingEntry>();

			/// <summary>
			/// A known address moves to the link it was last heard on and gets age 1 and the
			/// reported hop count, keeping its old version. A new address first ages every existing
			/// entry by one, then is added with age 1.
			/// </summary>
			public void AddDirectNeighbor(NetworkAddress address, int version, int hopCount, IDataLinkLayer dataLinkLayer)
			{
				lock (entries)
				{
					var entry = entries.FirstOrDefault(e => e.Address.Equals(address));

					if (entry != null)
					{
						entry.DataLinkLayer = dataLinkLayer;
						entry.ResetAge();
						entry.SetHops((byte)hopCount);
					}
					else
					{
						foreach (var e in entries)
							e.IncrementAge();
						entries.Add(new RoutingEntry(address, (byte)hopCount, (byte)version, dataLinkLayer));
					}
				}
			}

			/// <summary>
			/// An existing route is replaced when it already runs over the same link or the
			/// received route is shorter. The stored hop count becomes the received one plus one:
			/// stored 3 and received 2 gives 3 via the new link, while stored 2 and received 2 is
			/// kept.
			/// </summary>
			public void UpdateFrom(RoutingTableResponse response, IDataLinkLayer dataLinkLayer)
			{
				lock (entries)
				{
					foreach (var entry in response)
					{
						var similarEntry = entries.FirstOrDefault(e => e.Address.Equals(entry.Address));

						if (similarEntry != null)
						{
							if (similarEntry.DataLinkLayer == dataLinkLayer || similarEntry.Hops > entry.Hops)
								similarEntry.UpdateFrom(entry, dataLinkLayer);
						}
						else
						{
							entries.Add(RoutingEntry.CreateFrom(entry, dataLinkLayer));
						}
					}
				}
			}

			public RoutingEntry GetEntryFor(NetworkAddress address)
			{
				lock (entries)
				{
					return entries.FirstOrDefault(e => e.Address.Equals(address));
				}
			}

			public IEnumerable<IRoutingTableEntry> GetEntriesFromOtherDlls(IDataLinkLayer dataLinkLayer)
			{
				lock (entries)
				{
					return entries.Where(e => e.DataLinkLayer != dataLinkLayer).Cast<IRoutingTableEntry>().ToList();
				}
			}

			#region IRoutingTable Members

			public IEnumerator<IRoutingTableEntry> GetEnumerator()
			{
				lock (entries)
					return entries.Cast<IRoutingTableEntry>().ToList().GetEnumerator();
			}

			System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
			{
				return GetEnumerator();
			}

			#endregion
		}

		/// <summary>
		/// Age starts at 1 for neighbours learnt locally and stops at 255 in IncrementAge.
		/// </summary>
		class RoutingEntry : IRoutingTableEntry
		{
			public RoutingEntry(NetworkAddress address, byte hops, byte version, IDataLinkLayer dataLinkLayer)
			{
				Address = address;
				Hops = hops;
				Version = version;
				DataLinkLayer = dataLinkLayer;
				ResetAge();
			}

			/// <summary>
			/// Used for entries decoded from a response; these carry the received age and no link.
			/// </summary>
			public RoutingEntry(NetworkAddress address, byte hops, byte version, byte age)
			{
				Address = address;
				Hops = hops;
				Version = version;
				Age = age;
			}

			public NetworkAddress Address { get; private set; }
			public byte Hops { get; private set; }
			public byte Age { get; private set; }
			public byte Version { get; private set; }
			public IDataLinkLayer DataLinkLayer { get; set; }

			public static RoutingEntry CreateFrom(IRoutingTableEntry receivedEntry, IDataLinkLayer dataLinkLayer)
			{
				var ret = new RoutingEntry(receivedEntry.Address, 0, 0, 0);
				ret.UpdateFrom(receivedEntry, dataLinkLayer);
				return ret;
			}

			/// <summary>
			/// Adds one hop for the link to the sender and takes age and version as received; an
			/// entry for another address is rejected with ArgumentException.
			/// </summary>
			public void UpdateFrom(IRoutingTableEntry receivedEntry, IDataLinkLayer dataLinkLayer)
			{
				if (!Address.Equals(receivedEntry.Address))
					throw new ArgumentException("Routing entry must be for the same address");

				Hops = (byte)(receivedEntry.Hops + 1);
				Age = receivedEntry.Age;
				Version = receivedEntry.Version;
				DataLinkLayer = dataLinkLayer;
			}

			public void IncrementAge()
			{
				if (Age < Byte.MaxValue)
					Age++;
			}

			public void ResetAge()
			{
				Age = 1;
			}

			public void SetHops(byte hops)
			{
				Hops = hops;
			}
		}

		private static readonly Logger Logger = LogHelper.GetLogger<NetworkLayer>();
	}
}
