/*
 * Imports doors from the version 2 format, which adds remove entries and a signed document.
 * Validate runs the version 2 validator and then checks the signature against the configured
 * certificate, throwing on failure. Import reads add and change entries, sends them together to
 * AddOrUpdate, then reads remove entries and deletes the matching components and any of their
 * sites left empty. The project and services are also kept in fields because RemoveDoors uses them
 * directly.
 */
using System.Xml.Linq;
using System.Xml.Serialization;
using ObroRio.OssAccess.Domain.Core.Entities.Components;
using ObroRio.OssAccess.Domain.Core.Entities.Projects;
using ObroRio.OssAccess.Domain.Core.Entities.Sites;
using ObroRio.OssAccess.ImportExport.HostSystem.Extensions;
using ObroRio.OssAccess.ImportExport.HostSystem.Models;
using ObroRio.OssAccess.ImportExport.HostSystem.Validators;
using static ObroRio.OssAccess.ImportExport.HostSystem.Models.Constants;

namespace ObroRio.OssAccess.ImportExport.HostSystem.Strategies;

// Use for HostSystem 1.3 and above
internal class ImportStrategyV2 : ImportStrategyBase, IImportStrategy
{
    private readonly Project project;
    private readonly IProjectService projectService;
    private readonly ISiteService siteService;
    private readonly IComponentService componentService;

    public ImportStrategyV2(
        Project project,
        IProjectService projectService,
        ISiteService siteService,
        IComponentService componentService
    )
        : base(project, siteService, componentService)
    {
        this.project = project;
        this.projectService = projectService;
        this.siteService = siteService;
        this.componentService = componentService;
        AddValidator(new ValidatorV2());
    }

    public void Import(XElement element)
    {
        var doorsAdd = element.FromXElement<List<DoorAdd<DoorV2>>>(new XmlRootAttribute("Configuration"), OssNs.ToString());
        var doorsChange = element.FromXElement<List<DoorChange<DoorV2>>>(new XmlRootAttribute("Configuration"), OssNs.ToString());

        // A null result from FromXElement counts as no entries, so a document without adds or
        // changes still reaches AddOrUpdate with an empty list.
        IEnumerable<IDoor> updatedDoorsObjects = doorsAdd?.Select(a => a.Door) ?? [];
        updatedDoorsObjects = updatedDoorsObjects.Concat(doorsChange?.Select(a => a.Door) ?? []);

        AddOrUpdate(updatedDoorsObjects.ToList());

        var doorsRemove = element.FromXElement<List<DoorRemove>>(new XmlRootAttribute("Configuration"), OssNs.ToString());
        if (doorsRemove != null)
        {
            RemoveDoors(doorsRemove.Select(a => a.Door).ToList(), project);
        }
    }

    public void Validate(XDocument document)
    {
        document.Validate(GetValidators());
        // Runs after validation, so a document that no validator accepts fails before its
        // signature is read.
        document.VerifySignature();
    }

    private void RemoveDoors(IEnumerable<DoorV2> doors, Project project)
    {
        // remove the components
        // first to prevent any issues about the requirement of at least one component per site
        var componentsToRemove = project
            .Sites.SelectMany(a => a.Components)
            .Where(a => doors.Any(b => a.DoorId == b.DoorId))
            .ToList();

        this.componentService.Delete(componentsToRemove);

        // Reload the project because the Site.Components property is cached
        // using the same indentity map from the project
        project = projectService.Get(project.Id)!;

        // Example: removing doors 3 and 4 of site 7 deletes site 7 only if the reloaded project
        // shows no components left on it; if door 5 remains there, the site stays.
        var sitesToRemove = project
            .Sites.Where(site =>
                doors.Select(doorSite => doorSite.OssSiteId).Distinct().Any(ossSiteId => site.OssSiteId == ossSiteId)
                && !site.Components.Any()
            )
            .ToList();
        this.siteService.Delete(sitesToRemove);
    }
}
