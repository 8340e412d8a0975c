/*
 * Merges a batch of imported doors into the project's sites and components and saves the changes
 * through the site and component services. Each door is matched to a site by OssSiteId and to a
 * component by DoorId; matched components are updated, and the rest are queued as new. Sites are
 * added or updated first. New components are then attached to their sites and added, and updated
 * components are saved last.
 */
using ObroRio.OssAccess.Domain.Core.Entities.Components;
using ObroRio.OssAccess.Domain.Core.Entities.Projects;
using ObroRio.OssAccess.Domain.Core.Entities.Sites;
using ObroRio.OssAccess.Domain.Core.ValueObjects;
using ObroRio.OssAccess.ImportExport.HostSystem.Models;

using Site = ObroRio.OssAccess.Domain.Core.Entities.Sites.Site;
using DoorGroup = ObroRio.OssAccess.Domain.Core.ValueObjects.DoorGroup;

namespace ObroRio.OssAccess.ImportExport.HostSystem.Strategies;

internal abstract class ImportStrategyBase: StrategyBase
{
    private readonly Project project;
    private readonly ISiteService siteService;
    private readonly IComponentService componentService;

    protected ImportStrategyBase(Project project, ISiteService siteService, IComponentService componentService)
    {
        this.project = project;
        this.siteService = siteService;
        this.componentService = componentService;
    }

    protected void AddOrUpdate(IEnumerable<IDoor> doors)
    {
        var components = new List<(int, Component)>();
        var updateComponents = new List<Component>();

        // Holds the first site instance seen for each OssSiteId; door groups and new components
        // are attached to that instance.
        var siteDictionary = new Dictionary<int, Site>();
        foreach (var door in doors)
        {
            var site = project.Sites?.FirstOrDefault(a => a.OssSiteId == door.OssSiteId) ?? Site.Create(door.OssSiteId, null);
            if (!siteDictionary.ContainsKey(door.OssSiteId))
            {
                siteDictionary[door.OssSiteId] = site;
            }

            var currentComponent = site.Components.FirstOrDefault(a => a.DoorId == door.DoorId); 
            if (currentComponent != null)
            {
                currentComponent.Update(doorId: door.DoorId, doorGroups: door.DoorGroups, name: door.Name, description: door.Description,
                    unlockTime: door.DefaultUnlockTime, extendedUnlockTime: door.ExtendedUnlockTime);
                updateComponents.Add(currentComponent);
            }
            else
            {
                // New components are queued with their OssSiteId and attached only after the sites
                // have been saved.
                components.Add((door.OssSiteId,
                    Component.Create(
                        doorId: door.DoorId,
                        doorGroupList: door.DoorGroups ?? Array.Empty<int>(),
                        doorName: door.Name,
                        remark: door.Description,
                        unlockTime: door.DefaultUnlockTime,
                        timeExtended: door.ExtendedUnlockTime)
                ));
            }

            foreach (var doorGroup in door.DoorGroups ?? Enumerable.Empty<int>())
            {
                siteDictionary[door.OssSiteId].AddDoorGroup(new DoorGroup {Id = doorGroup});
            }
        }

        // A site counts as new when no project site shares its Id; if project.Sites is null, every
        // collected site is added.
        siteService.Add(projectId: project.Id, sites: siteDictionary.Values.Where(a => project.Sites?.Any(b => b.Id == a.Id) != true).ToList());

        foreach (var site in siteDictionary.Values.Where(a => project.Sites?.Any(b => b.Id == a.Id) == true))
        {
            siteService.Update(site);
        }

        // Indexing a lookup with a missing key yields an empty sequence, so a site whose doors
        // were all updates gets no new components.
        var groups = components.ToLookup(a => a.Item1, a => a.Item2);
        foreach (var site in siteDictionary.Values)
        {
            site.AddComponents(groups[site.OssSiteId]);
            // Only components with Id <= 0 are passed to Add, so components with a positive Id are
            // not added again.
            componentService.Add(siteId: site.Id, components: site.Components.Where(a => a.Id <= 0).ToList());
        }

        foreach (var component in updateComponents)
        {
            componentService.Update(component);
        }
    }
}
