/*
 * Validates the site form: the site id must fit a positive 16-bit unsigned range, the title must
 * be present, and an optional image file is checked. The image gets the same size and extension
 * checks as in ProjectValidator.
 */
using FluentValidation;

using Microsoft.Extensions.Localization;
using ObroRio.OssAccess.Domain.Core.Entities.Sites;
using ObroRio.OssAccess.Domain.Core.ValueObjects;
using ObroRio.OssAccess.Domain.Models;
using ObroRio.OssAccess.Localization.Strings;
using ObroRio.OssAccess.Presentation.Projects.ViewModels;

namespace ObroRio.OssAccess.Presentation.Projects.Validators;

public class SiteValidator : AbstractValidator<SiteFormProperties>
{
    public SiteValidator(IStringLocalizer<CommonStrings> localizer)
    {
        // The accepted range is 1 to 65535 inclusive, so 0 and 65536 both fail.
        RuleFor(p => p.SiteId)
            .GreaterThan(0)
            .LessThanOrEqualTo(UInt16.MaxValue)
            .WithName(localizer["SiteId"]);

        RuleFor(p => p.Title)
            .NotEmpty()
            .WithName(localizer["Title"]);

        // A null file passes. Size and extension problems can both be reported for the same file.
        RuleFor(p => p.FileInfo)
            .Custom((a, context) =>
            {
                if (a != null)
                {
                    try
                    {
                        // The comparison uses the byte limit, while the message shows the MB
                        // figure.
                        if (a.Length > ApplicationInformation.MaximalImageUploadSize_Byte)
                            context.AddFailure(
                                localizer["InvalidFileSize", ApplicationInformation.MaximalImageUploadSize_MB]);

                        if (!ApplicationInformation.ImageExtensions.Contains(a.Extension.ToLower()))
                            context.AddFailure(localizer["InvalidFile"]);
                    }
                    catch (Exception e)
                    {
                        // An exception thrown while reading the file's length or extension is
                        // reported as an invalid file.
                        context.AddFailure(localizer["InvalidFile"]);
                    }
                }
            });
    }
}
