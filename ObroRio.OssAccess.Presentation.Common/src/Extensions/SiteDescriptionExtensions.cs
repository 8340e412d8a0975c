/*
 * Turns a site into display data: a one-entry description list pairing the localized SiteId label
 * with the site's OSS id, and a one-item image-header list that shows the initialized-component
 * count over the total beside a reader-hardware icon.
 */
using System.Linq;
using ImpromptuInterface;
using Microsoft.Extensions.Localization;
using ObroRio.OssAccess.Domain.Core.Entities.Sites;
using ObroRio.OssAccess.Presentation.Common.ViewModels;
using ObroRio.OssAccess.UI.Duotones.Atoms.ImageHeaderInfos;
using ObroRio.OssAccess.UI.Duotones;

namespace ObroRio.OssAccess.Presentation.Common.Extensions;

public static class SiteDescriptionExtensions
{
  /// <summary>
  /// Yields exactly one item, and because this is an iterator, the localizer lookup and id
  /// formatting run only when the caller enumerates the result.
  /// </summary>
  public static IEnumerable<DescriptionListItem> BuildDescriptionList(this Site site, IStringLocalizer localizer)
  {
    yield return new DescriptionListItem(localizer["SiteId"], new[]
    {
      new DescriptionListItemValue(site.OssSiteId.ToString())
    });
  }

  /// <summary>
  /// Counter reads initialized over total, e.g. 3 of 5 components gives "3/5". ActLike exposes the
  /// anonymous object as the interface.
  /// </summary>
  public static IEnumerable<IImageHeaderInfoItem> BuildImageHeaderInfoList(this Site site)
  {
    // Components
    yield return new
    {
      Value = $"{site.GetInitializedComponents().Count()}/{site.Components.Count}",
      Icon = Icons.ReaderHardware,
    }.ActLike<IImageHeaderInfoItem>();
  }
}
