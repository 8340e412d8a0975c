/*
 * Access event record for one door; the site id is read and written as the SiteId element, while
 * other members keep their property names.
 */
using System.Xml.Serialization;

namespace ObroRio.OssAccess.ImportExport.HostSystem.Models;

public class Event
{
    [XmlElement("SiteId")]
    public int OssSiteId { get; set; }

    public int DoorId { get; set; }
    public DateTime EventTime { get; set; }
    public int EventId { get; set; }
    public int EventInfo { get; set; }
    public int CredentialId { get; set; }
    public string? Serial { get; set; }
    public int ManufacturerId { get; set; }
    public string? EventDescription { get; set; }
}
