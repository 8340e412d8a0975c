/*
 * Describes what the component filter offers and the criteria it holds: the component types and
 * door groups to choose from, the two status flags, and the selected types, door ids and door
 * groups.
 */
using ObroRio.OssAccess.Domain.Core.Entities.Components;
using ObroRio.OssAccess.UI.Duotones.Molecules.InputTypeahead;

namespace ObroRio.OssAccess.UI.Duotones.Organism;

/// <summary>
/// The choices and the current criteria of the component filter.
/// </summary>
public interface IComponentFilterData
{
    IEnumerable<IIconTypeaheadItem<ComponentType>> ComponentTypes { get; }

    IEnumerable<IDoorGroupTypeaheadItem> SiteDoorGroups { get; }

    bool StatusInitializedFilter { get; set; }

    bool StatusNeutralFilter { get; set; }

    IList<IIconTypeaheadItem<ComponentType>>? ComponentTypesFilter { get; set; }

    IList<string>? DoorIdsFilter { get; set; }

    IList<IDoorGroupTypeaheadItem>? DoorGroupsFilter { get; set; }

    /// <summary>
    /// Receives the text typed into the door group input, which may be null.
    /// </summary>
    void DoorGroupIdInputChanged(string? doorGroupInput);
}
