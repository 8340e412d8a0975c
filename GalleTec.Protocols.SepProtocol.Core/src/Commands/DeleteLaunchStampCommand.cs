using System;
using System.Text;
using GalleTec.Protocols.Utility;

namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Commands
{
	///<summary>
	/// Command to delete a launch stamp
	///</summary>
	public sealed class DeleteLaunchStampCommand : DeviceCommand
	{
		#region Constants Private

		///<summary>
		/// Index of the Stamp
		///</summary>
		private const int _stampIndex = 0;

		///<summary>
		/// Index of the password
		///</summary>
		private const int _passwordIndex = 12;

		#endregion

		///<summary>
		/// Stamp to Delete
		///</summary>
		private string _stamp;

		///<summary>
		/// Password
		///</summary>
		private string _password;

		///<summary>
		/// Property for for Password
		///</summary>
		public string Password
		{
			get
			{
				return _password;
			}
			set
			{
				_password = value;
				// The ASCII password is written starting at byte 12 of the 20-byte payload. More
				// than 8 characters overflows Data and throws. A shorter or null value leaves
				// earlier bytes in place.
				Encoding.ASCII.GetBytes(value ?? "").CopyTo(Data, _passwordIndex);
			}
		}

		///<summary>
		/// Property for Stamp
		///</summary>
		public string Stamp
		{
			get
			{
				return _stamp;
			}
			set
			{
				_stamp = value;
				// The stamp takes bytes 0 to 11 and must be exactly 24 hex characters. Any other
				// length, or invalid hex, writes 12 zero bytes.
				HexStringToByteArray(value ?? "", _passwordIndex).CopyTo(Data, _stampIndex);
			}
		}

		#region Methods Private

		/// <summary>
		/// Returns dataSize zero bytes when the string is empty, has the wrong length, or has an
		/// invalid hex pair. Each pair becomes one byte in order, so "0A1B" becomes 0x0A, 0x1B.
		/// </summary>
		private byte[] HexStringToByteArray(string hexString, byte dataSize)
		{
			var toReturn = new byte[dataSize];

			if (hexString.Length != 0)
			{
				try
				{
					if ((dataSize * 2) != hexString.Length)
					{
						throw (new Exception());
					}

					byte idx = 0;
					for (int i = 0; i < hexString.Length; i += 2)
					{
						long val = Convert.ToUInt32(hexString.Substring(i, 2), 16);
						toReturn[idx] = Convert.ToByte(val);
						idx++;
					}
				}
				catch (Exception)
				{
					toReturn = new byte[dataSize];
				}
			}
			return toReturn;
		}

		#endregion


		#region Constructors
		///<summary>
		/// Default constructor
		///</summary>
		public DeleteLaunchStampCommand() : base(new byte[20])
		{
			// The 20-byte payload holds the stamp at 0 to 11 and the password at 12 to 19. It
			// starts as all zeros until the properties are set.
			Command = 0xB3;
		}
		#endregion

		#region Methods Override

		/// <summary>
		///     Save the command to a command writer
		/// </summary>
		/// <param name="writer">Command writer to use</param>
		protected override void SavePayload(CommandWriter writer)
		{
			writer.Write(Data);
		}

		#endregion
	}
}
