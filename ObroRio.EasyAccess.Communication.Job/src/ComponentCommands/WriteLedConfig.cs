namespace ObroRio.EasyAccess.Communication.Job.ComponentCommands
{
    /// <summary>
    /// Switches the operation mode LED of the component.
    /// </summary>
    public class WriteLedConfig : ComponentCommand
    {
        /// <inheritdoc />
        public override byte OpCode => (byte)ComponentCommandCodes.WriteLedConfig;

        public WriteLedConfig(bool operationModeLed) : base(true)
        {
            Writer.Write(operationModeLed);
        }
    }
}
