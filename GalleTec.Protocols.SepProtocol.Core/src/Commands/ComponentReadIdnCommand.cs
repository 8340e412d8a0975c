using GalleTec.Protocols.SepProtocol.Core.Common.Telegrams.Commands;

namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Commands
{
	/// <summary>
	/// Component Read Idn Command 
	/// </summary>
	public class ComponentReadIdnCommand : DeviceCommand
	{
		#region Constructors

		/// <summary>
		/// Default constructor
		/// </summary>
		public ComponentReadIdnCommand() : base(DeviceCommandResponseCode.ComponentReadIdn)
		{
		}

		#endregion
	}
}
