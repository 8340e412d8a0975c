namespace ObroRio.EasyAccess.Data.Model.Import
{
    /// <summary>
    /// A component in a door group (junction row, used by the bulk import).
    /// </summary>
    public class DoorGroupElectronicComponent
    {
        public int DoorGroupId { get; set; }

        public int ElectronicComponentId { get; set; }
    }
}
