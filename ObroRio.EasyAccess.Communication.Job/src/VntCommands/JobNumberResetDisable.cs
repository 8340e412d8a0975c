namespace ObroRio.EasyAccess.Communication.Job.VntCommands
{
    /// <summary>
    /// Job: end the job number reset of a medium, so it takes jobs in number order again.
    /// </summary>
    public class JobNumberResetDisable : VntCommand
    {
        public JobNumberResetDisable(int mediumCode, int jobNumber)
            : base("MJD", mediumCode, jobNumber)
        {
        }
    }
}
