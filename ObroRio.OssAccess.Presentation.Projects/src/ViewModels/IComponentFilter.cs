/*
 * Declares a component filter contract on top of the filter data, adding a count, a filter over
 * read-only component collections, a reset, and a setter for site door groups.
 */
using ObroRio.OssAccess.Domain.Core.Entities.Components;
using ObroRio.OssAccess.Domain.Core.ValueObjects;
using ObroRio.OssAccess.UI.Duotones.Organism;
using System.Collections.Generic;

namespace ObroRio.OssAccess.Presentation.Projects.ViewModels
{
    public interface IComponentFilter : IComponentFilterData
    {
        int Count { get; }
        
        IEnumerable<Component> Filter(IReadOnlyCollection<Component> components);

        void Reset();

        void SetSiteDoorGroups(IEnumerable<DoorGroup> siteDoorGroups);
    }
}
