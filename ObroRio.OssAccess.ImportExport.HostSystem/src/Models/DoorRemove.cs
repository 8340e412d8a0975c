/*
 * Wrapper for one removed door; removals always carry the version 2 door.
 */
namespace ObroRio.OssAccess.ImportExport.HostSystem.Models;

public class DoorRemove
{
    private DoorV2 door = new();

    public DoorV2 Door
    {
        get => door;
        set => door = value;
    }
}
