namespace ObroRio.EasyAccess.Data.Model.Import
{
    /// <summary>
    /// A component an access profile allows (junction row, used by the bulk import).
    /// </summary>
    public class AccessProfileAllowedComponent
    {
        public int AccessProfileId { get; set; }

        public int ElectronicComponentId { get; set; }
    }
}
