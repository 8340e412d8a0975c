/*
 * Handles a link that is not yet connected. The constructor sets the context status to
 * Disconnected. Connect sets stream timeouts and runs a two-step exchange under
 * FocusProCryptography. LoginCommand.Default is retried for up to four seconds, and its decrypted
 * reply must succeed and supply a key. EnableProCommand.Default is then sent once under that key.
 * If both succeed, the context switches to a new ConnectedState; otherwise the error is logged and
 * this state stays current. Send answers only Eot, without touching the stream, and every other
 * send or receive throws InvalidOperationException.
 */
using System;
using System.IO;
using NLog;
using GalleTec.Protocols.SepProtocol.Core.Framing;
using GalleTec.Protocols.SepProtocol.Core.Telegrams;
using GalleTec.Protocols.SepProtocol.Core.Telegrams.Commands;
using GalleTec.Protocols.SepProtocol.Core.Telegrams.Responses;
using GalleTec.Utility.Logging;

namespace GalleTec.Protocols.SepProtocol.Core.States
{
	internal sealed class DisconnectedState : DeviceCommunicationState
	{
		private static readonly NLog.Logger Logger = LogHelper.GetLogger<DisconnectedState>();
		/// <summary>
		/// The retry window applies to the login command only.
		/// </summary>
		private static readonly TimeSpan RetryTimeSpan = TimeSpan.FromSeconds(4.0);

		public DisconnectedState(IDeviceCommunicationContext context)
			: base(context)
		{
			base.Context.Status = DeviceCommunicationStatus.Disconnected;
		}

		/// <summary>
		/// Fills a TResponse's Source, Response and Data from a plain, already decrypted payload.
		/// </summary>
		private static TResponse BuildResponse<TResponse>(byte[] frameData) where TResponse : DeviceResponse, new()
		{
			if (frameData == null)
			{
				throw new ArgumentNullException("frameData");
			}
			byte response;
			byte[] responseData;
			ushort source;
			CommunicationFrame.BuildResponse(frameData, out source, out response, out responseData);
			return new TResponse
			{
				Source = source,
				Response = response,
				Data = responseData
			};
		}

		private byte[] TrySendInternal(ushort target, byte[] frameData)
		{
			// The deadline is checked before each attempt, so an attempt started just before it
			// can finish after it. The result is null if no reply arrives by then.
			long ticks = DateTime.UtcNow.Ticks + RetryTimeSpan.Ticks;
			byte[] result = null;
			while (DateTime.UtcNow.Ticks < ticks && (result = SendInternal(target, frameData)) == null)
			{
			}
			return result;
		}

		/// <summary>
		/// Returns null if the write fails or no valid frame arrives before a read timeout.
		/// </summary>
		private byte[] SendInternal(ushort target, byte[] frameData)
		{
			if (frameData == null)
			{
				throw new ArgumentNullException("frameData");
			}
			byte[] receivedFrameData = null;
			CommunicationFrame communicationFrame = new CommunicationFrame(base.Stream);
			if (communicationFrame.Send(target, frameData))
			{
				communicationFrame.Receive(out receivedFrameData);
			}
			return receivedFrameData;
		}

		public override void Connect()
		{
			Logger.Debug("Connecting...");
			// Timeouts are in milliseconds. ReadTimeout bounds each byte wait in
			// CommunicationFrame.Receive, which ends an attempt when no byte arrives in time.
			base.Stream.WriteTimeout = 400;
			base.Stream.ReadTimeout = 200;
			bool connected = false;
			using (FocusProCryptography cryptography = new FocusProCryptography())
			{
				DeviceCommand command = LoginCommand.Default;
				// The payload is encrypted here and then also scrambled by BuildFrame. The reply
				// goes the other way: it is descrambled by FrameReceiver, then decrypted here.
				byte[] data = CommunicationFrame.BuildFrameData(command.Target, command.Command, command.Data);
				data = cryptography.Encrypt(data);
				byte[] array = TrySendInternal(command.Target, data);
				if (array != null)
				{
					array = cryptography.Decrypt(array);
					LoginResponse loginResponse = BuildResponse<LoginResponse>(array);
					if (loginResponse.HasSucceeded)
					{
						// The key must be set before the next command is encrypted, because that
						// command goes out under the session key from the login reply.
						cryptography.SetSessionKey(loginResponse.Key);
						command = EnableProCommand.Default;
						data = CommunicationFrame.BuildFrameData(command.Target, command.Command, command.Data);
						data = cryptography.Encrypt(data);
						// There is no retry window here: one missing reply leaves the state
						// disconnected.
						array = SendInternal(command.Target, data);
						if (array != null)
						{
							array = cryptography.Decrypt(array);
							DeviceResponse enableProResponse = BuildResponse<DeviceResponse>(array);
							connected = enableProResponse.HasSucceeded;
						}
					}
				}
			}
			if (connected)
			{
				Logger.Debug("Connected");
				// The cryptography object is disposed when the using block ends. ConnectedState
				// receives only the context.
				base.Context.CurrentState = new ConnectedState(base.Context);
			}
			else
			{
				Logger.Error("Cannot connect to the peripherie board");
			}
		}

		/// <summary>
		/// No action is taken, because the link is already down.
		/// </summary>
		public override void Disconnect(bool sendEOT)
		{
		}

		public override TResponse Send<TResponse>(DeviceCommand command)
		{
			// Eot gets a reply built locally that echoes the command byte, and nothing is written
			// to the stream.
			if (command.CommandCode == DeviceCommandResponseCode.Eot)
			{
				return new TResponse
				{
					Response = command.Command
				};
			}
			throw new InvalidOperationException("Sending commands in this state is not allowed.");
		}

		public override TResponse Receive<TResponse>()
		{
			throw new InvalidOperationException("Receiving responses in this state is not allowed.");
		}
	}
}
