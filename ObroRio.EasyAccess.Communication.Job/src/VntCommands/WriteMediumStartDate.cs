using ObroRio.EasyAccess.Data.Model.Media;

namespace ObroRio.EasyAccess.Communication.Job.VntCommands
{
    /// <summary>
    /// Job: write the start date of a medium.
    /// </summary>
    public class WriteMediumStartDate : VntCommand
    {
        public WriteMediumStartDate(int mediumCode, int jobNumber, ActivableDate startDate)
            : base("MSD", mediumCode, jobNumber, Date(startDate))
        {
        }
    }
}
