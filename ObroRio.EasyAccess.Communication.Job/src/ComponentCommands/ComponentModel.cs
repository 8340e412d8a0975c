namespace ObroRio.EasyAccess.Communication.Job.ComponentCommands
{
	/// <summary>
	/// Component model
	/// </summary>
	public enum ComponentModel
	{
		/// <summary>
		/// Model values as reported by the component.
		/// </summary>
		EASY_SMALL = 0x04,
		EASY_BIG = 0x05
	}
}
