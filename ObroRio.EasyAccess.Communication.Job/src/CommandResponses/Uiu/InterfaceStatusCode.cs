namespace ObroRio.EasyAccess.Communication.Job.CommandResponses.Uiu
{
	/// <summary>UIU interface status code
	/// </summary>
	public enum InterfaceStatusCode
	{
		/// <summary>
		/// Values 0 to 2 tell whether a component is present on the interface and whether it
		/// communicates.
		/// </summary>
		NoComponent = 0,
		CommunicationOk = 1,
		CommunicationNotOk = 2
	}
}
