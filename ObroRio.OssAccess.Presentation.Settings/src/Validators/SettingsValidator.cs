/*
 * Checks the settings form's database folder: it must be non-empty, parse as a path, be absolute,
 * and name an existing directory. Each failure adds a message looked up through the localizer.
 */
using System.IO;
using FluentValidation;
using Microsoft.Extensions.Localization;
using ObroRio.OssAccess.Localization.Strings;
using ObroRio.OssAccess.Presentation.Settings.ViewModels;

namespace ObroRio.OssAccess.Presentation.Settings.Validators
{
    public class SettingsValidator : AbstractValidator<SettingsFormProperties>
    {
        public SettingsValidator(IStringLocalizer<CommonStrings> localizer)
        {
            // Property to validate
            RuleFor(p => p.DatabaseFolder)
                .NotEmpty().WithName(localizer["DataBaseLocationTitle"])
                .Custom((value, context) =>
                {
                    if (value != null)
                    {
                        // Check if the path is valid
                        try
                        {
                            // The result is discarded; the call only serves to throw on a
                            // malformed path so the catch below reports it.
                            _ = Path.GetFullPath(value);

                            // Ensure the path is absolute
                            if (!Path.IsPathRooted(value))
                            {
                                // Returning here stops a relative path such as "data\db" from also
                                // getting the missing-directory message.
                                context.AddFailure(localizer["InvalidPathFormat"]);
                                return;
                            }
                        }
                        catch
                        {
                            // Nothing returns after this, so a malformed path still reaches the
                            // existence check and can collect a second failure.
                            context.AddFailure(localizer["InvalidPathFormat"]);
                        }

                        // Check if the directory exists
                        if (!Directory.Exists(value))
                        {
                            context.AddFailure(localizer["PathDoesNotExists"]);
                        }
                    }
                });
        }
    }
}
