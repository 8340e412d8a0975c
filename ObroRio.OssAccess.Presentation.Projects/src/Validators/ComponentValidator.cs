/*
 * Validates component properties by checking the Value inside each field wrapper, while reporting
 * errors under the wrapper property's name with a localized display name. Site and door ids must
 * lie in 1 to 65535, and unlock and extended times in 1 to 90. The serial number may have at most
 * 16 characters, and the door name at most 200 characters and 200 UTF-8 bytes.
 */
namespace ObroRio.OssAccess.Presentation.Projects.Validators;

using System;
using Microsoft.Extensions.Localization;
using Localization.Strings;
using Presentation.Projects.ViewModels;
using FluentValidation;
using System.Linq;
using System.Text;

public class ComponentValidator : AbstractValidator<ComponentProperties>
{
    public ComponentValidator(IStringLocalizer<CommonStrings> localizer)
    {
        RuleFor(p => p.OssSiteId.Value).GreaterThan(0).LessThanOrEqualTo(UInt16.MaxValue)
            .OverridePropertyName(a => a.OssSiteId)
            .WithName(localizer["SiteId"]);

        RuleFor(p => p.OssDoorId.Value).GreaterThan(0).LessThanOrEqualTo(UInt16.MaxValue)
            .OverridePropertyName(a => a.OssDoorId)
            .WithName(localizer["DoorId"]);

        RuleFor(p => p.DoorName.Value).MaximumLength(200)
            .OverridePropertyName(a => a.DoorName)
            .WithName(localizer["DoorName"])
            .Custom((s, context) =>
            {
                if (s == null)
                    return;

                var stringByteCount = Encoding.UTF8.GetByteCount(s!);
                // Counts the characters left after cutting the UTF-8 bytes at 200: 120 two-byte
                // characters give 240 bytes, and the first 200 bytes decode to 100 characters.
                var preTruncatedCount = Encoding.UTF8.GetString(Encoding.UTF8.GetBytes(s!).Take(200).ToArray()).Length;
                
                // Fails only when the text exceeds 200 bytes and fewer than 200 characters fit in
                // them, and the message reports that count. Plain ASCII over 200 still gives
                // exactly 200 here, so it is left to MaximumLength.
                if (stringByteCount > 200 && preTruncatedCount < 200)
                {
                    context.AddFailure(localizer["MaxCharactersWhenUsingSpecialCharacters", preTruncatedCount]);
                }
            });
        
        RuleFor(p => p.SerialNumber.Value).MaximumLength(16)
            .OverridePropertyName(a => a.SerialNumber)
            .WithName(localizer["SerialNumber"]);
        
        RuleFor(p => p.UnlockTime.Value).GreaterThan(0).LessThanOrEqualTo(90)
            .OverridePropertyName(a => a.UnlockTime)
            .WithName(localizer["UnlockTime"]);

        RuleFor(p => p.TimeExtended.Value).GreaterThan(0).LessThanOrEqualTo(90)
            .OverridePropertyName(a => a.TimeExtended)
            .WithName(localizer["TimeExtended"]);
    }
}
