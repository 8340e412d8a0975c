using System.Xml.Serialization;
using AutoMapper;
using AutoMapper.Configuration.Annotations;
using ObroRio.OssAccess.Domain.Core.Entities.Components;

namespace ObroRio.OssAccess.ImportExport.HostSystem.Models;

/// <summary>
/// V1 uses the element names Id, manufacturerData and doorgroups. V2 uses DoorId, ManufacturerData
/// and DoorGroupIds.
/// </summary>
[AutoMapAttribute(typeof(Component))]
[XmlRoot("Door")]
public sealed class DoorV1 : IDoor
{
    [XmlElement("Id")]
    public int DoorId { get; set; }

    // The naming "Door Name" within SO is used, but this naming is not unique or real usable.
    // The database table is called "Components"
    [NullSubstitute("")]
    public string Name { get; set; } = string.Empty;
    public string? Description { get; set; }
    [XmlElement("SiteId")]
    public int OssSiteId { get; set; }

    /// <summary>
    /// NullSubstitute applies when AutoMapper maps a null source member, so 5 becomes the default
    /// unlock time.
    /// </summary>
    [NullSubstitute(5)]
    public int DefaultUnlockTime { get; set; }

    [NullSubstitute(20)]
    public int ExtendedUnlockTime { get; set; }

    [XmlElement("manufacturerData")]
    public ManufacturerDataV1? ManufacturerData { get; set; }

    /// <summary>
    /// Setting through IDoor keeps only a ManufacturerDataV1; any other IManufacturerData type is
    /// stored as null.
    /// </summary>
    IManufacturerData? IDoor.ManufacturerData
    {
        get => ManufacturerData;
        set => ManufacturerData = value as ManufacturerDataV1;
    }

    [XmlArray("doorgroups")]
    public int[]? DoorGroups { get; set; }
}

[AutoMapAttribute(typeof(Component))]
[XmlRoot("Door")]
public sealed class DoorV2 : IDoor
{
    public int DoorId { get; set; }

    // The naming "Door Name" within SO is used, but this naming is not unique or real usable.
    // The database table is called "Components"
    [NullSubstitute("")]
    public string Name { get; set; } = string.Empty;
    public string? Description { get; set; }
    [XmlElement("SiteId")]
    public int OssSiteId { get; set; }

    [NullSubstitute(5)]
    public int DefaultUnlockTime { get; set; }

    [NullSubstitute(20)]
    public int ExtendedUnlockTime { get; set; }

    public ManufacturerDataV2? ManufacturerData { get; set; }

    /// <summary>
    /// Setting through IDoor keeps only a ManufacturerDataV2; a V1 instance is stored as null.
    /// </summary>
    IManufacturerData? IDoor.ManufacturerData
    {
        get => ManufacturerData;
        set => ManufacturerData = value as ManufacturerDataV2;
    }

    /// <summary>
    /// Each group id is a DoorGroupId element inside DoorGroupIds.
    /// </summary>
    [XmlArray("DoorGroupIds")]
    [XmlArrayItem("DoorGroupId")]
    public int[]? DoorGroups { get; set; }
}
