/*
 * Builds and validates version 1.0 host system documents. A full configuration lists every door of
 * every site, and a configuration result answers the doors named in a request. Each document gets
 * a header of configName, Timestamp and Version, followed by door elements built by the base
 * class, and then the OSS namespace is applied. Event exports throw NotSupportedException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using ObroRio.OssAccess.Domain.Core.Entities.Components;
using ObroRio.OssAccess.Domain.Core.Entities.Projects;
using ObroRio.OssAccess.ImportExport.HostSystem.Extensions;
using ObroRio.OssAccess.ImportExport.HostSystem.Models;
using ObroRio.OssAccess.ImportExport.HostSystem.Validators;

namespace ObroRio.OssAccess.ImportExport.HostSystem.Strategies;

internal class ExportStrategyV1 : ExportStrategyBase, IExportStrategy
{
    private readonly Project project;

    public ExportStrategyV1(
        Project project,
        params IValidator[] validators)
    {
        this.project = project;
        // ValidatorV1 is always registered first; any validators the caller passes follow in the
        // order given.
        AddValidator(new ValidatorV1());
        foreach (var validator in validators)
        {
            AddValidator(validator);
        }
    }

    public XDocument GenerateFullExportDocument()
    {
        var root = GenerateRootElement("Configuration", "Full configuration");

        // Each component is paired with the OssSiteId of the site that owns it.
        root.Add(CreateAddDoors(project.Sites.SelectMany(a => a.Components.Select(component => (a.OssSiteId, component))).ToList()));

        return CreateDocument(root);
    }

    public XDocument GenerateResultsExportDocument(XElement element)
    {
        // A request without configName gives a null value, which produces an empty configName
        // element in the result.
        var configName = element.Element(Constants.OssNs + "configName");
        var doorIds = GetDoorIds(element, "Id");

        var root = GenerateRootElement("ConfigurationResult", configName?.Value);

        // Only components whose DoorId matches one of the requested ids are answered. Requested
        // ids with no matching component are left out.
        var components =
            project.Sites.SelectMany(a =>
                a.Components.Where(b => doorIds.Any(c => c == b.DoorId)).Select(component => (a.OssSiteId, component))).ToList();

        root.Add(GenerateDoorResultElements<DoorResultV1, DoorV1, ManufacturerDataV1>(components));

        return CreateDocument(root);
    }

    public XDocument GenerateEventsExportDocument() => throw new NotSupportedException();

    public void Validate(XDocument document)
    {
        document.Validate(GetValidators());
    }

    /// <summary>
    /// Timestamp uses local time.
    /// </summary>
    private XElement GenerateRootElement(string rootName, string? configName)
    {
        return new XElement(
            rootName,
            new XElement("configName", configName),
            new XElement("Timestamp", DateTime.Now),
            new XElement("Version", "Version 1.0")
        );
    }

    private IEnumerable<XElement>? CreateAddDoors(IReadOnlyList<(int OssSiteId, Component component)> componentSiteTuple)
    {
        // Returning null lets root.Add ignore it, so a project with no components yields a
        // document with only the header.
        if (!componentSiteTuple.Any())
        {
            return null;
        }

        return componentSiteTuple.Select(a => new XElement(
            "DoorAdd",
            GenerateDoorElement<DoorV1, ManufacturerDataV1>(a)));
    }

    private XDocument CreateDocument(XElement root)
    {
        // The elements are built without a namespace, so the namespace is applied here before the
        // document is created.
        root.SetNamespaceForElements(Constants.OssNs);
        return new XDocument(root);
    }
}
