using System;

namespace ObroRio.EasyAccess.Communication.Job.ComponentCommands.FocusPro
{
	/// <summary>Enum DoorGroupCategory
	/// </summary>
	public enum DoorGroupCategory
	{
		/// <summary>Identified by bits 7..6 == 00
		/// </summary>
		Category3 = 0x00,

		/// <summary>Identified by bits 7..6 == 01
		/// </summary>
		Category2 = 0x01,

		/// <summary>Identified by bits 7..6 == 10
		/// </summary>
		Category1 = 0x02,

		/// <summary>Deleted door group (named in "deleted door group list")
		/// </summary>
		Deleted = 0x03,
	}
}
