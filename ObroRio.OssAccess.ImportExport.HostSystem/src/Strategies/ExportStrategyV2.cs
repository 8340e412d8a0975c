/*
 * Builds signed, namespaced XML exports of a project in the version 2 layout and checks incoming
 * documents. The full export writes a root with ConfigName, Timestamp and Version, then Sites,
 * DoorGroups and Doors sections. Each door group and door is tagged with its site's OssSiteId. The
 * results export does the same, but only for the doors named in a request element. Every export
 * ends in CreateDocument, and Validate runs the registered validators before verifying the
 * signature.
 */
using System.Xml.Linq;

using ObroRio.OssAccess.Domain.Core.Entities.Components;
using ObroRio.OssAccess.Domain.Core.Entities.Projects;
using ObroRio.OssAccess.Domain.Core.Entities.Sites;
using ObroRio.OssAccess.ImportExport.HostSystem.Extensions;
using ObroRio.OssAccess.ImportExport.HostSystem.Models;
using ObroRio.OssAccess.ImportExport.HostSystem.Validators;

using AutoMapper;

using Site = ObroRio.OssAccess.Domain.Core.Entities.Sites.Site;

namespace ObroRio.OssAccess.ImportExport.HostSystem.Strategies;

internal class ExportStrategyV2 : ExportStrategyBase, IExportStrategy
{
    private readonly Project project;

    public ExportStrategyV2(Project project)
    {
        this.project = project;
        // This validator is registered once, at construction; Validate later passes the validators
        // from GetValidators to document.Validate.
        AddValidator(new ValidatorV2());
    }

    public XDocument GenerateFullExportDocument()
    {
        var root = GenerateRootElement("FullConfiguration", "Full configuration");
        {
            // An empty section returns null, which XElement.Add ignores, so a project without door
            // groups has no DoorGroups element at all.
            root.Add(GenerateSiteElements(project.Sites.ToList()));
            root.Add(GenerateDoorGroupElements(project.Sites.SelectMany(a => a.DoorGroups.Select(doorGroup => (a.OssSiteId, doorGroup ))).ToList()));
            root.Add(GenerateDoorsElements(project.Sites.SelectMany(a => a.Components.Select(component => (a.OssSiteId, component))).ToList()));
        }

        return CreateDocument(root);
    }

    public XDocument GenerateResultsExportDocument(XElement element)
    {
        // The request is read in the OssNs namespace; if ConfigName is missing, the result root
        // gets an empty ConfigName element.
        var configName = element.Element(Constants.OssNs + "ConfigName");
        var doordIds = GetDoorIds(element, "DoorId");

        var root = GenerateRootElement("ConfigurationResult", configName?.Value);
        {
            // Keeps each component whose DoorId appears in the request, paired with its site's
            // OssSiteId; for requested ids 3 and 7 and site 5 holding doors 3 and 4, only (5, door
            // 3) is exported.
            var components = project.Sites.SelectMany(a => a
                                        .Components.Where(b => doordIds.Any(c => c == b.DoorId))
                                        .Select(component => (a.OssSiteId, component)));
            root.Add(GenerateDoorResultElements<DoorResultV2, DoorV2, ManufacturerDataV2>(components));
        }

        return CreateDocument(root);
    }

    public XDocument GenerateEventsExportDocument()
    {
        var events       = new List<object>();
        // Unlike GenerateRootElement, this root carries a Description instead of a ConfigName.
        var root = new XElement("ConfigurationResult",
            new XElement("Description", "Events"),
            new XElement("Timestamp", DateTime.Now),
            new XElement("Version", "Version 2.0"));
        root.Add(GeneratesEventsResultElements(events));
        return CreateDocument(root);
    }

    public void Validate(XDocument document)
    {
        document.Validate(GetValidators());
        document.VerifySignature();
    }

    protected IReadOnlyList<XElement> GeneratesEventsResultElements(List<object> events)
    {
        return events.Select(c => new Event
        {
            OssSiteId = 0,
            DoorId = 0,
            EventTime = DateTime.Now,
            EventId = 0,
            EventInfo = 0,
            CredentialId = 0,
            Serial = "123",
            ManufacturerId = 0,
            EventDescription = "123"
        }.ToXElement()).ToList();
    }

    private XElement GenerateRootElement(string rootName, string? configName)
    {
        return new XElement($"{rootName}",
            new XElement("ConfigName", configName),
            new XElement("Timestamp", DateTime.Now),
            new XElement("Version", "Version 2.0"));
    }

    private XElement? GenerateSiteElements(IReadOnlyList<Site> sites)
    {
        if (!sites.Any())
        {
            return null;
        }

        return new XElement("Sites", sites.Select(s => AutoMapper.Map<ObroRio.OssAccess.ImportExport.HostSystem.Models.Site>(s).ToXElement()));
    }

    private XElement? GenerateDoorGroupElements(IReadOnlyList<(int, Domain.Core.ValueObjects.DoorGroup)> doorGroupSiteTuple)
    {
        if (!doorGroupSiteTuple.Any())
        {
            return null;
        }

        return new XElement("DoorGroups", doorGroupSiteTuple.Select(a => {
            var doorGroup = AutoMapper.Map<Models.DoorGroup>(a.Item2);
            // The mapped group takes its SiteId from the tuple's OssSiteId, which is the site it
            // was collected from.
            doorGroup.SiteId = a.Item1;
            return doorGroup.ToXElement();
        }));
    }

    private XElement? GenerateDoorsElements(IReadOnlyList<(int, Component)> componentSiteTuple)
    {
        if (!componentSiteTuple.Any())
        {
            return null;
        }

        return new XElement("Doors", componentSiteTuple.Select(GenerateDoorElement<DoorV2, ManufacturerDataV2>));
    }

    private XDocument CreateDocument(XElement root)
    {
        // The namespace is applied to all elements before the XDocument is created and signed, so
        // SignDocument receives the final namespaced tree.
        root.SetNamespaceForElements(Constants.OssNs);
        var node = new XDocument(root);
        return node.SignDocument();
    }
}
