/*
 * Error record inside a door result; the door and site ids are written as lowercase elements.
 */
using System.Xml.Serialization;
namespace ObroRio.OssAccess.ImportExport.HostSystem.Models;

public class Error
{
    [XmlElement("doorId")]
    public int DoorId { get; set; }
    [XmlElement("siteId")]
    public int SiteId { get; set; }
    public int ErrorCode { get; set; }
}
