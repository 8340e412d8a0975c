/*
 * Result records for one door transfer, one class per door version; both use the DoorResult type
 * name.
 */
using System.Xml.Serialization;

namespace ObroRio.OssAccess.ImportExport.HostSystem.Models;

[XmlType("DoorResult")]
public class DoorResultV1 : IDoorResult<DoorV1>
{
    /// <summary>
    /// Version 1 writes this element in lower camel case, while version 2 uses the property name.
    /// </summary>
    [XmlElement("transferTimestamp")]
    public DateTime TransferTimestamp { get; set; }
    public DoorV1 Door { get; set; } = null!;
    public Error Error { get; set; } = null!;
}

[XmlType("DoorResult")]
public class DoorResultV2 : IDoorResult<DoorV2>
{
    public DateTime TransferTimestamp { get; set; }
    public DoorV2 Door { get; set; } = null!;
    public Error Error { get; set; } = null!;
}
