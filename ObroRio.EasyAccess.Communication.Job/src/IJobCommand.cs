namespace ObroRio.EasyAccess.Communication.Job
{
	/// <summary>
	/// A single job command
	/// </summary>
	public interface IJobCommand
	{
		/// <summary>Operation code
		/// </summary>
		byte OpCode { get; }

		/// <summary>Data as base64 formated
		/// </summary>
		string Data { get; }

		/// <summary>Size in bytes as expected on a line
		/// </summary>
		int BinarySize { get; }
	}
}
