/*
 * Site as exchanged in XML, mapped from the domain site; its id appears as SiteId and a null name
 * from the domain maps to an empty string.
 */
using System.Xml.Serialization;
using AutoMapper;
using AutoMapper.Configuration.Annotations;

namespace ObroRio.OssAccess.ImportExport.HostSystem.Models;

[AutoMapAttribute(typeof(ObroRio.OssAccess.Domain.Core.Entities.Sites.Site))]
public class Site
{
    [XmlElement("SiteId")]
    public int OssSiteId { get; set; }

    [NullSubstitute("")]
    public string Name { get; set; } = string.Empty;
}
