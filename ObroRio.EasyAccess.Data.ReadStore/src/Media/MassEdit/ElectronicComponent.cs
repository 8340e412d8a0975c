/*
 * Read model of one locking-plan electronic component, filled by GetAllComponents with door, room
 * and hierarchy names from its entry point, null without one.
 */
namespace ObroRio.EasyAccess.Data.ReadStore.Media.MassEdit
{
    public class ElectronicComponent
    {
        public int Id { get; set; }

        public int CylinderCode { get; set; }

        public int SwConfigId { get; set; }

        public string DoorNumber { get; set; }

        public string RoomName { get; set; }

        public string HierarchyLevel1 { get; set; }

        public string HierarchyLevel2 { get; set; }

        public string HierarchyLevel3 { get; set; }
    }
}
