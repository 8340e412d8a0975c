namespace ObroRio.EasyAccess.Communication.Job.MediumCommands.FocusPro
{
	/// <summary>
	/// Represents a command for setting the status of an Electronic Medium *after* the Uiu's Job Execution.
	/// </summary>
    /// <remarks>
    /// Access can be blocked via infraction or blacklisted, which affects the Focus mediums internal validation status.
    ///</remarks>
    public class WriteMediumStatus : MediumCommand
	{
		/// <summary>
		/// Constructor for the <see cref="WriteMediumStatus"/> class.
		/// </summary>
		public WriteMediumStatus(bool freePassOffFunction, int segmentVersion, bool communicationFunction, bool batteryExchangeFunction, bool removalFunction, bool validation)
		{
			Writer.Write((int)FocusProMediumCommandCode.WriteMediumStatus, 8);
			Writer.Write(freePassOffFunction, 1);
			Writer.Write(segmentVersion, 3);
			Writer.Write(communicationFunction, 1);
			Writer.Write(batteryExchangeFunction, 1);
			Writer.Write(removalFunction, 1);
			Writer.Write(validation, 1);
		}
	}
}
