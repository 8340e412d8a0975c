namespace ObroRio.EasyAccess.Communication.Job.VntCommands
{
    /// <summary>
    /// Job: let a medium take the next job whatever job number it holds.
    /// </summary>
    public class JobNumberResetInit : VntCommand
    {
        public JobNumberResetInit(int mediumCode, int jobNumber, bool disable)
            : base("MJI", mediumCode, jobNumber, disable)
        {
        }
    }
}
