/*
 * Checks global search from end to end: rendering the results page, the counts the results view
 * model builds when searches are published through the event aggregator, and how the search bar
 * moves between the results page and the detail page. Search results come in asynchronously after
 * a publish, so the tests wait for the view model's results to change before asserting.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using ObroRio.OssAccess.Core.Events;
using ObroRio.OssAccess.Presentation.GlobalSearch.ViewModels;
using ObroRio.OssAccess.Presentation.GlobalSearch.Views;
using ObroRio.OssAccess.Presentation.StatusBar.ViewModels;
using Prism.Events;
using Xunit;
using static OssAccess.Tests.Screens.ScreenHost;

namespace OssAccess.Tests.Screens;

/// <summary>
/// The search bar (081) and the search results page (078) over the projects, sites and components
/// of the database.
/// </summary>
[Collection(nameof(TestHost))]
public class GlobalSearchTests
{
    [Fact]
    public async Task TheResultsPageShowsTheMatchesUnderTheirProjectsAndSites()
    {
        var services = Start();
        // The two components of site 1 get door numbers 101 and 102.
        AddSite(services, AddProject(services, "Office"), 1, "Hall", "Main entrance", "Back door");
        AddSite(services, AddProject(services, "Garage"), 2, "Main building");

        var html = await RenderAsync<GlobalSearchView>(services, new() { [nameof(GlobalSearchView.SearchString)] = "main" });

        // "main" matches two items, Main entrance and Main building. Their projects and site are
        // shown but do not add to the count.
        Assert.Contains("Search results<span>2</span>", html);
        foreach (var name in new[] { "Office", "Hall", "Main entrance", "Garage", "Main building" })
            Assert.Contains(name, html);
        Assert.DoesNotContain("Back door", html);
    }

    [Fact]
    public async Task OnlyWhatMatchesCountsNotTheParentsItBringsAlong()
    {
        var services = Start();
        var office = AddProject(services, "Office");
        AddSite(services, office, 1, "Hall", "Main entrance", "Back door");
        AddSite(services, office, 2, "Annex");
        var search = services.GetRequiredService<GlobalSearchViewModel>();
        var searches = services.GetRequiredService<IEventAggregator>().GetEvent<GlobalSearchEvent>();

        // The search runs through the event, so the test waits for SearchResults to be filled.
        searches.Publish("office");
        await WaitFor(() => search.SearchResults != null);
        var project = Assert.Single(search.SearchResults.SearchResultProjects);
        // Only the project name matches, so the total is 1 and no sites are listed under it.
        Assert.Equal((1, 1, 0), (search.SearchResults.TotalCount, project.Count, project.Sites.Count));

        // Site 1 by its id, both its doors (101, 102) by theirs; the project is only their parent.
        var first = search.SearchResults;
        searches.Publish("1");
        // Results are replaced by a new object, so the test waits until the reference changes.
        await WaitFor(() => search.SearchResults != first);
        project = Assert.Single(search.SearchResults.SearchResultProjects);
        var hall = Assert.Single(project.Sites);
        // Annex, site 2, does not match "1" and is left out.
        Assert.Equal((3, 3, 2), (search.SearchResults.TotalCount, project.Count, hall.ComponentCards.Count));
    }

    [Fact]
    public void TheSearchBarOpensTheResultsSearchesOnAndGoesBackToTheDetailPage()
    {
        // The host starts on a component grid page, whose detail page the bar returns to.
        var services = Start("/component-grid/4/9");
        var location = services.GetRequiredService<NavigationManager>();
        var bar = services.GetRequiredService<SearchBarViewModel>();
        var published = new List<string>();
        services.GetRequiredService<IEventAggregator>().GetEvent<GlobalSearchEvent>().Subscribe(published.Add);

        bar.SearchChanged("m");
        // The first character only opens the results page with the search in its address.
        Assert.Equal("http://127.0.0.1/search-results/m", location.Uri);
        bar.SearchChanged("ma");
        // Only later changes are published, so "m" never appears as an event.
        Assert.Equal(["ma"], published);

        bar.SearchChanged("");
        // Clearing the search goes from /component-grid/4/9 to the site detail page with the same
        // two numbers, and empties the search text.
        Assert.Equal("http://127.0.0.1/site-detail/4/9", location.Uri);
        Assert.Equal(string.Empty, bar.SearchText);
    }
}
