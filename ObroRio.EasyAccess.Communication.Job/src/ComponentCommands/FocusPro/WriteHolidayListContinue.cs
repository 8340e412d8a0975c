namespace ObroRio.EasyAccess.Communication.Job.ComponentCommands.FocusPro
{
    /// <summary>
    /// A further block of the holiday list of a FocusPro component: the block number, then the
    /// holidays as in <see cref="WriteHolidayList"/>.
    /// </summary>
    public class WriteHolidayListContinue : WriteHolidayList
    {
        public WriteHolidayListContinue(int block) : base(ComponentCommandCodes.WriteHolidayListContinue)
        {
            Writer.Write(block, 8);
        }
    }
}
