/*
 * Moves telegrams over a byte stream in both directions. On send, BuildFrameData packs address,
 * command and data, BuildFrame wraps that payload with SOH, the address, a random scramble code, a
 * two-byte length and a header checksum, then STX, the scrambled payload, a payload checksum and
 * ETX, and Send writes the result. On receive, bytes are read one at a time into a FrameReceiver
 * until it reports a complete frame, a read times out or the stream ends. BuildResponse then
 * splits the descrambled payload into source, response byte and data.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using NLog;
using GalleTec.Utility.Core.Converter;
using GalleTec.Utility.Logging;

namespace GalleTec.Protocols.SepProtocol.Core.Framing
{
	public sealed class CommunicationFrame
	{
		/// <summary>
		/// FrameReceiver matches the bytes 1, 2 and 3 as literals rather than through these
		/// constants, so both sides must be changed together.
		/// </summary>
		public const byte StartOfHeader = 1;

		public const byte StartOfText = 2;

		public const byte EndOfText = 3;

		private static readonly Logger Logger = LogHelper.GetLogger<CommunicationFrame>();

		private readonly Stream _stream;

		private readonly Random _random;

		public CommunicationFrame(Stream stream)
		{
			if (stream == null)
			{
				throw new ArgumentNullException("stream");
			}
			_stream = stream;
			_random = new Random();
		}

		/// <summary>
		/// Payload layout for both directions: two little-endian address bytes, one command byte,
		/// then the data. For example, target 0x0102, command 0x10 and data {0xAA} give 02 01 10
		/// AA.
		/// </summary>
		public static byte[] BuildFrameData(ushort target, byte command, byte[] commandData)
		{
			if (commandData == null)
			{
				throw new ArgumentNullException("commandData");
			}
			EndianBitConverter littleConverter = EndianBitConverter.Little;
			List<byte> list = new List<byte>();
			byte[] bytes = littleConverter.GetBytes(target);
			list.Add(bytes[0]);
			list.Add(bytes[1]);
			list.Add(command);
			list.AddRange(commandData);
			return list.ToArray();
		}

		/// <summary>
		/// Reverses BuildFrameData. frameData needs at least 3 bytes, and exactly 3 bytes gives an
		/// empty responseData.
		/// </summary>
		public static void BuildResponse(byte[] frameData, out ushort source, out byte response, out byte[] responseData)
		{
			if (frameData == null)
			{
				throw new ArgumentNullException("frameData");
			}
			EndianBitConverter littleConverter = EndianBitConverter.Little;
			source = littleConverter.ToUInt16(frameData, 0);
			response = frameData[2];
			responseData = new byte[frameData.Length - 3];
			Array.Copy(frameData, 3, responseData, 0, responseData.Length);
		}

		/// <summary>
		/// For example, target 0x0102 with 3 payload bytes gives 13 bytes: 01, 02 01, code, 03 00,
		/// header checksum, 02, three scrambled bytes, payload checksum, 03.
		/// </summary>
		public byte[] BuildFrame(ushort target, byte[] frameData)
		{
			if (frameData == null)
			{
				throw new ArgumentNullException("data");
			}
			List<byte> list = new List<byte>();
			EndianBitConverter littleConverter = EndianBitConverter.Little;
			list.Add(StartOfHeader);
			byte[] bytes = littleConverter.GetBytes(target);
			list.Add(bytes[0]);
			list.Add(bytes[1]);
			// Next(255) returns 0 to 254, so the scramble code is never 255.
			byte scrambleCode = (byte)_random.Next(255);
			list.Add(scrambleCode);
			// Only the first two bytes of the length encoding are written, matching the two length
			// bytes FrameReceiver reads.
			byte[] lengthBytes = littleConverter.GetBytes(frameData.Length);
			list.Add(lengthBytes[0]);
			list.Add(lengthBytes[1]);
			// Covers the five bytes after SOH (address, code, length), the same five that
			// FrameReceiver checks with Take(5).
			byte checksum = Checksum.CalculateChecksum(list.Skip(1));
			list.Add(checksum);
			list.Add(StartOfText);
			// Encrypt works in place, so it runs on a copy and leaves the caller's frameData
			// unscrambled.
			byte[] array = frameData.ToArray();
			FrameCryptography.Encrypt(array, array.Length, scrambleCode);
			list.AddRange(array);
			// The checksum is computed over the scrambled bytes, so the receiver can check it
			// before descrambling.
			checksum = Checksum.CalculateChecksum(array);
			list.Add(checksum);
			list.Add(EndOfText);
			return list.ToArray();
		}

		public bool Send(ushort target, byte command, byte[] commandData)
		{
			if (commandData == null)
			{
				throw new ArgumentNullException("commandData");
			}
			byte[] frameData = BuildFrameData(target, command, commandData);
			return Send(target, frameData);
		}

		public bool Send(ushort target, byte[] frameData)
		{
			if (frameData == null)
			{
				throw new ArgumentNullException("data");
			}
			bool result = true;
			byte[] array = BuildFrame(target, frameData);
			// Only IOException is caught and turned into false; any other exception from Write
			// reaches the caller.
			try
			{
				_stream.Write(array, 0, array.Length);
			}
			catch (IOException ex)
			{
				Logger.Error(ex, "Couldn't write frame for {0:X2}: {1}", target, BitConverter.ToString(array));
				result = false;
			}
			return result;
		}

		/// <summary>
		/// If no frame arrives, the out values are source 0, response 0 and an empty responseData.
		/// </summary>
		public bool Receive(out ushort source, out byte response, out byte[] responseData)
		{
			byte[] frameData = null;
			source = 0;
			response = 0;
			responseData = new byte[0];
			bool received = Receive(out frameData);
			if (received)
			{
				BuildResponse(frameData, out source, out response, out responseData);
			}
			return received;
		}

		public bool Receive(out byte[] frameData)
		{
			bool readEnded = false;
			frameData = null;
			// A new receiver on each call drops any partial frame left from an earlier call. The
			// loop stops at the first complete frame, so later bytes stay in the stream.
			FrameReceiver frameReceiver = new FrameReceiver();
			while (!readEnded && !frameReceiver.HasFrameReceived)
			{
				byte b = 0;
				try
				{
					// A ReadByte result of -1 at end of stream ends the wait like a timeout.
					int value = _stream.ReadByte();
					if (value < 0)
					{
						readEnded = true;
					}
					else
					{
						b = (byte)value;
					}
				}
				catch (TimeoutException exception)
				{
					// Only a timeout or end of stream ends the wait. A frame that fails a check
					// only resets the receiver, and reading goes on until a valid frame arrives.
					Logger.Debug(exception, "Had a timeout while reading from serial port");
					readEnded = true;
				}
				if (!readEnded)
				{
					frameReceiver.HandleByte(b);
				}
			}
			if (frameReceiver.HasFrameReceived)
			{
				frameData = new byte[frameReceiver.FrameData.Length];
				Array.Copy(frameReceiver.FrameData, 0, frameData, 0, frameReceiver.FrameData.Length);
			}
			return frameReceiver.HasFrameReceived;
		}
	}
}
