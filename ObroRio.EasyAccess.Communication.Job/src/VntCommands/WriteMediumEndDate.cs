using ObroRio.EasyAccess.Data.Model.Media;

namespace ObroRio.EasyAccess.Communication.Job.VntCommands
{
    /// <summary>
    /// Job: write the end date of a medium.
    /// </summary>
    public class WriteMediumEndDate : VntCommand
    {
        public WriteMediumEndDate(int mediumCode, int jobNumber, ActivableDate endDate)
            : base("MED", mediumCode, jobNumber, Date(endDate))
        {
        }
    }
}
