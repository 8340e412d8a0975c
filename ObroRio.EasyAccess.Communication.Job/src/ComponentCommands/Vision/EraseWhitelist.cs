namespace ObroRio.EasyAccess.Communication.Job.ComponentCommands.Vision
{
    /// <summary>
    /// Clears the list of media with a single-medium profile on the component.
    /// </summary>
    public class EraseWhitelist : ComponentCommand
    {
        /// <inheritdoc />
        public override byte OpCode => (byte)ComponentCommandCodes.EraseWhitelist;

        public EraseWhitelist() : base(true)
        {
        }
    }
}
