/*
 * Validates the Id text of a door group row editor. The default rules require a value that parses
 * as a ushort of at least 1. The "ID" rule set also rejects an Id already used by a door group of
 * the site given through SetSite. Without a prior SetSite call, the duplicate check adds no
 * failure.
 */
using FluentValidation;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;

using ObroRio.OssAccess.Domain.Core.Entities.Sites;
using ObroRio.OssAccess.Domain.Core.ValueObjects;
using ObroRio.OssAccess.Localization.Strings;
using ObroRio.OssAccess.Presentation.Projects.ViewModels;

namespace ObroRio.OssAccess.Presentation.Projects.Validators;

public class DoorGroupValidator : AbstractValidator<SiteDoorGroupViewModel.RowEditViewModel>
{
    private Site? site;

    public DoorGroupValidator(IStringLocalizer<CommonStrings> localizer)
    {
        RuleFor(p => p.Data.Id.Value)
            .NotEmpty()
            .WithName(localizer["Id"])
            .Custom((a, context) =>
            {
                if (a != null)
                {
                    // "12" passes, while "0" fails the lower bound and "70000" or "abc" fail the
                    // ushort parse.
                    if (!ushort.TryParse(a, out var id) || id < 1)
                        context.AddFailure(localizer["InvalidDoorGroupIdFormat"]);
                }
            });

        RuleSet("ID", () =>
        {
            RuleFor(p => p.Data.Id.Value)
                .Custom((a, context) =>
                {
                    if (site != null)
                    {
                        // Text that does not parse leaves the value at 0, which is then looked up
                        // like any other Id.
                        int.TryParse(a, out var newDoorGroup);

                        if (site.DoorGroups.Any(dg => dg.Id == newDoorGroup))
                            context.AddFailure(localizer["SiteDoorGroupIdAlreadyRegistered"]);
                    }
                });
        });
    }

    /// <summary>
    /// Holds the site for later validations of the "ID" rule set until it is replaced.
    /// </summary>
    public void SetSite(Site site)
    {
        this.site = site;
    }
}
