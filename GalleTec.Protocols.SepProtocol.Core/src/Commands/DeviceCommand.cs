using GalleTec.Protocols.SepProtocol.Core.Common.Telegrams.Commands;
using GalleTec.Protocols.Utility;

namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Commands
{
	/// <summary>
	///     Defines a command sent to a device.
	/// </summary>
	public class DeviceCommand : DeviceCommandBase, IDeviceCommand
	{
		#region Constructors

		/// <summary>
		///     Constructor.
		/// </summary>
		public DeviceCommand()
		{
		}

		/// <summary>
		///     Constructor.
		/// </summary>
		public DeviceCommand(params byte[] data) : base(data)
		{
		}

		#endregion

		#region Properties

		/// <summary>
		///     Return the command code as a DeviceCommandResponseCode type.
		/// </summary>
		public DeviceCommandResponseCode CommandCode
		{
			// Casts the raw command byte, so a value with no matching enum member still comes back
			// as a number.
			get
			{
				return (DeviceCommandResponseCode) Command;
			}
		}

		/// <summary>
		/// Explicit interface member that boxes the typed code for callers using IDeviceCommand.
		/// </summary>
		object IDeviceCommand.CommandCode
		{
			get
			{
				return CommandCode;
			}
		}

		#endregion

		#region Constructors

		/// <summary>
		///     Constructor.
		/// </summary>
		/// <param name="command">Command to send.</param>
		/// <param name="data">Data to send.</param>
		public DeviceCommand(DeviceCommandResponseCode command, params byte[] data) : base(data)
		{
			Command = (byte) command;
		}

		/// <summary>
		///     Constructor.
		/// </summary>
		/// <param name="command">Command to send.</param>
		public DeviceCommand(DeviceCommandResponseCode command)
		{
			Command = (byte) command;
		}

		#endregion
	}
}
