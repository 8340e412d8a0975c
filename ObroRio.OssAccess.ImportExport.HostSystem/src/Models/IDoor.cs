/*
 * Declares the door contract that IDoorResult requires of its TDoor type, together with a public
 * parameterless constructor.
 */
namespace ObroRio.OssAccess.ImportExport.HostSystem.Models;

public interface IDoor
{
    int DoorId { get; set; }

    string Name { get; set; }

    string Description { get; set; }

    int OssSiteId { get; set; }

    int DefaultUnlockTime { get; set; }

    int ExtendedUnlockTime { get; set; }

    IManufacturerData ManufacturerData { get; set; }

    int[] DoorGroups { get; set; }
}
