namespace ObroRio.EasyAccess.Data.Model.Import
{
    /// <summary>
    /// A component an access profile denies (junction row, used by the bulk import).
    /// </summary>
    public class AccessProfileDeniedComponent
    {
        public int AccessProfileId { get; set; }

        public int ElectronicComponentId { get; set; }
    }
}
