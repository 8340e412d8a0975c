namespace ObroRio.EasyAccess.Communication.Job.ComponentCommands
{
    /// <summary>
    /// Clears the medium list of the component before the current media are entered again.
    /// </summary>
    public class EraseBlacklist : ComponentCommand
    {
        /// <inheritdoc />
        public override byte OpCode => (byte)ComponentCommandCodes.EraseBlacklist;

        public EraseBlacklist() : base(true)
        {
        }
    }
}
