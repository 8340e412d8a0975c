namespace ObroRio.EasyAccess.Data.Model.Import
{
    /// <summary>
    /// A medium assigned to an access profile (junction row, used by the bulk import).
    /// </summary>
    public class AccessProfileAssignedMedium
    {
        public int AccessProfileId { get; set; }

        public int MediumId { get; set; }
    }
}
