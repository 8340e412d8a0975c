namespace ObroRio.EasyAccess.Data.Model.Import
{
    /// <summary>
    /// A door group an access profile allows (junction row, used by the bulk import).
    /// </summary>
    public class AccessProfileAllowedDoorGroup
    {
        public int AccessProfileId { get; set; }

        public int DoorGroupId { get; set; }
    }
}
