/*
 * Connects to the DDCP service over a WCF duplex channel, checks the service version when
 * constructed, and raises the service's three callbacks as events on this object. Callback
 * registration follows subscriptions: the first handler added to any of the three events turns
 * callbacks on, and removing the last one turns them off. CreateChannel reuses the last channel
 * while it is open and otherwise creates a new one that receives callbacks on this instance.
 * Dispose turns callbacks off, then starts an asynchronous close of the factory.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Channels;
using ObroRio.DdcpService.Common;
using GalleTec.Utility.Core;

namespace ObroRio.DdcpService.Client
{
	public class DdcpServiceClient : IDdcpServiceCallback, IDisposable
	{
		/// <summary>
		/// Applied to the open, close, receive and send timeouts of the binding, so any call waits
		/// at most three seconds for that step.
		/// </summary>
		private static readonly TimeSpan WcfTimeout = TimeSpan.FromSeconds(3);
		private readonly DuplexChannelFactory<IDdcpService> _factory;
		private EventHandler<DataEventArgs<GetInformationResponse>> _getInformationReceived;
		private EventHandler<DataEventArgs<SetConfigurationResponse>> _setConfigurationReceived;
		private EventHandler<DataEventArgs<AnnounceResponse>> _announceReceived;
		/// <summary>
		/// True while at least one handler is subscribed to any of the three events, and the
		/// service has been told to send callbacks.
		/// </summary>
		private bool _eventsEnabled;
		private IDdcpService _lastChannel;

		public event EventHandler<DataEventArgs<GetInformationResponse>> GetInformationReceived
		{
			add { AddEventHandler(ref _getInformationReceived, value); }
			remove { RemoveEventHandler(ref _getInformationReceived, value); }
		}

		public event EventHandler<DataEventArgs<SetConfigurationResponse>> SetConfigurationReceived
		{
			add { AddEventHandler(ref _setConfigurationReceived, value); }
			remove { RemoveEventHandler(ref _setConfigurationReceived, value); }
		}

		public event EventHandler<DataEventArgs<AnnounceResponse>> AnnounceReceived
		{
			add { AddEventHandler(ref _announceReceived, value); }
			remove { RemoveEventHandler(ref _announceReceived, value); }
		}

		public DdcpServiceClient()
		{
			var binding = DdcpServiceInfo.CreateBinding();
			binding.OpenTimeout = WcfTimeout;
			binding.CloseTimeout = WcfTimeout;
			binding.ReceiveTimeout = WcfTimeout;
			binding.SendTimeout = WcfTimeout;

			_factory = new DuplexChannelFactory<IDdcpService>(this, binding, DdcpServiceInfo.Endpoint);

			// The constructor fails if the service cannot be reached or reports a different
			// version, so no client exists in a mismatched state.
			var version = CreateChannel().GetServiceVersion();
			if (version != DdcpServiceInfo.ServiceVersion)
			{
				throw new NotSupportedException(
					"Wrong service version: expected " + DdcpServiceInfo.ServiceVersion + " but got " + version);
			}
		}

		public IDdcpService CreateChannel()
		{
			// Any state other than Opened makes the code create a new channel.
			if ((_lastChannel as IClientChannel)?.State == CommunicationState.Opened)
			{
				return _lastChannel;
			}
			IDdcpService channel = _factory.CreateChannel(new InstanceContext(this));
			// A new channel must register for callbacks again, or subscribed handlers would stop
			// receiving responses.
			if (_eventsEnabled)
			{
				channel.EnableCallbacks(true);
			}
			_lastChannel = channel;
			return channel;
		}

		public void Dispose()
		{
			if (_eventsEnabled)
			{
				CreateChannel().EnableCallbacks(false);
			}
			// Returns without waiting; the close completes in the callback.
			_factory.BeginClose(
				a =>
				{
					_factory.EndClose(a);
				}, null);
		}

		void IDdcpServiceCallback.GetInformationResponseReceived(GetInformationResponse response)
		{
			_getInformationReceived?.Invoke(this, new DataEventArgs<GetInformationResponse>(response));
		}

		void IDdcpServiceCallback.SetConfigurationResponseReceived(SetConfigurationResponse response)
		{
			_setConfigurationReceived?.Invoke(this, new DataEventArgs<SetConfigurationResponse>(response));
		}

		void IDdcpServiceCallback.AnnounceResponseReceived(AnnounceResponse response)
		{
			_announceReceived?.Invoke(this, new DataEventArgs<AnnounceResponse>(response));
		}

		private void AddEventHandler<T>(ref EventHandler<T> eventField, EventHandler<T> value)
		{
			if (!_eventsEnabled)
			{
				_eventsEnabled = true;
				CreateChannel().EnableCallbacks(true);
			}

			eventField += value;
		}

		private void RemoveEventHandler<T>(ref EventHandler<T> eventField, EventHandler<T> value)
		{
			eventField -= value;

			// All three handler fields are checked, so callbacks stay on until the last subscriber
			// of any event is removed.
			if (_eventsEnabled
			    && _getInformationReceived == null
			    && _setConfigurationReceived == null
			    && _announceReceived == null)
			{
				_eventsEnabled = false;
				CreateChannel().EnableCallbacks(false);
			}
		}
	}
}
