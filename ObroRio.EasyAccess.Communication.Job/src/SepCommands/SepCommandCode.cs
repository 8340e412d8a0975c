namespace ObroRio.EasyAccess.Communication.Job.SepCommands
{
	/// <summary>Sep command codes
	/// </summary>
	public enum SepCommandCode
	{
		/// <summary>
		/// Command codes for the search extension.
		/// </summary>
		SearchMedium = 0x01,
		SearchComponent = 0x03
	}
}
