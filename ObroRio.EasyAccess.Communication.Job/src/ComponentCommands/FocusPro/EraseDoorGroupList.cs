namespace ObroRio.EasyAccess.Communication.Job.ComponentCommands.FocusPro
{
    /// <summary>
    /// Clears the door group list of a FocusPro component.
    /// </summary>
    public class EraseDoorGroupList : ComponentCommand
    {
        /// <inheritdoc />
        public override byte OpCode => (byte)ComponentCommandCodes.EraseDoorGroupList;

        public EraseDoorGroupList() : base(true)
        {
        }
    }
}
