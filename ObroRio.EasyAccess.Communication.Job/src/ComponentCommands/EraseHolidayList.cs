namespace ObroRio.EasyAccess.Communication.Job.ComponentCommands
{
    /// <summary>
    /// Clears the holiday list of the component.
    /// </summary>
    public class EraseHolidayList : ComponentCommand
    {
        /// <inheritdoc />
        public override byte OpCode => (byte)ComponentCommandCodes.EraseHolidayList;

        public EraseHolidayList() : base(true)
        {
        }
    }
}
