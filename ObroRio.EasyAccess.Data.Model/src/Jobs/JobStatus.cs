namespace ObroRio.EasyAccess.Data.Model.Jobs
{
    /// <summary>
    /// Code table Jobs.JobStatusCodeList, which the context maps. The state of a job transfer,
    /// also on an ELM device, is a <see cref="JobTransferStatus"/>.
    /// </summary>
    public class JobStatus : LocalizationKeyCodeTable
    {
    }
}
