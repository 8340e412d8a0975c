namespace ObroRio.EasyAccess.Data.Model.Import
{
    /// <summary>
    /// A change carried by a job transfer (table Jobs.Changes_JobTransfers).
    /// </summary>
    public class JobTransferEntityChange
    {
        public int EntityChangeId { get; set; }

        public int JobTransferId { get; set; }
    }
}
