namespace ObroRio.EasyAccess.Communication.Job.ComponentCommands
{
    /// <summary>
    /// Stores the job number on the component, so its job result can be matched to the job.
    /// </summary>
    public class SetJobNumber : ComponentCommand
    {
        /// <inheritdoc />
        public override byte OpCode => (byte)ComponentCommandCodes.SetJobNumber;

        public SetJobNumber(int jobNumber) : base(true)
        {
            JobNumber = jobNumber;
            Writer.Write(jobNumber, 16);
        }

        /// <summary>
        /// The job number.
        /// </summary>
        public int JobNumber { get; }
    }
}
