/*
 * Drives the project view models (dashboard cards, add and edit forms, project detail) against a
 * fresh program container from ScreenHost.Start, with a recording Browser as the script runtime
 * and a Location as the address bar. Each test gets a new temporary data folder, so projects never
 * carry over from one test to the next. Form submits are not awaited by the program, so a test
 * waits with WaitFor on their visible effects: a recorded "history.back" call, a notification, or
 * a changed view model property. Forms are opened the way Blazor does it, initialized and then
 * given parameters, before their Data is filled.
 */
using Autofac;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging.Abstractions;
using ObroRio.OssAccess.Domain.Core.Entities.Projects;
using ObroRio.OssAccess.Domain.Core.Entities.Sites;
using ObroRio.OssAccess.Presentation.Projects.ViewModels;
using ObroRio.OssAccess.Presentation.Projects.Views;
using ObroRio.OssAccess.UI.Duotones;
using Xunit;
using static OssAccess.Tests.Screens.ScreenHost;

namespace OssAccess.Tests.Screens;

/// <summary>
/// The project screens (079): the recent projects of the dashboard, the project form and the
/// project detail, with no peripheral connected.
/// </summary>
[Collection(nameof(TestHost))]
public class ProjectScreenTests
{
    [Fact]
    public void TheDashboardShowsTheProjectsOfTheApplicationModeFirstAndOpensOne()
    {
        var services = Start();
        // Archive is added first and built by the other Create overload, yet the dashboard lists
        // it after Office and disabled, so the order is not the order of adding.
        services.GetRequiredService<IProjectService>().Add(Project.Create("Archive", "A1B2C3", new string('F', 32), "Bern", null, null));
        var office = AddProject(services, "Office");
        var dashboard = services.GetRequiredService<RecentProjectsViewModel>();

        dashboard.OnInitialized();

        var cards = dashboard.Cards.OfType<CardProjectModel>().ToList();
        Assert.Equal(["Office", "Archive"], cards.Select(c => c.CardTitle));
        // Comparing with true reads each card's Disabled as a plain yes or no for the assertion.
        Assert.Equal([false, true], cards.Select(c => c.Disabled == true));
        cards[0].CardCommand.Execute(cards[0].CardCommandParameter);
        Assert.Equal($"http://127.0.0.1/project-detail/{office.Id}", services.GetRequiredService<NavigationManager>().Uri);
    }

    /// <summary>
    /// Initialization comes before parameters, as in the component lifecycle; the fields are set
    /// afterwards so the lifecycle calls cannot overwrite them.
    /// </summary>
    private static async Task<ProjectAddViewModel> OpenAddForm(IServiceProvider services)
    {
        var form = services.GetRequiredService<ProjectAddViewModel>();
        await form.OnInitializedAsync();
        await form.OnParametersSetAsync();
        form.Data.Title = "Office";
        form.Data.Stamp = "D325";
        form.Data.StampLength = 2;
        form.Data.MinStampLength = 2;
        return form;
    }

    [Fact]
    public async Task AProjectAddedInTheFormGetsAFirstSiteAndTheFormGoesBack()
    {
        var browser = new Browser();
        var services = Start(browser: browser);
        var form = await OpenAddForm(services);

        // OnValidSubmit returns before the save is done, so the test waits for the form's back
        // navigation as the sign that it finished.
        form.OnValidSubmit();
        await WaitFor(() => browser.Calls.Contains("history.back"));

        var project = Assert.Single(services.GetRequiredService<IProjectService>().GetAll());
        Assert.Equal(("Office", true), (project.Name, project.Active));
        // Only the start is checked, because the saved stamp may be longer than the "D325" typed
        // into the form.
        Assert.StartsWith("D325", project.Stamp);
        Assert.Equal(["Office"], services.GetRequiredService<IProjectService>().Get(project.Id, true, -1).Sites.Select(s => s.Name));
    }

    [Fact]
    public async Task AProjectWhoseImportFailsIsTakenAwayAgainAndTheFormStays()
    {
        var browser = new Browser();
        var services = Start(browser: browser);
        var form = await OpenAddForm(services);
        var file = Path.Combine(Directory.CreateTempSubdirectory().FullName, "office.xml");
        // The file holds nothing but an empty root element, which the import rejects; the test
        // therefore waits for a notification and not for "history.back".
        File.WriteAllText(file, "<Configuration xmlns=\"http://oss-so.com\"/>");
        form.Data.ImportFilePath = file;

        form.OnValidSubmit();
        await WaitFor(() => browser.Calls.Contains(InteropFunctions.TriggerNotification));

        Assert.Empty(services.GetRequiredService<IProjectService>().GetAll());
        // No back navigation means the form stayed open after the failure.
        Assert.DoesNotContain("history.back", browser.Calls);
    }

    [Fact]
    public async Task ActivatingAProjectDeactivatesTheOtherOneWithItsStamp()
    {
        var services = Start();
        var projects = services.GetRequiredService<IProjectService>();
        var office = AddProject(services, "Office");
        var copy = AddProject(services, "Office copy");
        // Both projects carry the stamp "D325" from AddProject; the second one is added inactive.
        Assert.False(copy.Active);
        var detail = services.GetRequiredService<ProjectDetailViewModel>();
        detail.Id = copy.Id;
        await detail.OnParametersSetAsync();
        Assert.True(detail.ActivationCommand.CanExecute());

        detail.ActivationCommand.Execute();

        // Activating the copy turns off the project that shares its stamp, and the command then
        // refuses to run again on the active project.
        Assert.Equal((false, true), (projects.Get(office.Id).Active, projects.Get(copy.Id).Active));
        Assert.False(detail.ActivationCommand.CanExecute());
    }

    [Fact]
    public async Task AnEditedProjectIsWhatItsDetailShows()
    {
        var browser = new Browser();
        var services = Start(browser: browser);
        var office = AddProject(services, "Office");
        var detail = services.GetRequiredService<ProjectDetailViewModel>();
        detail.Id = office.Id;
        // The detail is loaded before the edit so the test can show that it follows the change
        // without a reload.
        await detail.OnParametersSetAsync();
        Assert.Equal("Office", detail.Title);
        var form = services.GetRequiredService<ProjectEditViewModel>();
        form.ProjectId = office.Id;
        await form.OnInitializedAsync();
        await form.OnParametersSetAsync();

        form.Data.Title = "Head office";
        form.OnValidSubmit();
        // The wait is on the detail's own Title, the one loaded before the edit.
        await WaitFor(() => detail.Title == "Head office");

        Assert.Equal("Head office", services.GetRequiredService<IProjectService>().Get(office.Id).Name);
    }

    [Fact]
    public async Task AProjectEditAndASiteAddReportSuccessAloneWhileTheProjectDetailIsOpen()
    {
        var browser = new Browser();
        var details = new List<ProjectDetailViewModel>();
        // This later registration replaces the program's, and OnActivated records every
        // ProjectDetailViewModel the container creates, so the last assertion can count them.
        var services = Start(browser: browser, addModules: (builder, _) =>
            builder.RegisterType<ProjectDetailViewModel>().OnActivated(e => details.Add(e.Instance)));
        var office = AddProject(services, "Office");
        // The detail page as the router opens it: the view takes its view model.
        await using var renderer = new HtmlRenderer(services, NullLoggerFactory.Instance);
        // Rendering runs on the renderer's dispatcher, and the view resolves its view model from
        // the container, which adds it to details.
        await renderer.Dispatcher.InvokeAsync(() => renderer.RenderComponentAsync<ProjectDetailView>(
            ParameterView.FromDictionary(new Dictionary<string, object> { [nameof(ProjectDetailView.Id)] = (int?)office.Id })));
        var edit = services.GetRequiredService<ProjectEditViewModel>();
        edit.ProjectId = office.Id;
        await edit.OnInitializedAsync();
        await edit.OnParametersSetAsync();
        edit.Data.Title = "Head office";
        var site = services.GetRequiredService<SiteAddViewModel>();
        site.ProjectId = office.Id;
        await site.OnParametersSetAsync();
        (site.Data.SiteId, site.Data.Title) = (2, "Annex");

        edit.OnValidSubmit();
        // Each submit waits for its own back navigation, so the second wait counts two.
        await WaitFor(() => browser.Calls.Contains("history.back"));
        site.OnValidSubmit();
        await WaitFor(() => browser.Calls.Count(c => c == "history.back") == 2);

        // Exactly one success message per submit, with no repeat from the open detail.
        Assert.Equal(["success: The project Head office has been saved.", "success: The site 2 has been created."], browser.Notifications);
        // Each detail that hears of the change is the open page's, with its project.
        Assert.Equal([office.Id], details.Select(d => d.Id));
    }
}
