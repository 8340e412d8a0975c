namespace ObroRio.EasyAccess.Communication.Job.VntCommands
{
    /// <summary>
    /// Reads the job numbers the unit still holds for a medium; the answer is a
    /// <see cref="CommandResponses.Vnt.GetPendingMutationsResponse"/>.
    /// </summary>
    public class GetPendingMutations : VntCommand
    {
        public GetPendingMutations(int mediumCode) : base("MRP?", mediumCode)
        {
        }
    }
}
