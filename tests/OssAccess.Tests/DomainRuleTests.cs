/*
 * Checks domain rules without storage: site search matching by name or site id, how a project's
 * stamp is padded and split, when a startup medium counts as neutral, and how medium ids are
 * turned into decimal text. Each test builds its values in place and asserts on the results.
 */
using ObroRio.OssAccess.Core.Extensions;
using ObroRio.OssAccess.Domain.Core.Entities.Projects;
using ObroRio.OssAccess.Domain.Core.Entities.Settings;
using ObroRio.OssAccess.Domain.Core.Entities.Sites;
using ObroRio.OssAccess.Domain.Devices.Models;
using Xunit;

namespace OssAccess.Tests;

/// <summary>
/// Rules of the domain the search, the project cards and the medium views rest on.
/// </summary>
public class DomainRuleTests
{
    [Fact]
    public void TheGlobalSearchFindsSitesByNameOrSiteIdAndTheIdSearchOnlyById()
    {
        var sites = new[] { Site.Create(312, "Main building"), Site.Create(45, "Garage 12") };

        Assert.Equal(["Main building"], sites.Where(new SiteGlobalSearchSpec("main").IsSatisfiedBy).Select(s => s.Name));
        // "12" matches both sites, for different reasons: "Main building" through site id 312,
        // which contains "12", and "Garage 12" through its name.
        Assert.Equal(["Main building", "Garage 12"], sites.Where(new SiteGlobalSearchSpec("12").IsSatisfiedBy).Select(s => s.Name));
        // With siteIdMatchOnly the name is ignored, so only site 312 is left.
        Assert.Equal(["Main building"], sites.Where(new SiteGlobalSearchSpec("12", siteIdMatchOnly: true).IsSatisfiedBy).Select(s => s.Name));
        // An empty search string matches no site at all.
        Assert.DoesNotContain(sites, new SiteGlobalSearchSpec(string.Empty).IsSatisfiedBy);
    }

    [Fact]
    public void AProjectStampIsPaddedAndSplitAtItsSearchLength()
    {
        var project = Project.Create("Office", "D325", 2, 1, "Bern", null, null);

        // The four given characters are padded with zeros to 24 characters. SearchStamp keeps
        // those four, and RemainingSearchStamp holds the other 20.
        Assert.Equal("D32500000000000000000000", project.Stamp);
        Assert.Equal("D325", project.SearchStamp);
        Assert.Equal("00000000000000000000", project.RemainingSearchStamp);
        Assert.True(project.GetIdentifier().IsLegic);
        // The overload that takes a 32-character key yields a DESFire identifier, while the stamp
        // overload above yields a LEGIC one.
        Assert.True(Project.Create("Lab", "F51234", "0123456789ABCDEF0123456789ABCDEF", null, null, null).GetIdentifier().IsDesfire);
    }

    [Fact]
    public void AServiceCardOfZerosIsNeutral()
    {
        Assert.True(new StartupMedium(new Identifier("000000000000000000000000"), "04A1").IsNeutral);
        // One character that is not zero is enough to make the medium not neutral.
        Assert.False(new StartupMedium(new Identifier("0A0000000000000000000000"), "04A1").IsNeutral);
        Assert.Equal("0A0000000000000000000000", new StartupMedium(new Identifier("0A0000000000000000000000"), "04A1").Stamp);
    }

    [Fact]
    public void HexadecimalMediumIdsAreShownAsUnsignedDecimals()
    {
        Assert.Equal("255", "FF".GetCredentialIdToDecimalOrDefault(MediumIdFormats.Hexadecimal));
        // Sixteen F digits are ulong.MaxValue; a signed 64-bit reading would give -1, so the
        // conversion has to be unsigned.
        Assert.Equal("18446744073709551615", "FFFFFFFFFFFFFFFF".GetCredentialIdToDecimalOrDefault(MediumIdFormats.Hexadecimal));
        // With the Decimal format the text is returned as it is, with no conversion.
        Assert.Equal("FF", "FF".GetCredentialIdToDecimalOrDefault(MediumIdFormats.Decimal));
    }
}
