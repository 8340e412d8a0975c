namespace ObroRio.EasyAccess.Communication.Job
{
	/// <summary>
	/// Job command to a component
	/// </summary>
	public interface IJobComponentCommand : IJobCommand
	{
		/// <summary>
		/// Raw command bytes for the component, alongside the base64 Data of the command.
		/// </summary>
		byte[] BinaryData { get; }
	}
}
