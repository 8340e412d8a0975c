/*
 * Opens the component grid of one site, whose three components differ in door number, door group,
 * type and initialized state, and checks the cards the grid shows. It also checks how each filter
 * narrows them, how filters combine and reset, and that the description form loads the stored
 * text. OpenGrid stores everything through the services before the grid reads it in
 * OnParametersSet.
 */
using Microsoft.Extensions.DependencyInjection;
using ObroRio.OssAccess.Domain.Core.Entities.Components;
using ObroRio.OssAccess.Domain.Core.Entities.Sites;
using ObroRio.OssAccess.Domain.Core.ValueObjects;
using ObroRio.OssAccess.Presentation.Projects.ViewModels;
using Xunit;
using static OssAccess.Tests.Screens.ScreenHost;

namespace OssAccess.Tests.Screens;

/// <summary>
/// The component cards of a site (079), their filter and a component's description form.
/// </summary>
[Collection(nameof(TestHost))]
public class ComponentGridTests
{
    private static (IServiceProvider, ComponentGridViewModel) OpenGrid()
    {
        var services = Start();
        var project = AddProject(services, "Office");
        var site = AddSite(services, project, 1, "Hall");
        // Door group ids 1 and 12 both contain "1", which the group search in the filter test
        // depends on.
        site.AddDoorGroup(new DoorGroup { Id = 1, Name = "Staff" });
        site.AddDoorGroup(new DoorGroup { Id = 12, Name = "Guests" });
        // The site is updated so the door groups added to it are stored.
        services.GetRequiredService<ISiteService>().Update(site);
        var components = services.GetRequiredService<IComponentService>();
        foreach (var (door, groups, name, type, initialized) in new[]
                 {
                     (101, new[] { 1 }, "Main entrance", ComponentType.Knob, true),
                     (102, new[] { 12 }, "Back door", ComponentType.Knob, false),
                     (201, new int[0], "Gate", ComponentType.Gate, false)
                 })
        {
            var component = Component.Create(door, groups, name, null, 5, 20, type);
            components.Add(site.Id, component);
            // The initialized flag is set after Add and stored with Update, so only door 101 is
            // initialized.
            component.SetInitialized(initialized);
            components.Update(component);
        }

        var grid = services.GetRequiredService<ComponentGridViewModel>();
        grid.ProjectId = project.Id;
        grid.SiteId = site.Id;
        // ProjectId and SiteId have to be set before OnParametersSet, which loads the cards.
        grid.OnParametersSet();
        return (services, grid);
    }

    /// <summary>
    /// The first card is skipped, so only the component titles are compared.
    /// </summary>
    private static string[] Cards(ComponentGridViewModel grid) => grid.Cards.Skip(1).Select(c => c.CardTitle).ToArray();

    [Fact]
    public void TheGridShowsTheSiteComponentsAndTheFilterNarrowsThem()
    {
        var (_, grid) = OpenGrid();
        Assert.Equal(["Main entrance", "Back door", "Gate"], Cards(grid));
        Assert.Equal(3, grid.NumberOfComponentsInSite);

        grid.Filter.DoorIdsFilter = ["1**"];
        grid.ApplyFilter();
        // "1**" matches doors 101 and 102 but not 201. One kind of filter is active, so Count is
        // 1.
        Assert.Equal(["Main entrance", "Back door"], Cards(grid));
        Assert.Equal(1, grid.Filter.Count);

        grid.Filter.DoorIdsFilter = ["10("];
        grid.ApplyFilter();
        // "10(" is taken as a pattern that matches nothing; it does not throw.
        Assert.Empty(Cards(grid));

        grid.ResetFilter();
        Assert.Equal(3, Cards(grid).Length);
        // Reset brings back all three cards and leaves the door ids filter null, not empty.
        Assert.Null(grid.Filter.DoorIdsFilter);
    }

    [Fact]
    public void FiltersAddUpAndOnlyOneStatusFilterIsOn()
    {
        var (_, grid) = OpenGrid();
        var filter = grid.Filter;

        filter.StatusInitializedFilter = true;
        filter.StatusNeutralFilter = true;
        // Turning on the neutral status turns the initialized status off, so at most one status
        // filter is on.
        Assert.False(filter.StatusInitializedFilter);

        filter.DoorGroupIdInputChanged("1");
        // "1" matches both groups through their ids, 1 and 12.
        Assert.Equal(["Staff", "Guests"], filter.SiteDoorGroups.Select(g => g.Name));
        // "gue" narrows the list to Guests, which then becomes the group filter.
        filter.DoorGroupIdInputChanged("gue");
        filter.DoorGroupsFilter = filter.SiteDoorGroups.ToList();
        filter.StatusNeutralFilter = false;
        filter.ComponentTypesFilter = filter.ComponentTypes.Where(t => t.Key == ComponentType.Gate).ToList();
        filter.DoorIdsFilter = ["2"];
        grid.ApplyFilter();

        // Filters are combined with OR: Back door matches by group Guests and door id "2", Gate by
        // type and door id, and Main entrance matches none. The status filter is off, so Count is
        // 3.
        Assert.Equal(["Back door", "Gate"], Cards(grid));
        Assert.Equal(3, filter.Count);
    }

    [Fact]
    public async Task TheDescriptionFormStartsWithTheStoredDescription()
    {
        var services = Start();
        var site = AddSite(services, AddProject(services, "Office"), 1, "Hall");
        var component = Component.Create(101, [], "Main entrance", "Key at the reception", 5, 20, ComponentType.Knob);
        services.GetRequiredService<IComponentService>().Add(site.Id, component);
        var form = services.GetRequiredService<ComponentDescriptionFormViewModel>();
        // ComponentId is set before OnParametersSetAsync, which loads the form data.
        form.ComponentId = component.Id;

        await form.OnParametersSetAsync();

        Assert.Equal("Key at the reception", form.Data.Description);
    }
}
