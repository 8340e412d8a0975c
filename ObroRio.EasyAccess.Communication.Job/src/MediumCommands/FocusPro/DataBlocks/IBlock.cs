namespace ObroRio.EasyAccess.Communication.Job.MediumCommands.FocusPro.DataBlocks
{
	/// <summary>
	/// Single block with data
	/// </summary>
	public interface IBlock
	{
		/// <summary>Block type
		/// </summary>
		BlockType BlockType { get; }

		/// <summary>Return data stream
		/// </summary>
		/// <returns>Datastream for the medium</returns>
		byte[] GetData();
	}
}
