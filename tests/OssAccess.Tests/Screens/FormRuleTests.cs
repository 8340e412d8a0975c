/*
 * Checks the form validators the container supplies, one rule at a time, along with the settings
 * they depend on. The Refusals helper reduces a validation result to the names of the refused
 * properties, so each assertion lists exactly the fields a rule turns down. Settings changes are
 * saved through the settings service before validating, and the tests show the validators read
 * them from there.
 */
using System.Text;
using FluentValidation;
using Microsoft.Extensions.DependencyInjection;
using ObroRio.OssAccess.Domain.Core.Entities.Settings;
using ObroRio.OssAccess.Domain.Core.ValueObjects;
using ObroRio.OssAccess.Presentation.Projects.ViewModels;
using ObroRio.OssAccess.Presentation.Settings.ViewModels;
using Xunit;
using static OssAccess.Tests.Screens.ScreenHost;

namespace OssAccess.Tests.Screens;

/// <summary>
/// The rules of the project, site, component, door group and settings forms (079, 080), with the
/// validators the forms take from the container, and the settings reset.
/// </summary>
[Collection(nameof(TestHost))]
public class FormRuleTests
{
    /// <summary>
    /// With rule sets named, only those run; otherwise only the rules outside any rule set run. The
    /// result is the refused properties, in order.
    /// </summary>
    private static string[] Refusals<T>(IServiceProvider services, T form, params string[] ruleSets) =>
        services.GetRequiredService<IValidator<T>>()
            .Validate(form, options => { if (ruleSets.Length > 0) options.IncludeRuleSets(ruleSets); else options.IncludeRulesNotInRuleSet(); })
            .Errors.Select(e => e.PropertyName).ToArray();

    [Fact]
    public void AProjectNeedsATitleAndTheStampOrTheKeysOfTheApplicationMode()
    {
        var services = Start();
        // The stamp "D325 ", with its trailing space, passes with StampLength 2, so only the empty
        // title is refused.
        Assert.Equal(["Title"], Refusals(services, new ProjectFormProperties { Title = "", Stamp = "D325 ", StampLength = 2, MinStampLength = 2 }));
        // A StampLength of 1 is below MinStampLength 2, and the three-character stamp is refused
        // too.
        Assert.Equal(["Stamp", "StampLength"], Refusals(services, new ProjectFormProperties { Title = "Office", Stamp = "D32", StampLength = 1, MinStampLength = 2 }));

        var settings = services.GetRequiredService<ISettingsService>();
        var desfire = settings.Get();
        desfire.Update(applicationMode: MediumTechnology.Desfire);
        // The saved application mode switches the project rules from stamp to AID and key on the
        // next validation.
        settings.Save(desfire);
        // A five-character AID and a 30-character key are refused; six and 32 pass in the line
        // below. In DESFire mode no stamp is asked for.
        Assert.Equal(["Aid", "DesFireKey"], Refusals(services, new ProjectFormProperties { Title = "Office", Aid = "A1B2C", DesFireKey = new string('F', 30) }));
        Assert.Empty(Refusals(services, new ProjectFormProperties { Title = "Office", Aid = "A1B2C3", DesFireKey = new string('F', 32) }));
    }

    [Fact]
    public void SiteAndDoorNumbersFitSixteenBitsAndADoorNameTwoHundredBytes()
    {
        var services = Start();
        // 65536 is one more than the largest 16-bit value, 65535.
        Assert.Equal(["SiteId"], Refusals(services, new SiteFormProperties { Title = "Hall", SiteId = 65536 }));
        Assert.Equal(["SiteId", "Title"], Refusals(services, new SiteFormProperties { Title = "", SiteId = 0 }));

        // Each 'é' is two bytes in UTF-8, so 150 of them are 300 bytes, over the 200-byte limit.
        // Door 65535 and an unlock time of 90 pass.
        var door = new ComponentProperties { OssSiteId = 1, OssDoorId = 65535, DoorName = new string('é', 150), UnlockTime = 90, TimeExtended = 1 };
        var refusal = Assert.Single(services.GetRequiredService<IValidator<ComponentProperties>>().Validate(door).Errors);
        Assert.Equal("With special characters, at most 100 characters are allowed.", refusal.ErrorMessage);
        door.DoorName = new string('e', 200);
        door.UnlockTime = 91;
        door.OssDoorId = 0;
        // 200 plain 'e' characters are exactly 200 bytes and pass, while door 0 and an unlock time
        // of 91 are refused.
        Assert.Equal(["OssDoorId", "UnlockTime"], Refusals(services, door));
    }

    [Fact]
    public void ADoorGroupIdIsANumberFromOneThatTheSiteDoesNotHaveYet()
    {
        var services = Start();
        var site = AddSite(services, AddProject(services, "Office"), 1, "Hall");
        site.AddDoorGroup(new DoorGroup { Id = 7, Name = "Staff" });
        var validator = services.GetRequiredService<SiteDoorGroupViewModel>().Validator;
        SiteDoorGroupViewModel.RowEditViewModel Row(string id)
        {
            var row = new SiteDoorGroupViewModel.RowEditViewModel();
            row.Data.Id.Value = id;
            return row;
        }

        foreach (var id in new[] { "0", "65536", "12a" })
            Assert.False(validator.Validate(Row(id)).IsValid, id);
        // Before SetSite, the id 7 already in the site is not checked against.
        Assert.True(validator.Validate(Row("7")).IsValid);

        validator.SetSite(site);
        var rule = new ValidationContext<SiteDoorGroupViewModel.RowEditViewModel>(Row("7"), null, new FluentValidation.Internal.RulesetValidatorSelector(["ID"]));
        // After SetSite, the "ID" rule set finds 7 among the site's door groups. The group was
        // only added in memory and never stored.
        Assert.Equal("The door group ID is already registered in this site.", Assert.Single(validator.Validate(rule).Errors).ErrorMessage);
    }

    [Fact]
    public void TheDatabaseFolderIsAnExistingAbsolutePath()
    {
        var services = Start();
        string Refusal(string folder) =>
            string.Join("|", services.GetRequiredService<IValidator<SettingsFormProperties>>()
                .Validate(new SettingsFormProperties { DatabaseFolder = folder }).Errors.Select(e => e.ErrorMessage));

        // A relative folder fails the format check before its existence is checked.
        Assert.Equal("The path has an invalid format.", Refusal("data"));
        // A fresh GUID under the temporary folder gives an absolute path that does not exist.
        Assert.Equal("The path does not exist.", Refusal(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())));
        Assert.Empty(Refusal(Path.GetTempPath()));
    }

    [Fact]
    public void ResetSettingsAreTheDefaultsInTheSameRow()
    {
        var services = Start();
        var settings = services.GetRequiredService<ISettingsService>();
        var changed = settings.Get();
        changed.Update("fr", mediumIdFormat: MediumIdFormats.Hexadecimal, applicationMode: MediumTechnology.Desfire);
        settings.Save(changed);

        // What the settings page's reset does once it is confirmed.
        var reset = settings.Get();
        // Updating from GeneralSettings.Create() applies the defaults to the stored settings
        // object, so its Id is kept.
        reset.Update(GeneralSettings.Create());
        settings.Save(reset);

        var now = settings.Get();
        // The defaults are German culture, decimal ids and LEGIC, saved in the same row as before.
        Assert.Equal(("de", MediumIdFormats.Decimal, MediumTechnology.Legic, changed.Id), (now.CultureName, now.MediumIdFormat, now.ApplicationMode, now.Id));
    }
}
