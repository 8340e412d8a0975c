using System.Collections.Generic;

using ObroRio.EasyAccess.Communication.Job.Helpers;
using ObroRio.EasyAccess.Data.Model.GarbeRia;
using GalleTec.Protocols.Utility;

namespace ObroRio.EasyAccess.Communication.Job.CommandResponses.Uiu
{
	/// <summary>Read lock interface configuration response
	/// </summary>
	public sealed class ReadLockInterfaceConfigurationResponse : CommandResult
	{
		/// <summary>Constructor
		/// </summary>
		/// <param name="commandCode">command code</param>
		/// <param name="data64">data base64 string</param>
		public ReadLockInterfaceConfigurationResponse(byte commandCode, string data64)
			: base(commandCode, data64)
		{
		}

		/// <summary>Constructor
		/// </summary>
		/// <param name="commandCode">command code</param>
		/// <param name="reader">the command reader</param>
		public ReadLockInterfaceConfigurationResponse(byte commandCode, CommandReader reader)
			: base(commandCode, reader)
		{
		}

		/// <summary>UIU components
		/// </summary>
		public UiuComponent[] UiuComponents { get; private set; }

		/// <summary>Parse the data
		/// </summary>
		protected override void ParseData()
		{
			// One entry is built for each of the six lock interfaces, numbered 1 to 6, so the
			// array always has six elements in interface order.
			List<UiuComponent> componentList = new List<UiuComponent>();
			for (int i = 1; i <= 6; i++)
			{
				UiuComponent component = new UiuComponent { InterfaceNumber = i };
				// Each interface record is read as an 8-bit status flag, a 16-bit cylinder code
				// and two 8-bit timeouts; this order and these widths must match the device layout
				// or every later interface shifts.
				component.Status = Data.ReadBool(8);
				component.CylinderCode = Data.ReadInt(16);
				component.OpenTimeout = Data.ReadInt(8);
				component.LockTimeout = Data.ReadInt(8);
				componentList.Add(component);
			}
			// The reply must hold all six records; a shorter reply fails inside the reader rather
			// than giving a partial array.
			UiuComponents = componentList.ToArray();
		}
	}
}
