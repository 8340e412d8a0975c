namespace ObroRio.EasyAccess.Data.Model.Import
{
    /// <summary>
    /// A medium a component denies (junction row, used by the bulk import).
    /// </summary>
    public class ElectronicComponentDeniedMedium
    {
        public int ElectronicComponentId { get; set; }

        public int MediumId { get; set; }
    }
}
