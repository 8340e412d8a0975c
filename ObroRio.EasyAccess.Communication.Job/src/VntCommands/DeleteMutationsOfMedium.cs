namespace ObroRio.EasyAccess.Communication.Job.VntCommands
{
    /// <summary>
    /// Deletes the jobs the unit holds for a medium up to the job number.
    /// </summary>
    public class DeleteMutationsOfMedium : VntCommand
    {
        public DeleteMutationsOfMedium(int mediumCode, int jobNumber) : base("MDM", mediumCode, jobNumber)
        {
        }
    }
}
