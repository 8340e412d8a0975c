namespace ObroRio.EasyAccess.Communication.Job.ComponentCommands
{
    /// <summary>
    /// Reads Blacklists for further processing.
    /// </summary>
	public class ReadBlackList : ComponentCommand
	{
	    /// <inheritdoc />
        public override byte OpCode => (byte)ComponentCommandCodes.ReadBlacklist;

        /// <summary>
        /// Constructor for the <see cref="ReadBlackList" /> class.
        /// </summary>
        /// <param name="startMediumCode">The start medium code of the black list to be read.</param>
		public ReadBlackList(int startMediumCode)
			: base(false)
		{
			Writer.Write(startMediumCode, 24);
		}
	}
}
