namespace ObroRio.EasyAccess.Communication.Job.Helpers
{
	/// <summary>
	/// Interface for classes to work with the LogPanel
	/// </summary>
	public interface IJobLogger
	{
		/// <summary>
		/// Appends an ERROR log line to the End of the internal string
		/// </summary>
		/// <param name="message">Message</param>
		/// <param name="parameters">Parameters</param>
		void AppendErrorLine(string message, params object[] parameters);
	}
}
