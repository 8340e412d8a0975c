/*
 * Flat result row for one electronic component, holding its ids, cylinder code and the door, room
 * and hierarchy names of its entry point.
 */
namespace ObroRio.EasyAccess.Data.ReadStore.Components;
using DataLayer.Repositories;
using Model.Components;

public class ComponentsFullJobsTransferItem
{
    public int Id { get; set; }  

    public int? UiuDeviceId { get; set; }

    public int CylinderCode { get; set; }

    public string DoorNumber { get; set; }
    
    public string RoomName { get; set; }
    
    public string PropertyName { get; set; }
    
    public string BuildingName { get; set; }

    public string FloorName { get; set; }

    /// <summary>
    /// Null when the component has no entry point, as are the text fields above.
    /// </summary>
    public int? HierarchyId { get; set; }   
}
