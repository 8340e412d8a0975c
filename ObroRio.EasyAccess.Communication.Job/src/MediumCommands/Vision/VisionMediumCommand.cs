namespace ObroRio.EasyAccess.Communication.Job.MediumCommands.Vision
{
    /// <summary>
    /// A Vision medium command: its own operation code, the payload without a sub-command.
    /// </summary>
    public abstract class VisionMediumCommand : MediumCommand
    {
        private readonly VisionMediumCommandCode code;

        protected VisionMediumCommand(VisionMediumCommandCode code)
        {
            this.code = code;
        }

        /// <inheritdoc />
        public override byte OpCode => (byte)code;
    }
}
