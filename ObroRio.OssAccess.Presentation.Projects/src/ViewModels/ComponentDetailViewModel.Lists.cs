using Microsoft.AspNetCore.Components;
using ObroRio.OssAccess.Domain.Core.Entities.Projects;
using ObroRio.OssAccess.Presentation.Common.ViewModels;
using ObroRio.OssAccess.UI.Duotones;
using ObroRio.OssAccess.UI.Duotones.Molecules.KebabMenu;

namespace ObroRio.OssAccess.Presentation.Projects.ViewModels;

/// <summary>
/// The kebab menu and the description list of the component detail.
/// </summary>
public partial class ComponentDetailViewModel
{
    /// <summary>
    /// Edit, neutralize and delete; all inactive while the component is being added, edited or
    /// its description is being edited.
    /// </summary>
    private IKebabMenu BuildKebabMenu()
    {
        var active = !ComponentAdding && !EditActive && !EditDescription;
        return new KebabMenuModel(MenuItems: new IKebabMenu[]
        {
            new KebabMenuModel(localizer["EditComponent"], active, EventCallback.Factory.Create(this, () => EditEventHandler(this, EventArgs.Empty))),
            new KebabMenuModel(localizer["ComponentNeutralizeTitle"], active, EventCallback.Factory.Create(this, ComponentNeutralize)),
            new KebabMenuModel(localizer["ComponentDeleteTitle"], active, EventCallback.Factory.Create(this, () => DeleteEventHandler(this, EventArgs.Empty)))
        });
    }

    /// <summary>
    /// The project stamp, door id, serial number, type, firmware (with the update notice) and the
    /// remark, which the view edits in place: its value is marked "editable" (the title gets the
    /// edit button) and, while the description is edited, "edit" (the value becomes the form).
    /// </summary>
    private IEnumerable<DescriptionListItem> BuildDescriptionList()
    {
        if (currentComponent == null)
        {
            yield break;
        }

        if (currentProject != null)
        {
            yield return new DescriptionListItem(localizer["Stamp"], new[]
            {
                new DescriptionListItemValue(currentProject.SearchStamp, "RemainingSearchStamp:" + currentProject.RemainingSearchStamp)
            });
        }

        yield return new DescriptionListItem(localizer["DoorId"], currentComponent.DoorId.ToString());
        yield return new DescriptionListItem(localizer["SerialNumber"], currentComponent.SerialNumber);
        yield return new DescriptionListItem(localizer["ComponentType"], localizer[currentComponent.ComponentType.ToLocalizerString()]);
        yield return new DescriptionListItem(localizer["Version"], new[]
        {
            new DescriptionListItemValue(currentComponent.FirmwareVersion),
            new DescriptionListItemValue(localizer["SoftwareUpdateAvailable"], "update")
        });
        yield return new DescriptionListItem(localizer["Remark"], new[]
        {
            new DescriptionListItemValue(currentComponent.Description, EditDescription ? "edit" : EditActive ? null : "editable")
        });
    }
}
