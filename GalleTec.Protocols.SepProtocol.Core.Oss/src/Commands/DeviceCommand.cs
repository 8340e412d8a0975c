/*
 * Adds to DeviceCommandBase a typed view of the command byte as DeviceCommandResponseCode, offered
 * both directly and through IDeviceCommand, plus constructors that set that byte and the payload.
 */
using GalleTec.Protocols.SepProtocol.Core.Common.Telegrams.Commands;
using GalleTec.Protocols.Utility;

namespace GalleTec.Protocols.SepProtocol.Core.Oss.Telegrams.Commands
{
    public class DeviceCommand : DeviceCommandBase, IDeviceCommand
	{
		public DeviceCommand ()
		{
		}

        public DeviceCommand(params byte [] data) : base(data)
        {
        }

		public new DeviceCommandResponseCode CommandCode{
			get{ return (DeviceCommandResponseCode)Command; }
		}

		object IDeviceCommand.CommandCode {
			get {
				return CommandCode;
			}
        }   
        
		public DeviceCommand (DeviceCommandResponseCode command, params byte[] data) : base(data)
		{
			this.Command = (byte)command;
        }

        public DeviceCommand(DeviceCommandResponseCode command) 
		{
			this.Command = (byte)command;
        }

		/// <summary>
		/// An empty reader leaves Data as the constructor set it; otherwise the reader's bytes
		/// replace it.
		/// </summary>
		internal virtual void LoadPayload (CommandReader reader)
		{
			if (reader.Size != 0) {
				this.Data = reader.ReadBytes();
			}
		}
	}
}
