/*
 * Door group as exchanged in XML, mapped from the domain door group; its Id is read and written as
 * the DoorGroupId element.
 */
using System.Xml.Serialization;
using AutoMapper;
using AutoMapper.Configuration.Annotations;

namespace ObroRio.OssAccess.ImportExport.HostSystem.Models;

[AutoMapAttribute(typeof(ObroRio.OssAccess.Domain.Core.ValueObjects.DoorGroup))]
public class DoorGroup
{
    [XmlElement("DoorGroupId")]
    public int Id { get; set; }

    [NullSubstitute("")]
    public string Name { get; set; } = string.Empty;
    public string? Description { get; set; }
    public int SiteId { get; set; }
}
