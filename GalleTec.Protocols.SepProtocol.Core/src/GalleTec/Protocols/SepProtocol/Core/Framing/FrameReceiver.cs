/*
 * Parses frames one byte at a time as a state machine. It waits for SOH, stores five header bytes
 * (address, scramble code, little-endian length) and checks their checksum, expects STX, collects
 * the payload, checks the payload checksum and expects ETX. Only then does it descramble the
 * payload and publish it as FrameData. Any mismatch returns it to Idle, where it waits for the
 * next SOH. State carries over between calls, so bytes must be fed in stream order.
 */
using System.Linq;

namespace GalleTec.Protocols.SepProtocol.Core.Framing
{
	public sealed class FrameReceiver
	{
		private enum ReceiveState
		{
			Idle,
			Header,
			Checksum1,
			StartOfText,
			Data,
			Checksum2,
			EndOfText
		}

		private ReceiveState _receiveState;

		private byte[] _receiveBuffer;

		private int _byteCounter;

		/// <summary>
		/// Taken from header byte 2 and kept until ETX, because the payload overwrites the header
		/// bytes in the buffer.
		/// </summary>
		private byte _receivedEncryptionCode;

		private int _receivedDataLength;

		public bool HasFrameReceived => FrameData != null;

		public byte[] FrameData
		{
			get;
			private set;
		}

		public FrameReceiver()
		{
			_receiveState = ReceiveState.Idle;
			// The same 500-byte buffer holds the header and then the payload, which caps the
			// accepted payload length at 500.
			_receiveBuffer = new byte[500];
		}

		public void HandleByte(byte data)
		{
			switch (_receiveState)
			{
			case ReceiveState.Idle:
				// Bytes other than SOH are ignored while idle, which skips noise between frames. A
				// completed FrameData stays readable until the next SOH clears it.
				if (data == 1)
				{
					_byteCounter = 0;
					FrameData = null;
					_receiveState = ReceiveState.Header;
				}
				break;
			case ReceiveState.Header:
				_receiveBuffer[_byteCounter] = data;
				switch (_byteCounter)
				{
				// Header indexes 0 and 1 are the address, 2 the scramble code, and 3 and 4 the
				// length.
				case 2:
					_receivedEncryptionCode = data;
					break;
				case 3:
					_receivedDataLength = data;
					break;
				case 4:
					// For example, length bytes 0x2C then 0x01 give 300.
					_receivedDataLength |= data << 8;
					// A length above 500 would overrun the buffer, so the frame is dropped.
					if (_receivedDataLength > _receiveBuffer.Length)
					{
						_receiveState = ReceiveState.Idle;
					}
					else
					{
						_receiveState = ReceiveState.Checksum1;
					}
					break;
				}
				_byteCounter++;
				break;
			case ReceiveState.Checksum1:
			{
				byte b = Checksum.CalculateChecksum(_receiveBuffer.Take(5));
				if (b == data)
				{
					_receiveState = ReceiveState.StartOfText;
				}
				else
				{
					_receiveState = ReceiveState.Idle;
				}
				break;
			}
			case ReceiveState.StartOfText:
				if (data == 2)
				{
					_byteCounter = 0;
					_receiveState = ReceiveState.Data;
				}
				else
				{
					_receiveState = ReceiveState.Idle;
				}
				break;
			case ReceiveState.Data:
				// The payload overwrites the header from index 0 because the header values are
				// already saved in fields.
				_receiveBuffer[_byteCounter] = data;
				_byteCounter++;
				if (_byteCounter >= _receivedDataLength)
				{
					_receiveState = ReceiveState.Checksum2;
				}
				break;
			case ReceiveState.Checksum2:
			{
				byte b = Checksum.CalculateChecksum(_receiveBuffer.Take(_receivedDataLength));
				if (b == data)
				{
					_receiveState = ReceiveState.EndOfText;
				}
				else
				{
					_receiveState = ReceiveState.Idle;
				}
				break;
			}
			case ReceiveState.EndOfText:
				if (data == 3)
				{
					// The payload is descrambled in place, then copied out, so FrameData does not
					// share the buffer that the next frame reuses.
					FrameCryptography.Decrypt(_receiveBuffer, _receivedDataLength, _receivedEncryptionCode);
					FrameData = _receiveBuffer.Take(_receivedDataLength).ToArray();
					_receiveState = ReceiveState.Idle;
				}
				else
				{
					_receiveState = ReceiveState.Idle;
				}
				break;
			}
		}
	}
}
