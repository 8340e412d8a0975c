/*
 * Generic wrapper holding one door of an add entry, for either door version.
 */
using System.Xml.Serialization;

namespace ObroRio.OssAccess.ImportExport.HostSystem.Models;

[XmlType("DoorAdd")]
public class DoorAdd<TDoor>
    where TDoor : IDoor, new()
{
    private TDoor door = new();

    public TDoor Door
    {
        get => door;
        set => door = value;
    }
}
