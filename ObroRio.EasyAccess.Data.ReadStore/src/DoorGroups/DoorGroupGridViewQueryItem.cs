/*
 * Row shape for the door group grid: a door group's id, code, name and description, plus the door
 * group entity itself.
 */
using ObroRio.EasyAccess.Data.Model.Components;

namespace ObroRio.EasyAccess.Data.ReadStore.DoorGroups
{
    public class DoorGroupGridViewQueryItem
    {
        public int Id { get; set; }

        public int DoorGroupCode { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public DoorGroup DoorGroup { get; set; }
    }
}
