namespace ObroRio.EasyAccess.Communication.Job.ComponentCommands.Vision
{
    /// <summary>
    /// Enters a medium with a single-medium profile into the component (24-bit medium code).
    /// </summary>
    public class InsertMedium : ComponentCommand
    {
        /// <inheritdoc />
        public override byte OpCode => (byte)ComponentCommandCodes.InsertMedium;

        public InsertMedium(int mediumCode) : base(true)
        {
            Writer.Write(mediumCode, 24);
        }
    }
}
