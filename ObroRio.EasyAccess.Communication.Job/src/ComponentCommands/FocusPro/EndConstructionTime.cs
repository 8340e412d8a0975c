namespace ObroRio.EasyAccess.Communication.Job.ComponentCommands.FocusPro
{
    /// <summary>
    /// Ends the construction phase of a FocusPro component, after which only its own plan opens it.
    /// </summary>
    public class EndConstructionTime : ComponentCommand
    {
        /// <inheritdoc />
        public override byte OpCode => (byte)ComponentCommandCodes.EndConstructionTime;

        public EndConstructionTime() : base(true)
        {
        }
    }
}
