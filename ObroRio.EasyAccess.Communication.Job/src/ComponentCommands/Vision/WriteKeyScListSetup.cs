namespace ObroRio.EasyAccess.Communication.Job.ComponentCommands.Vision
{
    /// <summary>
    /// Sets whether the component keeps the cylinder code list of the medium in step.
    /// </summary>
    public class WriteKeyScListSetup : ComponentCommand
    {
        /// <inheritdoc />
        public override byte OpCode => (byte)ComponentCommandCodes.WriteKeyScListSetup;

        public WriteKeyScListSetup(bool setup) : base(true)
        {
            Writer.Write(setup);
        }
    }
}
