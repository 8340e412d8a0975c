using System.Collections.Immutable;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Logging;
using Prism.Commands;
using ObroRio.OssAccess.Core.Mvvm;
using ObroRio.OssAccess.Domain.Core.Entities.Sites;
using ObroRio.OssAccess.Domain.Core.Entities.Components;
using ObroRio.OssAccess.Infrastructure.Navigation;
using ObroRio.OssAccess.Localization.Strings;
using ObroRio.OssAccess.Presentation.Common.Extensions;
using ObroRio.OssAccess.Presentation.Common.ViewModels;
using ObroRio.OssAccess.Presentation.Projects.Commands;
using ObroRio.OssAccess.UI.Duotones;

namespace ObroRio.OssAccess.Presentation.Projects.ViewModels;

/// <summary>
/// A view model that contains information regarding the current a list of <see cref="Component"/>
/// </summary>
public class ComponentGridViewModel
    : ViewModel
    , IViewDispose
{
    private readonly ISiteService siteService;
    private readonly IStringLocalizer<CommonStrings> localizer;
    private readonly ILogger<ComponentGridViewModel> logger;
    private readonly IComponentApplicationCommands componentApplicationCommands;
    private readonly DelegateCommand<int?> componentAddCommand;
    private readonly DelegateCommand<int?> componentDetailCommand;
    private Site? currentSite;

    /// <summary>
    /// Initializes a new instance of the <see cref="ComponentGridViewModel"/> class.
    /// </summary>
    /// <param name="siteService">Site service.</param>
    /// <param name="localizer">Ressource localizer.</param>
    /// <param name="logger">Application logger.</param>
    /// <param name="navigationManager">Navigation manager.</param>
    /// <param name="componentApplicationCommands">Applications commands for the components views.</param>
    /// <param name="componentFilter">Filter view model.</param>
    public ComponentGridViewModel(
        ISiteService siteService,
        IStringLocalizer<CommonStrings> localizer,
        ILogger<ComponentGridViewModel> logger,
        INavigationManager navigationManager,
        IComponentApplicationCommands componentApplicationCommands,
        IComponentFilter componentFilter)
    {
        this.siteService = siteService;
        this.localizer = localizer;
        this.logger = logger;
        this.componentApplicationCommands = componentApplicationCommands;
        this.Filter = componentFilter;

        // The add command ignores its site id argument and builds the route from the bound
        // ProjectId and SiteId parameters.
        this.componentAddCommand = new DelegateCommand<int?>(
            (int? siteId) =>
            {
                // The navigation task is discarded, so failures are not observed here.
                _ = navigationManager.NavigateToAsync($"/component-detail/{this.ProjectId}/{this.SiteId}");
            });

        this.componentDetailCommand = new DelegateCommand<int?>(
            (int? componentId) =>
            {
                // A component id is appended to the add route; a null id produces an empty
                // trailing segment.
                _ = navigationManager.NavigateToAsync($"/component-detail/{this.ProjectId}/{this.SiteId}/{componentId}");
            });

        this.FilterViewVisible = false;
    }

    /// <summary>
    /// Component project id.
    /// </summary>
    [Parameter]
    public int? ProjectId { get; set; }

    /// <summary>
    /// Component site id.
    /// </summary>
    [Parameter]
    public int? SiteId { get; set; }

    /// <summary>
    /// Gets the cards to display containing the components.
    /// </summary>
    public List<CardModel>? Cards
    {
        get => GetValue<List<CardModel>>();
        set => SetValue(value);
    }

    /// <summary>
    /// Gets the number of cards rendered on the page,
    /// </summary>
    public int NumberOfCards =>
        Cards is not null
        ? Cards.Count - 1
        : 0;

    /// <summary>
    /// Gets the number of components in the given site.
    /// </summary>
    public int NumberOfComponentsInSite
    {
        get => GetValue<int>();
        private set => SetValue(value);
    }

    /// <summary>
    /// Gets or sets the component page <see cref="Site"/> title.
    /// </summary>
    public string? Title
    {
        get => GetValue<string>();
        set => SetValue(value);
    }

    /// <summary>
    /// Gets the filter.
    /// </summary>
    public IComponentFilter Filter { get => GetValue<ComponentFilter>()!; init => SetValue(value); }

    /// <summary>
    /// Gets a value indicating whether the filter view shall be visible.
    /// </summary>
    public bool FilterViewVisible
    {
        get => GetValue<bool>();
        private set => SetValue(value);
    }

    /// <summary>
    /// Invoke when the component card view is opening, or closing.
    /// Either displays or hides the component filter view.
    /// </summary>
    public void ShowHideFilterView()
    {
        // The local flag is toggled first so the command receives the new visibility.
        this.FilterViewVisible = !this.FilterViewVisible;
        this.componentApplicationCommands.ShowFilterView.Execute(this.FilterViewVisible);
    }

    /// <summary>
    /// Invoke to close the filter view.
    /// </summary>
    public void CloseFilterView()
    {
      this.componentApplicationCommands.ShowFilterView.Execute(false);
      this.FilterViewVisible = false;
    }

    /// <summary>
    /// Invoke to reset the filter.
    /// </summary>
    public void ResetFilter()
    {
        // Nothing to filter until OnParametersSet has loaded the site; without a site the method
        // does nothing.
        if (this.currentSite is null)
        {
            return;
        }

        this.Filter.Reset();
        // Rebuilds the cards from every component in the site without calling Filter.
        this.InitializeCards(this.currentSite.Components);
        this.NumberOfComponentsInSite = this.currentSite.Components.Count;
    }

    /// <summary>
    /// Invoke to apply the filter.
    /// </summary>
    public void ApplyFilter()
    {
        if (this.currentSite is null)
        {
            return;
        }

        // A snapshot is passed so the filter works on a fixed collection; when no filter is active
        // it returns that snapshot unchanged.
        var components = this.Filter.Filter(this.currentSite.Components.ToImmutableList());
        this.InitializeCards(components);
        // Always the site total, not the filtered count, so the view can show both numbers.
        this.NumberOfComponentsInSite = this.currentSite.Components.Count;
    }

    /// <summary>
    /// Dispose all application resources when the view is being disposed.
    /// </summary>
    public void OnViewDispose()
    {
        this.Dispose(true);
    }

    /// <summary>
    /// Invoked when the page is loaded.
    /// </summary>
    /// <param name="firstParametersSet">True if its the first time the model was loaded.</param>
    protected override void OnParametersSet(bool firstParametersSet)
    {
        // The site is loaded only once, so later parameter changes, including a new SiteId, do not
        // reload it.
        if (firstParametersSet)
        {
            try
            {
                // Door groups must be handed to the filter before ApplyFilter so the door group
                // suggestions exist; ApplyFilter then fills the cards and the counts.
                this.currentSite = this.siteService.Get(this.SiteId, true, -1);
                this.Filter.SetSiteDoorGroups(this.currentSite.DoorGroups);
                this.Title = this.localizer["Components"];
                this.ApplyFilter();
            }
            catch (Exception ex)
            {
                // On failure currentSite may remain null, leaving Cards unset and making reset and
                // apply do nothing.
                this.logger.LogError(ex, "Error when initializing the component cards");
            }
        }

        base.OnParametersSet(firstParametersSet);
    }

    private void InitializeCards(IEnumerable<Component> components)
    {
        var cardModels = new List<CardComponentModel>();

        foreach (var componentItem in components)
        {
            cardModels.Add(new CardComponentModel(
                new ComponentInitializedSpec().IsSatisfiedBy(componentItem),
                componentItem.ComponentType.ToIconString(),
                this.localizer["OpenComponent"],
                componentItem.Image,
                componentItem.Name,
                componentItem.BuildDescriptionList(this.localizer).ToList(),
                this.componentDetailCommand,
                componentItem.Id));
        }

        // The add card is always first, even when the filter leaves no components.
        this.Cards = new List<CardModel>
        {
            new CardComponentAddModel(
                this.localizer["CreateNewComponent"],
                this.componentAddCommand,
                this.SiteId),
        };

        this.Cards.AddRange(cardModels);
    }
}
