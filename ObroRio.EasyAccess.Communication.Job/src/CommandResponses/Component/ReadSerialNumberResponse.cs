using System.Text;

using ObroRio.EasyAccess.Communication.Job.Helpers;
using GalleTec.Protocols.Utility;

namespace ObroRio.EasyAccess.Communication.Job.CommandResponses.Component
{
	/// <summary>Read serial number response
	/// </summary>
	public class ReadSerialNumberResponse : CommandResult
	{
		/// <summary>
		/// The serial number is always sixteen bytes, each holding one decimal digit.
		/// </summary>
		private const int SerialNumberSize = 16;

		/// <summary>Constructor
		/// </summary>
		/// <param name="commandCode">command code</param>
		/// <param name="data64">data as base64 string</param>
		public ReadSerialNumberResponse(byte commandCode, string data64) : base(commandCode, data64)
		{
		}

		/// <summary>Constructor
		/// </summary>
		/// <param name="commandCode">command code</param>
		/// <param name="reader">command reader</param>
		public ReadSerialNumberResponse(byte commandCode, CommandReader reader) : base(commandCode, reader)
		{
		}


		/// <summary>Serial number
		/// </summary>
		public string SerialNumber { get; private set; }

		/// <summary>Parse data
		/// </summary>
		protected override void ParseData()
		{
			StringBuilder data = new StringBuilder(SerialNumberSize);
			for (int i = 0; i < SerialNumberSize; i++)
			{
				byte digit = Data.ReadByte();
				// Any byte above 9 aborts parsing and leaves SerialNumber null instead of a
				// partial string.
				if (digit > 9)
				{
					// when enconmtering > 9 the digits denoting the serial number are invalid
					return;
				}
				data.Append(digit);
			}

			SerialNumber = data.ToString();
		}
	}
}
