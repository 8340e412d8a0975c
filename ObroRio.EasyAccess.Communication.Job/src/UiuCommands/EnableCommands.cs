namespace ObroRio.EasyAccess.Communication.Job.UiuCommands
{
    /// <summary>
    /// Enables the unit for the locking plan with the given company and system code.
    /// </summary>
    public class EnableCommands : UiuCommand
    {
        public EnableCommands(int companyCode, int systemCode) : base(UiuCommandCodes.EnableCommands)
        {
            Writer.Write(companyCode, 16);
            Writer.Write(systemCode, 8);
        }
    }
}
