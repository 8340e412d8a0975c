namespace ObroRio.EasyAccess.Communication.Job.ComponentCommands.FocusPro
{
    /// <summary>
    /// Sets one parameter of a FocusPro component: the 16-bit parameter number, then the value.
    /// </summary>
    public class WriteParameter : ComponentCommand
    {
        /// <inheritdoc />
        public override byte OpCode => (byte)ComponentCommandCodes.WriteParameter;

        public WriteParameter(ParameterKind parameter, ParameterValue value) : base(true)
        {
            Writer.Write((int)parameter, 16);
            Writer.Write((int)value, 8);
        }
    }
}
