/*
 * Builds a lazily yielded description list for a component: one item pairing the "DoorId" text
 * looked up in the localizer with the component's DoorId as a string.
 */
using Microsoft.Extensions.Localization;
using Component = ObroRio.OssAccess.Domain.Core.Entities.Components.Component;
using ObroRio.OssAccess.Presentation.Common.ViewModels;

namespace ObroRio.OssAccess.Presentation.Common.Extensions;

public static class ComponentDescriptionExtensions
{
  public static IEnumerable<DescriptionListItem> BuildDescriptionList(this Component component, IStringLocalizer localizer)
  {
    yield return new DescriptionListItem(localizer["DoorId"], new[]
    {
      new DescriptionListItemValue(component.DoorId.ToString())
    });
  }
}
