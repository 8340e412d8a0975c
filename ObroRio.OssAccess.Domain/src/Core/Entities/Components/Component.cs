/*
 * Component is a door component that belongs to a site and a project. It carries its door data,
 * its door groups and the versions read from the device. Create sets only the door data. Update
 * overwrites some fields and, for others, keeps the current value whenever the argument is null.
 * SetInitialized stamps LastInit, and ComponentInitializedSpec counts a component as initialized
 * only while LastInit is non-null. CopyCreate clears the three keys, so the copy can be stored
 * again as a new, unattached component.
 */
namespace ObroRio.OssAccess.Domain.Core.Entities.Components;

using ObroRio.OssAccess.Domain.Core.Entities.Projects;
using ObroRio.OssAccess.Domain.Core.ValueObjects;

public class Component : EntityBase<int>, IProjectDependedEntity<int>
{
    public override int Id { get; protected set; }

    public int SiteId { get; internal set; }

    public int ProjectId { get; internal set; }

    public ICollection<int> Blacklist { get; private set; } = new List<int>();

    public string SerialNumber { get; private set; }

    public ComponentType ComponentType { get; private set; }

    public ICollection<int> DoorGroups { get; private set; } = new List<int>();

    public int DoorId { get; private set; }

    public string Description { get; private set; }

    public string Name { get; private set; }

    public int? DefaultUnlockTime { get; private set; }

    public int? ExtendedUnlockTime { get; private set; }

    /// <summary>
    /// Set to the local time by SetInitialized(true) and cleared by SetInitialized(false); a
    /// non-null value is what marks the component as initialized.
    /// </summary>
    public DateTime? LastInit { get; private set; }

    /// <summary>
    /// Refreshed with the local time by Update and SetInitialized. SetRemark and SetDefaultImage
    /// leave it unchanged.
    /// </summary>
    public DateTime LastChange { get; private set; }

    public string FirmwareVersion { get; private set; }

    public string BootloaderVersion { get; private set; }

    public string LegicOsVersion { get; private set; }

    public int? BatteryState { get; private set; }

    /// <summary>
    /// Id, SiteId, ProjectId, SerialNumber and the version fields are left at their defaults; the
    /// component gets its keys when a service adds it to a site.
    /// </summary>
    public static Component Create(
        int doorId,
        int[] doorGroupList,
        string doorName,
        string remark,
        int? unlockTime,
        int? timeExtended,
        ComponentType? componentType = default)
    {
        // If componentType is null, ComponentType keeps its default of None.
        return (componentType != default)
            ? new Component
            {
                DoorId = doorId,
                DoorGroups = doorGroupList,
                Name = doorName,
                Description = remark,
                DefaultUnlockTime = unlockTime,
                ExtendedUnlockTime = timeExtended,
                ComponentType = componentType.Value
            }
            : new Component
            {
                DoorId = doorId,
                DoorGroups = doorGroupList,
                Name = doorName,
                Description = remark,
                DefaultUnlockTime = unlockTime,
                ExtendedUnlockTime = timeExtended,
            };
    }

    /// <summary>
    /// Zeroing Id, SiteId and ProjectId makes the clone look unsaved, so it can be inserted again
    /// and attached to another site without clashing with the source.
    /// </summary>
    public Component CopyCreate()
    {
        var clone = (Component)Clone();
        clone.Id = 0;
        clone.SiteId = 0;
        clone.ProjectId = 0;
        
        return clone;
    }

    /// <summary>
    /// DoorId and both unlock times are always overwritten, so passing null clears an unlock time.
    /// Every other argument keeps the current value when it is null. LastChange is refreshed on
    /// every call.
    /// </summary>
    public void Update(
        int doorId,
        int[] doorGroups,
        string name,
        string description,
        int? unlockTime,
        int? extendedUnlockTime,
        ComponentType? componentType = default,
        string serialNumber = default,
        string firmwareVersion = default,
        string bootloaderVersion = default,
        string legicOsVersion = default,
        int? batteryState = default
    )
    {
        this.DoorId = doorId;

        ICollection<int> doorGroupsCollection = doorGroups;
        // A null array keeps the current groups, while an empty array replaces them and leaves the
        // component with no door groups.
        this.DoorGroups = doorGroupsCollection ?? this.DoorGroups;

        this.Name = name ?? Name;
        this.Description = description ?? Description;
        this.DefaultUnlockTime = unlockTime;
        this.ExtendedUnlockTime = extendedUnlockTime;
        this.ComponentType = componentType ?? this.ComponentType;
        this.SerialNumber = serialNumber ?? SerialNumber;
        this.FirmwareVersion = firmwareVersion ?? FirmwareVersion;
        this.BootloaderVersion = bootloaderVersion ?? BootloaderVersion;
        this.LegicOsVersion = legicOsVersion ?? LegicOsVersion;
        this.BatteryState = batteryState ?? BatteryState;
        this.LastChange = DateTime.Now;
    }

    /// <summary>
    /// Unlike Update, a null remark is stored as null here, and LastChange is not touched.
    /// </summary>
    public void SetRemark(string remark)
    {
        Description = remark;
    }
    
    public void SetInitialized(bool status)
    {
        this.LastInit = status ? DateTime.Now : null;
        this.LastChange = DateTime.Now;
    }

    /// <summary>
    /// The image is looked up under the web root instead of the database file storage.
    /// </summary>
    public void SetDefaultImage(string imagePath, string mimeType)
    {
        this.Image = new Image(imagePath, mimeType, ImageSource.WwwRoot);
    }
}
