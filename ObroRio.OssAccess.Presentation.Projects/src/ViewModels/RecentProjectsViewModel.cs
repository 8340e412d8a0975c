/*
 * Builds the card list for a carousel of recent projects. Each stored project becomes a card with
 * its status, counts and an open action, and one card that navigates to project creation follows
 * them. The list is rebuilt on initialization and whenever a medium search or peripheral state
 * event arrives. Each rebuild sets a flag so that the next render calls the JavaScript carousel
 * initializer once. Disposal removes both event subscriptions.
 */
using ObroRio.OssAccess.Core.Extensions;
using ObroRio.OssAccess.Core.Mvvm;
using ObroRio.OssAccess.Localization.Strings;
using ObroRio.OssAccess.Presentation.Common.ViewModels;
using ObroRio.OssAccess.Presentation.Projects.Extensions;
using ObroRio.OssAccess.Domain.Communication;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using Prism.Commands;
using Prism.Events;
using ObroRio.OssAccess.UI.Duotones;
using ObroRio.OssAccess.UI.Duotones.Atoms.ImageHeaderInfos;
using System.Collections;
using Microsoft.Extensions.Logging;
using ObroRio.OssAccess.Core.Events;
using ObroRio.OssAccess.Domain.Core.Entities.Projects;
using ObroRio.OssAccess.Domain.Core.Entities.Settings;
using ImpromptuInterface;

namespace ObroRio.OssAccess.Presentation.Projects.ViewModels;

public class RecentProjectsViewModel : ViewModel, IViewDispose
{
    private readonly IProjectService projectService;
    private readonly IPeripheralController peripheralController;
    private readonly IPeripheralService peripheralService;
    private readonly IStringLocalizer<CommonStrings> localizer;
    private readonly IEventAggregator eventAggregator;
    private readonly IJSRuntime jSRuntime;
    private readonly ILogger<RecentProjectsViewModel> logger;

    private readonly DelegateCommand projectAddCommand;
    private readonly DelegateCommand<int?> projectDetailCommand;
    private readonly ISettingsService settingsService;
    /// <summary>
    /// Set by each rebuild of the card list and cleared by the render that follows, so the
    /// JavaScript carousel is initialized once per rebuild rather than on every render.
    /// </summary>
    private bool renderCards = false;

    public RecentProjectsViewModel(
        IProjectService projectService,
        IPeripheralController peripheralController,
        IPeripheralService peripheralService,
        IStringLocalizer<CommonStrings> localizer,
        IEventAggregator eventAggregator,
        IJSRuntime jSRuntime,
        NavigationManager navigationManager,
        ILogger<RecentProjectsViewModel> logger,
        ISettingsService settingsService)
    {
        this.projectService = projectService;
        this.peripheralController = peripheralController;
        this.peripheralService = peripheralService;
        this.localizer = localizer;
        this.eventAggregator = eventAggregator;
        this.jSRuntime = jSRuntime;
        this.logger = logger;
        this.settingsService = settingsService;

        // Both handlers replace the bound card list, so they run on the UI thread; Dispose removes
        // them again.
        eventAggregator.GetEvent<MediumSearchEvent>().Subscribe(UpdateCards, ThreadOption.UIThread);
        eventAggregator.GetEvent<PeripheralStateEvent>().Subscribe(HandlePeripheralState, ThreadOption.UIThread);

        projectAddCommand = new(() => { navigationManager.NavigateTo("/project-add/"); });
        // The card supplies its project id; a null id interpolates as empty text and yields the
        // path "/project-detail/".
        projectDetailCommand = new((int? projectId) => { navigationManager.NavigateTo($"/project-detail/{projectId}"); });
    }

    /// <summary>
    /// True only when at least one project card exists; the trailing create card is not counted.
    /// </summary>
    public bool CardsCarouselHasProjects
    {
        get => GetValue<bool>();
        set => SetValue(value);
    }

    public List<CardModel> Cards
    {
        get => GetValue<List<CardModel>>();
        set => SetValue(value);
    }

    /// <summary>
    /// Called when the view goes away; it runs the disposing path so neither event calls into this
    /// view model afterwards.
    /// </summary>
    public void OnViewDispose()
    {
        Dispose(true);
    }

    public override async Task OnAfterRenderAsync(bool firstRender)
    {
        if (renderCards)
        {
            // Cleared first so that later renders without a rebuild skip the interop call.
            renderCards = false;
            await jSRuntime.InvokeVoidAsync(InteropFunctions.InitCardsCarousel);
        }

        await base.OnAfterRenderAsync(firstRender);
    }

    public override void OnInitialized()
    {
        InitializeCardsCarousel();
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            eventAggregator.GetEvent<MediumSearchEvent>().Unsubscribe(UpdateCards);
            eventAggregator.GetEvent<PeripheralStateEvent>().Unsubscribe(HandlePeripheralState);
        }

        base.Dispose(disposing);
    }

    /// <summary>
    /// Rebuilds Cards from all projects. If any step throws, the error is logged and Cards and
    /// CardsCarouselHasProjects keep their previous values, while renderCards has already been set.
    /// </summary>
    private void InitializeCardsCarousel()
    {
        List<CardProjectModel> items = [];
        try
        {
            renderCards = true;

            // Sort keys, in order: projects in the current application mode first, then projects
            // whose identifier is on the medium, then active before inactive, then by name, then
            // newest update first. Example: an inactive project in the current mode still comes
            // before an active project in another mode.
            foreach (Project project in projectService.GetAll().OrderByDescending(a => a.Mode == settingsService.Get().ApplicationMode)
                                                               .ThenByDescending(a => peripheralController.MediumHasIdentety(a.GetIdentifier()))
                                                               .ThenBy(a => !a.Active)
                                                               .ThenBy(a => a.Name)
                                                               .ThenByDescending(a => a.UpdatedDate)
                                                               .ToList())
            {
                (int total, int initialized) = projectService.GetComponentCountAndInitializedCount(project.Id);

                // Availability, status and otherMode reflect the medium and application mode at
                // the time of this rebuild, so they change only when the list is rebuilt.
                items.Add(new
                (
                    available: peripheralController.MediumHasIdentety(project.GetIdentifier()),
                    actionText: localizer["OpenProject"],
                    image: project.Image,
                    title: project.Name,
                    badgeText: project.UpdatedDate.ToLongDateString(),
                    status: project.GetProjectStatusIcon(peripheralController, peripheralService),
                    disabled: !project.Active,
                    statusDescription: project.GetProjectStatusDescription(peripheralController, peripheralService),
                    imageHeaderInfoItems: BuildImageHeaderInfoList(project.Sites.Count, total, initialized).ToList(),
                    descriptionListItems: BuildDescriptionList(project).ToList(),
                    cardAction: projectDetailCommand,
                    projectId: project.Id,
                    otherMode: project.Mode != settingsService.Get().ApplicationMode
                ));
            }

            CardsCarouselHasProjects = items.Count > 0;

            // The create-project card is appended last, so it follows every project card and is
            // present even when there are no projects.
            Cards = new List<CardModel>(items)
            {
                new CardProjectAddModel(localizer["CreateNewProject"], projectAddCommand)
            };
        }
        catch (Exception ex)
        {
            logger.LogError(ex, "Error when initializing the recent projects");
        }
    }

    /// <summary>
    /// Medium search results and peripheral state changes can alter availability, status and sort
    /// order, so the whole list is rebuilt.
    /// </summary>
    private void HandlePeripheralState(PeripheralStateEventArgs state)
    {
        InitializeCardsCarousel();
        ShouldRender();
    }

    /// <summary>
    /// Same rebuild as for a peripheral state change; the event arguments are not read.
    /// </summary>
    private void UpdateCards(MediumSearchEventArgs args)
    {
        InitializeCardsCarousel();
        ShouldRender();
    }

    /// <summary>
    /// A single item holding the last-modified date in long date format, the same text as the card
    /// badge.
    /// </summary>
    private IEnumerable<DescriptionListItem> BuildDescriptionList(Project project)
    {
        yield return new DescriptionListItem("lastModified:", project.UpdatedDate.ToLongDateString());
    }

    /// <summary>
    /// Yields two header items, the site count and the initialized/total component counts.
    /// ImpromptuInterface's ActLike wraps each anonymous object as an IImageHeaderInfoItem.
    /// Example: 3 sites with 2 of 5 components initialized give "3" and "2/5".
    /// </summary>
    private IEnumerable<IImageHeaderInfoItem> BuildImageHeaderInfoList(int sites, int total, int initialized)
    {
        yield return new
        {
            Text = sites.ToString(),
            Img = Icons.Site
        }.ActLike<IImageHeaderInfoItem>();

        yield return new
        {
            Text = $"{initialized}/{total}",
            Img = Icons.ReaderHardware,
        }.ActLike<IImageHeaderInfoItem>();
    }
}
