/*
 * Validates the project form, choosing its rules once in the constructor from the application mode
 * stored in the settings. Legic mode checks Stamp and StampLength, and every other mode checks Aid
 * and DesFireKey. Title and the optional image file are checked in all modes. A validator instance
 * keeps the rules of the mode in force when it was created, even if the setting changes later.
 */
using FluentValidation;

using Microsoft.Extensions.Localization;

using ObroRio.OssAccess.Domain.Core.Entities.Settings;
using ObroRio.OssAccess.Domain.Models;
using ObroRio.OssAccess.Localization.Strings;
using ObroRio.OssAccess.Presentation.Projects.ViewModels;

using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;

namespace ObroRio.OssAccess.Presentation.Projects.Validators;

public class ProjectValidator : AbstractValidator<ProjectFormProperties>
{
    public ProjectValidator(IStringLocalizer<CommonStrings> localizer, ISettingsService settingService)
    {
        if (settingService.Get().ApplicationMode == MediumTechnology.Legic)
        {
            RuleFor(p => p.Stamp)
                .NotEmpty()
                .WithName(localizer["Stamp"])
                .Custom((a, context) =>
                {
                    if (a != null)
                    {
                        // The trimmed stamp must be a whole number of hex bytes, meaning an even,
                        // non-zero count of hex digits. For example, "0A1B" passes as two bytes
                        // and "A1B" fails. The byte count must not exceed LegicLaunchDataLength.
                        var stamp = a.Trim();
                        // check if stamp is hex string
                        if (!Regex.IsMatch(stamp, "^(?:[0-9A-Fa-f]{2})+$") || (stamp.Length / 2) > ApplicationInformation.LegicLaunchDataLength)
                            context.AddFailure(localizer["InvalidStampFormat"]);
                    }
                });

            // The length must lie between the same object's MinStampLength and
            // LegicLaunchDataLength, both bounds included.
            RuleFor(p => p.StampLength)
            .GreaterThanOrEqualTo(p => p.MinStampLength)
            .LessThanOrEqualTo(ApplicationInformation.LegicLaunchDataLength)
            .WithName(localizer["Length"]);
        }
        else
        {
            RuleFor(p => p.Aid)
                .NotEmpty()
                .WithName(localizer["Aid"])
                .Custom((a, context) =>
                {
                    if (a != null)
                    {
                        var aid = a.Trim();
                        // The AID must be exactly 3 bytes, meaning six hex digits such as
                        // "0A0B0C".
                        if (!Regex.IsMatch(aid, "^(?:[0-9A-Fa-f]{2})+$") || (aid.Length / 2) != 3)
                            context.AddFailure(localizer["InvalidAidFormat"]);
                    }
                });

            RuleFor(p => p.DesFireKey)
                .NotEmpty()
                .WithName(localizer["DesFireKey"])
                .Custom((a, context) =>
                {
                    if (a != null)
                    {
                        var desFireKey = a.Trim();
                        // The key must be exactly 16 bytes, meaning 32 hex digits.
                        if (!Regex.IsMatch(desFireKey, "^(?:[0-9A-Fa-f]{2})+$") || (desFireKey.Length / 2) != 16)
                            context.AddFailure(localizer["InvalidDesFireKeyFormat"]);
                    }
                });
        }

        RuleFor(p => p.Title)
            .NotEmpty()
            .WithName(localizer["Title"]);

        // No file passes. A file can fail both the size and the extension check and then gets two
        // messages.
        RuleFor(p => p.ImageFileInfo)
            .Custom((a, context) =>
            {
                if (a != null)
                {
                    try
                    {
                        // The MB figure is passed to the localized message, while the comparison
                        // uses the byte limit.
                        if (a.Length > ApplicationInformation.MaximalImageUploadSize_Byte)
                            context.AddFailure(
                                localizer["InvalidFileSize", ApplicationInformation.MaximalImageUploadSize_MB]);

                        // The extension is lower-cased before the lookup.
                        if (!ApplicationInformation.ImageExtensions.Contains(a.Extension.ToLower()))
                            context.AddFailure(localizer["InvalidFile"]);
                    }
                    catch (Exception e)
                    {
                        // Any exception raised while reading the length or extension becomes an
                        // invalid-file failure instead of escaping the validator.
                        context.AddFailure(localizer["InvalidFile"]);
                    }
                }
            });
    }
}
