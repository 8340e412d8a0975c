/*
 * Two plain data holders for read-side queries: one carries an access profile's name, description,
 * medium time profile and start and end dates, the other a grid row placing an entry point by
 * door, room, property, building, floor, tenant and hierarchy.
 */
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Data.Model.Media;

namespace ObroRio.EasyAccess.Data.ReadStore.EntryPoints
{
    public class AccessProfileDetailsItem
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string MediumTimeProfile { get; set; }
        public ActivableDate StartDate { get; set; }
        public ActivableDate EndDate { get; set; }
    }

    public class EntryPointGridViewQueryItem
    {
        public int Id { get; set; }
        public string DoorNumber { get; set; }
        public string RoomName { get; set; }
        public string PropertyName { get; set; }
        public string BuildingName { get; set; }
        public string FloorName { get; set; }
        public string TenantName { get; set; }
        public Hierarchy Hierarchy { get; set; }

        /// <summary>
        /// Nullable, so a grid row can hold no component id at all.
        /// </summary>
        public int? ElectronicComponentId { get; set; }

        public EntryPoint EntryPoint { get; set; }
    }

}
