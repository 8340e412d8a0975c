/*
 * Validates a component description form by limiting Description to 200 characters under the
 * "Remark" rule set, which runs only when that rule set is requested.
 */
namespace ObroRio.OssAccess.Presentation.Projects.Validators;

using Microsoft.Extensions.Localization;
using Localization.Strings;
using Presentation.Projects.ViewModels;
using FluentValidation;

public class ComponentDescriptionValidator : AbstractValidator<ComponentDescriptionFormProperty>
{
    public ComponentDescriptionValidator(IStringLocalizer<CommonStrings> localizer)
    {
        RuleSet("Remark", () =>
        {
            RuleFor(p => p.Description).MaximumLength(200)
                .WithName(localizer["Remark"]);
        });
    }
}
