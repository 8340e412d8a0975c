namespace ObroRio.EasyAccess.Communication.Job.ComponentCommands
{
	/// <summary>
	/// Freepass Mode enumeration
	/// </summary>
	public enum FreepassModeEnum
	{
		/// <summary>
		/// Each freepass mode maps to the byte sent to the component.
		/// </summary>
		Normal = 0x00,
		Time = 0x01,
		MediumTime = 0x02,
		Medium = 0x03
	}
}
